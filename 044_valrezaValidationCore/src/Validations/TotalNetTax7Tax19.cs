/*
 * Confirms an invoice whose net total plus two VAT amounts adds up to the gross. It then works out
 * which pair of tax rates those VAT amounts belong to and fills in the two per-rate net amounts.
 * PreValidationCheck admits only containers with the net total, gross and both VAT amounts, and
 * with no per-rate nets, no used-part tax and no Net3. Validate runs the sum check and derives the
 * rates from the VAT amounts or, failing that, from the invoice line items. It writes its results
 * back into the shared container marked SafeByCalculation.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Checks 7 % and 19 % NetTotal vat -> try to identify net all
    /// 
    /// this is subset of TotalNetVatAllClass
    /// 
    /// <para>
    /// Has high positive impact on certainty
    /// </para>
    /// </summary>
    public class TotalNetTax7Tax19 : ValidationBase
    {
        public TotalNetTax7Tax19()
        {
            Name = "TotalNetTax7Tax19";
            // IsMandatory is set here, which pairs with the field flagging in
            // SetMandatoryFieldsFailed; the two single-rate used-part checks leave it unset and
            // flag nothing.
            IsMandatory = true;
        }

        [PreConditionDescription(
            "[NetTotal] [Gross] ![Net1] [Vat1] ![Net2] [Vat2] ![UsedPartTax] ![Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Rejects unless NetTotal, Vat1, Vat2 and Gross are all filled and both Net1 and Net2
            // are still empty, since filling those two nets is what Validate produces.
            if (!(!container.NetTotal.IsEmpty && !container.Vat1.IsEmpty && !container.Vat2.IsEmpty
                  && !container.Gross.IsEmpty)
                || !container.Net2.IsEmpty || !container.Net1.IsEmpty)
            {
                return false;
            }

            // A used-part tax or a Net3 amount would be an extra term in the gross, which the
            // three-term sum below does not include, so either one rules this check out.
            if (!container.UsedPartTax.IsEmpty || !container.Net3.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription(
            "[NetTotal] + [Vat1] + [Vat2] = [Gross] [THEN] [Vat1] + [Vat2] = [VatTotal]")]
        [CellExampleHeadlineDescription("[NetTotal] [Vat1] [Vat2] [Gross] [VatTotal]")]
        [CellExampleDescription("[SAFE] 200 +19 +7 =226 =26; [WRONG] 200 +19 +7 =149 =0")]
        protected override bool Validate(ValidationInputContainer container)
        {
            //Identified values: NetTotal, Gross, Vat1 = !Vat2, !VatTotal
            var sum = new List<decimal?>() { container.Vat1.Value, container.Vat2.Value, container.NetTotal.Value };
            // Gross must equal Vat1 + Vat2 + NetTotal within Config.SumTolerance, as in 200 + 19 +
            // 7 = 226; otherwise nothing is written and false is returned.
            if (container.Gross.Value.IsSum(sum, Config.SumTolerance))
            {
                // Target that the implied per-rate nets must add up to; Net3 is required empty by
                // the precondition, and a null result skips rate detection while the field marks
                // after this block still apply.
                var n = container.NetTotal.Value - container.Net3.ValueNotNullOrDefault;
                if (n != null)
                {
                    // Each VAT amount is divided by a rate factor to recover the net it implies,
                    // e.g. a factor of 0.19 turns a Vat1 of 19 into 100; test and test3 use the
                    // primary rates, test2 and test4 the alternative ones.
                    var test = container.Vat1.Value / Config.BaseTaxRate1AsFactor;
                    var test2 = container.Vat1.Value / Config.BaseTaxRate1AlternativeAsFactor;
                    var test3 = container.Vat2.Value / Config.BaseTaxRate2AsFactor;
                    var test4 = container.Vat2.Value / Config.BaseTaxRate2AlternativeAsFactor;

                    // b holds when the primary-rate nets add up to n, and a when the
                    // alternative-rate nets do; only one of them may hold for the rates to be
                    // settled.
                    var test5 = test + test3;
                    var b = test5.IsSimilar(n, Config.SumTolerance);
                    var test6 = test2 + test4;
                    var a = test6.IsSimilar(n, Config.SumTolerance);

                    // When neither rate pair explains the VAT, the net amounts of the invoice line
                    // items are grouped by tax rate and tried instead; a null or row-less table
                    // leaves a and b false.
                    if (!a && !b)
                    {
                        //try with invoice lineitems no net line items?
                        var tableC = container.GetLineItemTable("Invoice Line Items", RecognitionSource.None);
                        if (tableC != null && tableC.Rows.Any())
                        {
                            // Rows whose tax rate equals none of the four configured rates count
                            // in no sum.
                            var basRate1Items =
                                tableC.Rows.Where(x => x.TaxRate.Value == Config.BaseTaxRate1)
                                    .Sum(x => x.TotalPriceNetAfterDiscount.Value);
                            var basRate2Items =
                                tableC.Rows.Where(x => x.TaxRate.Value == Config.BaseTaxRate2)
                                    .Sum(x => x.TotalPriceNetAfterDiscount.Value);
                            var basRateAlt1Items =
                                tableC.Rows.Where(x => x.TaxRate.Value == Config.BaseTaxRate1Alternative)
                                    .Sum(x => x.TotalPriceNetAfterDiscount.Value);
                            var basRateAlt2Items =
                                tableC.Rows.Where(x => x.TaxRate.Value == Config.BaseTaxRate2Alternative)
                                    .Sum(x => x.TotalPriceNetAfterDiscount.Value);

                            var n2 = basRate1Items + basRate2Items;
                            b = n2.IsSimilar(n, Config.SumTolerance);
                            var n1 = basRateAlt1Items + basRateAlt2Items;
                            a = n1.IsSimilar(n, Config.SumTolerance);

                            // On a match the line-item sums replace the VAT-derived nets, so they
                            // are what gets written into Net1 and Net2; otherwise all four are
                            // cleared.
                            if (a || b)
                            {
                                test = basRate1Items;
                                test3 = basRate2Items;
                                test2 = basRateAlt1Items;
                                test4 = basRateAlt2Items;
                            }
                            else
                            {
                                test = null;
                                test3 = null;
                                test2 = null;
                                test4 = null;
                            }
                        }
                    }

                    // Only an unambiguous result sets the rates; if both pairs match, or neither
                    // does, the rates stay as they were and an error is logged.
                    if (a && !b)
                    {
                        container.TaxRate1.Value = Config.BaseTaxRate1Alternative;
                        container.TaxRate1.Validity = ValidityContainer.SafeByCalculation;
                        container.TaxRate2.Value = Config.BaseTaxRate2Alternative;
                        container.TaxRate2.Validity = ValidityContainer.SafeByCalculation;
                    }
                    else if (b && !a)
                    {
                        container.TaxRate1.Value = Config.BaseTaxRate1;
                        container.TaxRate1.Validity = ValidityContainer.SafeByCalculation;
                        container.TaxRate2.Value = Config.BaseTaxRate2;
                        container.TaxRate2.Validity = ValidityContainer.SafeByCalculation;
                    }
                    else
                    {
                        Log.Error("Can not detect TaxRates");
                    }

                    if ((a && !b) || (b && !a))
                    {
                        // Net1 is written unless the user entered a non-empty value; an existing
                        // value within SumTolerance of the derived one is kept, so 100.00 is not
                        // replaced by 100.01, but it is still marked as calculated.
                        if (!container.Net1.IsUserInput || container.Net1.IsEmpty)
                        {
                            if (a)
                            {
                                container.TaxRate1.Value = Config.BaseTaxRate1Alternative;
                                if (!test2.IsSimilar(container.Net1.Value, Config.SumTolerance))
                                {
                                    container.Net1.Value = test2;
                                }
                            }
                            else
                            {
                                container.TaxRate1.Value = Config.BaseTaxRate1;
                                if (!test.IsSimilar(container.Net1.Value, Config.SumTolerance))
                                {
                                    container.Net1.Value = test;
                                }
                            }

                            container.Net1.RecognitionSource = RecognitionSource.Calculation;
                            container.Net1.CalculatedValue = container.Net1.Value;
                            container.Net1.Validity = ValidityContainer.SafeByCalculation;
                        }

                        // Same rule for Net2, taking test4 for the alternative pair and test3 for
                        // the primary one.
                        if ((!container.Net2.IsUserInput || container.Net2.IsEmpty))
                        {
                            if (a)
                            {
                                container.TaxRate2.Value = Config.BaseTaxRate2Alternative;
                                if (!test4.IsSimilar(container.Net2.Value, Config.SumTolerance))
                                {
                                    container.Net2.Value = test4;
                                }
                            }
                            else
                            {
                                container.TaxRate2.Value = Config.BaseTaxRate2;
                                if (!test3.IsSimilar(container.Net2.Value, Config.SumTolerance))
                                {
                                    container.Net2.Value = test3;
                                }
                            }

                            container.Net2.RecognitionSource = RecognitionSource.Calculation;
                            container.Net2.CalculatedValue = container.Net2.Value;
                            container.Net2.Validity = ValidityContainer.SafeByCalculation;
                        }
                    }
                }

                // These four are marked safe whenever the gross sum holds, even if the rates could
                // not be settled.
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                container.Gross.Validity = ValidityContainer.SafeByCalculation;

                // A user-entered VatTotal is left alone; otherwise a value within tolerance of
                // Vat1 + Vat2 is kept, and CalculatedValue always gets the exact sum, 26 for 19 +
                // 7.
                if (!container.VatTotal.IsUserInput)
                {
                    var v = container.Vat1.Value + container.Vat2.Value;
                    if (!v.IsSimilar(container.VatTotal.Value, Config.SumTolerance))
                    {
                        container.VatTotal.Value = v;
                    }

                    container.VatTotal.CalculatedValue = v;
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Flags the four inputs of the gross sum; VatTotal and the nets are outputs of this check
        /// and are not flagged.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Vat2.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Vat1.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
        }
    }
}
