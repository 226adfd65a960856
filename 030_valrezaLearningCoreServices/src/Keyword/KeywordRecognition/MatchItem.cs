using System.Drawing;
using valreza.AF.Common.PageOcr;

namespace valreza.Learning.Core.Services.Keyword.KeywordRecognition
{
    /// <summary>
    /// A keyword candidate of <see cref="LearningKeywordSearch"/> with its scores.
    /// </summary>
    public class MatchItem
    {
        public OcrItem Item { get; set; }

        public int Percent { get; set; }

        public int PercentWithoutSpecialChars { get; set; }

        public Rectangle Region
        {
            get { return Item.Region; }
        }
    }
}
