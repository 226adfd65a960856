/*
 * Rebuilds the invoice's gross, net and VAT totals from the line-item net amounts and their tax
 * rates, then compares them with the recognized totals within Config.SumTolerance. Validate walks
 * the rows once. It sums all three totals and also splits net and VAT into three buckets, chosen
 * by configured tax key or by tax rate. Only after the loop does it compare and write results into
 * the container. Matching totals are forced to SafeByCalculation, and the per-rate Net and Vat
 * fields are filled or checked only when both gross and net match. PreValidationCheck keeps
 * Validate from running without a recognized gross total.
 */
using System;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    public class FillCalculatedGross : ValidationBase
    {
        public FillCalculatedGross()
        {
            this.Name = "FillCalculatedGross";
        }

        /// <summary>
        /// Returning false skips Validate, so an invoice with no recognized gross total is never
        /// compared or changed.
        /// </summary>
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.GrossTotal.IsEmpty)
                return false;

            return true;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // Multiplier for credit rows, so their net amount is subtracted from every sum; for
            // example, a credited 50 becomes -50.
            int correctionDebitCreditSign = -1;

            decimal calculatedGrossTotal = 0m;
            decimal calculatedNetTotal = 0m;
            decimal calculatedVatTotal = 0m;

            // Per-rate accumulators: index 1 to 3 follows Config.BaseTaxKey1..3, or
            // Config.BaseTaxRate1..3 and their alternatives. A row that matches none of them
            // counts only in the overall totals.
            var net1 = 0m;
            var vat1 = 0m;

            var net2 = 0m;
            var vat2 = 0m;

            var net3 = 0m;
            var vat3 = 0m;

            var lineItems = container.GetLineItemTable("Invoice Line Items");

            foreach (var row in lineItems.Rows)
            {
                // A row without a net-after-discount amount is skipped entirely and adds nothing
                // to any total.
                if (row.TotalPriceNetAfterDiscount.IsEmpty)
                    continue;

                var netSumOfRow = row.TotalPriceNetAfterDiscount.Value;
                if (netSumOfRow == null)
                    continue;

                if (!string.IsNullOrWhiteSpace(row.DebitAndCreditSign.Value) && row.DebitAndCreditSign.Value == "H")  //"H" = Haben ist ein Kreditpostion, also negativ -> Gutschrift
                    netSumOfRow = netSumOfRow * correctionDebitCreditSign;

                // The net is added before the tax rate is resolved. A row skipped below for
                // lacking a rate therefore still counts in the net total but not in gross or VAT.
                calculatedNetTotal += netSumOfRow.Value;

                // A missing TaxRate falls back to 0, so a row with neither rate nor key is treated
                // as tax-free and its net goes into gross unchanged. A non-empty TaxRateKey
                // replaces the recognized rate with the key's decimal value.
                decimal? taxRateOfRow = row.TaxRate.Value ?? 0;

                if (!row.TaxRateKey.IsEmpty)
                    if (row.TaxRateKey.Value != null)
                        taxRateOfRow = row.TaxRateKey.Value.DecimalValue;


                // Null can only reach this point from the key's DecimalValue, because the fallback
                // above already replaced a null TaxRate with 0.
                if (taxRateOfRow == null)
                    continue;

                // The rate's sign is dropped, so a rate recognized as -19 is treated as 19; the
                // amount's sign comes only from the debit/credit marker.
                taxRateOfRow = Math.Abs(taxRateOfRow.Value);

                if (taxRateOfRow == 0)
                {
                    calculatedGrossTotal += netSumOfRow.Value;
                }
                else
                {
                    var calculatedGross = netSumOfRow.CalcGrossFromNet(taxRateOfRow.Value);
                    calculatedGrossTotal += calculatedGross.Value;
                }

                // VAT is computed for every rate, including 0, and is added to the VAT total
                // whether or not the row later falls into a bucket.
                var vatValueOfRow = netSumOfRow.CalcVatFromNet(taxRateOfRow.Value).Value;
                calculatedVatTotal += vatValueOfRow;

                var isCalculated = false;

                if (taxRateOfRow != null)
                {
                    // The configured tax keys are tried first, in order, and the first key whose
                    // value equals the rate wins. A rate matching two keys lands only in the
                    // earlier bucket.
                    if (IsTaxRateEqual(Config.BaseTaxKey1, taxRateOfRow))
                    {
                        net1 += netSumOfRow.Value;
                        vat1 += vatValueOfRow;
                        isCalculated = true;
                    }
                    else if (IsTaxRateEqual(Config.BaseTaxKey2, taxRateOfRow))
                    {
                        net2 += netSumOfRow.Value;
                        vat2 += vatValueOfRow;
                        isCalculated = true;
                    }
                    else if (IsTaxRateEqual(Config.BaseTaxKey3, taxRateOfRow))
                    {
                        net3 += netSumOfRow.Value;
                        vat3 += vatValueOfRow;
                        isCalculated = true;
                    }

                }

                // When no key matched, the rate is compared directly with each base rate and its
                // alternative, and again the first match wins.
                if (!isCalculated)
                {
                    // An exception here is only logged. The row's amounts are already in the
                    // overall totals, so only its bucket assignment is lost.
                    try
                    {
                        if (Config.BaseTaxRate1 == taxRateOfRow || Config.BaseTaxRate1Alternative == taxRateOfRow)
                        {
                            net1 += netSumOfRow.Value;
                            vat1 += vatValueOfRow;
                        }
                        else if (Config.BaseTaxRate2 == taxRateOfRow || Config.BaseTaxRate2Alternative == taxRateOfRow)
                        {
                            net2 += netSumOfRow.Value;
                            vat2 += vatValueOfRow;
                        }
                        else if (Config.BaseTaxRate3 == taxRateOfRow || Config.BaseTaxRate3Alternative == taxRateOfRow)
                        {
                            net3 += netSumOfRow.Value;
                            vat3 += vatValueOfRow;
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e);
                    }
                }

            }

            //Wenn es keine Positionen gibt, abbrechen!
            if (calculatedGrossTotal == 0m || calculatedNetTotal == 0m)
                return true;

            // Bei den Gesamtsummen bzw. in der Tabelle mit den Steuersätzen (seitlicher Block) nur
            //dann Werte in das Ergebnis schreiben, wenn Gross/Net im Gesamten ein zulässiges Ergebnis
            //ergeben.Um den wahrscheinlichsten fehlerhaften Wert zu finden, müsste man alle Brutto-
            //Werte durchprobieren und schauen, welcher Wert unter den gefundenen Nettowerten bzw
            //erkannten Ergebniswerten die größte Ähnlichkeit hat.Das wird nicht gemacht.
            var grossIsEqual = this.DecimalIsEqual(calculatedGrossTotal, container.GrossTotal.Value);


            // This point is reached only when both computed gross and net are non-zero. For
            // example, a row of 100 and an "H" row of 100 net to 0 and return earlier, leaving
            // every field untouched.
            if (grossIsEqual)
            {
                container.GrossTotal.ForceSetValidity(ValidityContainer.SafeByCalculation);
            }

            // The totals get a CalculatedValue here only for training-sourced line items;
            // otherwise it is set only in the block below, when gross and net both match.
            if (lineItems.RecognitionSource.IsTraining())
            {
                container.GrossTotal.CalculatedValue = calculatedGrossTotal;
            }

            var netIsEqual = this.DecimalIsEqual(calculatedNetTotal, container.NetTotal.Value);

            if (netIsEqual)
            {
                container.NetTotal.ForceSetValidity(ValidityContainer.SafeByCalculation);
            }

            if (lineItems.RecognitionSource.IsTraining())
            {
                container.NetTotal.CalculatedValue = calculatedNetTotal;
            }

            var vatIsEqual = this.DecimalIsEqual(calculatedVatTotal, container.VatTotal.Value);

            if (vatIsEqual)
            {
                container.VatTotal.ForceSetValidity(ValidityContainer.SafeByCalculation);
            }

            if (lineItems.RecognitionSource.IsTraining())
            {
                container.VatTotal.CalculatedValue = calculatedVatTotal;
            }

            // Per-rate fields are written only when both gross and net totals agree, so bucket
            // sums from rows that do not add up to the document are never used.
            if (grossIsEqual && netIsEqual)
            {
                // Net1
                container.Net1.SetValueIfEmptyOrValidateIfSimilar(net1, Config.SumTolerance, ValidityContainer.SafeByCalculation);
                container.Net2.SetValueIfEmptyOrValidateIfSimilar(net2, Config.SumTolerance, ValidityContainer.SafeByCalculation);
                container.Net3.SetValueIfEmptyOrValidateIfSimilar(net3, Config.SumTolerance, ValidityContainer.SafeByCalculation);

                container.Net1.CalculatedValue = net1;
                container.Net2.CalculatedValue = net2;
                container.Net3.CalculatedValue = net3;

                container.Vat1.SetValueIfEmptyOrValidateIfSimilar(vat1, Config.SumTolerance, ValidityContainer.SafeByCalculation);
                container.Vat2.SetValueIfEmptyOrValidateIfSimilar(vat2, Config.SumTolerance, ValidityContainer.SafeByCalculation);

                container.Vat1.CalculatedValue = vat1;
                container.Vat2.CalculatedValue = vat2;

                container.GrossTotal.CalculatedValue = calculatedGrossTotal;
                container.NetTotal.CalculatedValue = calculatedNetTotal;
                container.VatTotal.CalculatedValue = calculatedVatTotal;
            }

            return true;

        }

        /// <summary>
        /// Returns false for a missing computed value; otherwise IsSimilar decides whether the
        /// recognized value lies within Config.SumTolerance of it.
        /// </summary>
        private bool DecimalIsEqual(decimal? calculatedValue, decimal? valueFromDocument)
        {
            if (calculatedValue == null)
                return false;

            return valueFromDocument.IsSimilar(calculatedValue, Config.SumTolerance);
        }

        /// <summary>
        /// A null key, or a key whose Value is not a decimal, never matches. Otherwise
        /// object.Equals compares the two decimals by value, so 19 and 19.00 are equal.
        /// </summary>
        private bool IsTaxRateEqual(CaptureThis.Common.Recognition.IValueRow configBaseTaxKey, decimal? taxRateFromRow)
        {
            if (configBaseTaxKey == null)
                return false;

            decimal? value = configBaseTaxKey.Value as decimal?;
            if (!value.HasValue)
                return false;

            var equals = Equals(value.Value, taxRateFromRow);
            return equals;
        }
    }
}
