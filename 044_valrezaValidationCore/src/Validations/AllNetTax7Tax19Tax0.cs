/*
 * Confirms invoices that carry two taxed net/VAT pairs plus a Net3 amount. Gross must equal the
 * sum of all five amounts. Gross must also match the nets multiplied by either the base or the
 * alternative set of configured tax rates. On success it marks every involved field
 * SafeByCalculation, may fill NetTotal with the sum of the three nets, and writes the matching
 * rate set into TaxRate1 to TaxRate3. SetMandatoryFieldsFailed flags the amounts and NetTotal as
 * failed mandatory fields.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Helper;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    public class AllNetTax7Tax19Tax0 : ValidationBase
    {
        public AllNetTax7Tax19Tax0()
        {
            Name = "AllNetTax7Tax19Tax0";
            // Mandatory rule; the fields it flags on failure are listed in
            // SetMandatoryFieldsFailed below.
            IsMandatory = true;
        }

        [PreConditionDescription("[Gross] [Net1] [Vat1] [Net2] [Vat2] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Every one of the six amounts must be present, because Validate feeds each of them
            // into the sum and the tax-ratio checks.
            return !container.Net1.IsEmpty && !container.Vat1.IsEmpty &&
                    !container.Net3.IsEmpty && !container.Gross.IsEmpty &&
                   !container.Net2.IsEmpty && !container.Vat2.IsEmpty;
        }

        [ValidationDescription("[Net1] + [Vat1] + [Net2] + [Vat2] + [Net0] = [Gross] [AND] " +
                               "[Net1] * [BaseTaxRate1] + [Net2] * [BaseTaxRate2] + [Net0] * [BaseTaxRate3] = [Gross] [THEN] " +
                               "[Net1] + [Net2] + [Net0] = [NetTotal]")]
        [CellExampleHeadlineDescription("[Net1] [Vat1] [Net2] [Vat2] [Net0] [Gross] " +
                                        "[Net1] [BaseTaxRate1] [Net2] [BaseTaxRate2] [Net0] [BaseTaxRate3] " +
                                        "[Net1] [Net2] [Net0] [NetTotal]")]
        [CellExampleDescription("[SAFE] 100 +19 +100 +7 +5 =231= (100 *1.19) +(100 *1.07) +(5 *1.00) 100 +100 +5 =205; " +
                                "[WRONG] 100 +30 +100 +7 +5 =150= (100 *1.19) +(100 *1.07) +(5 *1.00) 100 +100 +5 =0")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // The order in the list does not matter for the sum. With the SAFE example, 19 + 100 +
            // 100 + 7 + 5 = 231 matches Gross 231 within Config.SumTolerance, while Gross 150 in
            // the WRONG example stops the rule here.
            var lNetVatValue = new List<decimal?> { container.Vat1.Value, container.Net1.Value, container.Net2.Value, container.Vat2.Value, container.Net3.Value };
            if (container.Gross.Value.IsSum(lNetVatValue, Config.SumTolerance))
            {
                // Two net-to-rate dictionaries are built. The one with the extra flag set pairs
                // with the alternative rates written below when only it matches.
                var dictBase = ValidationDictionaryHelper.CreateTaxNetDictionary(Config, container, false);
                var dictAlter = ValidationDictionaryHelper.CreateTaxNetDictionary(Config, container, false, true);

                // Each call checks whether Gross equals each net times its rate, summed, after
                // optional rounding and within ProductTolerance. For example, 100 * 1.19 + 100 *
                // 1.07 + 5 * 1.00 = 231.
                var productValue1 = container.Gross.Value.HasVatRatio(dictBase, Config.RoundProduct, Config.RoundProductDecimals, default(RoundingMode), Config.ProductTolerance);
                var productValue2 = container.Gross.Value.HasVatRatio(dictAlter, Config.RoundProduct, Config.RoundProductDecimals, default(RoundingMode), Config.ProductTolerance);
                // Either rate set is enough to accept the invoice.
                if (productValue1 || productValue2)
                {
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.Net1.Validity = ValidityContainer.SafeByCalculation;
                    container.Vat1.Validity = ValidityContainer.SafeByCalculation;

                    //Do not overwrite old NetTotal values. These values will be overwritten at end of validation. 
                    if (!container.NetTotal.IsUserInput && (!container.NetTotal.HasValue || !container.NetTotal.RecognitionSource.IsLearning()))
                    {  
                        // Sum over nullable decimals skips nulls. In the SAFE example, 100 + 100 +
                        // 5 gives NetTotal 205. This only happens when NetTotal is not user input
                        // and is either empty or not from a learning source.
                        var sum = new List<decimal?> { container.Net1.Value, container.Net2.Value, container.Net3.Value }.Sum();
                        container.NetTotal.CalculatedValue = sum;
                        container.NetTotal.Value = sum;
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    }

                    // The second pair and Net3 are confirmed whether or not NetTotal was
                    // rewritten.
                    container.Net2.Validity = ValidityContainer.SafeByCalculation;
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;
                    // When both rate sets match, the base rates are the ones written.
                    if (productValue1)
                    {
                        container.TaxRate1.Value = Config.BaseTaxRate1;
                        container.TaxRate2.Value = Config.BaseTaxRate2;
                        container.TaxRate3.Value = Config.BaseTaxRate3;
                    }
                    else
                    {
                        container.TaxRate1.Value = Config.BaseTaxRate1Alternative;
                        container.TaxRate2.Value = Config.BaseTaxRate2Alternative;
                        container.TaxRate3.Value = Config.BaseTaxRate3Alternative;
                    }
                    return true;
                }
            }
            // No field is changed when the sum or both ratio checks fail.
            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // Flags Vat1, Gross, Net1, NetTotal, Net2 and Vat2.
            output.Vat1.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Net2.MandatoryValidationFailed = true;
            output.Vat2.MandatoryValidationFailed = true;
        }
    }
}
