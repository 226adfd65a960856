/*
 * Handles invoices whose only amount besides Gross is Net3. When Gross, reduced by any
 * no-decimal-place difference, equals Net3, it confirms both and clears the net and VAT fields of
 * both taxed rates unless the user entered them. It then copies Net3 into NetTotal.
 * PreValidationCheck restricts the rule to containers where NetTotal, Vat1 and Vat2 are empty, and
 * ValidationAbortCriteriaMet stops it for amounts below one.
 */
using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    public class Net0Brut : ValidationBase
    {
        public Net0Brut()
        {
            Name = "Net0Brut";
            IsMandatory = true;
        }

        [PreConditionDescription("[Gross] ![NetTotal] ![Net1] ![Vat1] ![Net2] ![Vat2] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Net3 and Gross are the two amounts the comparison in Validate needs.
            if (container.Net3.IsEmpty || container.Gross.IsEmpty) { return false; }
            // The container is rejected as soon as NetTotal, Vat1 or Vat2 holds anything, since
            // the rule treats Gross as made of Net3 alone.
            if (!(container.NetTotal.IsEmpty && container.Vat1.IsEmpty && container.Vat2.IsEmpty) || (!container.Net2.IsEmpty && container.Net1.Value != new decimal(0.0)) || (!container.Net1.IsEmpty && container.Net1.Value != new decimal(0.0))) { return false; }
            return true;
        }

        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            // Only non-null values count, and Math.Abs makes the sign irrelevant: Gross 0.50 or
            // -0.50 aborts the rule, while a null Gross does not.
            var grossLessThanOne = container.Gross.Value != null && Math.Abs((decimal) container.Gross.Value) < new decimal(1);
            var vat1LessThanOne = container.Vat1.Value != null && Math.Abs((decimal) container.Vat1.Value) < new decimal(1);
            var netTotalLessThanOne = container.NetTotal.Value != null && Math.Abs((decimal)container.NetTotal.Value) < new decimal(1);
            if(grossLessThanOne || vat1LessThanOne || netTotalLessThanOne)
            {
                return true;
            }
            return false;

        }

        [ValidationDescription("[Net0] = [Gross] [THEN] [Net0] = [NetTotal] [AND] [Vat1] = [Net1] = [Vat2] = [Net2] = [Leer]")]
        [CellExampleHeadlineDescription("[Net0] [Gross] [Net0] [NetTotal] [Vat1] [Net1] [Vat2] [Net2]")]
        [CellExampleDescription("[SAFE] 100 =100 100 =100 0 0 0 0; [WRONG] 100 =150 100 =0 ? ? ? ?")]
        protected override bool Validate(ValidationInputContainer container)
        {
            decimal? gross = container.Gross.Value;
            // When a no-decimal-place difference is present, it is subtracted before comparing.
            // For example, Gross 100.40 with a difference of 0.40 is compared as 100.00.
            if (container.NoDecimalPlaceDiffValue.Value != null)
            {
                //compensate subtraction for no decimal places since grand total can be below limit and is finally discarded in MATCH IX entity
                gross = container.Gross.Value - container.NoDecimalPlaceDiffValue.Value;
            }
            // Exact decimal equality with no tolerance: adjusted Gross 100 and Net3 100 pass,
            // while 100.01 against 100 fails.
            if (gross == container.Net3.Value)
            {
                container.Gross.Validity = ValidityContainer.SafeByCalculation;
                container.Net3.Validity = ValidityContainer.SafeByCalculation;

                // User-entered values are left alone; only recognised ones are cleared to null and
                // confirmed as empty.
                if (!container.Vat1.IsUserInput)
                {
                    container.Vat1.Value = null;
                    container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                }
                if (!container.Net1.IsUserInput)
                {
                    container.Net1.Value = null;
                    container.Net1.Validity = ValidityContainer.SafeByCalculation;
                }

                if (!container.Vat2.IsUserInput)
                {
                    container.Vat2.Value = null;
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                }
                if (!container.Net2.IsUserInput)
                {
                    container.Net2.Value = null;
                    container.Net2.Validity = ValidityContainer.SafeByCalculation;
                }

                // Always fake result by recognized gross.
                if(!container.NetTotal.IsUserInput)
                {
                    // NetTotal takes Net3 itself, not the adjusted gross.
                    container.NetTotal.Value = container.Net3.Value;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                }

                // The difference value is confirmed only when it took part in the comparison
                // above.
                if (container.NoDecimalPlaceDiffValue.Value != null)
                {
                    container.NoDecimalPlaceDiffValue.Validity = ValidityContainer.SafeByCalculation;
                }

                return true;
            }
            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
        }
    }
}
