/*
 * Fills in missing gross amounts in a recognised line-item table after the script has run. Process
 * does nothing unless the table and both column names are set. It takes the tax rate from the
 * TaxRate result when that text parses, and otherwise uses the default. Each row with a parsable
 * net cell and no gross cell then gets a calculated gross cell, and the gross column is created
 * the first time one is needed.
 */
using System;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.PostScriptActions;

namespace valreza.Recognition.Analyzer
{
    /// <summary>
    /// After the script: every row of the table that has a net amount but no gross amount gets
    /// the gross amount, the net amount plus the document's tax rate (field TaxRate, else 19 %).
    /// </summary>
    [Serializable]
    public class CalculateGrossLine : PostScriptActionBase
    {
        private const decimal DefaultTaxRate = 19m;

        public string TableName { get; set; }

        public string ColumnGrossAmount { get; set; }

        public string ColumnNetAmount { get; set; }

        public override void Process()
        {
            var table = _results.GetTable(TableName);
            if (table == null || String.IsNullOrEmpty(ColumnGrossAmount) || String.IsNullOrEmpty(ColumnNetAmount))
                return;

            var culture = GetCulture();
            decimal taxRate = DefaultTaxRate;
            var taxRateResult = _results.GetResult("TaxRate");
            if (taxRateResult != null)
            {
                // The percent sign is stripped so that text such as "7 %" parses as 7 in the
                // document culture; unparsable text leaves the default in place.
                var rate = taxRateResult.Text.Replace("%", "").Trim().ConvertAmount(culture);
                if (rate.HasValue)
                    taxRate = rate.Value;
            }

            // Iterates over a copy of the rows because cells and columns are added inside the
            // loop.
            foreach (var row in table.Rows.ToList())
            {
                var netCell = row[ColumnNetAmount];
                // Existing gross cells are never overwritten, and rows without a net cell are
                // skipped.
                if (netCell == null || row[ColumnGrossAmount] != null)
                    continue;
                var net = netCell.Text.ConvertAmount(culture);
                if (!net.HasValue)
                    continue;

                // Rounds to two decimals with ties away from zero. Net 12.34 at 7 % gives 13.2038,
                // stored as 13.20, and net 0.50 at 5 % gives 0.525, which becomes 0.53 rather than
                // the banker's 0.52.
                var gross = Math.Round(net.Value * (1 + taxRate / 100m), 2, MidpointRounding.AwayFromZero);
                if (table.Columns[ColumnGrossAmount] == null)
                    table.Columns.Add(ColumnGrossAmount);
                // The text is formatted with group separators in the document culture, the decimal
                // is kept as the cell value, and the cell sits on the net cell's page.
                row.AddDataCell(ColumnGrossAmount, gross.ToString("N2", culture), gross, validity: ValidityContainer.SafeByCalculation, page: netCell.Page);
            }
        }

        public override string ToString()
        {
            return "Calculate gross amount of line items";
        }
    }
}
