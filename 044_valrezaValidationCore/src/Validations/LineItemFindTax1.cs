using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Finds the line items whose taxed prices add up to Vat1 and assigns them tax rate 1.
    /// </summary>
    public class LineItemFindTax1 : ValidationBase
    {
        public LineItemFindTax1()
        {
            Name = "LineItemFindTax1";
            RelevantFields = new List<IInputFieldBaseInformation>();
        }

        [PreConditionDescription("[Vat1]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Without a Vat1 there is no target sum to match.
            if (container.Vat1.IsNullOrDefault) // Vat1 ist entweder KI oder user input
            {
                return false;
            }

            // A target of zero would be matched trivially, for instance by an empty subset.
            if (container.Vat1.Value == 0) // wenn die KI den Vat1 mit 0 gefunden hat, macht diese Validierung keinen Sinn.
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[TaxRate] / 100 = [BaseTaxRate1] * [TotalPrice]")]
        [CellExampleHeadlineDescription("[TaxRate] [Result] [BaseTaxRate1] [TotalPrice]")]
        [CellExampleDescription("[SAFE] 19 =19= 0.19 *100; [WRONG] 40 =40= 0.19 *100")]
        protected override bool Validate(ValidationInputContainer container)
        {
            var oneInHundred = 100;
            var normalDebitFactor = 1;
            var inverseDebitFactor = -1;

            var anyChangesMade = false;

            // key=totalPriceWithTax, value = rowId
            var listOfPotentialMatchingRows = new Dictionary<decimal, List<Guid>>();
            var totalPricesToCheck = new List<decimal?>();
            var totalPriceNetToCheck = new List<decimal?>();
            var prices = new List<decimal?>();

            var bestGuessVAT1 = container.Vat1.Value;
            var taxRate1 = Config.BaseTaxRate1AsFactor;
            if (container.TaxRate1.HasValue)
            {
                // TaxRate1 is stored as a percentage; for example, 19 becomes 0.19.
                taxRate1 = container.TaxRate1.Value / oneInHundred;
            }

            foreach (var lineItem in container.LineItems.Rows)
            {
                if (lineItem.TotalPriceNetAfterDiscount.IsEmpty)
                {
                    continue;
                }

                var taxFactor = lineItem.TaxRate.Value;
                // Rates above 1 are treated as percentages and turned into factors, so 19 becomes
                // 0.19 while 0.19 stays as it is.
                if (taxFactor > normalDebitFactor)
                {
                    taxFactor = lineItem.TaxRate.Value / oneInHundred;
                }

                // Rows with a confirmed rate other than rate 1 or its alternative are excluded
                // from the matching.
                if (taxFactor != Config.BaseTaxRate1AsFactor && taxFactor != Config.BaseTaxRate1AlternativeAsFactor && (lineItem.TaxRate.Validity == ValidityContainer.SafeByDatabase || lineItem.TaxRate.IsUserInput || lineItem.TaxRate.Validity == ValidityContainer.SafeByCalculation))
                {
                    continue;
                }

                var totalPrice = lineItem.TotalPriceNetAfterDiscount.ValueOrCalculatedValueOrDefault;

                // An empty sign or "H" keeps the price as it is; any other sign negates it.
                var isCredit = string.IsNullOrWhiteSpace(lineItem.DebitAndCreditSign.Value) || lineItem.DebitAndCreditSign.Value == "H";
                if (!isCredit)
                {
                    totalPrice = totalPrice * inverseDebitFactor;
                }

                var list = new List<decimal?> { totalPrice, taxRate1 };
                var totalPriceWithTaxRounded = list.CalculateProduct(Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile);
                // A second product with 4 decimals is kept as a fallback for when rounding stops
                // the sums from matching.
                var totalPriceWithTaxNotRounded = list.CalculateProduct(Config.RoundProduct, 4, RoundingMode.Mercantile);

                // wenn nichts berechnet werden kann, weiter zu betrachtendem Eintrag
                if (totalPriceWithTaxRounded == null)
                {
                    continue;
                }

                // falls ein tax rate von 19 oder 7 in der Übersetzungstabelle gefunden wurde,
                // vertraue dem system
                if (taxFactor == Config.BaseTaxRate1AsFactor || taxFactor == Config.BaseTaxRate1AlternativeAsFactor)
                {
                    // Rows whose rate 1 is already confirmed are not searched again; their tax is
                    // taken off the target, so only the remainder has to be matched.
                    if (lineItem.TaxRate.Validity == ValidityContainer.SafeByCalculation || lineItem.TaxRate.Validity == ValidityContainer.SafeByDatabase || lineItem.TaxRate.IsUserInput) // spezialfall 2005 wobei beim zeilensuchlauf vat1 auf bau aber nicht update in der db passierte.
                    {
                        prices.Add(totalPriceWithTaxRounded);

                        bestGuessVAT1 = bestGuessVAT1 - totalPriceWithTaxRounded;

                        continue;
                    }
                }

                // Rows with the same taxed price share one key, so the search result maps back to
                // every row that has that value.
                if (!listOfPotentialMatchingRows.ContainsKey(totalPriceWithTaxRounded.Value))
                {
                    listOfPotentialMatchingRows.Add(totalPriceWithTaxRounded.Value, new List<Guid>());
                }

                listOfPotentialMatchingRows[totalPriceWithTaxRounded.Value].Add(lineItem.RowId);
                totalPricesToCheck.Add(totalPriceWithTaxRounded);
                totalPriceNetToCheck.Add(totalPriceWithTaxNotRounded);
            }

            LineItemSumCalculator lineItemSumCalculator = new LineItemSumCalculator();

            if (Debugger.IsAttached)
            {
                List<string> toSumStrings = new List<string>();
                foreach (var item in totalPricesToCheck)
                {
                    toSumStrings.Add(item.ToString());
                }
                string debugString = string.Join(";", toSumStrings);
                Debug.WriteLine(debugString);
            }

            // Three tries, from strictest to loosest: exact match, then within tolerance, then
            // with the unrounded products.
            var matchingRowsForSum = lineItemSumCalculator.CheckPossibleSums(totalPricesToCheck, bestGuessVAT1, 0, Config.MaximumMillisecondsForSumCalculation);

            if (matchingRowsForSum == null || matchingRowsForSum.Count <= 0)
            {
                matchingRowsForSum = lineItemSumCalculator.CheckPossibleSums(totalPricesToCheck, bestGuessVAT1, Config.SumTolerance, Config.MaximumMillisecondsForSumCalculation);
            }

            if (matchingRowsForSum == null || matchingRowsForSum.Count <= 0)
            {
                matchingRowsForSum = lineItemSumCalculator.CheckPossibleSums(totalPriceNetToCheck, bestGuessVAT1, Config.SumTolerance, Config.MaximumMillisecondsForSumCalculation);

                // The unrounded sums are mapped back to their rounded keys.
                matchingRowsForSum = LineItemFindTax2.MapToRoundedValues(matchingRowsForSum, totalPriceNetToCheck, totalPricesToCheck);
            }

            if (matchingRowsForSum != null && matchingRowsForSum.Count > 0)
            {
                // für jeden von der Sumcalculator gefundenen wert gibts die rowId
                var matchedTotalPricesWithTax = listOfPotentialMatchingRows.Keys.Where(v => matchingRowsForSum.Contains(v));

                // nur zeilen in den Sum-Check geben, die eindeutig sind
                var totalPriceWithTaxToCheck = matchedTotalPricesWithTax as decimal[] ?? matchedTotalPricesWithTax.ToArray();
                var totalCountFromValues = listOfPotentialMatchingRows.Values.Sum(v => v.Count);

                // in der situation sind wir wenn wir jetzt ungewollt mehrere verwenden wollen, weil die anzahl nicht übereinstimmt.
                if (totalCountFromValues != matchingRowsForSum.Count)
                {
                    foreach (var vatValue in totalPriceWithTaxToCheck)
                    {
                        // wenn in einem key mehrere IDs sind, z.B. vat = [10 10 10], dann 3 IDs zu einem key,
                        // und 0.1 ein mal gefunden wird. Wollen wir vertrauen, dass
                        // vat 0.1 für zeile 10 angewandt wird, wenn vat = [10 10 0.1]?
                        if (listOfPotentialMatchingRows[vatValue].Count > 1)
                        {
                            // gibt es den Summenwert nur 1x, aber unsere KeyLIste zu diesem Wert hat mehr als ein Eintrag
                            // -> dieser vertrauen wir uns nicht.
                            if (listOfPotentialMatchingRows[vatValue].Count != matchingRowsForSum.Count(x => x == vatValue))
                            {
                                return false;
                            }
                        }
                    }
                }

                foreach (var vatValue in totalPriceWithTaxToCheck)
                {
                    foreach (var rowId in listOfPotentialMatchingRows[vatValue])
                    {
                        var foundLineItem = container.LineItems.Rows.First(v => v.RowId == rowId);

                        // falls kein taxrate gelernt ist, oder nicht aus den letzten validierungsdurchläufen stammt (oder DB wert) (null handling)
                        if ((foundLineItem.TaxRate.IsEmpty || foundLineItem.TaxRate.RecognitionSource.IsLearning() == false) && CurrentValidationEnvironment != ValidationEnvironment.Completion)
                        {
                            // wie im validateNetAndVat wird der normaltaxrate als vertrauenswürdig eingestuft. es wird keine magie angewandt.
                            if (container.NetTotal.IsUserInput == false && container.TaxRate1.HasValue)
                            {
                                var taxRateToSet = container.TaxRate1.Value;

                                foundLineItem.TaxRate.Value = taxRateToSet;
                                foundLineItem.TaxRate.CalculatedValue = taxRateToSet;
                                foundLineItem.TaxRate.Validity = ValidityContainer.SafeByCalculation;

                                // The tax-rate key is kept in step with the rate that was just
                                // set.
                                IValueRow taxRateKey = Config.GetDefaultTaxRateKeyForTaxRate(taxRateToSet);
                                SetDefaultTaxRateKey(foundLineItem, foundLineItem.TaxRateKey, taxRateKey);
                            }

                            foundLineItem.RowStatesChanged = true;
                            foundLineItem.RowValuesChanged = true;
                            foundLineItem.TaxRate.IsUserInput = false;
                            anyChangesMade = true;
                        }
                    }
                }
            }

            return anyChangesMade;
        }
    }
}
