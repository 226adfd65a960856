/*
 * Checks whether each recognized line-item row is consistent across unit price, quantity, total
 * price and an optional discount, and writes normalized values back into the cells that satisfy
 * the arithmetic. GetValidCells goes through each type of the linked table, finds the columns by
 * internal field name, stores their display names in this instance's column properties, then calls
 * ValidateRow on every row. ValidateRow tries the plain product first, then the product divided by
 * 100 or 1000 to cover a lost decimal separator, then the discounted product. Each match goes
 * through SetCellsToValid, which rewrites the cells and flags the row. The column names and the
 * running discount total are instance state, so the columns must be set before ValidateRow runs,
 * and GetValidCells resets the total when it starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.CaptureIntelligence.Services.Validations
{
    [Serializable]
    public class LineItemRowValidation
    {
        /// <summary>
        /// ValidateRow uses these column names as keys into LineItemDataRow; GetValidCells
        /// overwrites them for each table type it processes.
        /// </summary>
        private string quantityColumn;
        private string unitPriceColumn;
        private string totalPriceColumn;
        /// <summary>
        /// GetValidCells assigns this only when the type defines a field whose internal name is
        /// Discount.
        /// </summary>
        private string discountColumn;
        /// <summary>
        /// ValidateRow uses this only as a switch: the discount total is accumulated only while the
        /// string is non-empty.
        /// </summary>
        private string discountValueColumn = "DiscountValue";
        /// <summary>
        /// Running sum of totalPrice minus unitPrice times quantity over the rows whose discount
        /// cell was validated, e.g. unit 10, quantity 3, total 28.5 adds -1.5.
        /// </summary>
        private decimal _discountColumnValue;

        public string QuantityColumn
        {
            get
            {
                return quantityColumn;
            }
            set
            {
                quantityColumn = value;
            }
        }
        
        public string UnitPriceColumn
        {
            get
            {
                return unitPriceColumn;
            }
            set
            {
                unitPriceColumn = value;
            }
        }

        public string TotalPriceColumn
        {
            get
            {
                return totalPriceColumn;
            }
            set
            {
                totalPriceColumn = value;
            }
        }

        public string DiscountColumn
        {
            get
            {
                return discountColumn;
            }
            set
            {
                discountColumn = value;
            }
        }

        public string DiscountValueColumn
        {
            get
            {
                return discountValueColumn;
            }
            set
            {
                discountValueColumn = value;
            }
        }

        public decimal DiscountColumnValue
        {
            get
            {
                return _discountColumnValue;
            }
            set
            {
                _discountColumnValue = value;
            }
        }

        public override string ToString()
        {
            return "Validate row amount relations";
        }

        /// <summary>
        /// Returns the cells rewritten for this row. The list is empty unless the unit price, total
        /// and quantity cells all exist with non-null InternalValue. A cell can appear twice when
        /// both the plain check and the discounted check match.
        /// </summary>
        public List<LineItemDataCell> ValidateRow(LineItemDataRow item, LineItemDataTable table)
        {
            List<LineItemDataCell> validCells = new List<LineItemDataCell>();
            LineItemDataCell unitPriceCell = item[unitPriceColumn];
            LineItemDataCell totalPriceCell = item[totalPriceColumn];
            LineItemDataCell quantityCell = item[quantityColumn];
            LineItemDataCell discountCell = item[discountColumn];

            if (quantityCell != null) {
            // Drops the last character when the quantity text ends in a separator, one digit and
            // two zeros: "2,500" becomes "2,50" and "1.000" becomes "1.00". Only Text changes, but
            // the regex tests below read this trimmed text. Regex.IsMatch throws on a null Text.
            if (Regex.IsMatch(quantityCell.Text, "(,|\\.)[0-9][0]{2}$")) {
                quantityCell.Text = quantityCell.Text.Substring(0, quantityCell.Text.Length - 1);
            }
          }
            
            if (unitPriceCell != null && totalPriceCell != null && quantityCell != null && unitPriceCell.InternalValue != null && quantityCell.InternalValue != null && totalPriceCell.InternalValue != null)
            {
                // Set as soon as all three values are present, even if no relation below matches.
                item.PriceCalculationPossible = true;
                // Unboxing requires each InternalValue to hold a decimal; any other boxed type
                // throws InvalidCastException.
                decimal unitPrice = (decimal)unitPriceCell.InternalValue;
                decimal totalPrice = (decimal)totalPriceCell.InternalValue;
                decimal quantity = (decimal)quantityCell.InternalValue;
                decimal? discount = null;

                if (discountCell != null && discountCell.InternalValue != null)
                {
                    discount = (decimal)discountCell.InternalValue;
                }

                // A missing or unparsed discount counts as 0, which leaves discountedTotalPrice
                // equal to normalTotalPrice.
                discount = discount ?? 0;

                var normalTotalPrice = unitPrice * quantity;

                var discountedTotalPrice = normalTotalPrice;
                

                if (discount != 0)
                {
                    // The discount is read as a percentage and its sign is ignored: unit 10,
                    // quantity 3, discount -5 gives (10 - 0.5) * 3 = 28.5.
                    discountedTotalPrice = (unitPrice - unitPrice * Math.Abs(discount.Value) / 100) * quantity;
   
                }

                // UnitPrice * Quantity = TotalPrice, Tolerance = 0.02

                // -------------------------
                // Normal Total Price and Total Price are similar: normalTotalPrice =E= totalPrice
                if (normalTotalPrice.Round(2, RoundingMode.Up).IsSimilar(totalPrice, new decimal(0.02))
                    || normalTotalPrice.Round(2, RoundingMode.Normal) == totalPrice)
                {
                    // A null discount cell is passed, so SetCellToValid writes nothing for the
                    // discount, and the parsed values are written back unchanged.
                    SetCellsToValid(item, unitPrice, totalPrice, quantity, discount.Value, totalPriceCell, unitPriceCell, quantityCell, null, validCells);
                }
				// Normal Total Price per 100 and Total Price are similar: normalTotalPrice / 100 =E= totalPrice
                else if ((normalTotalPrice / 100).Round(2, RoundingMode.Up) == totalPrice
                    || (normalTotalPrice / 100).Round(2, RoundingMode.Normal) == totalPrice)
                {
                    // A quantity text of one digit, an optional dot and three digits is taken as a
                    // lost separator. Quantity 1250 with unit 2 gives 2500 / 100 = 25 = total, so
                    // the quantity becomes 12.50.
                    if (Regex.IsMatch(quantityCell.Text, @"^\d\.?\d{3}"))
                    {
                        SetCellsToValid(item, unitPrice, totalPrice, (quantity / 100).Round(2, RoundingMode.Down), discount.Value, totalPriceCell, unitPriceCell, quantityCell, null, validCells);          
                    }
                    else if (unitPrice > 100 && quantity < 100)
                    {
                        SetCellsToValid(item, (unitPrice / 100).Round(2, RoundingMode.Down), totalPrice, quantity, discount.Value, totalPriceCell, unitPriceCell, quantityCell, null, validCells);
                    }
                }
				// Normal Total Price per 1000 and Total Price are similar: normalTotalPrice / 1000 =E= totalPrice
                else if ((normalTotalPrice / 1000).Round(2, RoundingMode.Up) == totalPrice)
                {
                    // Same idea at a factor of 1000, allowing one or two leading digits and three
                    // decimals. Quantity 12500 with unit 0.8 gives 10 = total, so the quantity
                    // becomes 12.500.
                    if (Regex.IsMatch(quantityCell.Text, @"^\d{1,2}\.?\d{3}"))
                    {
                        SetCellsToValid(item, unitPrice, totalPrice, (quantity / 1000).Round(3, RoundingMode.Down), discount.Value, totalPriceCell, unitPriceCell, quantityCell, null, validCells);
                    }
                    else if (unitPrice > 1000 && quantity < 1000)
                    {
                        SetCellsToValid(item, (unitPrice / 1000).Round(3, RoundingMode.Down), totalPrice, quantity, discount.Value, totalPriceCell, unitPriceCell, quantityCell, null, validCells);
                    }
                }
                // Normal Total Price per 1000 and Total Price are similar: normalTotalPrice / 1000 =E= totalPrice
				else if ((normalTotalPrice / 1000).Round(2, RoundingMode.Normal) == totalPrice)
				{
					// Reached only when the rounded-up quotient did not match. The outcome is the
					// same as in the branch above.
					if (Regex.IsMatch(quantityCell.Text, @"^\d{1,2}\.?\d{3}"))
					{
						SetCellsToValid(item, unitPrice, totalPrice, (quantity / 1000).Round(3, RoundingMode.Down), discount.Value, totalPriceCell, unitPriceCell, quantityCell, null, validCells);
					}
					else if (unitPrice > 1000 && quantity < 1000)
					{
						SetCellsToValid(item, (unitPrice / 1000).Round(3, RoundingMode.Down), totalPrice, quantity, discount.Value, totalPriceCell, unitPriceCell, quantityCell, null, validCells);
					}
				}
                // -------------------------
                // Discounted Total Price and Total Price are similar: discountedTotalPrice =E= totalPrice
                if (discountCell != null)
                {
                    // This chain runs regardless of whether the plain chain matched, with a looser
                    // tolerance of 0.05. A match also writes the discount cell with its absolute
                    // value. With a zero discount this repeats the plain test, so the discount
                    // cell is written as 0.
                    if (discountedTotalPrice.Round(2, RoundingMode.Up).IsSimilar(totalPrice, new decimal(0.05)) || discountedTotalPrice.Round(2, RoundingMode.Normal).IsSimilar(totalPrice, new decimal(0.05)))
					{
						SetCellsToValid(item, unitPrice, totalPrice, quantity, Math.Abs(discount.Value), totalPriceCell, unitPriceCell, quantityCell, discountCell, validCells);
					}
                    // Discounted Total Price per 100 and Total Price are similar: discountedTotalPrice / 100 =E= totalPrice
                    else if ((discountedTotalPrice / 100).Round(2, RoundingMode.Up).IsSimilar(totalPrice, new decimal(0.01)))
                    {
                        // The scaled discounted checks use a tolerance of 0.01 and the same
                        // quantity-text and unit-price tests as the plain chain.
                        if (Regex.IsMatch(quantityCell.Text, @"^\d\.?\d{3}"))
                        {
                            SetCellsToValid(item, unitPrice, totalPrice, (quantity / 100).Round(2, RoundingMode.Down), Math.Abs(discount.Value), totalPriceCell, unitPriceCell, quantityCell, discountCell, validCells);
                        }
                        else if (unitPrice > 100 && quantity < 100)
                        {
                            SetCellsToValid(item, (unitPrice / 100).Round(2, RoundingMode.Down), totalPrice, quantity, Math.Abs(discount.Value), totalPriceCell, unitPriceCell, quantityCell, discountCell, validCells);
                        }
                    }
                    // Discounted  Total Price per 100 and Total Price are similar: discountedTotalPrice / 100 =E= totalPrice
                    else if ((discountedTotalPrice / 100).Round(2, RoundingMode.Normal).IsSimilar(totalPrice, new decimal(0.01)))
                    {
                        if (Regex.IsMatch(quantityCell.Text, @"^\d\.?\d{3}"))
                        {
                            SetCellsToValid(item, unitPrice, totalPrice, (quantity / 100).Round(2, RoundingMode.Down),  Math.Abs(discount.Value), totalPriceCell, unitPriceCell, quantityCell,discountCell, validCells);
                        }
                        else if (unitPrice > 100 && quantity < 100)
                        {
                            SetCellsToValid(item, (unitPrice / 100).Round(2, RoundingMode.Down), totalPrice, quantity, Math.Abs(discount.Value), totalPriceCell, unitPriceCell, quantityCell, discountCell, validCells);
                        }
                    }
                    // Discounted Total Price per 1000 and Total Price are similar: discountedTotalPrice / 1000 =E= totalPrice
                    else if ((discountedTotalPrice / 1000).Round(2, RoundingMode.Up).IsSimilar(totalPrice, new decimal(0.01)))
                    {
                        if (Regex.IsMatch(quantityCell.Text, @"^\d{1,2}\.?\d{3}"))
                        {
                            SetCellsToValid(item, unitPrice, totalPrice, (quantity / 1000).Round(3, RoundingMode.Down), Math.Abs(discount.Value), totalPriceCell, unitPriceCell, quantityCell, discountCell, validCells);
                        }
                        else if (unitPrice > 1000 && quantity < 1000)
                        {
                            SetCellsToValid(item, (unitPrice / 1000).Round(3, RoundingMode.Down), totalPrice, quantity, Math.Abs(discount.Value), totalPriceCell, unitPriceCell, quantityCell, discountCell, validCells);
                        }
                    }
                    // Discounted Total Price per 1000 and Total Price are similar: discountedTotalPrice / 1000 =E= totalPrice
                    else if ((discountedTotalPrice / 1000).Round(2, RoundingMode.Normal).IsSimilar(totalPrice, new decimal(0.01)))
                    {
                        if (Regex.IsMatch(quantityCell.Text, @"^\d{1,2}\.?\d{3}"))
                        {
                            SetCellsToValid(item, unitPrice, totalPrice, (quantity / 1000).Round(3, RoundingMode.Down), 
                            Math.Abs(discount.Value), totalPriceCell, unitPriceCell, quantityCell, discountCell, validCells);
                        }
                        else if (unitPrice > 1000 && quantity < 1000)
                        {
                            SetCellsToValid(item, (unitPrice / 1000).Round(3, RoundingMode.Down), totalPrice, quantity, discount.Value, totalPriceCell, unitPriceCell, quantityCell, discountCell, validCells);
                        }

                    }
                    // positive/negative issues
                    else if ((quantity * unitPrice) - Math.Abs(discount.Value) == totalPrice && discountCell.Text.IndexOf("-") > -1)
                    {
                        // Handles a discount cell that holds an amount rather than a percentage
                        // and whose text has a minus sign, where the product minus the amount
                        // equals the total exactly. The amount becomes a whole percentage of the
                        // product: unit 50, quantity 4 and discount -30 give 170 = total and 30 /
                        // 2 = 15. Math.Round rounds midpoints to even. A zero product throws
                        // DivideByZeroException.
                        discount = Math.Round(Math.Abs(discount.Value / ((quantity * unitPrice) / 100)), 0);

                        SetCellsToValid(item, unitPrice, totalPrice, quantity, discount.Value, totalPriceCell, unitPriceCell, quantityCell, discountCell, validCells);
                    }
                    
                    if (discountCell != null && validCells.Contains(discountCell) && !string.IsNullOrEmpty(discountValueColumn))
                    {
                        // Reads InternalValue after SetCellsToValid may have rewritten it, so any
                        // scaled unit price or quantity is what gets subtracted.
                        _discountColumnValue += totalPrice - (((decimal)unitPriceCell.InternalValue) * ((decimal)quantityCell.InternalValue));
                    }
                }
            }

            return validCells;
        }

        /// <summary>
        /// Writes the unit price, quantity, discount and total in that order, then raises both row
        /// flags. A null discountCell is skipped.
        /// </summary>
        private void SetCellsToValid(LineItemDataRow item, decimal unitPrice, decimal totalPrice, decimal quantity, decimal discount, LineItemDataCell totalPriceCell, LineItemDataCell unitPriceCell, LineItemDataCell quantityCell, LineItemDataCell discountCell, List<LineItemDataCell> validCells)
        {
            SetCellToValid(unitPrice, unitPriceCell, validCells);
            SetCellToValid(quantity, quantityCell, validCells);
            SetCellToValid(discount, discountCell, validCells);
            SetCellToValid(totalPrice, totalPriceCell, validCells);

            item.PriceCalculationPossible = true;
            item.PriceCalculationValid = true;
        }

        private static void SetCellToValid(decimal value, LineItemDataCell cell, List<LineItemDataCell> validCells)
        {
            if (cell == null) return;
            // decimal.ToString() without a provider formats with the current thread culture, so
            // the separator in Text follows that culture.
            cell.Text = value.ToString();
            cell.InternalValue = value;
            validCells.Add(cell);
        }

        /// <summary>
        /// Starts every call with a zero discount total. A null table, or one without a linked
        /// LineItemTable, yields an empty list. The direct cast throws InvalidCastException if the
        /// linked object is another type.
        /// </summary>
        public List<LineItemDataCell> GetValidCells(LineItemDataTable item)
        {
            _discountColumnValue = 0;

            if (item == null)
                return new List<LineItemDataCell>();

            LineItemTable lineItemTable = (LineItemTable)item.LinkedLineItemTable;
            if (lineItemTable == null) return new List<LineItemDataCell>();

            var validCells = new List<LineItemDataCell>();
            foreach (var type in lineItemTable.Types)
            {
                // Fields are found by InternalName, but rows are indexed by the field's Name,
                // which is what gets stored below.
                var unitPriceColumn = (Field) type.Fields.Values.FirstOrDefault(c => c.InternalName == "UnitPrice");
                var discountColumn = (Field)type.Fields.Values.FirstOrDefault(c => c.InternalName == "Discount");
                var totalPriceColumn = (Field) type.Fields.Values.FirstOrDefault(c => c.InternalName == "TotalPrice");
                var quantityColumn = (Field) type.Fields.Values.FirstOrDefault(c => c.InternalName == "Quantity");

                // A type that lacks any of the three required fields is skipped. Discount is
                // optional.
                if (unitPriceColumn == null || quantityColumn == null || totalPriceColumn == null)
                    continue;

                UnitPriceColumn = unitPriceColumn.Name;
                TotalPriceColumn = totalPriceColumn.Name;
                QuantityColumn = quantityColumn.Name;
                if (discountColumn != null)
                {
                    DiscountColumn = discountColumn.Name;
                }

                // Each row is validated once per qualifying type, using that type's column names,
                // and all results are concatenated into one list.
                foreach(LineItemDataRow row in item.Rows)
                {
                    validCells.AddRange(ValidateRow(row, item));
                }
            }
            return validCells;
        }

        private System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo(1031);
    }
}
