/*
 * An abstract serializable base class for the results of one OCR page. It declares abstract
 * properties for the page number and orientation, the image dimensions, resolution and size, an
 * XML file path, the picture-zone rectangles and an emptiness flag. Derived classes supply all
 * storage and behaviour.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace valreza.AF.Common.PageOcr
{
    [Serializable()]
    public abstract class SinglePageResultReaderBase : ISinglePageResultReader
    {
        public abstract int Page { get; set; }

        public abstract int Orientation { get; set; }
        public abstract bool IsEmpty { get; }

        public abstract int ImageWidth { get; set; }

        public abstract int DpiX { get; set; }
        public abstract int DpiY { get; set; }

        public abstract int SizeX { get; set; }

        public abstract int ImageHeight { get; set; }
        public abstract int SizeY { get; set; }

        public abstract string XmlFile { get; set; }
        public abstract List<Rectangle> PictureZones { get; set; }
    }
}
