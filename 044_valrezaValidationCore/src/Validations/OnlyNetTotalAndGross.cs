/*
 * Settles invoices where only a net total and a gross total are known. If the gross and the net,
 * adjusted by the rounding difference, agree within SumTolerance, the invoice is treated as
 * tax-free: Net3 takes the net total and the part-tax fields are set to zero. Otherwise the code
 * derives a candidate net from the gross at each base rate and its alternative. If exactly one of
 * the two rates fits, the net and the gross-minus-net difference go to that rate's fields, and the
 * other rate's fields and Net3 get zero. Both totals must come from a training or safe source.
 */
namespace valreza.Validation.Core.Validations
{
    using valreza.AF.Common.Extensions;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Domain.Validation;
    using valreza.Validation.Core.Input;

    public class OnlyNetTotalAndGross : ValidationBase
    {
        public OnlyNetTotalAndGross()
        {
            this.Name = "OnlyNetTotalAndGross";
        }

        [PreConditionDescription("[Gross] [NetTotal]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // When GrossTotalEqualNetTotal reports true, the empty-field checks below are skipped.
            if (GrossTotalEqualNetTotal(container))
            {
                return true;
            }

            // Otherwise Net1, Net2, Net3 and the used-part tax must be empty, so any recognized
            // split amount leaves the invoice to other rules.
            return !container.Gross.IsEmpty
                   && !container.NetTotal.IsEmpty
                   && container.UsedPartTax.IsEmpty
                   && container.Net1.IsEmpty
                   && container.Net2.IsEmpty
                   && container.Net3.IsEmpty;
        }

        [ValidationDescription("[NetTotal] = [Gross] [THEN] [Vat1]")]
        [CellExampleHeadlineDescription("[NetTotal] [Gross]")]
        [CellExampleDescription("[SAFE] 100 = 100; [WRONG] 100 =200 =0")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Both NetTotal and GrossTotal must report a training or safe RecognitionSource;
            // otherwise the rule fails and nothing is changed.
            if (container.NetTotal.RecognitionSource.IsTrainingOrSafeSource() && container.GrossTotal.RecognitionSource.IsTrainingOrSafeSource())
            {
                var netTotalValue = container.NetTotal.Value;
                // The rounding difference is added to the net before comparing, so NetTotal 99.50
                // with a difference of 0.50 compares as 100.
                if (container.NoDecimalPlaceDiffValue.Value != null)
                {
                    netTotalValue += container.NoDecimalPlaceDiffValue.Value;
                }
                // Gross minus the adjusted net, computed before either branch. It becomes the VAT
                // amount if a rate matches; for example, Gross 119 and net 100 give 19.
                var diff = container.GrossTotal.Value - netTotalValue;

                if (container.GrossTotal.Value.IsSimilar(netTotalValue, Config.SumTolerance))
                {
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.GrossTotal.Validity = ValidityContainer.SafeByCalculation;
                    // Net3 gets the unadjusted NetTotal, not the value with the difference added.
                    container.Net3.Value = container.NetTotal.Value;
                    container.Net3.CalculatedValue = container.NetTotal.Value;
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;
                    if (container.NoDecimalPlaceDiffValue.Value != null)
                    {
                        container.NoDecimalPlaceDiffValue.Validity = ValidityContainer.SafeByCalculation;
                    }
                    // SetValueIfEmptyOrValidateIfSimilar is given 0 with ProductTolerance and
                    // SafeByCalculation for each part-tax field.
                    container.UsedPartTax.SetValueIfEmptyOrValidateIfSimilar(0, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
                    container.OldPartsTaxBaseAmount.SetValueIfEmptyOrValidateIfSimilar(0, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
                    container.OldPartsTaxBaseAmountTenth.SetValueIfEmptyOrValidateIfSimilar(0, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
                    return true;
                }

                // Four candidates are built with CalcNetFromGross: the gross converted back to net
                // at base rate 1, its alternative, base rate 2 and its alternative.
                var possibleNetFromGross1 = container.GrossTotal.Value.CalcNetFromGross(Config.BaseTaxRate1);
                var possibleNetFromGross1Alt = container.GrossTotal.Value.CalcNetFromGross(Config.BaseTaxRate1Alternative);
                var possibleNetFromGross2 = container.GrossTotal.Value.CalcNetFromGross(Config.BaseTaxRate2);
                var possibleNetFromGross2Alt = container.GrossTotal.Value.CalcNetFromGross(Config.BaseTaxRate2Alternative);

                // A rate counts as matching when either its standard or its alternative candidate
                // is similar to the adjusted net within ProductTolerance.
                var possibleMatch1 = possibleNetFromGross1.IsSimilar(netTotalValue, Config.ProductTolerance)
                                 || possibleNetFromGross1Alt.IsSimilar(netTotalValue, Config.ProductTolerance);
                var possibleMatch2 = possibleNetFromGross2.IsSimilar(netTotalValue, Config.ProductTolerance)
                                 || possibleNetFromGross2Alt.IsSimilar(netTotalValue, Config.ProductTolerance);

                // Exclusive OR: when both rates or neither fit, nothing is set and the method
                // returns false.
                if (possibleMatch1 ^ possibleMatch2)
                {
                    // Example: Gross 119 and adjusted net 100. If only a rate-1 candidate is near
                    // 100, Net1 gets 100, Vat1 gets 19 and the rate-2 fields get 0.
                    if (possibleMatch1)
                    {
                        container.Net1.SetValueIfEmptyOrValidateIfSimilar(netTotalValue, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
                        container.Vat1.SetValueIfEmptyOrValidateIfSimilar(diff, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
                        container.Net2.SetValueIfEmptyOrValidateIfSimilar(0, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
                        container.Vat2.SetValueIfEmptyOrValidateIfSimilar(0, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
                    }
                    else if (possibleMatch2)
                    {
                        container.Net1.SetValueIfEmptyOrValidateIfSimilar(0, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
                        container.Vat1.SetValueIfEmptyOrValidateIfSimilar(0, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
                        container.Net2.SetValueIfEmptyOrValidateIfSimilar(netTotalValue, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
                        container.Vat2.SetValueIfEmptyOrValidateIfSimilar(diff, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
                    }

                    // Shared by both branches: VatTotal takes the difference, which is 19 in the
                    // example, and Net3 and the part-tax fields get 0.
                    container.VatTotal.SetValueIfEmptyOrValidateIfSimilar(diff, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
                    container.Net3.SetValueIfEmptyOrValidateIfSimilar(0, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
                    container.UsedPartTax.SetValueIfEmptyOrValidateIfSimilar(0, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
                    container.OldPartsTaxBaseAmount.SetValueIfEmptyOrValidateIfSimilar(0, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
                    container.OldPartsTaxBaseAmountTenth.SetValueIfEmptyOrValidateIfSimilar(0, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
                    if (container.NoDecimalPlaceDiffValue.Value != null)
                    {
                        container.NoDecimalPlaceDiffValue.Validity = ValidityContainer.SafeByCalculation;
                    }
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Marks no field on mandatory failure.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
        }
    }
}
