using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Nornetix.Export
{
    /// <summary>
    /// Moves or marks the files of a finished export (see NornetixExportPostProcessing).
    /// </summary>
    public interface INornetixExportPostProcessing
    {
        void HandleFiles(string directoryPath, Profile profile, string[] filePathList, string externalClientNumber = null);
    }
}
