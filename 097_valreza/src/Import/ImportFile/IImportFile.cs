/*
 * Imports package files using a temp path and returns a list of files.
 */
using System.Collections.Generic;

namespace valreza.Import.ImportFile
{
    public interface IImportFile
    {
        List<PackageFile> ImportFiles(IEnumerable<PackageFile> files, string tempPath);
    }
}
