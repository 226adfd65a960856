/*
 * Defines the search region for the invoice number as the upper half of the page image; the class
 * can be serialized and cloned.
 */
using valreza.AF.Common;
using valreza.Recognition;
using System;
using System.Drawing;

namespace valreza.ValbeNor
{
    [Serializable]
    public class RegionInvoiceNumber : RegionBase, ICloneable
    {
        public RegionInvoiceNumber()
        {
        }
        public RegionInvoiceNumber(RecognitionResultSet Results)
        {
            this.Results = Results;
        }
        public override Rectangle CreateRegion()
        {
            // Height uses integer division, so an image 1755 pixels high gives 877. The rectangle
            // starts at (1,1), not (0,0).
            if (Testmode) AddDetail("Creating region", new Rectangle(1, 1, Dimension.ImageWidth, Dimension.ImageHeight / 2));
            return new Rectangle(1, 1, Dimension.ImageWidth, Dimension.ImageHeight / 2);
        }
        public override string ToString()
        {
            return "Invoicenumber Region";
        }

        public object Clone()
        {
            // Copying is delegated to CloneObject.
            CloneObject co = new CloneObject();
            return co.Clone(this);
        }
    }
}
