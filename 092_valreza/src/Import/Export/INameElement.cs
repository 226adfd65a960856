/*
 * Cloneable name part that yields a string per package, file and page, with an optional counter,
 * data copying and comparison.
 */
using System;

namespace valreza.Import.Export
{
    public interface INameElement : ICloneable
    {
        string GetElement(FilePackage package, PackageFile file, PackageFilePage page);
        bool UseCounter { get; set; }
        INameElement Counter { get; set; }
        void WriteDataTo(INameElement other);
        bool CompareTo(INameElement other);
    }
}
