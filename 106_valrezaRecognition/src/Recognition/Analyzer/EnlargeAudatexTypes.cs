/*
 * Widens the Audatex subtype result on the current page by appending the first word to its right
 * when that word starts close enough, changing the existing result in place instead of adding a
 * new one.
 */
using valreza.AF.Common.Extensions;

namespace valreza.Recognition.Recognition.Analyzer
{
    public class EnlargeAudatexTypes : valreza.Recognition.Analyzer.AnalyzerBase
    {
        public override string ToString()
        {
            return "Audatex Typ Felder verbreitern";
        }

        public override bool Analyze()
        {
            var audatexType = _results.GetResult("Untertyp_Audatex", Page);
            if(audatexType != null)
            {
                var nextWords = audatexType.LinkedOcrItem.GetRightWordsOrderByMaxWidth(ocrResults.GetPage(Page), valreza.AF.Common.PageOcr.WordType.Word);
                if (nextWords != null && nextWords.Length > 0)
                {
                    // Close enough means the word's left edge lies before the field's right edge
                    // plus three field heights; Right 500 and Height 20 give a limit of 560.
                    if(nextWords[0].Region.Left < (audatexType.Region.Right + audatexType.Region.Height * 3))
                    {
                        audatexType.Text = audatexType.Text + " " + nextWords[0].Text;
                        audatexType.Region = audatexType.Region.ConnectRectangle(nextWords[0].Region);
                    }
                }
            }
            return base.Analyze();
        }
    }
}
