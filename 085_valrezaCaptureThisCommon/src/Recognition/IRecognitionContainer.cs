/*
 * Stores recognition results per field: text and internal value are set together with name and id,
 * and read back by name. Validity is addressed by id or name, and regions by name. Line-item
 * tables are looked up by name or id, and final tables are added separately.
 */
using System.Drawing;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// Container für die Erkennungs Ergebnisse
    /// </summary>
    public interface IRecognitionContainer
    {
        string GetResultText(string fieldName);
        object GetResultInternalValue(string fieldName);
        void SetResultTextAndInternalValue(string value, object internalValue, string fieldName, int fieldId);
        void SetValidity(int fieldId, ValidityContainer validity);
        LineItemDataTable GetTable(string tableName);
        LineItemDataTable GetTable(int tableId);
        void AddFinalTable(LineItemDataTable table);
        ValidityContainer GetValidity(int fieldId);
        Rectangle GetRegion(string fieldName);
        ValidityContainer GetValidity(string fieldName);
    }
}
