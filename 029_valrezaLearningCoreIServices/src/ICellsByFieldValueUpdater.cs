using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// Writes document field values into line item cells named "Field_" plus the field name.
    /// </summary>
    public interface ICellsByFieldValueUpdater
    {
        /// <summary>
        /// Add field values to specific headers as a cell.
        /// Cell internal name is "Field_" + the actual field name.
        /// </summary>
        void FillCellsByFieldValues(RecognitionDocument document, LineItemTable tableStructure, LineItemDataTableFactory lineItemDataTableFactory, LineItemDataTable dataTable);

        /// <summary>
        /// Add field values to specific headers as a cell.
        /// Cell internal name is "Field_" + the actual field name.
        /// </summary>
        void FillCellsByFieldValues(DocumentContainer documentContainer, LineItemTable tableStructure, LineItemDataTableFactory lineItemDataTableFactory, LineItemDataTable dataTable);
    }
}
