/*
 * Widens both DAT type fields on the current page, first the main type and then the subtype. Each
 * one takes in the first word to its right if that word begins within three field heights of its
 * right edge. The two fields are handled independently, so a missing main type does not stop the
 * subtype from being widened.
 */
using valreza.AF.Common.Extensions;

namespace valreza.Recognition.Recognition.Analyzer
{
    public class EnlargeDATTypes : valreza.Recognition.Analyzer.AnalyzerBase
    {
        public override string ToString()
        {
            return "DAT Typ Felder verbreitern";
        }

        public override bool Analyze()
        {
            //Haupttyp
            var datType = _results.GetResult("Haupttyp_DAT", Page);
            if (datType != null)
            {
                var nextWords = datType.LinkedOcrItem.GetRightWordsOrderByMaxWidth(ocrResults.GetPage(Page), valreza.AF.Common.PageOcr.WordType.Word);
                if (nextWords != null && nextWords.Length > 0)
                {
                    // A field ending at x 300 with height 15 accepts a word starting before 345,
                    // and a word at 345 or beyond is left alone.
                    if (nextWords[0].Region.Left < (datType.Region.Right + datType.Region.Height * 3))
                    {
                        // Text and region are both updated, so the widened field's text stays
                        // matched to its bounding box.
                        datType.Text = datType.Text + " " + nextWords[0].Text;
                        datType.Region = datType.Region.ConnectRectangle(nextWords[0].Region);
                    }
                }
            }

            //Untertyp
            datType = _results.GetResult("Untertyp_DAT", Page);
            if (datType != null)
            {
                var nextWords = datType.LinkedOcrItem.GetRightWordsOrderByMaxWidth(ocrResults.GetPage(Page), valreza.AF.Common.PageOcr.WordType.Word);
                if (nextWords != null && nextWords.Length > 0)
                {
                    if (nextWords[0].Region.Left < (datType.Region.Right + datType.Region.Height * 3))
                    {
                        datType.Text = datType.Text + " " + nextWords[0].Text;
                        datType.Region = datType.Region.ConnectRectangle(nextWords[0].Region);
                    }
                }
            }

            return base.Analyze();
        }
    }
}
