using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.LineItemQs.Manager;

namespace valreza.QualityAssurance.LineItems.Manager
{
    /// <summary>
    /// Links invoice rows: first rows that match in every configured column, then the rest by
    /// article number and then by total price.
    /// </summary>
    [System.Serializable]
    public class InvoiceTableQs : ITableQs
    {
        private LineItemQsManager _manager;

        public void Initialize(LineItemQsManager manager, string fileName)
        {
            _manager = manager;
        }

        public Dictionary<LineItemDataRow, LineItemDataRow> CreateLinkedRows(LineItemDataTable tableCompletion, LineItemDataTable tableRecognition)
        {
            var checker = new LinkedRowChecker(tableCompletion, tableRecognition);
            var columns = _manager.LineItemConfig.ConfigColumns;
            checker.Check(columns.ToArray());
            foreach (var internalName in new[] { "ArticleNo", "TotalPrice" })
            {
                var column = columns.FirstOrDefault(c => c.InternalName == internalName);
                if (column != null)
                    checker.Check(column);
            }
            return checker.LinkedRowPairs;
        }
    }
}
