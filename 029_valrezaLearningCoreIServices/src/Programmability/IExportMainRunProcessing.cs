/*
 * Declares a programmability hook that processes a Profile in the export main run.
 */
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices.Programmability
{
    public interface IExportMainRunProcessing
    {
        #region methods

        void Process(Profile profile);

        #endregion
    }
}
