/*
 * Checks that the gross amount equals the net total plus the VAT total plus any no-decimal-place
 * difference, and on success derives a tax rate to fill the per-bracket net and VAT fields.
 * Validate tries the full sum first. When any total is negative it then tries a second sum without
 * the difference value, and it calls CalcSetTaxrate after either match. The validation is
 * mandatory, so on failure SetMandatoryFieldsFailed flags Gross, NetTotal, VatTotal and
 * NoDecimalPlaceDiffValue together.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

using System.Collections.Generic;

namespace valreza.Validation.Core.Validations
{
    public class ValidateGrossTotalNetTotalVatTotal : AmountValidationBase
    {
        public ValidateGrossTotalNetTotalVatTotal()
        {
            Name = "ValidateGrossTotalNetTotalVatTotal";
            IsMandatory = true;
        }

        [PreConditionDescription("[Gross] [NetTotal] [VatTotal]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.GrossTotal.IsEmpty
                || container.NetTotal.IsEmpty
                || container.VatTotal.IsEmpty)
            {
                return false;
            }

            return true;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // NoDecimalPlaceDiffValue is part of the sum, so its amount can close the gap between
            // gross and net plus VAT.
            var sumList = new List<decimal?> { container.NetTotal.Value, container.NoDecimalPlaceDiffValue.Value, container.VatTotal.Value };
            if (container.Gross.Value.IsSum(sumList, Config.SumTolerance))
            {
                container.Gross.Validity = ValidityContainer.SafeByCalculation;
                container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                container.NoDecimalPlaceDiffValue.Validity = ValidityContainer.SafeByCalculation;
                CalcSetTaxrate(container);
                return true;
            }

            // The fallback runs only when all three totals are present and at least one is
            // negative, and it compares GrossTotal to NetTotal plus VatTotal alone, e.g. -100 and
            // -19 against -119; NoDecimalPlaceDiffValue is not marked Safe on this path.
            if (container.NetTotal.Value != null && container.GrossTotal.Value != null && container.VatTotal.Value != null && (container.NetTotal.Value < 0 || container.GrossTotal.Value < 0 || container.VatTotal.Value < 0))
            {
                sumList = new List<decimal?> { container.NetTotal.Value, container.VatTotal.Value };
                if (container.GrossTotal.Value.IsSum(sumList, Config.SumTolerance))
                {
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.GrossTotal.Validity = ValidityContainer.SafeByCalculation;
                    CalcSetTaxrate(container);
                    return true;
                }
            }

            return false;
        }

        private void CalcSetTaxrate(ValidationInputContainer container)
        {
            // When no rate is found, the method ends with nothing changed.
            var calcTaxRate = TaxRateCalculator.TryCalcTaxRate(container.NetTotal.Value, container.VatTotal.Value, container.GrossTotal.Value, Config.TaxRatesAsFactor);
            if (calcTaxRate != null)
            {
                var table = container.GetLineItemTable("Invoice Line Items");
                if (table != null)
                {
                    // If GetTaxRates returns more than one entry for the line item rows, no
                    // bracket is filled; a missing table does not block the fill.
                    var tableTaxRates = table.Rows.GetTaxRates();
                    if (tableTaxRates.Count > 1)
                        return;
                }

                // Each branch fills one bracket only when no other bracket holds a trained value,
                // and writes a field only if it is empty, so existing amounts are never
                // overwritten; a rate that matches none of the three base factors changes nothing.
                if (calcTaxRate == Config.BaseTaxRate1AsFactor)
                {
                    // For the first base rate, a trained Net2, Vat2 or Net3 stops the fill, so
                    // nothing is assigned.
                    if (container.Net2.HasTrainedValue || container.Vat2.HasTrainedValue || container.Net3.HasTrainedValue)
                    {
                        return;
                    }

                    if (container.Vat1.IsEmpty)
                    {
                        container.Vat1.Value = container.VatTotal.Value;
                        container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                    }

                    if (container.Net1.IsEmpty)
                    {
                        container.Net1.Value = container.NetTotal.Value;
                        container.Net1.Validity = ValidityContainer.SafeByCalculation;
                    }
                }
                else if (calcTaxRate == Config.BaseTaxRate2AsFactor)
                {
                    // Works like the first branch for the second rate, and is blocked by trained
                    // values in brackets one or three.
                    if (container.Net1.HasTrainedValue || container.Vat1.HasTrainedValue || container.Net3.HasTrainedValue)
                    {
                        return;
                    }

                    if (container.Vat2.IsEmpty)
                    {
                        container.Vat2.Value = container.VatTotal.Value;
                        container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                    }

                    if (container.Net2.IsEmpty)
                    {
                        container.Net2.Value = container.NetTotal.Value;
                        container.Net2.Validity = ValidityContainer.SafeByCalculation;
                    }
                }
                else if (calcTaxRate == Config.BaseTaxRate3AsFactor)
                {
                    // The third rate fills only Net3 from NetTotal; VatTotal is not copied
                    // anywhere in this branch.
                    if (container.Net2.HasTrainedValue || container.Vat2.HasTrainedValue || container.Net1.HasTrainedValue || container.Vat1.HasTrainedValue)
                    {
                        return;
                    }

                    if (container.Net3.IsEmpty)
                    {
                        container.Net3.Value = container.NetTotal.Value;
                        container.Net3.Validity = ValidityContainer.SafeByCalculation;
                    }
                }
            }
        }

        /// <summary>
        /// Failure marks all four amounts, the same fields the first sum compares.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Gross.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.VatTotal.MandatoryValidationFailed = true;
            output.NoDecimalPlaceDiffValue.MandatoryValidationFailed = true;
        }
    }
}
