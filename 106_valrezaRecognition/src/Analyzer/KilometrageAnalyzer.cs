/*
 * Refines the page result for Laufleistung by looking for a number-only item in the area
 * RightFromField builds from the result's linked OCR item. The result is relinked to that number
 * only when FindWordsBetweenHorizontal2, given the pattern for a lone - or /, returns false.
 * base.Analyze runs in every case.
 */
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.Recognition.Recognition.Regions;

namespace valreza.Recognition.Analyzer
{
    using valreza.AF.Common.Extensions;
    using valreza.CaptureThis.Common;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.FormatProvider;
    using System;

    [Serializable]
    public class KilometrageAnalyzer : AnalyzerBase
    {
        public override string ToString()
        {
            return "Kilometerstand ausgang ermitteln";
        }

        public override bool Analyze()
        {

            var recResult = this._results.GetResult("Laufleistung", Page);
            if (recResult != null)
            {
                var foundItem= ocrResults.GetPage(Page).FindItem(FieldType.OnlyNumber, rightFormField.CreateRectangle(recResult.LinkedOcrItem));
                if (foundItem != null)
                {
                    if (!foundItem.FindWordsBetweenHorizontal2(recResult.LinkedOcrItem, 0, ocrResults.GetPage(Page),
                            @"^(-|\/)$"))
                    {
                        recResult.LinkedOcrItem = foundItem;
                    }
                }
            }




            return base.Analyze();
        }
        private RightFromField rightFormField= new RightFromField();
    }
}
