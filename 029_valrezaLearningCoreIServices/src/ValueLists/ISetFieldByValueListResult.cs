/*
 * Declares the outcome of setting a field from a value list: target field, text, internal value,
 * source, and flags for writing to the control and to the document container.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.IServices.ValueLists
{
    public interface ISetFieldByValueListResult
    {
        bool WriteDataToControl { get; set; }
        bool WriteDataToDocumentContainer { get; set; }
        string Text { get; set; }
        object Internalvalue { get; set; }
        RecognitionSource RecognitionSource { get; set; }
        Field TargetField { get; set; }
    }
}
