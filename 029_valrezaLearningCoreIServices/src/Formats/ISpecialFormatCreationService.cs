/*
 * Contract for creating special formats for a profile, with an optional array of field types to
 * update and a synonymsOnly flag that defaults to false.
 */
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices.Formats
{
    public interface ISpecialFormatCreationService
    {
        void CreateSpecialFormatsForOrganizationvalreZaRecognition(Profile profile, SpecialFormatFieldType[] fieldTypesToUpdate = null, bool synonymsOnly = false);
    }
}
