/*
 * Two constants naming document formats: electronic documents and all other documents.
 */
namespace valreza.CaptureThis.Common.Recognition
{
    public class InternalNameDocumentFormatMapper : InternalNameBase
    {
        public const string ElectronicDocument = "Electronic_Document";

        public const string OtherDocument = "Other_Document";
    }
}
