namespace valreza.OcrRecognition
{
    public interface ITextbasedPDFBuilder
    {
        /// <summary>
        /// companyOrganizationvalreZa3 is optional, so callers may omit it.
        /// </summary>
        void CreateTextBasedPDF(string imageFileName, string outputFileName, string companyOrganizationvalreZa3 = null);
    }
}
