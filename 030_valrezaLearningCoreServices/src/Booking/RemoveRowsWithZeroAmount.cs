using System.Linq;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.Learning.Core.Services.Booking
{
    /// <summary>
    /// Removes the rows whose amount (TotalPrice, TotalPriceGross, PostingNet or PostingGross, the
    /// first that the row has) is zero. Rows without an amount cell or with a value that is not a
    /// number stay.
    /// </summary>
    public class RemoveRowsWithZeroAmount
    {
        public void Execute(LineItemDataTable table)
        {
            if (table == null) return;
            var rowsWithZeroAmount = table.Rows
                .Where(row => row.GetCellByInternalNames("TotalPrice", "TotalPriceGross", "PostingNet", "PostingGross")?.InternalValue is decimal amount && amount == 0m)
                .ToList();
            foreach (var row in rowsWithZeroAmount)
            {
                table.Rows.Remove(row);
            }
        }
    }
}
