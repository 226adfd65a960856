/*
 * Accepts an invoice whose gross equals a VAT total plus up to three net amounts, one of them
 * without tax. It then fills in the per-row VAT and the tax rates. The sum check comes first.
 * Next, dictionaries built by ValidationDictionaryHelper are tested against the primary rates and
 * then the alternative ones. Whichever family matches decides the rates used for Vat1, Vat2 and
 * TaxRate1 to TaxRate3. PreValidationCheck keeps this validation away from invoices that carry a
 * rounding difference.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    public class Net0Net1VatTotalGross : ValidationBase
    {
        public Net0Net1VatTotalGross()
        {
            Name = "Net0Net1VatTotalGross";
            IsMandatory = true;
        }

        /// <summary>
        /// Needs a rounding difference to be absent. It also needs VatTotal, Gross and at least one
        /// of Net3, Net1 or Net2 to be filled.
        /// </summary>
        [PreConditionDescription("[Gross] ![NetTotal] ![Net1] ![Vat1] ![Net2] ![Vat2] [Net0]", false)]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (!container.NoDecimalPlaceDiffValue.IsEmpty)
            {
                return false;
            }

            if (!container.VatTotal.IsEmpty && (!container.Net3.IsEmpty || !container.Net1.IsEmpty || !container.Net2.IsEmpty) &&
                !container.Gross.IsEmpty)
            {
                return true;
            }



            return false;
        }

        [ValidationDescription("[Net0] = [Gross] [THEN] [Net0] = [NetTotal] [AND] [Vat1] = [Net1] = [Vat2] = [Net2] = [Leer]", false)]
        [CellExampleHeadlineDescription("[Net0] [Gross] [Net0] [NetTotal] [Vat1] [Net1] [Vat2] [Net2]", false)]
        [CellExampleDescription("[SAFE] 100 =100 100 =100 0 0 0 0; [WRONG] 100 =150 100 =0 ? ? ? ?", false)]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Empty parts are left to IsSum. For example, Gross 219 passes with VatTotal 19, Net3
            // 0, Net1 100 and Net2 100.
            var list = new List<decimal?> {container.VatTotal.Value, container.Net3.Value, container.Net1.Value, container.Net2.Value};

            if (container.Gross.Value.IsSum(list, Config.SumTolerance))
            {
                // The two dictionaries differ only in the last flag. Since erg is tested first in
                // every branch below, the first dictionary wins when both match.
                var dict = Helper.ValidationDictionaryHelper.CreateTaxNetDictionary(Config, container, false, false);
                var dict2 = Helper.ValidationDictionaryHelper.CreateTaxNetDictionary(Config, container, false, true);

                var erg = container.Gross.Value.HasVatRatio(dict, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance);
                var erg2 = container.Gross.Value.HasVatRatio(dict2, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance);

                if (erg || erg2)
                {
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;
                    container.Net1.Validity = ValidityContainer.SafeByCalculation;

                    // Row VAT is derived from its net with the rate family that matched.
                    // SetValueIfEmptyOrValidateIfSimilar then either fills Vat1 or checks it
                    // within Config.ProductTolerance.
                    var vat1 = erg ? container.Net1.Value.CalcVatFromNet(Config.BaseTaxRate1) : container.Net1.Value.CalcVatFromNet(Config.BaseTaxRate1Alternative);

                    container.Vat1.SetValueIfEmptyOrValidateIfSimilar(vat1, Config.ProductTolerance, ValidityContainer.SafeByCalculation);

                    container.Net2.Validity = ValidityContainer.SafeByCalculation;

                    var vat2 = erg ? container.Net2.Value.CalcVatFromNet(Config.BaseTaxRate2) : container.Net2.Value.CalcVatFromNet(Config.BaseTaxRate2Alternative);

                    container.Vat2.SetValueIfEmptyOrValidateIfSimilar(vat2, Config.ProductTolerance, ValidityContainer.SafeByCalculation);

                    container.Net3.Validity = ValidityContainer.SafeByCalculation;
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;

                    // NetTotal should always be set, but only if it is not a value from the training
                    if (!container.NetTotal.HasValue || (!container.NetTotal.RecognitionSource.IsLearning()))
                    {
                        container.NetTotal.Value = container.Net1.ValueNotNullOrDefault + container.Net2.ValueNotNullOrDefault + container.Net3.ValueNotNullOrDefault;
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    }

                    // The tax rate fields record which family matched, so later steps see the
                    // rates that were actually used.
                    if (erg)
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

            return false;
        }
    }
}
