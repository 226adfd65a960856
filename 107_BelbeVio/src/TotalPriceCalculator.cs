/*
 * Fills in each line item's total price as unit price times quantity, for documents whose supplier
 * matches a list configured in the profile. Execute resolves the field service from the Ninject
 * kernel, reads the final supplier result and checks it against the profile setting. It then walks
 * the line items table and passes each row that has a unit price to the first CalculateTotalPrice
 * overload. That overload picks the quantity or, failing that, the partial quantity, and the
 * second overload multiplies the two values and writes the result. An error on one row is logged
 * and that row is skipped, while any other error is logged and ends the run.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.AF.Common.Logging;
using valreza.AF.Common;
using valreza.AF.Common.Converter;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;
using System;
using System.Linq;

namespace BelbeVio
{
    public class TotalPriceCalculator
    {
        #region LOGGING



        private static readonly ILog _log = LogManager.GetLogger(typeof(TotalPriceCalculator));
        #endregion
        public void Execute(RecognitionDocument document, Profile profile)
        {
            try
            {
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

                var supplierIdField = fieldService.GetFieldByInternalName("SupplierRefId");
                var supplierIdFieldResult = document.GetFinalResult(supplierIdField);

                //Run TotalPriceCalculator only for suppliers listed in profile:  Key= "RunTotalPriceCalculatorForSuppliers", Value = "430002;430062"
                string[] runForSuppliers = profile.GetCustomSettingValues("RunTotalPriceCalculatorForSuppliers", new string[] { "430002" });
                // A supplier matches when its text equals an entry or contains one as a substring.
                // With entries 430002 and 430062, the text X430002 also qualifies. With no
                // setting, the list holds only 430002.
                if (supplierIdFieldResult != null && !string.IsNullOrWhiteSpace(supplierIdFieldResult.Text) &&
                    (runForSuppliers.Contains(supplierIdFieldResult.Text) || runForSuppliers.Any(x => supplierIdFieldResult.Text.Contains(x))))
                {
                    var lineItemsTable = document.GetFinalTable("Invoice Line Items");
                    if (lineItemsTable != null && lineItemsTable.Rows.Any())
                    {
                        var unitPriceNetColumn = lineItemsTable.GetColumnByInternalNameOrName("UnitPrice");
                        var quantityColumn = lineItemsTable.GetColumnByInternalNameOrName("Quantity");
                        var partialQuantityColumn = lineItemsTable.GetColumnByInternalNameOrName("PartialQuantity");
                        var priceNetColumn = lineItemsTable.GetColumnByInternalNameOrName("TotalPrice");

                        foreach (var lineItemDataRow in lineItemsTable)
                        {
                            // A failure on one row is logged and the loop moves on, so the other
                            // rows still get their totals.
                            try
                            {
                                var unitPriceNetCell = lineItemDataRow.GetOrCreateCell(unitPriceNetColumn.ColumnName);
                                // Rows with no unit price value are left as they are.
                                if (unitPriceNetCell != null && unitPriceNetCell.InternalValue != null)
                                {
                                    CalculateTotalPrice(lineItemDataRow, unitPriceNetCell, priceNetColumn, quantityColumn, partialQuantityColumn);
                                }
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private static void CalculateTotalPrice(LineItemDataRow lineItemDataRow, LineItemDataCell unitPriceCell, LineItemDataColumn totalPriceColumn, LineItemDataColumn quantityColumn, LineItemDataColumn partialQuantityColumn)
        {
            var quantityCell = lineItemDataRow.GetOrCreateCell(quantityColumn.ColumnName);
            // Quantity takes precedence, so when it has a value the partial quantity is never
            // read.
            if (quantityCell != null && quantityCell.InternalValue != null)
            {
                //Gesamtpreis (Netto) -> quantity * unit price
                CalculateTotalPrice(lineItemDataRow, totalPriceColumn, unitPriceCell, quantityCell);
                return;
            }

            var partialQuantityCell = lineItemDataRow.GetOrCreateCell(partialQuantityColumn.ColumnName);
            if (partialQuantityCell != null && partialQuantityCell.InternalValue != null)
            {
                CalculateTotalPrice(lineItemDataRow, totalPriceColumn, unitPriceCell, partialQuantityCell);
            }
        }

        /// <summary>
        /// Writes unit price times the given quantity into the row's total price cell, creating the
        /// cell if needed. For example, 2.50 and 4 give 10.00.
        /// </summary>
        private static void CalculateTotalPrice(LineItemDataRow lineItemDataRow, LineItemDataColumn totalPriceColumn, LineItemDataCell unitPriceCell, LineItemDataCell quantityCell)
        {
            var totalPriceCell = lineItemDataRow.GetOrCreateCell(totalPriceColumn.ColumnName);
            var unitPriceValue = DecimalConverter.ToDecimal(unitPriceCell.InternalValue, false);
            var quantityValue = DecimalConverter.ToDecimal(quantityCell.InternalValue, false);

            Decimal? totalPriceValue = unitPriceValue * quantityValue;
            totalPriceCell.Set(totalPriceValue);
            // The total price cell takes the region of the cell that supplied the quantity,
            // whether that was the quantity or the partial quantity.
            totalPriceCell.Region = quantityCell.Region;
        }
    }
}
