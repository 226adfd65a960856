/*
 * Name element with a Level that wraps another INameElement as InternalElement.
 */
using System;
using valreza.Import;
using valreza.Import.Export;

namespace valreza.Converter.Export
{
    public interface IDirectoryElement : ICloneable, INameElement
    {
        Int32 Level { get; set; }
        INameElement InternalElement { get; set; }
    }
}
