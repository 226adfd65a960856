/*
 * Contract for a step run after export. writeLog defaults to null, so implementations must cope
 * without it.
 */
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    public interface IPostExportAction
    {
        void Run(Profile profile, string documentImageFileName, string metaFileName, WriteLog writeLog = null);
    }
}
