/*
 * Builds plain-text dumps of three kinds of row collections: validation input rows, grid rows and
 * recognized line-item rows. Each public method starts with an empty line and a header, then
 * writes one line per row of quoted name/value pairs. Grid and line-item values pass through
 * AdjustValues, so a value containing newlines cannot split its row across several lines.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Validation;

namespace valreza.CompletionV2.WinForm.Tools
{
    public class LineItemRowPrinter
    {
        /// <summary>
        /// Convert a ValidationInputRow to string 
        /// </summary>
        /// <param name="rows"></param>
        /// <returns>String</returns>
        public string ValidationInputRowToString(List<ValidationInputRow> rows)
        {
            // Reduce duration to evaluate string; add content outside of for loops
            StringBuilder sb = new StringBuilder();
            sb.AppendLine();

            sb.AppendLine("### ValidationInputRow ###");
            foreach (var inputRow in rows)
            {
                // Only these four fields are printed, each wrapped in single quotes and followed
                // by a space.
                sb.AppendFormat("RowId: '{0}' ", inputRow.RowId);
                sb.AppendFormat("Art: '{0}' ", inputRow.ArticleNumber.Value);
                sb.AppendFormat("BookingCode: '{0}' ", inputRow.BookingCode.Value);
                sb.AppendFormat("SinglePrice: '{0}' ", inputRow.SinglePriceNetAfterDiscount.Value);
                sb.AppendLine();
            }

            return sb.ToString();
        }

        private string AdjustValues(object o)
        {
            // A null value prints as empty quotes, for example Name: ''.
            if (o != null)
            {
                string s = o.ToString();
                // Only the exact Environment.NewLine sequence is removed, so a lone line break
                // that differs from it stays in the text.
                return s.Replace(System.Environment.NewLine, "");
            }
            return string.Empty;
        }

        /// <summary>
        /// Convert a DataGridViewRow to string
        /// </summary>
        /// <param name="rows"></param>
        /// <returns>String</returns>
        public string DataGridViewRowToString(DataGridViewRowCollection rows)
        {
            // Reduce duration to evaluate string; add content outside of for loops
            StringBuilder sb = new StringBuilder();
            sb.AppendLine();

            sb.AppendLine("### DataGridViewRow ###");
            foreach (DataGridViewRow row in rows)
            {
                // The grid's placeholder row for entering new data is skipped.
                if (row.IsNewRow)
                {
                    continue;
                }

                sb.AppendFormat("Index: '{0}' ", row.Index);
                foreach (DataGridViewCell cell in row.Cells)
                {
                    // Pairs are labelled by the owning column's name and follow the order of the
                    // row's cells.
                    sb.AppendFormat("{0}: '{1}' ", cell.OwningColumn.Name, AdjustValues(cell.Value));
                }
                sb.AppendLine();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Convert a LineItemDataRow to string
        /// </summary>
        /// <param name="rows"></param>
        /// <returns>String</returns>
        public string LineItemDataRowToString(LineItemDataRowCollection rows)
        {
            // Reduce duration to evaluate string; add content outside of for loops
            StringBuilder sb = new StringBuilder();
            sb.AppendLine();

            sb.AppendLine("### LineItemDataRow ###");
            foreach (LineItemDataRow row in rows)
            {
                sb.AppendFormat("Index: '{0}' ", row.Index);
                foreach (LineItemDataCell cell in row.LinkedDataCells)
                {
                    // An empty result here means the internal value was null or its ToString was
                    // empty.
                    string internalValue = AdjustValues(cell.InternalValue);
                    // Falls back to the displayed text, so a cell with a null InternalValue and
                    // Text "12,50" prints '12,50'.
                    if (string.IsNullOrEmpty(internalValue))
                        internalValue = AdjustValues(cell.Text);
                    sb.AppendFormat("{0}: '{1}' ", cell.ArrayName, internalValue);
                }
                sb.AppendLine();
            }

            return sb.ToString();
        }
    }
}
