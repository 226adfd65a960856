/*
 * Picks a fixed part of the page where the supplier block is expected, chosen by the document's
 * locale identifier. German (1031) and any unlisted identifier give the top-right quarter. French
 * (1036) gives the top-left half of the width, one fifth of the page high.
 */
using System;
using System.Drawing;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Recognition.ConfigurationForms;

namespace valreza.Recognition.Regions
{
    [Serializable]
    public class SupplierCorner : RegionBase
    {
        /// <summary>
        /// Used in place of LCID when LCID is 0. Only 1031 and 1036 have their own case; any other
        /// value gets the same region as 1031.
        /// </summary>
        private int defaultId = 1031;

        [SerializeToScript]
        [ShowConfiguration(typeof (LcidConfiguration), "", "",
            "Select the default country:", 0)]
        public int DefaultId
        {
            get { return defaultId; }
            set { defaultId = value; }
        }


        public override string ToString()
        {
            return "The supplier region based on the country code.";
        }


        public override Rectangle CreateRegion()
        {
            int lcid = LCID;

            if (lcid == 0)
            {
                if (Testmode) AddDetail("Setting default id to " + defaultId);
                lcid = defaultId;
            }

            switch (lcid)
            {
                case 1031:
                    if (Testmode)
                        base.AddDetail("Setting region for german documents",
                            new Rectangle(Dimension.ImageWidth/2, 1, Dimension.ImageWidth/2, Dimension.ImageHeight/4));
                    // Example: a 2480 by 3508 image gives (1240, 1, 1240, 877).
                    return new Rectangle(Dimension.ImageWidth/2, 1, Dimension.ImageWidth/2, Dimension.ImageHeight/4);
                case 1036:
                    if (Testmode)
                        base.AddDetail("Setting region for french documents",
                            new Rectangle(1, 1, Dimension.ImageWidth/2, Dimension.ImageHeight/5));
                    // For the same image this gives (1, 1, 1240, 701), since integer division
                    // truncates 3508/5.
                    return new Rectangle(1, 1, Dimension.ImageWidth/2, Dimension.ImageHeight/5);
            }
            if (Testmode)
                base.AddDetail("Setting defaul region lcid=" + LCID,
                    new Rectangle(Dimension.ImageWidth/2, 1, Dimension.ImageWidth/2, Dimension.ImageHeight/4));
            return new Rectangle(Dimension.ImageWidth/2, 1, Dimension.ImageWidth/2, Dimension.ImageHeight/4);
        }
    }
}
