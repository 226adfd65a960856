/*
 * Cloneable part of a file name, computed from package, file and page.
 */
using System;

namespace valreza.Import.Export
{
    public interface IFilenameElement : ICloneable
    {
        string GetElement(FilePackage package, PackageFile file, PackageFilePage page);
    }
}
