using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Doctypes;

namespace valreza.Learning.Core.Services.Booking
{
    /// <summary>
    /// Groups the rows of a line item table into a target table: rows whose cells (amounts, the
    /// group id and the selection column aside) are equal become one row with the summed amounts
    /// (decimal values). Every source row and its target row carry the same group id (a Guid) in
    /// the group identifier column, so changes in the grouped table can be written back.
    /// </summary>
    public class LineItemDataTableMerger
    {
        private readonly string _groupIdentifierColumnName;
        private readonly string _selectedColumnName;

        public LineItemDataTableMerger(string groupIdentifierColumnName, string selectedColumnName)
        {
            _groupIdentifierColumnName = groupIdentifierColumnName;
            _selectedColumnName = selectedColumnName;
        }

        /// <summary>
        /// Rebuilds the target's rows from the source (source and target may be the same table);
        /// without merge each source row becomes a group of its own.
        /// </summary>
        public void MergeDataTable(LineItemDataTable source, LineItemDataTable target, Doctype doctype, bool merge = true)
        {
            var groups = merge
                ? source.Rows.GroupBy(GetGroupKey).Select(g => g.ToList()).ToList()
                : source.Rows.Select(r => new List<LineItemDataRow> { r }).ToList();
            var mergedRows = groups.Select(g => new { Rows = g, Cells = SumCells(g), GroupId = Guid.NewGuid().ToString() }).ToList();

            target.ClearRows();
            if (!target.Columns.Contains(_groupIdentifierColumnName))
                target.Columns.Add(_groupIdentifierColumnName);
            foreach (var merged in mergedRows)
            {
                var first = merged.Rows[0];
                var row = target.CreateNewRow();
                row.LineItemTypeId = first.LineItemTypeId;
                row.InternalNameOfLineItemType = first.InternalNameOfLineItemType;
                row.RecognitionSource = first.RecognitionSource;
                foreach (var cell in merged.Cells)
                {
                    if (!target.Columns.Contains(cell.Key))
                        target.Columns.Add(cell.Key);
                    row.AddDataCell(cell.Key, cell.Value.Text, cell.Value.InternalValue);
                }
                row.AddDataCell(_groupIdentifierColumnName, merged.GroupId, merged.GroupId);
                if (!ReferenceEquals(source, target))
                {
                    foreach (var sourceRow in merged.Rows)
                        sourceRow.AddDataCell(_groupIdentifierColumnName, merged.GroupId, merged.GroupId);
                }
            }
        }

        /// <summary>
        /// Writes the texts of the grouped rows back to the original rows of the same group; the
        /// originals keep their own amounts.
        /// </summary>
        public void RefreshFromGroup(LineItemDataTable original, LineItemDataTable grouped)
        {
            foreach (var groupRow in grouped.Rows)
            {
                var groupId = groupRow[_groupIdentifierColumnName]?.Text;
                if (string.IsNullOrEmpty(groupId)) continue;
                foreach (var originalRow in original.Rows.Where(r => r[_groupIdentifierColumnName]?.Text == groupId))
                {
                    foreach (var cell in groupRow.LinkedDataCells.Where(c => IsGroupingCell(c) && c.ColumnName != _groupIdentifierColumnName))
                        originalRow.AddDataCell(cell.ColumnName, cell.Text, cell.InternalValue);
                }
            }
        }

        private string GetGroupKey(LineItemDataRow row)
        {
            return row.LineItemTypeId + "|" + string.Join("|", row.LinkedDataCells.Where(IsGroupingCell)
                .OrderBy(c => c.ColumnName).Select(c => c.ColumnName + "=" + c.Text));
        }

        private bool IsGroupingCell(LineItemDataCell cell)
        {
            return !(cell.InternalValue is decimal) && cell.ColumnName != null
                   && cell.ColumnName != _groupIdentifierColumnName && cell.ColumnName != _selectedColumnName;
        }

        private Dictionary<string, (string Text, object InternalValue)> SumCells(List<LineItemDataRow> rows)
        {
            var cells = new Dictionary<string, (string Text, object InternalValue)>();
            foreach (var cell in rows.SelectMany(r => r.LinkedDataCells).Where(c => c.ColumnName != null && c.ColumnName != _groupIdentifierColumnName))
            {
                if (cell.InternalValue is decimal amount && cells.TryGetValue(cell.ColumnName, out var sum) && sum.InternalValue is decimal sumAmount)
                {
                    var total = sumAmount + amount;
                    cells[cell.ColumnName] = (total.ToStringByDefaultFormat(), total);
                }
                else if (!cells.ContainsKey(cell.ColumnName))
                {
                    cells[cell.ColumnName] = (cell.Text, cell.InternalValue);
                }
            }
            return cells;
        }
    }
}
