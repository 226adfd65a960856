/*
 * Declares the data for setting a field from a value list: field names, text, recognition source
 * and validity.
 */
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.IServices.ValueLists
{
    public interface ISetFieldByValueListData
    {
        string InternalFieldName { get;  set;}
        string FieldName { get; set; }
        string Text { get; set; }
        RecognitionSource RecognitionSource { get; set; }
        ValidityContainer ValidityContainer { get; set; }
    }
}
