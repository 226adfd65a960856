/*
 * Returns an export folder name for a package from both configurations.
 */
namespace valreza.Import.Export
{
    public interface IRequestExportFolderName
    {
        string RequestFolderName(FilePackage filePackage, ImportConfiguration configuration, FolderNameConfiguration folderNameConfiguration);
    }
}
