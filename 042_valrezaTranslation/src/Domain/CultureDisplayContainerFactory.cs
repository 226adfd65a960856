/*
 * Builds CultureDisplayContainer objects that pair a CultureInfo with a label to show for it. The
 * LCID overload validates the number, turns it into a CultureInfo and passes it to the CultureInfo
 * overload, which fills in a label when none is given.
 */
using System;
using System.Globalization;

namespace valreza.Translation.Domain
{
    public class CultureDisplayContainerFactory
    {

        public CultureDisplayContainer Create(Int32 lcid, String displayName = null)
        {
            // Zero and negative LCIDs are rejected here. A positive number that names no known
            // culture still fails in the CultureInfo constructor.
            if (lcid <= 0)
                throw new ArgumentOutOfRangeException(nameof(lcid));
            
            CultureInfo ci = new CultureInfo(lcid);
            return Create(ci, displayName);
        }

        public CultureDisplayContainer Create(CultureInfo cultureInfo, String displayName = null)
        {
            if (cultureInfo == null)
                throw new ArgumentNullException(nameof(cultureInfo));

            if (String.IsNullOrWhiteSpace(displayName))
            {
                switch (cultureInfo.LCID)
                {
                    case 1031:
                        displayName = "Deutsch";
                        break;
                    case 2057:
                        displayName = "English";
                        break;
                    case 1036:
                        displayName = "Français";
                        break;
                    default:
                        displayName = cultureInfo.NativeName;
                        break;
                }
            }

            CultureDisplayContainer ret = new CultureDisplayContainer(cultureInfo, displayName);

            return ret;
        }
        
    }
}
