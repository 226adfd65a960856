/*
 * Declares an import service that takes a profile, a test flag and a directory name.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.DocuWare.Services
{
    public interface IImportService : IService
    {
		void Import(Profile profile, bool test, string directoryName);
    }
}
