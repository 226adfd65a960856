/*
 * Holds a rectangle the user draws on the viewer and maps it onto the current OCR page.
 * ChooseRegion stores the drawn rectangle converted from the viewer's DPI with the constant 300.
 * CreateRegion converts it back with 300 and the page's DpiX, passing it first through
 * TwipsToPixel with the page's DPI when the main script processor's OCR plugin is the Google or
 * Abbyy one.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Abbyy;
using valreza.AF.Common.PageOcr.Google;
using valreza.CaptureThis.Common.Recognition;
using System;
using System.Drawing;

namespace valreza.Recognition.Regions
{
    [Serializable]
    public class ManualRegion : RegionBase, IChooseRegion
    {
        /// <summary>
        /// Stored in the form ChooseRegion produces, so the 300 arguments in CreateRegion must
        /// match the 300 used there.
        /// </summary>
        private Rectangle region;

        [SerializeToScript]
        [ShowConfiguration((Type)null, "", "", "Choose the region on the viewer", 0, Control = "Region")]
        public Rectangle Region
        {
            get { return region; }
            set { region = value; }
        }

        public override string ToString()
        {
            return "Manual Region";
        }

        public override Rectangle CreateRegion()
      {
            ScriptProcessor processor = FindMainScriptProcessor();
            if (processor != null)
            {
                if (processor.OcrPlugin != null)
                {
                    // The Google and Abbyy branches perform the same conversion. Any other plugin,
                    // or a missing processor or plugin, skips TwipsToPixel and reaches the plain
                    // conversion at the end.
                    if (processor.OcrPlugin.GetType() == typeof(GoogleOcrPlugin))
                    {
                        return region.TwipsToPixel(ocrResults.OcrPages[Page-1].DpiX, ocrResults.OcrPages[Page - 1].DpiY).ConvertRectangle(300,300, ocrResults.OcrPages[Page - 1].DpiX);
                    }

                    if (processor.OcrPlugin.GetType() == typeof(AbbyyOcrPlugin))
                    {
                        return region.TwipsToPixel(ocrResults.OcrPages[Page - 1].DpiX, ocrResults.OcrPages[Page - 1].DpiY).ConvertRectangle(300, 300, ocrResults.OcrPages[Page - 1].DpiX);
                    }
                }
                
            }
            return region.ConvertRectangle(300, 300, ocrResults.OcrPages[Page - 1].DpiX);
        }

        public void ChooseRegion(Rectangle region, float dpiX, float dpiY)
        {
            this.region = region.ConvertRectangle(dpiX, dpiY, 300);
        }
        
    }
}
