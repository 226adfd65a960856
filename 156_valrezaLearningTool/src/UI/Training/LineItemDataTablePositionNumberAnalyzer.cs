using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.LearningTool.UI.Training
{
    /// <summary>
    /// Checks the position numbers of a line-item table for gaps.
    /// </summary>
    public static class LineItemDataTablePositionNumberAnalyzer
    {
        /// <summary>
        /// A message naming the position numbers missing between the lowest and the highest one
        /// of the table; empty when there is no gap or no position number column.
        /// </summary>
        public static string CheckForMissingRows(LineItemDataTable table)
        {
            var column = table?.GetColumnByInternalName("PositionNumber");
            if (column == null) return string.Empty;
            var numbers = new SortedSet<int>();
            foreach (var row in table.Rows)
            {
                var text = row[column.ColumnName]?.Text;
                if (int.TryParse(text?.Trim(), out var number)) numbers.Add(number);
            }
            if (numbers.Count < 2) return string.Empty;
            var missing = Enumerable.Range(numbers.Min, numbers.Max - numbers.Min + 1).Where(n => !numbers.Contains(n)).ToList();
            return missing.Any() ? "Fehlende Positionsnummern: " + string.Join(", ", missing) : string.Empty;
        }
    }
}
