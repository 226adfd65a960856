/*
 * Contract that pairs rows of a completion table with rows of a recognition table, plus an
 * Initialize step taking a manager and file name.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.LineItemQs.Manager;

namespace valreza.QualityAssurance.LineItems.Manager
{
    public interface ITableQs
    {
        void Initialize(LineItemQsManager manager, string fileName);

        Dictionary<LineItemDataRow, LineItemDataRow> CreateLinkedRows(LineItemDataTable tableCompletion, LineItemDataTable tableRecognition);
    }
}
