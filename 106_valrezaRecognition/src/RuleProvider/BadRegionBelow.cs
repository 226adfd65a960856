/*
 * Fails when the second billing zip code lies in a large area that starts at the bottom edge of
 * the supplier field; every field name is fixed in code. The supplier is BillCompany1 from the
 * base lookup. When that is missing or has an empty region, BillZipCode1 from the results is used
 * instead. With neither available the rule succeeds, while a missing BillZipCode2 fails it.
 */
using System;
using System.Drawing;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common;

namespace valreza.Recognition.RuleProvider
{
    [Serializable()]
    public class BadRegionBelow : RuleBase
    {
        public override string ToString()
        {
            return "Checks if the results are in the region below the supplier1 fields";
        }
        public override bool Validate(valreza.CaptureThis.Common.Recognition.RecognitionResult[] results)
        {
            valreza.CaptureThis.Common.Recognition.RecognitionResult recResultToCheck = GetRecognitionResult(results, "BillZipCode2");
            if (recResultToCheck == null)
            {
                if (base.Testmode)
                {
                    base.AddDetail("The zip code field is empty. Leaving rule (not valid)");
                }
                return this.ReturnFailed();
            }


            int left = 0;
            // This lookup takes only the name, unlike the results-based lookup used for the
            // fallback.
            valreza.CaptureThis.Common.Recognition.RecognitionResult supplier = base.GetRecognitionResult("BillCompany1");
            if (supplier == null || supplier != null && supplier.Region == Rectangle.Empty)
            {
                supplier = GetRecognitionResult(results, "BillZipCode1");
            }
            else
            {
                left = supplier.Region.Left - supplier.Region.Height * 10;
            }
            if (supplier == null || supplier != null && supplier.Region == Rectangle.Empty)
            {
                if (base.Testmode)
                {
                    base.AddDetail("Found no supplier field to check. Leaving rule (valid)");
                }
                return this.ReturnSucceed();
            }
            // The area is sized from the supplier height h: it starts 40h left of the supplier at
            // its bottom edge and spans 50h in each direction. With Left 500, Height 20 and Bottom
            // 220 it covers x from -300 to 700 and y from 220 to 1220.
            left = supplier.Region.Left - (supplier.Region.Height * 40);
            Rectangle forbiddenRegion = new Rectangle(left, supplier.Region.Bottom, supplier.Region.Height * 50, supplier.Region.Height * 50);
            if (base.Testmode)
            {
                base.AddDetail("BadRegionBelow: Checking the region below the supplier fields", forbiddenRegion);
            }
            // Any overlap with the area, even a partial one, makes the rule fail.
            if (recResultToCheck.Region.IntersectsWith(forbiddenRegion))
            {
                if (base.Testmode)
                {
                    base.AddDetail("The supplier is in the region below an supplier1 field.Leaving rule (not valid)");
                }
                return this.ReturnFailed();
            }
            if (base.Testmode)
            {
                base.AddDetail("The supplier is not in the region below the supplier. Leaving rule (valid)");
            }
            return this.ReturnSucceed();
        }
    }
}
