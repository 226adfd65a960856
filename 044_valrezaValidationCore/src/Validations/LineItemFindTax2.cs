/*
 * Assigns the second tax rate to line items by finding a subset of row tax amounts that adds up to
 * the stated Vat2. Validate turns each eligible row's sign-corrected net amount into a tax amount
 * at the rate-2 factor. It subtracts rows already confirmed at rate 2 from the target and groups
 * the remaining candidates by amount in vatValuesAndIds. It then asks LineItemSumCalculator for a
 * match in three increasingly loose passes, the last on four-decimal amounts that
 * MapToRoundedValues translates back. If duplicate amounts make the matched rows ambiguous it
 * changes nothing; otherwise matched rows receive the container's TaxRate2 and a default tax key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class LineItemFindTax2 : ValidationBase
    {
        public LineItemFindTax2()
        {
            Name = "LineItemFindTax2";

            RelevantFields = new List<IInputFieldBaseInformation>();
        }

        [Input.PreConditionDescription("[Vat2]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.Vat2.IsNullOrDefault) return false;
            // A Vat2 of zero gives no sum to search for, so the check stops here rather than
            // running the time-limited subset search.
            if (container.Vat2.Value == 0m) return false;  //Performance
            return true;
        }

        // Vat2 beinhaltet den genauen Steuerwert - somit sollten die Summen einfach aufgehen

        [Input.ValidationDescription("[BaseTaxRate1] * [TotalPrice] = [TaxRate]")]
        [Input.CellExampleHeadlineDescription("[BaseTaxRate1] [TotalPrice] [TaxRate]")]
        [Input.CellExampleDescription("[SAFE] 0.07 *100 =7; [WRONG] 0.07 *100 =40")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Divisor for rates given as percentages, e.g. a TaxRate2 of 7 becomes the factor
            // 0.07.
            int roundDecimals = 100;
            int debitSign = 1;
            // creditSign negates the net amount of rows not treated as debit, so their tax amounts
            // count against the sum.
            int creditSign = -1;

            bool changedSomething = false;

            var allRows = new List<decimal?>();
            var rows = new List<decimal?>();
            var additionalMatchingRows = new List<decimal?>();

            Dictionary<decimal, List<Guid>> vatValuesAndIds = new Dictionary<decimal, List<Guid>>();

            decimal? sumNet = container.Vat2.Value;

            // The configured rate-2 factor is replaced by the container's own TaxRate2 divided by
            // 100 when that field has a value; every row's tax amount is computed with this
            // factor.
            decimal? baseTaxRate2AsFactor = Config.BaseTaxRate2AsFactor;
            if (container.TaxRate2.HasValue)
                baseTaxRate2AsFactor = container.TaxRate2.Value / roundDecimals;

            foreach (ValidationInputRow row in container.LineItems.Rows)
            {
                if (row.TotalPriceNetAfterDiscount.IsEmpty)
                {
                    continue;    // Skip zero sum rows - no calc
                }

                decimal? machineGroupTaxRate1;
                // debitSign doubles as a threshold here: a row rate above 1 is taken as a
                // percentage and divided by 100, otherwise it is used as a factor, so 7 and 0.07
                // both compare as 0.07 against the configured rate-2 factors below.
                if (row.TaxRate.Value > debitSign)
                    machineGroupTaxRate1 = row.TaxRate.Value / roundDecimals;
                else
                    machineGroupTaxRate1 = row.TaxRate.Value;

                // Rows whose rate is neither configured rate-2 factor are left out only when that
                // rate is confirmed by database, calculation or user input; unconfirmed rows with
                // any rate stay candidates.
                if (machineGroupTaxRate1 != Config.BaseTaxRate2AsFactor
                        && machineGroupTaxRate1 != Config.BaseTaxRate2AlternativeAsFactor)
                {
                    if (row.TaxRate.Validity == ValidityContainer.SafeByDatabase
                            || row.TaxRate.IsUserInput
                            || row.TaxRate.Validity == ValidityContainer.SafeByCalculation)
                    {
                        continue;
                    }
                }

                decimal? totalPriceTemp = row.TotalPriceNetAfterDiscount.ValueOrCalculatedValueOrDefault;
                // A blank sign or the value "H" keeps the amount as it is; any other sign value
                // negates it before the tax amount is computed.
                bool isDebit = string.IsNullOrWhiteSpace(row.DebitAndCreditSign.Value) || row.DebitAndCreditSign.Value == "H";
                if (!isDebit)
                {
                    totalPriceTemp = totalPriceTemp * creditSign;
                }
                var factors = new List<decimal?>() { totalPriceTemp, baseTaxRate2AsFactor };
                // product uses the configured rounding and is the value later matched and written
                // back per row; productForSum is requested with 4 decimals and is used only by the
                // last search pass, e.g. 33.33 * 0.07 = 2.3331 keeps its four decimals there.
                decimal? product = factors.CalculateProduct(Config.RoundProduct, Config.RoundProductDecimals);
                decimal? productForSum = factors.CalculateProduct(Config.RoundProduct, 4);
                // A null product means no tax amount could be formed, so the row takes no part in
                // the search.
                if (product == null)
                    continue; //no calculations possible

                // 2021-04-29: In some cases of distribution invoices from CS the sums were not matching because of different rounding
                // on item level the invoice ZUE_CX87-2021-040195 was processed with de DT version of the recognition software and it worked
                // so the first take is to change the rounding on line item level. Since we are calculating vat2 * 100%
                // (so this is determining the summands for the sum) we just add 4 decimals and don't round to only two

                if (machineGroupTaxRate1 == Config.BaseTaxRate2AsFactor
                        || machineGroupTaxRate1 == Config.BaseTaxRate2AlternativeAsFactor
                        )
                {
                    if (row.TaxRate.Validity == ValidityContainer.SafeByCalculation
                        || row.TaxRate.Validity == ValidityContainer.SafeByDatabase
                        || row.TaxRate.IsUserInput)
                    {
                        // Rows already confirmed at a rate-2 factor are not searched; their tax
                        // amount is taken off sumNet so the search only has to explain the rest of
                        // Vat2, e.g. a Vat2 of 10.00 minus a confirmed 3.00 leaves 7.00.
                        additionalMatchingRows.Add(product);    // additional row already with tax rate
                        sumNet = sumNet - product;
                        continue;
                    }
                }

                // Rows with the same product share one key, so the later duplicate check can see
                // how many rows a matched amount could belong to; allRows and rows are filled in
                // the same order, keeping their indexes aligned for MapToRoundedValues.
                if (!vatValuesAndIds.ContainsKey(product.Value))
                {
                    vatValuesAndIds.Add(product.Value, new List<Guid>());
                }
                vatValuesAndIds[product.Value].Add(row.RowId);
                allRows.Add(product);
                rows.Add(productForSum);
            }
            var lineItemSumCalculator = new LineItemSumCalculator();

            // Only with a debugger attached are the candidate amounts written to debug output,
            // joined by semicolons.
            if (Debugger.IsAttached)
            {
                List<string> allRowsAmounts = new List<string>();
                foreach (decimal? d in allRows)
                {
                    allRowsAmounts.Add(d.ToString());
                }
                string all = string.Join(";", allRowsAmounts);
                Debug.WriteLine(all);
            }

            // First pass looks for an exact subset sum with zero tolerance within the configured
            // time limit.
            List<decimal> matchingRowsForSum = lineItemSumCalculator.CheckPossibleSums(allRows, sumNet, 0m, Config.MaximumMillisecondsForSumCalculation);
            if (matchingRowsForSum == null || matchingRowsForSum.Count <= 0)
            {
                // Second pass retries the same rounded amounts with the configured tolerance.
                matchingRowsForSum = lineItemSumCalculator.CheckPossibleSums(allRows, sumNet, Config.SumTolerance, Config.MaximumMillisecondsForSumCalculation);
            }

            if (matchingRowsForSum == null || matchingRowsForSum.Count <= 0)
            {
                // Last pass searches the four-decimal amounts, and the result is mapped back to
                // the rounded products because vatValuesAndIds is keyed by rounded products and
                // the lookups below would otherwise find nothing.
                matchingRowsForSum = lineItemSumCalculator.CheckPossibleSums(rows, sumNet, Config.SumTolerance, Config.MaximumMillisecondsForSumCalculation);
                matchingRowsForSum = MapToRoundedValues(matchingRowsForSum, rows, allRows);
            }

            if (matchingRowsForSum != null && matchingRowsForSum.Count > 0)
            {
                // Each key of vatValuesAndIds that appears in the match is listed once, even if
                // the match holds it several times.
                var matchingVatValues = vatValuesAndIds.Keys.Where(v => matchingRowsForSum.Contains(v));
                var matchingVatValuesAsArray = matchingVatValues as decimal[] ?? matchingVatValues.ToArray();
                // count is the number of candidate rows; when every candidate is in the match, no
                // row can be mistaken for another and the ambiguity check is skipped.
                var count = vatValuesAndIds.Values.Sum(v => v.Count);
                if (count != matchingRowsForSum.Count)
                {
                    foreach (var vatValue in matchingVatValuesAsArray)
                    {
                        if (vatValuesAndIds[vatValue].Count > 1)
                        {
                            // when several rows have exactly the same value we can't assume that we are right
                            // in this case it might be better to be safe by typics.
                            if (vatValuesAndIds[vatValue].Count != matchingRowsForSum.Count(x => x == vatValue))
                            {
                                // If two rows both hold 1.40 but the match uses 1.40 only once,
                                // there is no telling which row belongs to the sum, so the method
                                // leaves before any row is changed and returns false.
                                return changedSomething;
                            }
                        }
                    }
                }

                foreach (var vatValue in matchingVatValuesAsArray)
                {
                    foreach (var rowId in vatValuesAndIds[vatValue])
                    {
                        ValidationInputRow row = container.LineItems.Rows.First(v => v.RowId == rowId);
                        // Rows whose tax rate is filled from learning keep it, and in the
                        // Completion environment no row is changed at all.
                        if ((row.TaxRate.IsEmpty || !row.TaxRate.RecognitionSource.IsLearning()) && this.CurrentValidationEnvironment != ValidationEnvironment.Completion)
                        {
                            // The rate is written only when NetTotal is not user input and
                            // TaxRate2 has a value; otherwise the row is still flagged as changed
                            // and counted in changedSomething.
                            if (container.NetTotal.IsUserInput == false && container.TaxRate2.HasValue)
                            {
                                decimal? baseTaxrate2 = container.TaxRate2.Value;
                                row.TaxRate.Value = baseTaxrate2;
                                row.TaxRate.CalculatedValue = baseTaxrate2;
                                row.TaxRate.Validity = ValidityContainer.SafeByCalculation;
                                // The default tax key for the written rate comes from
                                // configuration and is applied through SetDefaultTaxRateKey.
                                IValueRow taxRate2KeyValueRow = Config.GetDefaultTaxRateKeyForTaxRate(baseTaxrate2);
                                this.SetDefaultTaxRateKey(row, row.TaxRateKey, taxRate2KeyValueRow);
                            }

                            row.RowStatesChanged = true;
                            row.RowValuesChanged = true;
                            row.TaxRate.IsUserInput = false; //if we change this the user can also change this value
                            changedSomething = true;
                        }
                    }
                }
            }

            // True only when at least one matched row was updated.
            return changedSomething;
        }

        /// <summary>
        /// Each match takes the first unused index with an equal precise value and yields the
        /// rounded value at that index, so duplicates consume separate rows; e.g. precise [2.3331,
        /// 2.3331, 1.05], rounded [2.33, 2.33, 1.05] and matches [2.3331, 2.3331] give [2.33,
        /// 2.33]. A match with no free equal entry is dropped, and a null match list returns null.
        /// </summary>
        internal static List<decimal> MapToRoundedValues(List<decimal> matches, List<decimal?> preciseValues, List<decimal?> roundedValues)
        {
            if (matches == null) return null;
            var used = new bool[preciseValues.Count];
            var result = new List<decimal>();
            foreach (var match in matches)
            {
                for (int i = 0; i < preciseValues.Count; i++)
                {
                    if (!used[i] && preciseValues[i] == match)
                    {
                        used[i] = true;
                        result.Add(roundedValues[i].Value);
                        break;
                    }
                }
            }
            return result;
        }
    }
}
