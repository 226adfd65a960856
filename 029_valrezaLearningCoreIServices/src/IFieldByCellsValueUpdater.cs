/*
 * All four overloads share one name, which describes filling a header field from a
 * LineItemDataTable when the table's values for that field are all equal. They target either a
 * RecognitionDocument or a DocumentContainer, and each target has one form with a Profile and the
 * changed field's internal name and one form without them.
 */
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
namespace valreza.Learning.Core.IServices
{
    public interface IFieldByCellsValueUpdater
    {
        void SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(LineItemDataTable lineItemDataTable, RecognitionDocument recognitionDocument, Profile profile, string internalNameOfFieldThatHasChanged);

        void SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(LineItemDataTable lineItemDataTable, DocumentContainer documentContainer, Profile profile, string internalNameOfFieldThatHasChanged);

        void SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(LineItemDataTable lineItemDataTable, RecognitionDocument recognitionDocument);

        void SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(LineItemDataTable lineItemDataTable, DocumentContainer documentContainer);
    }
}
