/*
 * Builds a search rectangle lying between a stored supplier region and the recognised zip code or
 * city. It reads the "SupplierRegion" rectangle from the shared result variables and takes
 * whichever of the two address results starts further left. The rectangle then spans from the
 * supplier's bottom edge down to that field's top edge.
 */
using System;
using System.Drawing;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.Regions
{
    [Serializable]
    public class BelowSupplier : RegionBase
    {
        public override string ToString()
        {
            return "Between supplier and zip/city";
        }

        public override Rectangle CreateRegion()
        {
            if (Results.Variables != null)
            {
                // Without a stored supplier region nothing can be built, and Rectangle.Empty is
                // returned at the end.
                if (Results.Variables.ContainsKey("SupplierRegion"))
                {
                    Rectangle SupplierRegion = (Rectangle) Results.Variables["SupplierRegion"];
                    var zipCode = _results.GetResult("RecZipCode", Page);
                    var city = _results.GetResult("RecCity", Page);
                    RecognitionResult result = null;
                    if (zipCode !=null && city!=null)
                    {
                        // The field with the smaller left edge wins; on a tie the zip code is
                        // used.
                        if ( zipCode.Region.Left > city.Region.Left)
                        {
                            result = city;
                        }
                        else
                        {
                            result = zipCode;
                        }
                    }
                    else if (city !=null)
                    {
                        result = city;
                    }
                    else if (zipCode != null)
                    {
                        result = zipCode;
                    }
                 
                    if (result != null)
                    {
                        // The left edge sits five field heights before the field, and the width is
                        // thirty field heights. Example: field Left 400, Top 900, Height 20 and
                        // supplier Bottom 300 give (300, 300, 600, 600).
                        Rectangle region = new Rectangle(result.Region.Left - (result.Region.Height * 5),
                            SupplierRegion.Bottom, result.Region.Height*30, result.Region.Top - SupplierRegion.Bottom);
                        return region;
                    }
                }
            }
            return Rectangle.Empty;
        }
    }
}
