/*
 * Cloneable folder name part with a Level, computed from package, file and page.
 */
using System;

namespace valreza.Import.Export
{
    public interface IFolderNameElement : ICloneable
    {
        int Level { get; set; }
        string GetElement(FilePackage package, PackageFile file, PackageFilePage page);
    }
}
