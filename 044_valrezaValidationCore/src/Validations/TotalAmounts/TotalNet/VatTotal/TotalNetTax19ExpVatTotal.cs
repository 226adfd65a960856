/*
 * Validates a combination where net total, VAT total, gross and a Net3 amount are present, while
 * the per-rate Net1/Vat1/Net2/Vat2 fields and UsedPartTax are empty. PreValidationCheck gates the
 * rule on that field pattern. Validate then requires two things of Gross: it must pass the IsSum
 * check over VatTotal, NetTotal and Net3, and it must pass the HasVatRatio check of NetTotal under
 * the rate-1 factor or its alternative, with Net3 added. Only when both hold does it mark the
 * fields SafeByCalculation and fill the derived fields that are not user input.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations.TotalAmounts.TotalNet.VatTotal
{
    public class TotalNetTax19ExpVatTotal : ValidationBase
    {
        public TotalNetTax19ExpVatTotal()
        {
            Name = nameof(TotalNetTax19ExpVatTotal);
        }

        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] ![Vat1] ![Net2] ![Vat2] ![UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // A missing required field or any filled per-rate field rejects the container, so the
            // rule runs only for the field pattern in the precondition attribute.
            if (container.NetTotal.IsEmpty || container.VatTotal.IsEmpty || container.Gross.IsEmpty
                || container.Net3.IsEmpty || !container.Net1.IsEmpty || !container.Net2.IsEmpty || !container.Vat1.IsEmpty || !container.Vat2.IsEmpty)
            {
                return false;
            }
            else if (!container.UsedPartTax.IsEmpty)
            {
                return false;
            }
            return true;
        }

        [ValidationDescription("[NetTotal] + [Net0] + [VatTotal] = [Gross] [AND] [NetTotal] * [BaseTaxRate1] + [Net0] = [Gross]", true)]
        [CellExampleDescription("[SAFE] 100 +19 +5 =124= 100 *1.19 +5; [WRONG] 100 +7 +5 =112= 100 *1.19 +5")]
        [CellExampleHeadlineDescription("[NetTotal] [VatTotal] [Net0] [Gross] [NetTotal] [BaseTaxRate1] [Net0]")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // first calculation
            var buffer1 = new List<decimal?> { container.VatTotal.Value, container.NetTotal.Value, container.Net3.Value };
            // Example from the attribute: VatTotal 19, NetTotal 100 and Net3 5 sum to 124, so
            // Gross 124 passes, while a VatTotal of 7 gives 112 and fails.
            if (container.Gross.Value.IsSum(buffer1, Config.SumTolerance))
            {
                // The sum alone does not tie VatTotal to a rate, so the ratio check must also
                // pass, e.g. 100 * 1.19 + 5 = 124. The alternative factor is evaluated only when
                // the first factor fails.
                if (container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) ||
                    container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AlternativeAsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                {
                    // Validity is raised only after both checks agree; on any failure the
                    // container is left unchanged.
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;

                    // if only vatTotal and Net-Total existed fill Net1 and Vat1
                    if (container.Net1.IsUserInput == false)
                    {
                        // The precondition left Net1 empty, so the whole NetTotal is attributed to
                        // rate 1.
                        container.Net1.Value = container.NetTotal.Value;
                        container.Net1.CalculatedValue = container.Net1.Value;
                        container.Net1.Validity = ValidityContainer.SafeByCalculation;
                    }
                    if (container.NetTotal.IsUserInput == false)
                    {
                        // This runs after the Net1 fill, so it reads the Net1 value written just
                        // above.
                        container.NetTotal.Value = container.Net1.Value + container.Net3.Value;
                        container.NetTotal.CalculatedValue = container.Net1.Value + container.Net3.Value;
                    }
                    if (container.Vat1.IsUserInput == false)
                    {
                        container.Vat1.Value = container.VatTotal.Value;
                        container.Vat1.CalculatedValue = container.VatTotal.Value;
                        container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                    }

                    // test sucessful(?)
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The constructor does not set IsMandatory, and this override flags no fields.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            //nothing here yet because it is not mandatory
        }
    }
}
