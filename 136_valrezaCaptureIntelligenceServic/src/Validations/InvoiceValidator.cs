/*
 * Checks recognized invoice amounts against each other and marks the ones whose arithmetic agrees
 * as confirmed in a ValidationResultContainer. Validate reads every amount through GetValue, then
 * runs a fixed sequence of sum rules: VAT parts, net parts, net plus VAT against gross, totals,
 * line-item TotalPrice sums and cost parts. Each rule adds matching RecognitionResults to
 * SafeResults or SafeCellResults through the duplicate-checking AddSafe helpers. Tax rates come
 * from GetTaxRates, and ValidateTaxRates accepts a rate when it reproduces a VAT amount. Later
 * steps read SafeResults filled by earlier ones, so the order of the regions matters: confirmed
 * net/VAT pairs can regenerate line-item rows, and a debit/credit code column may finally be
 * filled per row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureIntelligence.Services;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Booking;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Ninject;
using Cad = valreza.Learning.Domain.Entities.Recognition;
using ValueList = valreza.Learning.Domain.Entities.Recognition.ValueLists;

namespace valreza.CaptureIntelligence.Services.Validations
{
    public class InvoiceValidator : CaptureIntelligenceBase
    {
        /// <summary>
        /// Format used for every amount this class writes back as text, so 119 becomes "119.00",
        /// with the decimal separator of the current culture.
        /// </summary>
        public const string DecimalFormat = "0.00";

        /// <summary>
        /// One row validator per InvoiceValidator instance; GetValidCells is called on it during
        /// Validate and its DiscountColumnValue is read afterwards for the discount check.
        /// </summary>
        private LineItemRowValidation _laValidation = null;

        public InvoiceValidator(CiClassBaseService ciClassBase) : base()
        {
            // CiClassBase is a property of the base class; it is set here because the base
            // constructor takes no arguments.
            CiClassBase = ciClassBase;
            _laValidation = new LineItemRowValidation();
        }

        public ValidationResultContainer Validate(InvoiceValidationContainer validationContainer)
        {
            // With every optional argument null, tax-rate results are dropped by CreateResult,
            // rates come from the fallback list, no rows are generated and no debit/credit column
            // is written, so only the plain sum checks remain.
            return this.Validate(validationContainer, null, null, null, null, null, null,
                null, null, false, DocumentInputType.Unknown, null);
        }

        public ValidationResultContainer Validate(InvoiceValidationContainer validationContainer,
            Cad.Field lineItemTaxRateColumn, Cad.Field taxRateField1, Cad.Field taxRateField2,
            Cad.Field brutColumn, Cad.Field netColumn, Cad.Field taxRateKeyField, Cad.LineItems.LineItemTable laTable,
            Cad.Field debitAndCreditSignColumn, bool isInvoice, DocumentInputType inputType, valreza.Learning.Domain.Entities.Profiles.Profile profile)
        {
            // Only the container is mandatory; every other argument may be null and switches off
            // the steps that need it.
            if (validationContainer == null)
                throw new ArgumentNullException(nameof(validationContainer));

            ValidationResultContainer ret = new ValidationResultContainer();
            // Set early so the result carries the table even before any rows are regenerated; it
            // is assigned again near the end because RecognizedLineItems can be replaced by a new
            // table.
            ret.LineItemDataTable = validationContainer.RecognizedLineItems;

            // GetValue maps a missing result or a result without a value to null, so a non-null
            // amount below also guarantees that its RecognitionResult is non-null.
            decimal? net1 = GetValue(validationContainer.NetResult1);
            decimal? net2 = GetValue(validationContainer.NetResult2);
            decimal? netTotal = GetValue(validationContainer.NetResultTotal);

            decimal? vat1 = GetValue(validationContainer.VatResult1);
            decimal? vat2 = GetValue(validationContainer.VatResult2);
            decimal? vatTotal = GetValue(validationContainer.VatResultTotal);

            decimal? gross = GetValue(validationContainer.GrossResult);
            decimal? discount = GetValue(validationContainer.Discount);
            decimal? expenses = GetValue(validationContainer.Expenses);
            decimal? advancepayment = GetValue(validationContainer.AdvancePayment);

            decimal? labour = GetValue(validationContainer.CostOfLabour);
            decimal? material = GetValue(validationContainer.CostOfMaterial);
            decimal? painting = GetValue(validationContainer.CostOfPainting);
            decimal? usedparts = GetValue(validationContainer.UsedPartsTax);

            // Tax rates found by ValidateTaxRates; they are passed as out arguments and later
            // reset to 0 before rows are generated.
            decimal? new_taxRate1 = 0;
            decimal? new_taxRate2 = 0;
            // Sum of the two net parts with missing parts counted as zero, e.g. net1 80 and net2
            // null gives 80; it is compared with the cost parts further down.
            decimal netSum = 0;

            if (net1 != null)
                netSum += net1.Value;
            if (net2 != null)
                netSum += net2.Value;
            #region Variante 1+2+3 paarweise
            // Exact decimal equality, no tolerance: VAT 19 + VAT 7 + used-parts tax 4 must equal a
            // VAT total of exactly 30.
            if (vat1 != null && vat2 != null && usedparts != null && vatTotal != null && (vat1 + vat2 + usedparts == vatTotal))
            {
                AddSafeResult(validationContainer.VatResult1, ret);
                AddSafeResult(validationContainer.VatResult2, ret);
                AddSafeResult(validationContainer.UsedPartsTax, ret);
                AddSafeResult(validationContainer.VatResultTotal, ret);
            }

            // The advance payment is subtracted, e.g. 100 + 50 - 30 = 120 confirms a net total of
            // 120.
            if (net1 != null && net2 != null && advancepayment != null && netTotal != null && (net1 + net2 - advancepayment == netTotal))
            {
                AddSafeResult(validationContainer.NetResult1, ret);
                AddSafeResult(validationContainer.NetResult2, ret);
                AddSafeResult(validationContainer.AdvancePayment, ret);
                AddSafeResult(validationContainer.NetResultTotal, ret);
            }
            #endregion

            #region Variante 4 Gewerk Position 1
            // Net plus VAT of one or two rate positions must reproduce the gross amount, and
            // ValidateTaxRates must find a rate for every pair that is present.
            if (net1 != null && vat1 != null && gross != null)
            {
                // Example: net1 100, vat1 19, net2 50, vat2 3.50 gives 172.50, which must equal
                // gross exactly before the rates are checked.
                decimal? new_sum = net1 + vat1;
                if (net2 != null)
                {
                    new_sum += net2;
                }
                if (vat2 != null)
                {
                    new_sum += vat2;
                }

                // The out rates are overwritten by this call even when the sum check fails
                // afterwards, which is why they are reset before the row-generation step.
                if (new_sum == gross && ValidateTaxRates(taxRateKeyField, net1, net2, vat1, vat2, gross, out new_taxRate1, out new_taxRate2))
                {
                    AddSafeResult(validationContainer.NetResult1, ret);
                    AddSafeResult(validationContainer.VatResult1, ret);
                    AddSafeResult(validationContainer.GrossResult, ret);

                    AddSafeResult(validationContainer.NetResult2, ret);
                    AddSafeResult(validationContainer.VatResult2, ret);
                    // NetResult1 is non-null here because net1 is, and its RecognitionSource is
                    // reused for the derived tax-rate results of both pairs.
                    AddSafeResult(this.CreateResult(taxRateField1, new_taxRate1, validationContainer.NetResult1.RecognitionSource), ret);
                    AddSafeResult(this.CreateResult(taxRateField2, new_taxRate2, validationContainer.NetResult1.RecognitionSource), ret);
                }
                else
                {
                    // Second attempt for gross amounts that also contain expenses, e.g. 100 + 19 +
                    // 10 = 129.
                    if (expenses != null)
                    {
                        new_sum = net1 + vat1 + expenses;
                        if (net2 != null)
                        {
                            new_sum += net2;
                        }
                        if (vat2 != null)
                        {
                            new_sum += vat2;
                        }

                        if (new_sum == gross && ValidateTaxRates(taxRateKeyField, net1, net2, vat1, vat2, gross, out new_taxRate1, out new_taxRate2))
                        {
                            AddSafeResult(validationContainer.NetResult1, ret);
                            AddSafeResult(validationContainer.VatResult1, ret);
                            AddSafeResult(validationContainer.Expenses, ret);
                            AddSafeResult(validationContainer.GrossResult, ret);

                            AddSafeResult(validationContainer.NetResult2, ret);
                            AddSafeResult(validationContainer.VatResult2, ret);
                            AddSafeResult(this.CreateResult(taxRateField1, new_taxRate1, validationContainer.NetResult1.RecognitionSource), ret);
                            AddSafeResult(this.CreateResult(taxRateField2, new_taxRate2, validationContainer.NetResult1.RecognitionSource), ret);
                        }
                    }
                }
            }
            #endregion

            #region Variante 5 Gesamt
            // Totals variant: the VAT total is tested as a single pair, with null second amounts
            // so that ValidateTaxRates treats the second pair as satisfied; only taxRateField1
            // receives a rate result.
            if (netTotal != null && vatTotal != null && gross != null)
            {
                decimal? new_sum = netTotal + vatTotal;
                if (expenses != null)
                {
                    new_sum += expenses;
                }

                if (new_sum == gross && ValidateTaxRates(taxRateKeyField, netTotal, null, vatTotal, null, gross, out new_taxRate1, out new_taxRate2))
                {
                    AddSafeResult(validationContainer.NetResultTotal, ret);
                    AddSafeResult(validationContainer.VatResultTotal, ret);
                    AddSafeResult(validationContainer.Expenses, ret);
                    AddSafeResult(validationContainer.GrossResult, ret);
                    AddSafeResult(this.CreateResult(taxRateField1, new_taxRate1, validationContainer.NetResultTotal.RecognitionSource), ret);
                }
            }
            #endregion
            #region Summe aus Zeilen
            // Sum of every non-null value in the first column whose internal field name is
            // TotalPrice, or 0 when there is no table or no such column, in which case this region
            // is skipped.
            decimal columnTotalPriceSum = GetColumnAmountByInternalName(validationContainer.RecognizedLineItems, "TotalPrice");
            bool posValidated = false;
            if (columnTotalPriceSum > 0)
            {
                decimal posSum = 0;
                // Expenses count as an extra position: rows of 40 and 60 match a net total of 90
                // plus expenses of 10.
                if (expenses != null && expenses != 0)
                {
                    posSum += expenses.Value;
                }
                // When a positive net total exists only the total is tried; net1 and net2 are used
                // only when there is no positive total.
                if (netTotal != null && netTotal > 0)
                {
                    posSum += netTotal.Value;
                    if (posSum > 0 && columnTotalPriceSum == posSum)
                    {
                        // Marks every cell of the TotalPrice column as confirmed, in addition to
                        // the header amounts that matched.
                        AddSafeColumn(validationContainer.RecognizedLineItems, "TotalPrice", ret);
                        AddSafeResult(validationContainer.NetResultTotal, ret);
                        AddSafeResult(validationContainer.Expenses, ret);
                        posValidated = true;
                    }
                }
                else
                {
                    if (net1 != null)
                    {
                        posSum += net1.Value;
                    }
                    if (net2 != null)
                    {
                        posSum += net2.Value;
                    }
                    if (posSum > 0 && columnTotalPriceSum == posSum)
                    {
                        posValidated = true;
                        AddSafeColumn(validationContainer.RecognizedLineItems, "TotalPrice", ret);
                        AddSafeResult(validationContainer.NetResult1, ret);
                        AddSafeResult(validationContainer.NetResult2, ret);
                        AddSafeResult(validationContainer.Expenses, ret);
                    }
                }
            }

            // Runs only when the profile has a line-item configuration for this table's TableId.
            if (validationContainer.RecognizedLineItems != null && profile != null && (profile.LineItemConfigs != null && profile.LineItemConfigs.ContainsKey(validationContainer.RecognizedLineItems.TableId)))
            {
                // With RemoveBadColumns set and no row sum confirmed, all rows are dropped and
                // every confirmed cell result collected so far is discarded.
                if (!posValidated && profile.LineItemConfigs[validationContainer.RecognizedLineItems.TableId].RemoveBadColumns)
                {
                    validationContainer.RecognizedLineItems.Rows.Clear();
                    if (ret.SafeCellResults != null)
                    {
                        ret.SafeCellResults.Clear();
                    }
                }
            }
            #endregion
            #region Prüfe Zeilenvalidierung (wenn Zeilen noch vorhanden)
            if (validationContainer.RecognizedLineItems != null)
            {
                // Runs even on a table just emptied above; the row validator also supplies the
                // discount value used in the next region.
                ProcessLineItemRowValidation(validationContainer, ret);
            }
            #endregion
            #region Prüfe Rabattpositionen
            // Confirms the discount when it equals the absolute value of the row validator's
            // DiscountColumnValue, so a column value of -15 matches a discount of 15; a zero
            // column value skips the check.
            if (discount != null && _laValidation.DiscountColumnValue != 0)
            {
                if (discount == Math.Abs(_laValidation.DiscountColumnValue))
                {
                    AddSafeResult(validationContainer.Discount, ret);
                }
            }
            #endregion
            #region Prüfe Gewerkbetrag Positionen
            // Labour, material and painting are summed with GetSum and compared once with the net
            // parts and once with the net total.
            List<decimal?> costParts = new List<decimal?>()
            {
                labour, material, painting
            };
            if (netSum > (decimal)0)
            {
                decimal? parts = costParts.GetSum();
                // Example: labour 60, material 30, painting 10 give 100, confirming net1 70 and
                // net2 30 together with the three cost parts.
                if (parts.HasValue && parts.Value == netSum)
                {
                    AddSafeResult(validationContainer.NetResult1, ret);
                    AddSafeResult(validationContainer.NetResult2, ret);
                    AddSafeResult(validationContainer.CostOfMaterial, ret);
                    AddSafeResult(validationContainer.CostOfLabour, ret);
                    AddSafeResult(validationContainer.CostOfPainting, ret);
                }
            }

            // A null net total compares as false here, so the check is skipped.
            if (netTotal > 0)
            {
                decimal? parts = costParts.GetSum();
                if (parts.HasValue && parts == netTotal)
                {
                    AddSafeResult(validationContainer.NetResultTotal, ret);
                    AddSafeResult(validationContainer.CostOfMaterial, ret);
                    AddSafeResult(validationContainer.CostOfLabour, ret);
                    AddSafeResult(validationContainer.CostOfPainting, ret);
                }
            }
            #endregion
            #region Erstelle Zeilen für Netto ~ Steuer ~ Gross Lösungen
            bool newRowsCreated = false;

            // Both lists collect the net and gross values of each pair that found a rate;
            // netSafeResults also gates the second-pair check below.
            List<decimal> netSafeResults = new List<decimal>();
            List<decimal> grossSafeResults = new List<decimal>();
            // Reset so that only rates found in this region drive row generation; they stay
            // non-null, which keeps the later .Value calls valid.
            new_taxRate1 = 0;
            new_taxRate2 = 0;

            // An empty list disables this whole region, which can happen when the value list
            // supplies no parseable rate.
            List<decimal?> taxValueList = GetTaxRates(taxRateKeyField);
            if (taxValueList != null && taxValueList.Count > 0)
            {
                // Every pair below needs a gross amount that an earlier rule already confirmed.
                if (gross != null && validationContainer.GrossResult != null)
                {
                    // Only pairs confirmed by the earlier sum rules are used, because rows are
                    // about to be generated from them.
                    if (net1 != null && vat1 != null && validationContainer.NetResult1 != null && validationContainer.VatResult1 != null && ret.SafeResults.Contains(validationContainer.NetResult1) && ret.SafeResults.Contains(validationContainer.VatResult1) && gross != null && ret.SafeResults.Contains(validationContainer.GrossResult))
                    {
                        if (net1 != 0)
                        {
                            // The rate is derived from the amounts: vat1 19 over net1 100 gives
                            // 0.19, and 19 is then looked up in the rate list by IsSimilar.
                            decimal calculatedTax = vat1.Value / net1.Value;
                            decimal? foundTaxValue = taxValueList.FirstOrDefault(c => c.IsSimilar(calculatedTax * 100));
                            if (foundTaxValue != null)
                            {
                                new_taxRate1 = foundTaxValue;
                                netSafeResults.Add(net1.Value);
                                // When the first pair alone makes up the gross amount the invoice
                                // has a single rate: the second pair is cleared and rows can be
                                // built from the first pair only.
                                if ((net1 + vat1).IsSimilar(gross))
                                {
                                    net2 = null;
                                    vat2 = null;
                                    newRowsCreated = true;

                                    grossSafeResults.Add(gross.Value);
                                }
                                else
                                {
                                    // Otherwise the first pair is only part of the gross amount,
                                    // and row creation waits for the second pair to find a rate as
                                    // well.
                                    grossSafeResults.Add(net1.Value + vat1.Value);
                                }
                            }
                        }

                    }

                    // The second rate is derived only when the first pair matched a rate and both
                    // second amounts are still set and confirmed.
                    if (netSafeResults.Count > 0 && net2 != null && vat2 != null && validationContainer.NetResult2 != null && validationContainer.VatResult2 != null && ret.SafeResults.Contains(validationContainer.NetResult2) && ret.SafeResults.Contains(validationContainer.VatResult2))
                    {
                        if (net2 != 0)
                        {
                            decimal calculatedTax = (vat2.Value / net2.Value);
                            decimal? foundTaxValue = taxValueList.FirstOrDefault(c => c.IsSimilar(calculatedTax * 100));
                            if (foundTaxValue != null)
                            {
                                new_taxRate2 = foundTaxValue;
                                newRowsCreated = true;
                                netSafeResults.Add(net2.Value);
                                grossSafeResults.Add(net2.Value + vat2.Value);
                            }
                        }
                    }

                    // Checked last, so confirmed totals with a known rate replace the first pair
                    // and clear the second; generated rows then carry the totals, e.g. net 200 and
                    // VAT 14 give a rate of 7.
                    if (netTotal != null && vatTotal != null && validationContainer.VatResultTotal != null && validationContainer.NetResultTotal != null && 
                        validationContainer.NetResultTotal != null &&
                        validationContainer.VatResultTotal != null &&
                        ret.SafeResults.Contains(validationContainer.NetResultTotal) && ret.SafeResults.Contains(validationContainer.VatResultTotal) && gross != null && ret.SafeResults.Contains(validationContainer.GrossResult))
                    {
                        if (netTotal != 0)
                        {
                            decimal calculatedTax = (vatTotal.Value / netTotal.Value);
                            decimal? foundTaxValue = taxValueList.FirstOrDefault(c => c.IsSimilar(calculatedTax * 100));
                            if (foundTaxValue != null)
                            {
                                new_taxRate1 = foundTaxValue;
                                net1 = netTotal;
                                vat1 = vatTotal;
                                net2 = null;
                                vat2 = null;
                                newRowsCreated = true;

                                netSafeResults.Add(net1.Value);
                                grossSafeResults.Add(gross.Value);
                            }
                        }
                    }
                }
            }

            // Rows are built only when some pair matched a rate in the region above.
            if (newRowsCreated)
            {
                if (validationContainer.RecognizedLineItems != null && netColumn != null)
                {
                    LineItemDataTable table = validationContainer.RecognizedLineItems;
                    ColumnAndFieldAmountRelationService service = new ColumnAndFieldAmountRelationService();
                    List<decimal> amounts = GetColumnValues(validationContainer.RecognizedLineItems, netColumn.Name);
                    ColumnFieldAmountRelationContainer container = null;
                    if (container != null && container.ColumnFieldAmountRelationResults != null && container.ColumnFieldAmountRelationResults.Count > 0 && container.ColumnFieldAmountRelationResults.Any(c => c.AttachedAmounts != null))
                    {
                        #region Erstelle Spalte für Steuersatz
                        if (lineItemTaxRateColumn != null)
                        {
                            LineItemDataColumn foundNewColumn = table.Columns[lineItemTaxRateColumn.Name];
                            if (foundNewColumn == null)
                            {
                                table.Columns.Add(lineItemTaxRateColumn.Name, foundNewColumn.InternalNameOfField, foundNewColumn.InternalNameOfFieldType, lineItemTaxRateColumn.Id);
                            }
                            foreach (ColumnFieldAmountRelationResult item in container.ColumnFieldAmountRelationResults)
                            {
                                if (item.AttachedAmounts == null)
                                    continue;

                                string taxVal = "";
                                decimal? taxValToEdit = null;
                                if (item.Amount == net1)
                                {
                                    taxVal = new_taxRate1.ToString();
                                    taxValToEdit = new_taxRate1;
                                }
                                else if (item.Amount == net2)
                                {
                                    taxVal = new_taxRate2.ToString();
                                    taxValToEdit = new_taxRate2;
                                }

                                foreach (var row in table.Rows)
                                {
                                    LineItemDataCell netColumnCell = row[netColumn.Name];
                                    if (netColumnCell != null && netColumnCell.InternalValue != null)
                                    {
                                        if (item.AttachedAmounts.Contains((decimal)netColumnCell.InternalValue))
                                        {
                                            row.AddDataCell(lineItemTaxRateColumn.Name, taxVal, null, Rectangle.Empty, Rectangle.Empty, new ValidityContainer(ValidityState.Invisible, ValiditySource.Heuristic, MatchingValidity.Unknown, null), netColumnCell.Page, true, table.RecognitionSource);
                                            var orgTaxRateCell = row[lineItemTaxRateColumn.Name];
                                            orgTaxRateCell.InternalValue = taxValToEdit;
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                        #region Erstelle Spalte für Bruttowert + Berechne fehlenden Wert
                        if (brutColumn != null && netColumn != null)
                        {
                            LineItemDataColumn foundNewColumnGross = table.Columns[brutColumn.Name];
                            if (foundNewColumnGross == null)
                            {
                                table.Columns.Add(brutColumn.Name, brutColumn.InternalName, brutColumn.FieldTypes.Select(x => x.InternalName), brutColumn.Id);
                            }

                            foreach (var row in table.Rows)
                            {
                                LineItemDataCell netColumnCell = row[netColumn.Name];
                                LineItemDataCell brutColumnCell = row[brutColumn.Name];
                                bool netResult = container.IsNetResult;

                                if (netResult == false)
                                {
                                    if (netColumnCell != null)
                                    {
                                        row.AddDataCell(brutColumn.Name, netColumnCell.Text, null, netColumnCell.ScaledRegion, netColumnCell.Region, netColumnCell.Validity, netColumnCell.Page, true, table.RecognitionSource);
                                        netColumnCell.Text = "";
                                        netColumnCell.InternalValue = null;
                                        netColumnCell.Region = Rectangle.Empty;

                                        brutColumnCell = row[brutColumn.Name];
                                    }
                                }

                                LineItemDataCell taxValueCell = row[lineItemTaxRateColumn.Name];
                                if (taxValueCell != null && taxValueCell.InternalValue != null)
                                {
                                    decimal taxValue = (decimal)taxValueCell.InternalValue;
                                    decimal? netValue = null;
                                    decimal? grossValue = null;
                                    if (netColumnCell != null && netColumnCell.InternalValue != null)
                                    {
                                        netValue = (decimal)netColumnCell.InternalValue;
                                    }
                                    if (brutColumnCell != null && brutColumnCell.InternalValue != null)
                                    {
                                        grossValue = (decimal)brutColumnCell.InternalValue;
                                    }

                                    if (grossValue != null && netValue == null)
                                    {
                                        netValue = grossValue.CalcNetFromGross(taxValue);
                                        netColumnCell.InternalValue = netValue;
                                        netColumnCell.Text = netValue.Value.ToString(DecimalFormat);
                                    }
                                    if (netValue != null && grossValue == null)
                                    {
                                        grossValue = netValue.CalcGrossFromNet(taxValue);
                                        Rectangle grossResultRegion = validationContainer.GrossResult != null && ret.SafeResults.Contains(validationContainer.GrossResult) ? validationContainer.GrossResult.Region : Rectangle.Empty;
                                        if (brutColumnCell == null)
                                        {
                                            row.AddDataCell(brutColumn.Name, grossValue.Value.ToString(DecimalFormat), null, Rectangle.Empty, Rectangle.Empty, new ValidityContainer(ValidityState.Invisible, ValiditySource.Heuristic, MatchingValidity.Unknown), netColumnCell.Page, true, table.RecognitionSource);
                                            brutColumnCell = row[brutColumn.Name];
                                        }
                                        brutColumnCell.Region = grossResultRegion;
                                        brutColumnCell.ScaledRegion = grossResultRegion;
                                        brutColumnCell.InternalValue = grossValue;
                                    }
                                }
                            }

                        }
                        #endregion
                    }
                    else
                    {
                        // Replaces the existing rows with one generated row per remaining net/VAT
                        // pair, using the rates found above.
                        CreateLineItemRowsByAmounts(net1, net2, vat1, vat2
                                        , new_taxRate1.Value, new_taxRate2.Value, validationContainer
                                        , lineItemTaxRateColumn, brutColumn, netColumn
                                        , laTable, validationContainer.NetResult1, validationContainer.NetResult2, validationContainer.VatResult1, validationContainer.VatResult2, validationContainer.GrossResult);
                    }
                }
                else
                {

                    // With no table or no net column given, the rows are built from the amounts
                    // alone; CreateLineItemRowsByAmounts returns without changes when the tax-rate
                    // column or the table definition is missing.
                    CreateLineItemRowsByAmounts(net1, net2, vat1, vat2
                        , new_taxRate1.Value, new_taxRate2.Value, validationContainer
                        , lineItemTaxRateColumn, brutColumn, netColumn
                        , laTable, validationContainer.NetResult1, validationContainer.NetResult2, validationContainer.VatResult1, validationContainer.VatResult2, validationContainer.GrossResult);
                }
            }

            #endregion

            // CreateLineItemRowsByAmounts may have put a new table into RecognizedLineItems, so
            // the result is pointed at it again.
            ret.LineItemDataTable = validationContainer.RecognizedLineItems;
            #region Erstelle Rechnung/Gutschrift Code
            // Writes a debit or credit code into every row that has a net cell; the codes come
            // from the credit/debit service for this input type and profile.
            if (debitAndCreditSignColumn != null && validationContainer?.RecognizedLineItems != null && netColumn != null)
            {
                ICreditDebitSignService creditDebitService = IoC_Kernel.Kernel.Instance.Get<ICreditDebitSignService>();
                string invoiceCode = creditDebitService.GetCreditDebitSignForInvoice(inputType, profile);
                string creditCode = creditDebitService.GetCreditDebitSignForCreditNote(inputType, profile);

                // Once any row has a negative net value this flag stays false, so that row and
                // every later row get the credit code; with isInvoice true, net values 50, -20 and
                // 30 give invoice, credit, credit.
                bool isRightInvoice = isInvoice;
                LineItemDataColumn columnWithCode = validationContainer.RecognizedLineItems.Columns[debitAndCreditSignColumn.Name];
                // The code column is added from the field definition when the table does not have
                // it yet.
                if (columnWithCode == null)
                {
                    validationContainer.RecognizedLineItems.Columns.Add(debitAndCreditSignColumn.Name, 
                        debitAndCreditSignColumn.InternalName,
                        debitAndCreditSignColumn.FieldTypes.Select(x => x.InternalName), 
                        debitAndCreditSignColumn.Id);
                }

                foreach (LineItemDataRow row in validationContainer.RecognizedLineItems.Rows)
                {
                    if (row?[netColumn.Name] != null)
                    {
                        var value = row[netColumn.Name].InternalValue;
                        if (value != null)
                        {
                            decimal dValue = (decimal)value;
                            if (dValue < 0)
                            {
                                isRightInvoice = false;
                            }

                            if (isRightInvoice)
                                row.AddDataCell(debitAndCreditSignColumn.Name, invoiceCode, null, Rectangle.Empty, Rectangle.Empty, new ValidityContainer(ValidityState.Invisible, ValiditySource.Heuristic, MatchingValidity.Unknown), -1, true, RecognitionSource.FromSystem);
                            else
                                row.AddDataCell(debitAndCreditSignColumn.Name, creditCode, null, Rectangle.Empty, Rectangle.Empty, new ValidityContainer(ValidityState.Invisible, ValiditySource.Heuristic, MatchingValidity.Unknown), -1, true, RecognitionSource.FromSystem);
                        } else
                        {
                            // A net cell without a value always gets the invoice code, whatever
                            // the flag says.
                            row.AddDataCell(debitAndCreditSignColumn.Name, invoiceCode, null, Rectangle.Empty, Rectangle.Empty, new ValidityContainer(ValidityState.Invisible, ValiditySource.Heuristic, MatchingValidity.Unknown), -1, true, RecognitionSource.FromSystem);
                        }
                    }

                }
            }
            #endregion
            return ret;
        }

        /// <summary>
        /// Wraps a derived tax rate into a RecognitionResult formatted with DecimalFormat; it
        /// returns null when the field or the value is missing, and AddSafeResult then ignores it.
        /// </summary>
        private RecognitionResult CreateResult(Cad.Field field, decimal? internalValue, RecognitionSource source)
        {
            if (internalValue != null && field != null)
            {
                var taxRateResult = new RecognitionResult(source, field.Id, field.Name, field.InternalName);
                taxRateResult.InternalValue = internalValue;
                taxRateResult.Text = internalValue.Value.ToString(DecimalFormat);
                return taxRateResult;
            }
            return null;
        }

        /// <summary>
        /// Reads the allowed tax rates from the first value list of the tax-rate key field, or
        /// falls back to the fixed list 19, 7 and 0 when there is no field, no value list, no
        /// description or no column of type Value.
        /// </summary>
        private List<decimal?> GetTaxRates(Cad.Field taxRateKeyField)
        {
            int standardValue1 = 19;
            int standardValue2 = 7;
            List<decimal?> taxValueList = new List<decimal?>();
            ValueList.ValueList valueList = (ValueList.ValueList)taxRateKeyField?.ValueLists.FirstOrDefault();
            if (valueList != null)
            {
                IValueListService valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                // The return value of this call is not used; the check below reads
                // ValueListDescription from the value list object itself.
                valueListService.GetValueListDescription(valueList);

                if (valueList.ValueListDescription != null)
                {
                    ValueListColumnDescription desc = valueList.ValueListDescription.ValueListColumnDescriptions.FirstOrDefault(c => c.ValueListColumnType == ValueListColumnType.Value);
                    if (desc != null)
                    {
                        int valueListIndex = valueList.GetColumnIndex(desc.ColumnName);
                        // Once a Value column is described, the parsed list is returned even if it
                        // ends up empty, and the fallback rates are not added.
                        if (valueListIndex > -1)
                        {
                            IValueListServiceTemp valueListServiceT = IoC_Kernel.Kernel.Instance.Get<IValueListServiceTemp>();
                            IEnumerable<valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow> rows = valueListServiceT.LoadRows(valueList);
                            foreach (var row in rows)
                            {
                                string value = row.Values[valueListIndex]?.ToString() ?? "";
                                if (!string.IsNullOrEmpty(value))
                                {
                                    // Percent signs and spaces are removed and dots become commas,
                                    // so "7.5 %" turns into "7,5"; TryParse uses the current
                                    // culture, so the comma is read as a decimal separator only
                                    // where that culture uses one.
                                    string clearValue = value.Replace("%", "").Replace(" ", "").Replace(".", ",");
                                    decimal resultValue;
                                    // Unparseable entries are skipped and duplicates are added
                                    // only once, so the list keeps the order of first appearance.
                                    if (decimal.TryParse(clearValue, out resultValue) && !taxValueList.Contains(resultValue))
                                        taxValueList.Add(resultValue);

                                }
                            }
                        }
                        return taxValueList;
                    }
                }
            }

            taxValueList.Add(standardValue1);
            taxValueList.Add(standardValue2);
            taxValueList.Add(0);
            return taxValueList;

        }
        
        /// <summary>
        /// Rebuilds the line-item table from one or two net/VAT pairs; without a tax-rate column or
        /// a table definition it does nothing and RecognizedLineItems keeps its old rows.
        /// </summary>
        private void CreateLineItemRowsByAmounts(decimal? net1, decimal? net2, decimal? vat1, decimal? vat2
            , decimal taxRate1, decimal taxRate2, InvoiceValidationContainer validationContainer
            , Cad.Field lineItemTaxRateColumn, Cad.Field brutColumn, Cad.Field netColumn
            , Cad.LineItems.LineItemTable laTable, RecognitionResult net1Result, RecognitionResult net2Result, RecognitionResult vat1Result, RecognitionResult vat2Result, RecognitionResult grossResult)
        {
            if (lineItemTaxRateColumn == null)
                return;

            if (laTable == null)
                return;

            LineItemDataTable table = validationContainer.RecognizedLineItems;
            if (table != null)
            {
                // An existing table keeps its columns and only loses its rows.
                table.Rows.Clear();
            }
            else
            {
                               
                // Without a recognized table a new one is created from the table definition and
                // given its id and name.
                table = new Learning.Domain.Entities.Recognition.LineItems.LineItemDataTableFactory().CreateTable(laTable);
                table.TableId = laTable.Id;
                table.TableName = laTable.TableName;
            }

            // A pair produces a row only when both its net and VAT amounts are present, so a
            // cleared second pair produces none.
            if (net1 != null && vat1 != null)
            {
                CreateNewRow(net1, vat1, taxRate1, table, laTable, brutColumn, netColumn, lineItemTaxRateColumn, net1Result, grossResult);
            }
            if (net2 != null && vat2 != null)
            {
                CreateNewRow(net2, vat2, taxRate2, table, laTable, brutColumn, netColumn, lineItemTaxRateColumn, net2Result, grossResult);
            }

            // The container now refers to the rebuilt table; Validate copies it into the result
            // afterwards.
            validationContainer.RecognizedLineItems = table;
        }

        /// <summary>
        /// Appends one generated row holding net amount, tax rate and, if a gross column is given,
        /// net plus VAT; missing columns are added from their field definitions first.
        /// </summary>
        private void CreateNewRow(decimal? net1, decimal? vat1, decimal taxRate1, LineItemDataTable table, Cad.LineItems.LineItemTable laTable, Cad.Field brutColumn, Cad.Field netColumn, Cad.Field lineItemTaxRateColumn, RecognitionResult netResult, RecognitionResult grossResult)
        {
            LineItemDataRow newRow = new LineItemDataRow();
            table.Rows.Add(newRow);

            if (table.Columns[netColumn.Name] == null)
                table.Columns.Add(netColumn.Name, netColumn.InternalName, netColumn.FieldTypes.Select(x => x.InternalName), netColumn.Id);
            // The net cell takes its region and page from the recognized net result when one
            // exists, otherwise an empty region and page -1.
            newRow.AddDataCell(netColumn.Name, net1.Value.ToString(DecimalFormat), null, netResult != null ? netResult.Region : Rectangle.Empty, netResult != null ? netResult.Region : Rectangle.Empty, new ValidityContainer(ValidityState.Invisible, ValiditySource.Heuristic, MatchingValidity.Unknown), netResult != null ? netResult.Page : -1, true, RecognitionSource.FromSystem);
            var repairedRow = newRow[netColumn.Name];
            // InternalValue is set after AddDataCell so the cell carries the exact decimal, not
            // only its formatted text.
            repairedRow.InternalValue = net1;

            if (table.Columns[lineItemTaxRateColumn.Name] == null)
                table.Columns.Add(lineItemTaxRateColumn.Name, lineItemTaxRateColumn.InternalName, lineItemTaxRateColumn.FieldTypes.Select(x => x.InternalName), lineItemTaxRateColumn.Id);
            // The tax-rate cell is written without a region, on page 1.
            newRow.AddDataCell(lineItemTaxRateColumn.Name, taxRate1.ToString(), null, Rectangle.Empty, Rectangle.Empty, new ValidityContainer(ValidityState.Invisible, ValiditySource.Heuristic, MatchingValidity.Unknown), 1, true, RecognitionSource.FromSystem);
            repairedRow = newRow[lineItemTaxRateColumn.Name];
            repairedRow.InternalValue = taxRate1;

            if (brutColumn != null)
            {
                // The gross region is reused only when the recognized gross lies within 0.02 of
                // net plus VAT; net 100, VAT 19 and gross 119.01 qualify, and the cell gets
                // 119.00.
                bool isValid = grossResult != null && ((decimal)grossResult.InternalValue).IsSimilar((net1 + vat1).Value, (decimal)0.02);
                if (table.Columns[brutColumn.Name] == null)
                    table.Columns.Add(brutColumn.Name, brutColumn.InternalName, brutColumn.FieldTypes.Select(x => x.InternalName), brutColumn.Id);
                newRow.AddDataCell(brutColumn.Name, (net1 + vat1).Value.ToString(DecimalFormat), null, isValid ? grossResult.Region : Rectangle.Empty, isValid ? grossResult.Region : Rectangle.Empty, new ValidityContainer(ValidityState.Invisible, ValiditySource.Heuristic, MatchingValidity.Unknown), isValid ? grossResult.Page : -1, true, RecognitionSource.FromSystem);
                repairedRow = newRow[brutColumn.Name];
                repairedRow.InternalValue = net1 + vat1;
                // Validity is set again on the cell after AddDataCell.
                repairedRow.Validity = new ValidityContainer(ValidityState.Invisible, ValiditySource.Heuristic, MatchingValidity.Unknown);
            }
        }

        private void ProcessLineItemRowValidation(InvoiceValidationContainer validationContainer, ValidationResultContainer ret)
        {
            // Asks the row validator which cells of the table it considers valid.
            List<LineItemDataCell> checkedValidPositionCells = _laValidation.GetValidCells(validationContainer.RecognizedLineItems);

            #region Validierungen abfangen
            // Distinct removes repeated cells, but the results are not checked against entries
            // already in SafeCellResults, unlike AddSafeCellResult.
            if (checkedValidPositionCells != null && checkedValidPositionCells.Count > 0)
            {
                //Erstelle für jede neue Spalte ein Result
                ret.SafeCellResults.AddRange(checkedValidPositionCells.Distinct().Select(c => c.RecognitionResult));
            }
            #endregion
        }

        /// <summary>
        /// Adds a header result once; null is ignored, so callers can pass optional results without
        /// checking them.
        /// </summary>
        private void AddSafeResult(RecognitionResult result, ValidationResultContainer ret)
        {
            if (result != null && !ret.SafeResults.Contains(result))
            {
                ret.SafeResults.Add(result);
            }
        }

        /// <summary>
        /// Cell-level counterpart of AddSafeResult, writing to SafeCellResults with the same null
        /// and duplicate handling.
        /// </summary>
        private void AddSafeCellResult(RecognitionResult result, ValidationResultContainer ret)
        {
            if (result != null && !ret.SafeCellResults.Contains(result))
            {
                ret.SafeCellResults.Add(result);
            }
        }

        /// <summary>
        /// Confirms every linked cell of the first column whose internal field name matches;
        /// nothing is added when the table or the column is missing.
        /// </summary>
        private void AddSafeColumn(LineItemDataTable table, string internalNameOfField, ValidationResultContainer ret)
        {
            if (table == null)
                return;

            LineItemDataColumn column = table.Columns.FirstOrDefault(c => c.InternalNameOfField == internalNameOfField);
            if (column != null)
            {
                foreach (var cell in column.LinkedDataCells)
                {
                    AddSafeCellResult(cell.RecognitionResult, ret);
                }
            }
        }

        /// <summary>
        /// Sums a column found by internal field name; a missing table or column gives 0.
        /// </summary>
        private decimal GetColumnAmountByInternalName(LineItemDataTable table, string internalNameOfField)
        {
            decimal result = 0;
            if (table == null)
                return 0;

            LineItemDataColumn column = table.Columns.FirstOrDefault(c => c.InternalNameOfField == internalNameOfField);
            result = GetColumnValue(column);
            return result;
        }

        /// <summary>
        /// Like GetColumnAmountByInternalName, but returns the individual values instead of their
        /// sum.
        /// </summary>
        private List<decimal> GetColumnValuesByInternalName(LineItemDataTable table, string internalNameOfField)
        {
            List<decimal> result = new List<decimal>();
            if (table == null)
                return result;

            LineItemDataColumn column = table.Columns.FirstOrDefault(c => c.InternalNameOfField == internalNameOfField);
            result = GetColumnValues(column);
            return result;
        }

        /// <summary>
        /// Looks the column up by its name through the table's indexer rather than by internal
        /// field name.
        /// </summary>
        private List<decimal> GetColumnValues(LineItemDataTable table, string columnName)
        {
            List<decimal> result = new List<decimal>();
            if (table == null)
                return result;

            LineItemDataColumn column = table.Columns[columnName];
            result = GetColumnValues(column);
            return result;
        }

        /// <summary>
        /// Sums a column found by ColumnName; an empty name, a missing table or a missing column
        /// gives 0.
        /// </summary>
        private decimal GetColumnAmount(LineItemDataTable table, string columnName)
        {
            decimal result = 0;
            if (table == null)
                return 0;

            if (string.IsNullOrEmpty(columnName))
                return 0;

            LineItemDataColumn column = table.Columns.FirstOrDefault(c => c.ColumnName == columnName);
            result = GetColumnValue(column);
            return result;
        }

        /// <summary>
        /// Cells that are null or have no InternalValue are skipped, so an empty column sums to 0;
        /// values must be boxed decimals for the unboxing cast.
        /// </summary>
        private decimal GetColumnValue(LineItemDataColumn column)
        {
            decimal sum = 0;
            if (column != null)
            {
                foreach (LineItemDataCell result in column.LinkedDataCells)
                {
                    if (result != null && result.InternalValue != null)
                    {
                        sum += (decimal)result.InternalValue;
                    }
                }
            }
            return sum;
        }

        /// <summary>
        /// Returns the non-null values of a column in cell order; a null column gives an empty
        /// list.
        /// </summary>
        private List<decimal> GetColumnValues(LineItemDataColumn column)
        {
            List<decimal> result = new List<decimal>();
            if (column != null)
            {
                foreach (LineItemDataCell t in column.LinkedDataCells)
                {
                    if (t != null && t.InternalValue != null)
                    {
                        result.Add((decimal)t.InternalValue);
                    }
                }
            }
            return result;
        }

        private decimal? GetValue(RecognitionResult result)
        {
            // The cast unboxes, so a non-null InternalValue must hold a decimal.
            return result != null && result.InternalValue != null ? (decimal)result.InternalValue : (decimal?)null;
        }

        /// <summary>
        /// Returns true when some positive rate reproduces vat1 from net1 within 0.02 and, if a
        /// second pair is given, another reproduces vat2 from net2.
        /// </summary>
        private bool ValidateTaxRates(Cad.Field taxRateKeyField, decimal? net1, decimal? net2, decimal? vat1, decimal? vat2, decimal? gross, out decimal? vatRate1, out decimal? vatRate2)
        {
            List<decimal?> taxValueList = GetTaxRates(taxRateKeyField);

            bool result1 = false, result2 = false;

            vatRate1 = null;
            vatRate2 = null;
            // Every rate is tried and a later match overwrites an earlier one, so the last
            // matching rate in list order is reported.
            foreach (decimal? taxRate in taxValueList)
            {
                // Rates of 0 are skipped, so a pair with zero VAT never validates here.
                if (taxRate > 0)
                {
                    if (net1 != null && vat1 != null)
                    {
                        var calculatedTax = net1.CalcVatFromNet(taxRate);
                        if (calculatedTax.IsSimilar(vat1, (decimal)0.02))
                        {
                            result1 = true;
                            vatRate1 = taxRate;
                        }
                    }
                    if (net2 != null && vat2 != null)
                    {
                        var calculatedTax = net2.CalcVatFromNet(taxRate);
                        if (calculatedTax.IsSimilar(vat2, (decimal)0.02))
                        {
                            result2 = true;
                            vatRate2 = taxRate;
                        }
                    }
                }
            }

            // A missing second pair counts as valid; if only one of net2 and vat2 is present,
            // result2 stays false and the whole check fails.
            if (net2 == null && vat2 == null)
            {
                result2 = true;
            }
            return result1 && result2;
        }
    }
}
