/*
 * Once the line items' gross amounts (net converted with each row's tax rate) add up to the gross
 * total, this rule fills any missing row gross. It then rebuilds the document's totals from the
 * rows. NetTotal and VatTotal are derived, all net and VAT parts are reset and refilled per tax
 * rate, and finally the parts' signs are aligned with the gross total. The rebuild happens only
 * when NetTotal can be set or confirmed and the gross total comes from training. Otherwise a debug
 * message is written. Validate returns false on every path.
 */
using valreza.AF.Common.Converter;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Validation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Validation.Core.Validations
{
    public class LineItemSetGrossIfEmpty2 : ValidationBase
    {
        public LineItemSetGrossIfEmpty2()
        {
            Name = "LineItemSetGrossIfEmpty2";
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // A non-empty Gross field is required before any row sums are computed.
            if (container.Gross.IsEmpty)
            {
                return false;
            }

            return true;
        }

        //cannot add new fields during the validations, only setting values in existing Fields!!!!!!
        protected override bool Validate(ValidationInputContainer container)
        {
            var lineItems = container.GetLineItemTable("Invoice Line Items");
            var rows = lineItems.Rows;

            // Example: one row of 100 at 19% and one of 50 at 7% give 119 + 53.5 = 172.5.
            var sumOverAll = Abs(rows.GetSum(x => x.TotalPriceNetAfterDiscount.ValueNotNullOrDefault.CalcGrossFromNet(x.TaxRate.ValueNotNullOrDefault)));

            //calculate when total amount is fully searchable and equal with positions
            if (sumOverAll.HasValue && sumOverAll.IsSimilar(Abs(container.GrossTotal.Value), Config.SumTolerance))
            {
                foreach (var position in rows)
                {
                    var grossSum = position.TotalPriceNetAfterDiscount.ValueNotNullOrDefault.CalcGrossFromNet(position.TaxRate.ValueNotNullOrDefault);
                    // The setter is only reached for rows without a gross value, and the change
                    // flags are raised only when it reports success.
                    if (grossSum.HasValue && !position.TotalPriceGrossAfterDiscount.HasValue
                        && position.TotalPriceGrossAfterDiscount.SetValueIfEmptyOrValidateIfSimilar(grossSum, Config.ProductTolerance, ValidityContainer.SafeByCalculation))
                    {
                        position.RowValuesChanged = true;
                        position.RowStatesChanged = true;
                    }
                }

                //calculate net
                var netTotalSum = rows.GetSum(x => x.TotalPriceNetAfterDiscount.ValueNotNullOrDefault);

                if (netTotalSum.HasValue)
                {
                    // Here a differing NetTotal is compared exactly, not within tolerance. It
                    // blocks the rule unless the line item table was recognized by learning.
                    if (container.NetTotal.HasValue && container.NetTotal.Value != netTotalSum && !lineItems.RecognitionSource.IsLearning())
                    {
                        return false;
                    }

                    // Net and gross sums within tolerance mean every row is effectively untaxed.
                    // An existing GrossEqualsNet flag counts as well, and an unreadable flag is
                    // treated as false.
                    var containsEqualValues = AmountExtensions.IsInTolerance(Math.Abs(netTotalSum.Value), Math.Abs(sumOverAll.Value), Config.SumTolerance) || BooleanConverter.ToBoolean(container.GrossEqualsNet.Value, false);

                    //if Sum is equal then set gross equals net value
                    if (containsEqualValues)
                    {
                        // The flag field holds text, so it is set to the string "true".
                        container.GrossEqualsNet.Value = "true";
                    }

                    //here we can take over the vatTotals and nettotal fields!
                    if (container.NetTotal.SetValueIfEmptyOrValidateIfSimilar(netTotalSum, Config.ProductTolerance, ValidityContainer.SafeByCalculation)
                        && container.GrossTotal.RecognitionSource.IsTraining())//taken over when in training section
                    {
                        //take over the vat sum
                        if (containsEqualValues)
                        {
                            // When net equals gross, the VAT total is zero.
                            container.VatTotal.SetValue(0);
                        }
                        else
                        {
                            // Example: gross sum 172.5 minus net sum 150 gives a VAT total of
                            // 22.5, using absolute values.
                            var diff = Math.Abs(sumOverAll.Value) - Math.Abs(netTotalSum.Value);
                            container.VatTotal.SetValue(diff);
                        }

                        container.VatTotal.Validity = ValidityContainer.SafeByCalculation;

                        // NetTotal is set again explicitly. A value accepted within tolerance is
                        // thus replaced by the exact row sum.
                        container.NetTotal.SetValue(netTotalSum);
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;


                        //reset the parts
                        //set all net and vat parts to 0
                        container.Net1.SetValue(0);
                        // All parts are zeroed before refilling, so a rate without rows ends up
                        // with 0 instead of a stale amount.
                        container.Net1.Validity = ValidityContainer.SafeByCalculation;
                        container.Net2.SetValue(0);
                        container.Net2.Validity = ValidityContainer.SafeByCalculation;
                        container.Net3.SetValue(0);
                        container.Net3.Validity = ValidityContainer.SafeByCalculation;
                        container.Vat1.SetValue(0);
                        container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                        container.Vat2.SetValue(0);
                        container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                        container.UsedPartTax.SetValue(0);
                        container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;

                        var rowsByTaxRate = rows.GetRowsByTaxRate();
                        var netByTaxRate = rows.GetNetByTaxRate();

                        foreach (var item in netByTaxRate)
                        {
                            // A rate that has no matching field is dropped, so its amount appears
                            // in none of the parts.
                            var netField = container.GetNetFieldForTaxRate(item.Key, Config);
                            if (netField != null)
                            {
                                netField.SetValue(item.Value);
                                netField.Validity = ValidityContainer.SafeByCalculation;
                            }
                        }

                        var vatByTaxRate = rows.GetVatByTaxRate();

                        foreach (var item in vatByTaxRate)
                        {
                            var vatField = container.GetVatFieldForTaxRate(item.Key, Config);
                            if (vatField != null)
                            {
                                // VAT per rate is written the same way as net per rate, using the
                                // field found for each rate.
                                vatField.SetValue(item.Value);
                                vatField.Validity = ValidityContainer.SafeByCalculation;
                            }
                        }

                        if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.Kurt))
                        {
                            var grossByTaxRate = rows.GetGrossByTaxRate();

                            foreach (var item in grossByTaxRate)
                            {
                                var grossField = container.GetGrossFieldForTaxRate(item.Key, Config);
                                if (grossField != null)
                                {
                                    grossField.SetValue(item.Value);
                                    grossField.Validity = ValidityContainer.SafeByCalculation;
                                }
                            }
                        }

                        // Check Gross sum after Vat and Net has been set.
                        if (container.GrossTotal.HasValue)
                        {
                            // The parts are summed after being refilled, so they can be compared
                            // with the gross total.
                            List<ValidationInputField<decimal?>> netFields = container.GetNetPartFields();
                            List<ValidationInputField<decimal?>> vatFields = container.GetVatPartFields();

                            decimal netFieldSum = netFields.Sum(x => x.ValueNotNullOrDefault ?? 0);
                            decimal vatFieldSum = vatFields.Sum(x => x.ValueNotNullOrDefault ?? 0);


                            // The sign is corrected only when the parts match the gross total in
                            // magnitude but not in sign. Example: parts 100 + 19 against a gross
                            // of -119.
                            if (!(netFieldSum + vatFieldSum).IsSimilar(container.GrossTotal.ValueNotNullOrDefault ?? 0, Config.SumTolerance) &&
                                (netFieldSum + vatFieldSum).IsSimilarWithoutSign(container.GrossTotal.ValueNotNullOrDefault ?? 0, Config.SumTolerance))
                            {
                                // A positive gross gives +1. Zero or a negative gross gives -1.
                                int sign = (container.GrossTotal.ValueNotNullOrDefault ?? 0) > 0 ? 1 : -1;
                                ApplySignToFields(netFields, sign);
                                ApplySignToFields(vatFields, sign);

                                // The totals are recomputed from the re-signed parts, so NetTotal
                                // and VatTotal equal the sum of their parts.
                                netFieldSum = netFields.Sum(x => x.ValueNotNullOrDefault ?? 0);
                                vatFieldSum = vatFields.Sum(x => x.ValueNotNullOrDefault ?? 0);
                                //Update total sums. Otherwise the sums of parts doesn't equal total net and total vat.
                                container.NetTotal.SetValue(netFieldSum);
                                container.VatTotal.SetValue(vatFieldSum);

                            }
                        }
                    }
                    else
                    {
                        // This is reached when NetTotal could not be set or confirmed, or when the
                        // gross total was not from training.
                        DebugCTTools.WriteLine4Debug(
                            $"Calculated NetTotal {netTotalSum} from Positions differs from NetTotal of Document: {container.NetTotal}",
                            true);
                    }
                }
            }

            // The result is false even when fields were updated above.
            return false;
        }

        /// <summary>
        /// Each field that has a value is replaced by its absolute value times the sign, so -22.5
        /// with +1 becomes 22.5. Empty fields stay empty.
        /// </summary>
        private static void ApplySignToFields(List<ValidationInputField<decimal?>> fields, int signMultiplier)
        {
            foreach (var field in fields)
            {
                if (field.HasValue)
                {
                    field.SetValue(Math.Abs(field.ValueNotNullOrDefault ?? 0) * signMultiplier);
                }
            }
        }
    }
}
