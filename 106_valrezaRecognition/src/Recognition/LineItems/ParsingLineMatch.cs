/*
 * Carries the values captured from one OCR line by the line-item patterns, together with that
 * line, so table cells and their regions can be built afterwards.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;

namespace valreza.Recognition.Recognition.LineItems
{
    class ParsingLineMatch
    {
        public OcrLine OcrLine { get; set; }

        public string ArticleNumber { get; set; }
        public string Description { get; set; }
        public string UnitPrice { get; set; }
        public string AW { get; set; }
        public decimal? AwDecimal { get; set; }
        public string TotalPrice { get; set; }
        public string Discount { get; set; }
    }
}
