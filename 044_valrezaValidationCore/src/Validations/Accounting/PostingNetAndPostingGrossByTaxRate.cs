/*
 * Checks each accounting-table row's tax arithmetic: posting gross minus posting net must equal
 * net times the row's tax rate, within the configured rounding and tolerance. Rows are checked in
 * two passes. The first uses the explicit TaxRate cell and the second uses the rate behind
 * TaxRateKey, and every checked row gets its cells marked safe or wrong by calculation. The second
 * pass writes PostingGross and PostingNet again, so a row holding both a rate and a rate key keeps
 * the key pass's verdict on those two cells. The result is true only when the table has rows and
 * no checked row mismatched.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Accounting
{
    public class PostingNetAndPostingGrossByTaxRate : ValidationBase
    {
        public PostingNetAndPostingGrossByTaxRate()
        {
            this.Name = "PostingNetAndPostingGrossByTaxRate";
            this.IsMandatory = true;
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // The rule runs only when an AccountingTable is present in the container.
            return container.ContainsTable("AccountingTable");
        }

        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            return false; // We want to run certainty as well, often the reader is able to get it right, but it does not satisfy the sum check
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // Rates above this limit are read as percentages and divided by 100, so 19 becomes
            // 0.19 while 0.19 stays as it is; a rate of exactly 1 is left untouched.
            int countLimit = 1;
            ValidationInputTable accountTable = container.GetLineItemTable("AccountingTable");

            // Starts true and is cleared by any mismatching row or by a missing or empty table, so
            // true at the end means every checked row passed.
            bool validationHasFailed = true;
            if (accountTable != null && accountTable.Rows.Count > 0)
            {


                foreach (var row in accountTable.Rows)
                {
                    // Rows lacking any of the three values are skipped and keep their validity;
                    // they do not count as failures.
                    if (!row.PostingGross.IsEmpty && !row.PostingNet.IsEmpty && !row.TaxRate.IsEmpty)
                    {
                        // The tax amount is taken as gross minus net, e.g. 119 − 100 = 19.
                        decimal? vat = row.PostingGross.Value - row.PostingNet.Value;

                        decimal? taxRate = row.TaxRate.Value;

                        if (taxRate > countLimit)
                        {
                            taxRate = taxRate / 100M;
                        }

                        // These are the factors whose product should equal the tax amount: with
                        // net 100 and rate 0.19 the product 19 matches the 19 above.
                        List<decimal?> calculatedGross = new List<decimal?> { row.PostingNet.Value, taxRate };

                        if (vat.IsProduct(calculatedGross, Config.RoundProduct, Config.RoundProductDecimals, default(RoundingMode), Config.ProductTolerance))
                        {
                            row.PostingGross.Validity = ValidityContainer.SafeByCalculation;
                            row.PostingNet.Validity = ValidityContainer.SafeByCalculation;
                            row.TaxRate.Validity = ValidityContainer.SafeByCalculation;
                            row.RowStatesChanged = true;
                        }
                        else
                        {
                            row.PostingGross.Validity = ValidityContainer.WrongByCalculation;
                            row.PostingNet.Validity = ValidityContainer.WrongByCalculation;
                            row.TaxRate.Validity = ValidityContainer.WrongByCalculation;
                            row.RowStatesChanged = true;
                            // One mismatching row is enough to make the whole rule fail, but the
                            // loop goes on so every row still gets marked.
                            validationHasFailed = false;
                        }
                    }
                }


                // This second pass uses the rate carried by the tax-rate key; it runs after the
                // first, so its marks on gross and net win for rows that have both a rate and a
                // key.
                foreach (var row in accountTable.Rows)
                {
                    if (!row.PostingGross.IsEmpty && !row.PostingNet.IsEmpty && !row.TaxRateKey.IsEmpty)
                    {
                        decimal? vat = row.PostingGross.Value - row.PostingNet.Value;

                        // The key's DecimalValue goes through the same percentage normalisation as
                        // the plain rate.
                        decimal? taxRate = row.TaxRateKey.Value.DecimalValue;

                        if (taxRate > countLimit)
                        {
                            taxRate = taxRate / 100M;
                        }

                        List<decimal?> calculatedGross = new List<decimal?> { row.PostingNet.Value, taxRate };

                        if (vat.IsProduct(calculatedGross, Config.RoundProduct, Config.RoundProductDecimals, default(RoundingMode), Config.ProductTolerance))
                        {
                            row.PostingGross.Validity = ValidityContainer.SafeByCalculation;
                            row.PostingNet.Validity = ValidityContainer.SafeByCalculation;
                            row.TaxRateKey.Validity = ValidityContainer.SafeByCalculation;
                            row.RowStatesChanged = true;
                        }
                        else
                        {
                            row.PostingGross.Validity = ValidityContainer.WrongByCalculation;
                            row.PostingNet.Validity = ValidityContainer.WrongByCalculation;
                            row.TaxRateKey.Validity = ValidityContainer.WrongByCalculation;
                            row.RowStatesChanged = true;
                            validationHasFailed = false;
                        }
                    }
                }

            }
            else
            {
                // A missing or row-less table counts as a failure.
                validationHasFailed = false;
            }

            return validationHasFailed;
        }
    }
}
