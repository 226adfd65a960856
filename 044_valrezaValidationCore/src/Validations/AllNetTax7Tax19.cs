/*
 * Applies a mandatory check to documents with both taxed blocks, Net1/Vat1 and Net2/Vat2, and no
 * UsedPartTax or Net3. PreValidationCheck enforces that pattern. Validate compares Gross with the
 * four-part sum and with ratio checks built from helper dictionaries. On success it marks the
 * fields SafeByCalculation and fills NetTotal and VatTotal from the parts, so NetTotal is an
 * output here rather than a required input, though SetMandatoryFieldsFailed still flags it.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.Validation.Core.Helper;
using valreza.Translation.Domain;

namespace valreza.Validation.Core.Validations
{
    public class AllNetTax7Tax19 : ValidationBase
    {
        #region Constructors
        public AllNetTax7Tax19 () : base ()
        {
            Name = "AllNetTax7Tax19";
            IsMandatory = true;
        }
        #endregion

        #region Methods
        [PreConditionDescription("[Gross] [Net1] [Vat1] [Net2] [Vat2] ![UsedPartTax] ![Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // NetTotal is not among the required fields, because Validate writes it.
            if (container.Net1.IsEmpty || container.Vat1.IsEmpty || container.Gross.IsEmpty || container.Net2.IsEmpty || container.Vat2.IsEmpty)
                return false;
            if (!container.UsedPartTax.IsEmpty || !container.Net3.IsEmpty)
                return false;
            return true;
        }
        [ValidationDescription("[Net1] + [Vat1] + [Net2] + [Vat2] = [Gross] [AND] [Net1] * [BaseTaxRate1] + [Net2] * [BaseTaxRate2] = [Gross]")]
        [CellExampleHeadlineDescription("[Net1] [Vat1] [Net2] [Vat2] [Gross] [Net1] [BaseTaxRate1] [Net2] [BaseTaxRate2]")]
        [CellExampleDescription("[SAFE] 100 +19 +100 +7 =226= (100 *1.19) +(100 *1.07); [WRONG] 100 +30 +100 +7 =150= (100 *1.19) +(100 *1.07)")]
        protected override bool Validate(ValidationInputContainer container)
        {
            var tax1 = container.Vat1.Value;
            var net1 = container.Net1.Value;
            var net2 = container.Net2.Value;
            var tax2 = container.Vat2.Value;
            List<decimal?> summ = new List<decimal?>() { tax1, net1, net2, tax2 };
            // Gross must equal Vat1 + Net1 + Net2 + Vat2 within SumTolerance; the example 100 + 19
            // + 100 + 7 gives 226.
            if (container.Gross.Value.IsSum(summ, Config.SumTolerance))
            {
                Dictionary<decimal?, decimal?> tax1NetDict, tax2NetDict;
                // ValidationDictionaryHelper builds two dictionaries of decimal pairs from Config
                // and the container, and the two calls differ only in the last flag. HasVatRatio
                // is tried on each dictionary, and either one passing is enough.
                tax1NetDict = ValidationDictionaryHelper.CreateTaxNetDictionary(this.Config, container, true, false);
                tax2NetDict = ValidationDictionaryHelper.CreateTaxNetDictionary(this.Config, container, true, true);
                if (container.Gross.Value.HasVatRatio(tax1NetDict, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance)
                    || container.Gross.Value.HasVatRatio(tax2NetDict, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                {
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.Net1.Validity = ValidityContainer.SafeByCalculation;
                    container.Net2.Validity = ValidityContainer.SafeByCalculation;
                    container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                    // NetTotal is set to Net1 + Net2 and VatTotal to Vat1 + Vat2, both read
                    // through ValueNotNullOrDefault. With nets of 100 and 100, NetTotal becomes
                    // 200; with taxes of 19 and 7, VatTotal becomes 26.
                    container.NetTotal.Value = container.Net1.ValueNotNullOrDefault + container.Net2.ValueNotNullOrDefault;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.VatTotal.Value = container.Vat1.ValueNotNullOrDefault + container.Vat2.ValueNotNullOrDefault;
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                    return true;
                }
            }
            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Gross.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.Net2.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Vat1.MandatoryValidationFailed = true;
            output.Vat2.MandatoryValidationFailed = true;
        }
        #endregion
    }
}
