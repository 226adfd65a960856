/*
 * Returns an export file name for a package from both configurations.
 */
namespace valreza.Import.Export
{
    public interface IRequestExportFileName
    {
        string RequestExportFileName(FilePackage filePackage, ImportConfiguration configuration, FileNameConfiguration fileNameConfiguration);
    }
}
