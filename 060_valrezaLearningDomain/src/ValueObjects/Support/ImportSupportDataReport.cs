/*
 * One support-import result row: the document's barcode and id, a message and details.
 */
namespace valreza.Learning.Domain.ValueObjects.Support
{
    public class ImportSupportDataReport
    {
        public string Barcode { get; set; }
        public string DocumentId { get; set; }
        public string Message { get; set; }
        public string Details { get; set; }
    }
}
