/*
 * Completes each line item's gross amount from its net amount and tax rate, provided the rows' net
 * amounts add up to the document's net total. Rows are grouped by tax rate. Each group is
 * confirmed against the net field for its rate, or against the VAT total when the document shows
 * only a combined VAT. Only then are that group's row nets marked as calculated and their gross
 * amounts set or checked. Groups that fail confirmation are left as they are.
 */
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class LineItemSetGrossIfEmpty : ValidationBase
    {
        public LineItemSetGrossIfEmpty()
        {
            Name = "LineItemSetGrossIfEmpty";
        }

        /// <summary>
        /// Both the net total and the Gross field are needed; otherwise the rule is skipped.
        /// </summary>
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.NetTotal.IsEmpty || container.Gross.IsEmpty)
            {
                return false;
            }

            return true;
        }

        //cannot add new fields during the validations, only setting values in existing Fields!!!!!!
        protected override bool Validate(ValidationInputContainer container)
        {
            // Absolute values are compared throughout, so negative documents such as credit notes
            // match the same way as positive ones.
            var positionSum = Abs(container.LineItems.Rows.GetSum(x => x.TotalPriceNetAfterDiscount.ValueOrCalculatedValueOrDefault));

            //calculate when total amount is fully searchable and equal with positions
            if (positionSum.HasValue && positionSum.IsSimilar(Abs(container.NetTotal.Value), Config.SumTolerance))
            {
                bool sumIsSimilar = positionSum.IsSimilar(Abs(container.GrossTotal.Value), Config.SumTolerance);
                var taxRates = container.LineItems.Rows.Select(x => x.TaxRate.ValueNotNullOrDefault).Distinct().ToList();
                // If every row has a 0% rate, the row sum must also equal the gross total.
                // Example: rows 50 + 50 at 0% with net 100 and gross 119 return false.
                if (!sumIsSimilar && taxRates.Count == 1 && taxRates[0] == 0)
                {
                    return false;
                }

                var positionGroups = container.LineItems.Rows.GroupBy(x => x.TaxRate.ValueNotNullOrDefault);
                foreach (var positionGroup in positionGroups)
                {
                    var taxRate = positionGroup.Key; //tax rate for the positions
                    // A rate with no matching net field is skipped, and its rows are left
                    // unchanged.
                    var netFieldByTaxRate = container.GetNetFieldForTaxRate(taxRate, Config);

                    //there must always be a total per tax
                    if (netFieldByTaxRate == null)
                    {
                        continue;
                    }

                    // The rate is a percentage: 19 becomes a factor of 0.19.
                    var taxRateFactor = taxRate / 100;
                    var posNetTotal = Abs(positionGroup.GetSum(x => x.TotalPriceNetAfterDiscount.ValueOrCalculatedValueOrDefault));
                    // Example: a group whose rows sum to 200 at 19% gives an expected VAT of 38.
                    var positionVat = posNetTotal * taxRateFactor;

                    //the sum by net
                    var netIsSimilar = Abs(netFieldByTaxRate.ValueNotNullOrDefault).IsSimilar(posNetTotal, Config.SumTolerance);
                    // A taxed group whose per-rate net field does not match is still accepted if
                    // there is no per-rate VAT field (or it is empty) and the VAT total matches
                    // this group's VAT.
                    if (!netIsSimilar && taxRate != 0)
                    {
                        //probably grouped
                        var vatFieldForTaxRate = container.GetVatFieldForTaxRate(taxRate, Config);
                        if ((vatFieldForTaxRate == null || vatFieldForTaxRate.IsEmpty) && !container.VatTotal.IsEmpty &&
                            container.VatTotal.ValueNotNullOrDefault.IsSimilar(positionVat, Config.SumTolerance))
                        {
                            netIsSimilar = true;
                        }
                    }

                    // A 0% group is accepted even when its net field does not match, since it
                    // carries no VAT.
                    if (!netIsSimilar && positionVat == 0 && taxRate == 0)
                    {
                        netIsSimilar = true;
                    }

                    if (netIsSimilar)
                    {
                        //Positionen have the same rate, but the sum is not right, add the net tax to the missing position
                        foreach (var position in positionGroup)
                        {
                            //set the totalNet for this position
                            position.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;

                            //set gross totals for every item
                            var newGross = position.TotalPriceNetAfterDiscount.ValueOrCalculatedValueOrDefault *
                                           taxRateFactor;

                            //ADD the VAT to the value by positionGross
                            var newGrossTotal =
                                position.TotalPriceNetAfterDiscount.ValueOrCalculatedValueOrDefault + newGross;
                            // Gross is net plus net times the factor; for example, 100 at 19%
                            // gives 119. An empty gross is filled, and an existing one is
                            // validated against it within ProductTolerance.
                            position.TotalPriceGrossAfterDiscount.SetValueIfEmptyOrValidateIfSimilar(newGrossTotal,
                                Config.ProductTolerance,
                                ValidityContainer.SafeByCalculation);

                            // Both change flags are raised for every row in an accepted group,
                            // whether or not the gross value was written.
                            position.RowValuesChanged = true;
                            position.RowStatesChanged = true;
                        }
                    }
                }

                // True means the row nets matched the net total, even if some groups were skipped.
                return true;
            }

            // False when the row sum is missing or does not match the net total.
            return false;
        }
    }
}
