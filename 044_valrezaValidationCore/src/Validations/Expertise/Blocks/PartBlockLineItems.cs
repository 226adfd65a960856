/*
 * Checks each row of the "ErsatzteileESK" table in two ways: the net total as Count times net
 * single price, and, for "Kleinersatzteile" and "UPE" rows, the net total as a rate applied to a
 * category sum. PreValidationCheck stores the table in a field that Validate reads, so it must run
 * first. Each passing check marks the cells it used SafeByCalculation. Validate returns true if
 * any check passed on any row.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.Blocks
{
    public class PartBlockLineItems : ValidationBase
    {
        private ValidationInputTable _partBlockTable;
        public PartBlockLineItems()
        {
            Name = "PartBlockLineItems";
        }

        [PreConditionDescription("[_partBlockTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            _partBlockTable = container.GetLineItemTable("ErsatzteileESK");
            if (_partBlockTable.Equals(ValidationInputTable.Empty))
            {
                return false;
            }
            return true;
        }

        [ValidationDescription("[SinglePrice] * [Count] = [TotalPrice]")]
        [CellExampleHeadlineDescription("[SinglePrice] [Count] [TotalPrice]")]
        [CellExampleDescription("[SAFE] 5 *10 =50; [WRONG] 5 *10 =20")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Counts below this are taken as a rate already, and counts of 1 or more as percent
            // divided by 100, so 3 becomes 0.03 and 0.5 stays 0.5.
            int hundredCent = 1;
            bool result = false;
            // These are only the "Ersatzteile" rows, whose summed totals are the base for UPE
            // rows; the sum stays null when there are none.
            List<ValidationInputRow> rowsToIgnoreSum = _partBlockTable.Rows.Where(v => v.Category.Value != null && v.Category.Value.Equals("Ersatzteile")).ToList();
            decimal? sumIgnored = null;
            if (rowsToIgnoreSum.Count > 0)
            {
                 sumIgnored = rowsToIgnoreSum.Sum(v => v.TotalPriceNetAfterDiscount.Value);
            }
           
            // The base for Kleinersatzteile rows covers both Ersatzteile and UPE totals. It is
            // computed only when rowsToIgnoreSum is non-empty, so with UPE rows but no Ersatzteile
            // rows it stays null.
            List<ValidationInputRow> rowsToCheckSum = _partBlockTable.Rows.Where(v => v.Category.Value != null && (v.Category.Value.Equals("Ersatzteile") || v.Category.Value.Equals("UPE"))).ToList();
            decimal? sumChecked = null;
            if (rowsToIgnoreSum.Count > 0)
            {
                sumChecked = rowsToCheckSum.Sum(v => v.TotalPriceNetAfterDiscount.Value);
            }
            
            foreach (var row in _partBlockTable.Rows)
            {
                List<decimal?> rowProductSum = new List<decimal?> { row.Count.Value, row.SinglePriceNetAfterDiscount.Value };
                // Applies to every row whatever its category, using rounding and tolerance from
                // Config; a row may also pass a category check below, and result only ever changes
                // from false to true.
                if (row.TotalPriceNetAfterDiscount.Value.IsProduct(rowProductSum, Config.RoundProduct, Config.RoundProductDecimals, default(RoundingMode), Config.ProductTolerance))
                {
                    row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    row.Count.Validity = ValidityContainer.SafeByCalculation;
                    row.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    result = true;
                }
                if(row.Category.Value != null && row.Category.Value.Equals("Kleinersatzteile") && row.Count.Value.HasValue)
                {
                    decimal? kleinersatzteileValue = row.Count.Value < hundredCent
                        ? row.Count.Value
                        : row.Count.Value / 100;
                    // E.g. sumChecked 200 and Count 3 give a rate of 0.03, which is tested against
                    // the row total with 200 as the other factor.
                    List<decimal?> rowProductSum4Kleinersatzteile = new List<decimal?> { sumChecked, kleinersatzteileValue };

                    if (row.TotalPriceNetAfterDiscount.Value.IsProduct(rowProductSum4Kleinersatzteile, Config.RoundProduct, Config.RoundProductDecimals, default(RoundingMode), Config.ProductTolerance))
                    {
                        row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row.Count.Validity = ValidityContainer.SafeByCalculation;
                        row.Category.Validity = ValidityContainer.SafeByCalculation;
                        result = true;
                    }
                    // Second chance for a 2 percent row: the rate must be within 0.001 of 0.02 and
                    // the Count's text must begin with "2". Count 2.05 qualifies, but 0.02 does
                    // not, since its text starts with "0".
                    if (kleinersatzteileValue.IsSimilar(0.02m, 0.001m) && row.Count.Value.ToString().StartsWith("2"))
                    {
                        var rowValidation = new List<decimal?> { sumChecked, 0.02m };
                        if (row.TotalPriceNetAfterDiscount.Value.IsProduct(rowValidation, Config.RoundProduct, Config.RoundProductDecimals, default(RoundingMode), Config.ProductTolerance))
                        {
                            // The read Count is overwritten with 2, so 2.05 becomes 2.
                            row.Count.Value = 2;
                            row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                            row.Count.Validity = ValidityContainer.SafeByCalculation;
                            row.Category.Validity = ValidityContainer.SafeByCalculation;
                            result = true;
                        }
                    }
                }
                if (row.Category.Value != null && row.Category.Value.Equals("UPE") && row.Count.Value.HasValue)
                {
                    decimal? upeValue = row.Count.Value < hundredCent
                        ? row.Count.Value
                        : row.Count.Value / 100;
                    // UPE rows use the same rate but apply it to the Ersatzteile-only sum, so a
                    // UPE row's own total is not part of its base.
                    List<decimal?> rowProductSum4UPE = new List<decimal?> { sumIgnored, upeValue };

                    if (row.TotalPriceNetAfterDiscount.Value.IsProduct(rowProductSum4UPE, Config.RoundProduct, Config.RoundProductDecimals, default(RoundingMode), Config.ProductTolerance))
                    {
                        row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row.Count.Validity = ValidityContainer.SafeByCalculation;
                        row.Category.Validity = ValidityContainer.SafeByCalculation;
                        result = true;
                    }
                }
            }
            return result;
        }
    }
}
