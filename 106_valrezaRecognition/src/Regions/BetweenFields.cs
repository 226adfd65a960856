/*
 * Builds a full-width horizontal band between a result found from TopFields and one found from
 * BottomFields, each looked up with the shared GetRecognitionResult helper. A missing top result
 * lets the band start at the page top, and a missing bottom result lets it run to the image
 * height.
 */
using System;
using System.Drawing;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;

namespace valreza.Recognition.Regions
{
    /// <summary>
    /// Creates a region between two fields stored in arrays.
    /// </summary>
    [Serializable]
    public class BetweenFields : RegionBase
    {
        private string[] bottomFields;
        private string[] topFields;

        public override string ToString()
        {
            return "Between two fields (array)";
        }

        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] BottomFields
        {
            get { return bottomFields; }
            set { bottomFields = value; }
        }

        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] TopFields
        {
            get { return topFields; }
            set { topFields = value; }
        }

        public override Rectangle CreateRegion()
        {
            RecognitionResult res1 = GetRecognitionResult(_results, topFields);
            RecognitionResult res2 = GetRecognitionResult(_results, bottomFields);

            int top = 0;
            // Page is one-based, so the OCR page index is Page - 1.
            int bottom = ocrResults.OcrPages[Page - 1].ImageHeight;

            if (res1 != null)
            {
                top = res1.Region.Bottom;
            }

            if (res2 != null)
            {
                bottom = res2.Region.Top;
            }
            int height = bottom - top;

            // When the bottom field lies above the top field's bottom, the height falls back to
            // the whole image height while top is kept. Example: top result Bottom 200 and bottom
            // result Top 800 give (1, 200, image width, 600).
            if (height < 1)
            {
                height = ocrResults.OcrPages[Page - 1].ImageHeight;
            }
            return new Rectangle(1, top, ocrResults.OcrPages[Page - 1].ImageWidth, height);
        }
    }
}
