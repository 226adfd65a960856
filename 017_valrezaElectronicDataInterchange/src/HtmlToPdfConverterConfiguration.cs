/*
 * Carries four page margins that ConvertHtmlToPdf copies onto the converter when supplied.
 */
namespace valreza.ElectronicDataInterchange
{
    public class HtmlToPdfConverterConfiguration
    {
        public int HtmlPageMarginBottom { get; set; }
        public int HtmlPageMarginTop { get; set; }
        public int HtmlPageMarginLeft { get; set; }
        public int HtmlPageMarginRight { get; set; }
    }
}
