/*
 * Cross-checks each line-item row's quantity, unit price, total price and optional discount
 * against one another. When a consistent relation is found, it marks the cells involved as valid,
 * sets the row's price-calculation flags and rewrites the cell texts with the reconciled numbers.
 * Validate walks the table and hands each row to ValidateRow. ValidateRow first normalizes the
 * texts, then tries a series of matches: with an "AW" multiplier, as a direct product, as a
 * product scaled by 100 or 1000, and the same again with the discount applied. When no discount
 * cell exists, it can infer a discount and search the page OCR for it through FindItem and
 * CheckDiscountItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.LineItems;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.PageOcr;
using valreza.Recognition.LineItems.LineItemRules;
using System.Drawing;

namespace valreza.Recognition.LineItems
{
    /// <summary>
    /// Line-item validator driven by four configurable column names. Each name is used as a row
    /// indexer, and ValidateRow treats a null lookup as a missing value, skipping every check that
    /// needs that cell.
    /// </summary>
    [Serializable]
    public class PriceCalculationValidation : LineItemValidatorBase
    {
        /// <summary>
        /// Column whose text is read as the quantity; ValidateRow may trim it, reformat it and
        /// finally overwrite it with the reconciled quantity. The same name is used when a cell is
        /// added for a row that has an "AW" cell.
        /// </summary>
        [SerializeToScript(null, false)]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "The quantity column in the datatable:", 0)]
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

        /// <summary>
        /// Column read as the unit price; its text may be rewritten with a value recomputed from
        /// total and quantity, or divided by 100 or 1000.
        /// </summary>
        [SerializeToScript(null, false)]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "The unit price column in the datatable:", 0)]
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

        /// <summary>
        /// Column read as the total price, the reference every calculated product is compared
        /// against; its parsed value is never replaced, only rewritten as text.
        /// </summary>
        [SerializeToScript(null, false)]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "The total price column in the datatable:", 0)]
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

        /// <summary>
        /// Optional discount column read as a percent (or, in one fallback, an absolute amount);
        /// when the row lacks it, ValidateRow may create a cell here from an OCR word found near
        /// the row.
        /// </summary>
        [SerializeToScript(null, false)]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "The discount column in the datatable:", 0)]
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

        /// <summary>
        /// Backing fields for the column-name properties; all four are read on every ValidateRow
        /// call and are not changed by validation.
        /// </summary>
        private string quantityColumn;
        private string unitPriceColumn;
        private string totalPriceColumn;
        private string discountColumn;

        /// <summary>
        /// Returns a fixed description string; it does not include any of the configured column
        /// names.
        /// </summary>
        public override string ToString()
        {
            return "Validate row amount relations";
        }

        /// <summary>
        /// Converts a dot-decimal amount into comma-decimal form so that the culture-based
        /// ConvertAmount calls see one separator style. Only a whole text of 1–5 digits, a dot and
        /// 1–2 digits matches, e.g. "12.50" becomes "12,50", while "123456.5" (six digits) or
        /// "1.234.56" stay unchanged. A null cell is ignored.
        /// </summary>
        private void CorrectAmount(LineItemDataCell cell)
        {
            if (cell != null)
            {
                if (Regex.IsMatch(cell.Text, "^[0-9]{1,5}(\\.)[0-9]{1,2}$"))
                {
                    cell.Text = cell.Text.Replace(".", ",");
                }
            }
        }

        /// <summary>
        /// Works out one row's price relations in fixed order: normalize texts, optionally correct
        /// quantity or unit price from the total, try the non-discount match chain, then the
        /// discount match chain, then (with learning off) infer a discount from the gap. A later
        /// step can overwrite texts and validity set by an earlier one.
        /// </summary>
        public void ValidateRow(LineItemDataRow item, LineItemDataTable table)
        {
            // sixDigit and nineDigit hold the scale factors 100 and 1000 used by the divide-by-100
            // and divide-by-1000 branches and by the discount percent arithmetic.
            int sixDigit = 100;
            int nineDigit = 1000;
            // A cell in the column named "AW" is used below as an extra multiplier on quantity.
            // When it exists and the row has a Unit column, a Unit cell with text "AW" and an
            // empty region is added, plus a quantity cell created from the same OCR item. The
            // column lookups further down run after this step so they see the added cells.
            LineItemDataCell ownDivisionCell = item["AW"];
            if (ownDivisionCell != null && item.ContainsColumn("Unit"))
            {
                LineItemDataCell newCell = ownDivisionCell.LinkedOcrItem.CreateDataCell();
                newCell.Region = Rectangle.Empty;
                newCell.Text = "AW";
                item.AddDataCell("Unit", newCell, true);
                LineItemDataCell newQuantityCell = ownDivisionCell.LinkedOcrItem.CreateDataCell();
                item.AddDataCell(this.quantityColumn, newQuantityCell, true);
            }
            LineItemDataCell unitPriceCell = item[this.unitPriceColumn];
            LineItemDataCell totalPriceCell = item[this.totalPriceColumn];
            LineItemDataCell quantityCell = item[this.quantityColumn];
            LineItemDataCell discountCell = item[this.discountColumn];
            // Drops the last character when the quantity ends in a separator, one digit and two
            // zeros, e.g. "2,500" becomes "2,50" and "1.000" becomes "1.00". This runs before
            // CorrectAmount, so "2.500" ends as "2,50".
            if (quantityCell != null)
            {
                if (Regex.IsMatch(quantityCell.Text, "(,|\\.)[0-9][0]{2}$"))
                {
                    quantityCell.Text = quantityCell.Text.Substring(0, quantityCell.Text.Length - 1);
                }
            }
            // Stays null when there is no "AW" cell or its text does not convert; every later use
            // of the multiplier is guarded by HasValue.
            decimal? ownDivisionValue = null;
            if (ownDivisionCell != null)
            {
                ownDivisionValue = ownDivisionCell.Text.ConvertAmount(this.GetCulture());
            }
            // Normalization is applied to all four cells before any value is parsed; null cells
            // pass through untouched.
            this.CorrectAmount(unitPriceCell);
            this.CorrectAmount(totalPriceCell);
            this.CorrectAmount(quantityCell);
            this.CorrectAmount(discountCell);


            // The row is flagged as calculable as soon as the three cells exist, even if their
            // texts later fail to convert.
            if (unitPriceCell != null && totalPriceCell != null && quantityCell != null)
            {
                item.PriceCalculationPossible = true;

                var unitPrice = unitPriceCell.Text.ConvertAmount(this.GetCulture());
                var totalPrice = totalPriceCell.Text.ConvertAmount(this.GetCulture());
                var quantity = quantityCell.Text.ConvertAmount(this.GetCulture());
                // A missing or unconvertible discount is treated as 0, which disables the
                // discounted-total computation below.
                decimal? discount = null;
                if (discountCell != null)
                {
                    discount = discountCell.Text.ConvertAmount(this.GetCulture());
                }
                if (discount == null)
                {
                    discount = 0;
                }
                // All three core values must convert; otherwise only the PriceCalculationPossible
                // flag from above remains set.
                if (unitPrice != null && totalPrice != null && quantity != null)
                {
                    // Recomputes quantity as total / unit price rounded to 2 places. The result is
                    // adopted only if its stripped digit string, with trailing zeros trimmed, is a
                    // prefix of the quantity cell's stripped OCR text, and only if the total is
                    // already valid or ends in a comma and two digits. Because trailing zeros are
                    // trimmed, 10 and 1 reduce to the same prefix "1".
                    if (unitPrice != 0)
                    {
                        decimal quantityFromTotal = (totalPrice / unitPrice).Round(2, RoundingMode.Mercantile).Value;
                        string quTotalStr = quantityFromTotal.ToString("N").RemoveSpecialChars().TrimEnd('0');
                        if (quTotalStr.Length > 0 && quantityCell.LinkedOcrItem != null && quantityCell.LinkedOcrItem.Text.RemoveSpecialChars().StartsWith(quTotalStr) && (totalPriceCell.Valid || Regex.IsMatch(totalPriceCell.Text, "[,]\\d{2}$")))
                        {
                            quantity = quantityFromTotal;
                        }
                    }
                    // Same prefix check for the unit price, recomputed as total / quantity. It
                    // runs after the quantity step, so it uses the quantity that may just have
                    // been replaced.
                    if (quantity != 0)
                    {
                        decimal unitPriceFromTotal = (totalPrice / quantity).Round(2, RoundingMode.Mercantile).Value;
                        string unitPriceStr = unitPriceFromTotal.ToString("N").RemoveSpecialChars().TrimEnd('0');
                        if (unitPriceStr.Length > 0 && unitPriceCell.LinkedOcrItem != null && unitPriceCell.LinkedOcrItem.Text.RemoveSpecialChars().StartsWith(unitPriceStr) && (totalPriceCell.Valid || Regex.IsMatch(totalPriceCell.Text, "[,]\\d{2}$")))
                        {
                            unitPrice = unitPriceFromTotal;
                        }
                    }
                    // Plain product used by the non-discount match chain; it is also the gross
                    // value from which the discounted total is derived.
                    decimal calculatedTotalPrice = (unitPrice * quantity).Value;
                    decimal discountedTotalPrice = calculatedTotalPrice;
                    // Treats the discount as a percent of the unit price, e.g. unit 10, discount
                    // 15, quantity 2: 10 − 10·15/100 = 8.5, times 2 gives 17. The absolute value
                    // is used, so "-15" and "15" give the same result.
                    if (discount != 0)
                    {
                        var discountAmount = unitPrice * System.Math.Abs(discount.Value);
                        var discountPercent = discountAmount / sixDigit;
                        var calculatedTotal = unitPrice - discountPercent;
                        calculatedTotal = calculatedTotal * quantity;
                        discountedTotalPrice = calculatedTotal.Value;
                    }
                    // With a multiplier, the product times "AW" must hit the total within 0.01,
                    // e.g. unit 2, quantity 3, AW 5 gives 30. The "AW" cell is then also marked
                    // valid.
                    if (ownDivisionValue.HasValue && (calculatedTotalPrice * ownDivisionValue).IsSimilar(totalPrice, 0.01M))
                    {
                        unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                        quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                        if (ownDivisionCell != null) ownDivisionCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                        item.PriceCalculationPossible = true;
                        item.PriceCalculationValid = true;
                        // The quantity text becomes quantity times the multiplier, so for the
                        // example above it reads 15. The prices are written back by
                        // decimal.ToString under the current culture.
                        quantityCell.Text = (quantity * ownDivisionValue).Round(2, RoundingMode.Mercantile).ToString();
                        unitPriceCell.Text = "" + unitPrice.Value;
                        totalPriceCell.Text = "" + totalPrice.Value;
                    }
                    else if (calculatedTotalPrice.Round(2, RoundingMode.Up).IsSimilar(totalPrice.Value, 0.02M) || calculatedTotalPrice.Round(2, RoundingMode.Down) == totalPrice.Value)
                    {
                        // Direct match: the product rounded up must be within 0.02 of the total,
                        // or the product rounded down must equal it exactly, e.g. 3 × 4.333 =
                        // 12.999 rounds down to 12.99 and up to 13.00.
                        unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                        quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                        item.PriceCalculationPossible = true;
                        item.PriceCalculationValid = true;
                        // Rewrites all three texts from the parsed values, which replaces OCR
                        // formatting such as "2,50" with the culture's decimal format.
                        quantityCell.Text = "" + quantity;
                        unitPriceCell.Text = "" + unitPrice;
                        totalPriceCell.Text = "" + totalPrice;
                    }
                    //Division By 100
                    else if ((calculatedTotalPrice / 100).Round(2, RoundingMode.Up) == totalPrice.Value || (calculatedTotalPrice / 100).Round(2, RoundingMode.Down) == totalPrice.Value)
                    {
                        //Seems that it was too small for short quantities
                        if (Regex.IsMatch(quantityCell.Text, @"^\d\.?\d{3}"))
                        {
                            // Reached when product / 100 equals the total, so one factor reads 100
                            // times too large. A quantity text of one digit, an optional dot and
                            // three digits is chosen as the culprit, e.g. quantity "2500", unit 4,
                            // total 100: 10000 / 100 = 100, and the quantity text becomes 25.
                            unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            item.PriceCalculationPossible = true;
                            item.PriceCalculationValid = true;
                            quantityCell.Text = (quantity / sixDigit).Value.Round(2, RoundingMode.Mercantile) + "";
                            unitPriceCell.Text = "" + unitPrice;
                            totalPriceCell.Text = "" + totalPrice;
                        }
                        else if (unitPrice > sixDigit && quantity < sixDigit)
                        {
                            // Otherwise the unit price is taken as the inflated factor when it
                            // exceeds 100 and the quantity is below 100, e.g. unit 1250, quantity
                            // 2, total 25 gives unit 12.5. If neither sub-case holds, the row is
                            // left unmarked.
                            unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            item.PriceCalculationPossible = true;
                            item.PriceCalculationValid = true;
                            quantityCell.Text = "" + quantity;
                            unitPriceCell.Text = (unitPrice / 100).Value.Round(2, RoundingMode.Mercantile) + "";
                            totalPriceCell.Text = "" + totalPrice;
                        }
                    }
                    //Division By 1000
                    else if ((calculatedTotalPrice / 1000).Round(2, RoundingMode.Up) == totalPrice.Value)
                    {
                        //Seems that it was too small for short quantities
                        if (Regex.IsMatch(quantityCell.Text, @"^\d{1,2}\.?\d{3}"))
                        {
                            // Same idea with factor 1000 and the product rounded up. The quantity
                            // pattern allows one or two leading digits, and results keep 3
                            // decimals, e.g. quantity "12500", unit 2, total 25 gives quantity
                            // 12.5.
                            unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            item.PriceCalculationPossible = true;
                            item.PriceCalculationValid = true;
                            quantityCell.Text = (quantity / nineDigit).Value.Round(3, RoundingMode.Mercantile) + "";
                            unitPriceCell.Text = "" + unitPrice;
                            totalPriceCell.Text = "" + totalPrice;
                        }
                        else if (unitPrice > nineDigit && quantity < nineDigit)
                        {
                            // Unit price is taken as the inflated factor when it exceeds 1000 and
                            // the quantity is below 1000.
                            unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            item.PriceCalculationPossible = true;
                            item.PriceCalculationValid = true;
                            quantityCell.Text = "" + quantity;
                            unitPriceCell.Text = (unitPrice / nineDigit).Value.Round(3, RoundingMode.Mercantile) + "";
                            totalPriceCell.Text = "" + totalPrice;
                        }
                    }
                    else if ((calculatedTotalPrice / 1000).Round(2, RoundingMode.Down) == totalPrice.Value)
                    {
                        //Seems that it was too small for short quantities
                        if (Regex.IsMatch(quantityCell.Text, @"^\d{1,2}\.?\d{3}"))
                        {
                            // Repeats the factor-1000 handling for the rounded-down product; it is
                            // only reached when the rounded-up comparison failed.
                            unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            item.PriceCalculationPossible = true;
                            item.PriceCalculationValid = true;
                            quantityCell.Text = (quantity / nineDigit).Value.Round(3, RoundingMode.Mercantile) + "";
                            unitPriceCell.Text = "" + unitPrice;
                            totalPriceCell.Text = "" + totalPrice;
                        }
                        else if (unitPrice > nineDigit && quantity < nineDigit)
                        {
                            // Unit price divided by 1000 to 3 decimals, as in the rounded-up
                            // branch.
                            unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            item.PriceCalculationPossible = true;
                            item.PriceCalculationValid = true;
                            quantityCell.Text = "" + quantity;
                            unitPriceCell.Text = (unitPrice / nineDigit).Value.Round(3, RoundingMode.Mercantile) + "";
                            totalPriceCell.Text = "" + totalPrice;
                        }
                    }
                    // The discount chain runs whether or not a match was found above, so its
                    // results can overwrite texts and validity already set for this row.
                    if (discountCell != null)
                    {
                        // Despite its name, discountPercent ends up holding the net total after
                        // the discount; both values stay 0 without a multiplier, and the HasValue
                        // guard below then skips that branch.
                        var discountAmount = 0.0M;
                        var discountPercent = 0.0M;
                        if (ownDivisionValue.HasValue)
                        {
                            // Percent discount with multiplier, e.g. AW 1, quantity 2, unit 10,
                            // discount 15: discountAmount = 1·2·10/100·15 = 3, net = 20 − 3 = 17.
                            discountAmount = ownDivisionValue.Value * quantity.Value * unitPrice.Value / 100 * discount.Value;
                            discountPercent = unitPrice.Value * quantity.Value * ownDivisionValue.Value - discountAmount;
                        }
                        if (ownDivisionValue.HasValue && discountPercent.IsSimilar(totalPrice.Value, 0.01M))
                        {
                            // The "AW" cell is marked valid here in addition to the three price
                            // cells and the discount.
                            ownDivisionCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            discountCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            ownDivisionCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            item.PriceCalculationPossible = true;
                            item.PriceCalculationValid = true;
                            quantityCell.Text = "" + quantity;
                            unitPriceCell.Text = "" + unitPrice;
                            totalPriceCell.Text = "" + totalPrice;
                            // The discount text is stored without its sign, so a "-15" reading
                            // becomes "15".
                            discountCell.Text = "" + Math.Abs(discount.Value);
                        }
                        else if (discountedTotalPrice.Round(2, RoundingMode.Up).IsSimilar(totalPrice.Value, 0.05M) || discountedTotalPrice.Round(2, RoundingMode.Down).IsSimilar(totalPrice.Value, 0.05M))
                        {
                            // Percent discount without multiplier, compared with a wider tolerance
                            // of 0.05 on either rounding of the discounted total.
                            unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            discountCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                            item.PriceCalculationPossible = true;
                            item.PriceCalculationValid = true;
                            quantityCell.Text = "" + quantity;
                            unitPriceCell.Text = "" + unitPrice;
                            totalPriceCell.Text = "" + totalPrice;
                            discountCell.Text = "" + Math.Abs(discount.Value);
                        }
                        else if ((discountedTotalPrice / 100).Round(2, RoundingMode.Up).IsSimilar(totalPrice.Value, 0.01M))
                        {
                            //Seems that it was too small for short quantities
                            if (Regex.IsMatch(quantityCell.Text, @"^\d\.?\d{3}"))
                            {
                                // Discounted total divided by 100 matches: the same
                                // quantity-or-unit choice as in the non-discount branch, also
                                // marking the discount valid.
                                unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                discountCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                item.PriceCalculationPossible = true;
                                item.PriceCalculationValid = true;
                                quantityCell.Text = (quantity / sixDigit).Value.Round(2, RoundingMode.Mercantile) + "";
                                unitPriceCell.Text = "" + unitPrice;
                                totalPriceCell.Text = "" + totalPrice;
                                discountCell.Text = "" + Math.Abs(discount.Value);
                            }
                            else if (unitPrice > sixDigit && quantity < sixDigit)
                            {
                                unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                discountCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                item.PriceCalculationPossible = true;
                                item.PriceCalculationValid = true;
                                quantityCell.Text = "" + quantity;
                                unitPriceCell.Text = (unitPrice / sixDigit).Value.Round(2, RoundingMode.Mercantile) + "";
                                totalPriceCell.Text = "" + totalPrice;
                                discountCell.Text = "" + Math.Abs(discount.Value);
                            }
                        }
                        else if ((discountedTotalPrice / 100).Round(2, RoundingMode.Down).IsSimilar(totalPrice.Value, 0.01M))
                        {
                            //Seems that it was too small for short quantities
                            if (Regex.IsMatch(quantityCell.Text, @"^\d\.?\d{3}"))
                            {
                                // Rounded-down variant of the factor-100 discount match, with the
                                // same choice between quantity and unit price.
                                unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                discountCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                item.PriceCalculationPossible = true;
                                item.PriceCalculationValid = true;
                                quantityCell.Text = (quantity / sixDigit).Value.Round(2, RoundingMode.Mercantile) + "";
                                unitPriceCell.Text = "" + unitPrice;
                                totalPriceCell.Text = "" + totalPrice;
                                discountCell.Text = "" + Math.Abs(discount.Value);
                            }
                            else if (unitPrice > sixDigit && quantity < sixDigit)
                            {
                                unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                discountCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                item.PriceCalculationPossible = true;
                                item.PriceCalculationValid = true;
                                quantityCell.Text = "" + quantity;
                                unitPriceCell.Text = (unitPrice / sixDigit).Value.Round(2, RoundingMode.Mercantile) + "";
                                totalPriceCell.Text = "" + totalPrice;
                                discountCell.Text = "" + Math.Abs(discount.Value);
                            }
                        }
                        else if ((discountedTotalPrice / 1000).Round(2, RoundingMode.Up).IsSimilar(totalPrice.Value, 0.01M))
                        {
                            //Seems that it was too small for short quantities
                            if (Regex.IsMatch(quantityCell.Text, @"^\d{1,2}\.?\d{3}"))
                            {
                                // Factor-1000 discount match on the rounded-up value; results keep
                                // 3 decimals.
                                unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                discountCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                item.PriceCalculationPossible = true;
                                item.PriceCalculationValid = true;
                                quantityCell.Text = (quantity / nineDigit).Value.Round(3, RoundingMode.Mercantile) + "";
                                unitPriceCell.Text = "" + unitPrice;
                                totalPriceCell.Text = "" + totalPrice;
                                discountCell.Text = "" + Math.Abs(discount.Value);
                            }
                            else if (unitPrice > nineDigit && quantity < nineDigit)
                            {
                                unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                discountCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                item.PriceCalculationPossible = true;
                                item.PriceCalculationValid = true;
                                quantityCell.Text = "" + quantity;
                                unitPriceCell.Text = (unitPrice / nineDigit).Value.Round(3, RoundingMode.Mercantile) + "";
                                totalPriceCell.Text = "" + totalPrice;
                                discountCell.Text = "" + Math.Abs(discount.Value);
                            }
                        }
                        else if ((discountedTotalPrice / 1000).Round(2, RoundingMode.Down).IsSimilar(totalPrice.Value, 0.01M))
                        {
                            //Seems that it was too small for short quantities
                            if (Regex.IsMatch(quantityCell.Text, @"^\d{1,2}\.?\d{3}"))
                            {
                                // Rounded-down factor-1000 discount match.
                                unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                discountCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                item.PriceCalculationPossible = true;
                                item.PriceCalculationValid = true;
                                quantityCell.Text = (quantity / nineDigit).Value.Round(3, RoundingMode.Mercantile) + "";
                                unitPriceCell.Text = "" + unitPrice;
                                totalPriceCell.Text = "" + totalPrice;
                                discountCell.Text = "" + Math.Abs(discount.Value);
                            }
                            else if (unitPrice > nineDigit && quantity < nineDigit)
                            {
                                // In this sub-case the discount text is left as read, unlike the
                                // other discount branches.
                                unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                discountCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                item.PriceCalculationPossible = true;
                                item.PriceCalculationValid = true;
                                quantityCell.Text = "" + quantity;
                                unitPriceCell.Text = (unitPrice / nineDigit).Value.Round(3, RoundingMode.Mercantile) + "";
                                totalPriceCell.Text = "" + totalPrice;
                            }
                        }
                        else
                        {
                            // Last resort: treats the discount as an absolute amount, requiring
                            // quantity·unit − |discount| to equal the total exactly and the
                            // discount text to contain a minus. The discount text is then
                            // rewritten as a whole percent, e.g. 2 × 10 with "-4" gives total 16
                            // and text "20" (4 / 0.2).
                            var percenDividedByHundred = quantity * unitPrice;
                            var abs = Math.Abs(discount.Value);
                            var percentDividedByHundredAfterDiscount = percenDividedByHundred - abs;
                            if (percentDividedByHundredAfterDiscount == totalPrice)
                            {
                                if (discountCell.Text.IndexOf("-") > -1)
                                {
                                    unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                    quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                    discountCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                    discountCell.Text = Math.Round(Math.Abs(discount.Value / (quantity.Value * unitPrice.Value / 100)), 0).ToString();
                                    item.PriceCalculationPossible = true;
                                    item.PriceCalculationValid = true;
                                    quantityCell.Text = "" + quantity;
                                    totalPriceCell.Text = "" + totalPrice;
                                }
                            }
                        }
                    }
                    // With learning off and no discount cell in the row, a total below a positive
                    // product is read as an unlisted discount. The discount is inferred, e.g. unit
                    // 10, quantity 2, total 17 gives amount 3 and percent 3 / (20 / 100) = 15. OCR
                    // results for the total cell's page are then searched for a matching word.
                    if (!StaticFunctions.useLearning)
                    {
                        if (discountCell is null && totalPrice < unitPrice * quantity && unitPrice > 0 && quantity > 0)
                        {
                            var totalAmount = (unitPrice * quantity).Value;
                            var discountAmount = (totalAmount - totalPrice).Value;
                            var discountPercent = discountAmount / (totalAmount / 100);
                            if (ocrResults != null)
                            {
                                var reader = ocrResults.GetPage(totalPriceCell.Page);
                                OcrItem item2;
                                // Tries the percent rounded half-away first and then rounded down;
                                // a cell is only added when a configured discount column exists.
                                if ((item2 = FindItem(reader, totalPriceCell, discountPercent.Round(0, RoundingMode.Mercantile), discountAmount, item, table)) != null && discountColumn != null)
                                {
                                    if (ownDivisionValue.HasValue && ownDivisionCell != null)
                                    {
                                        // If the multiplier also reconciles the inferred discount
                                        // within 0.01, the "AW" cell is marked valid as well.
                                        decimal discountAmountBySettingDiscountDirectly = ownDivisionValue.Value * quantity.Value * unitPrice.Value / 100 * discountPercent;
                                        if ((unitPrice * quantity * ownDivisionValue - discountAmountBySettingDiscountDirectly).IsSimilar(totalPrice, 0.01M))
                                        {
                                            ownDivisionCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                        }
                                    }

                                    // The new discount cell comes from the found OCR word. It
                                    // carries the absolute rounded percent and the
                                    // calculation-validation recognition type, and its validity is
                                    // set after it has been added to the row.
                                    LineItemDataCell discountItemCell = item2.CreateDataCell();
                                    discountItemCell.Text = Math.Abs(discountPercent.Round(0, RoundingMode.Mercantile)) + "";
                                    discountItemCell.RecognitionType = RecognitionType.NumberCalculationValidation;
                                    item.AddDataCell(this.discountColumn, discountItemCell, true);
                                    discountItemCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);

                                    unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                    quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                    item.PriceCalculationPossible = true;
                                    item.PriceCalculationValid = true;
                                }
                                else if ((item2 = FindItem(reader, totalPriceCell, discountPercent.Round(0, RoundingMode.Down), discountAmount, item, table)) != null && discountColumn != null)
                                {
                                    // Rounded-down fallback; unlike the first attempt, it does not
                                    // check the "AW" multiplier.
                                    LineItemDataCell discountItemCell = item2.CreateDataCell();
                                    discountItemCell.Text = Math.Abs(discountPercent.Round(0, RoundingMode.Down)) + "";
                                    discountItemCell.RecognitionType = RecognitionType.NumberCalculationValidation;
                                    item.AddDataCell(this.discountColumn, discountItemCell, true);
                                    discountItemCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);

                                    unitPriceCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                    quantityCell.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.LineItemValidity);
                                    item.PriceCalculationPossible = true;
                                    item.PriceCalculationValid = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validates rows in table order; a null table is ignored. Rows are handled independently,
        /// except that FindItem looks at the following row's lines.
        /// </summary>
        public override void Validate(LineItemDataTable table)
        {
            if (table != null)
            {
                foreach (LineItemDataRow row in table.Rows)
                {
                    ValidateRow(row, table);
                }
            }
        }

        /// <summary>
        /// Finds the OCR word that holds an inferred discount. Percents of 0 or 100 and a zero
        /// amount are rejected up front. It then tries three places in order: amount combinations
        /// on the total cell's line, matched to the percent exactly; a widened rectangle around the
        /// row; and the line following the row. It returns null if all three fail.
        /// </summary>
        private OcrItem FindItem(SinglePageResultReader reader, LineItemDataCell totalCell, decimal discount, decimal discountValue, LineItemDataRow row, LineItemDataTable table)
        {
            if (discount == 0 || discount == 100)
            {
                return null;
            }
            if (discountValue == 0)
            {
                return null;
            }
            var line = reader.GetLine(totalCell.Line);
            if (line != null)
            {
                var combinations = line.InnerShortGroups.ExtractAmountCombinations(Culture);
                if (combinations != null)
                {
                    // Only the exact percent is accepted on the total's own line; the amount is
                    // not tried here.
                    var combination = combinations.FirstOrDefault(c => c.Value == discount);
                    if (combination != null)
                    {
                        return combination.Item;
                    }
                }
            }
            // Widens the row box by the total cell's height h: up by h, right by 3h, down by h,
            // e.g. (100,200,400,20) with h = 20 becomes (100,180,460,60).
            Rectangle region = row.Region(reader.Page);
            int enlarge = totalCell.Region.Height;
            region = new Rectangle(region.X, region.Y - enlarge, region.Width + enlarge * 3, region.Height + enlarge * 2);
            OcrItem[] ocrItemsInRegion = reader.GetItemsAtRectangle(region, AF.Common.PageOcr.WordType.Word);
            if (ocrItemsInRegion != null)
            {
                OcrItem candidate = CheckDiscountItem(discount, discountValue, ocrItemsInRegion, enlarge, totalCell);
                if (candidate != null)
                {
                    return candidate;
                }
            }
            // Starts from the row's last line; -1 marks that the following row already shares that
            // line, so searching the next line would pick up the neighbour's words.
            int nextLine = row.Lines(reader.Page).Max();
            if (table.Rows.Count > row.Index + 1)
            {
                IEnumerable<int> nextLines = table.Rows[row.Index + 1].Lines(reader.Page);
                if (nextLines.Contains(nextLine))
                {
                    nextLine = -1;
                }
            }
            if(nextLine != -1)
            {
                // Looks one line below the row's last line and checks its words with the same
                // rules as the rectangle search.
                var lineNext = reader.GetLine(nextLine + 1);
                if(line != null && line.InnerItems != null && lineNext != null)
                {
                    var item = CheckDiscountItem(discount, discountValue, lineNext.InnerItems, enlarge, totalCell);
                    if (item != null) return item;
                }
                
            }
            return null;
        }

        /// <summary>
        /// Checks candidate words in order. The first word containing "%" is accepted if its amount
        /// equals the percent exactly; only that first "%" word is examined. Next, any amount
        /// combination within 0.01 of the percent is accepted. Last, one within 0.01 of the
        /// discount amount is accepted if its text has a minus or it passes one of the position
        /// checks against the total cell within enlarge pixels.
        /// </summary>
        private OcrItem CheckDiscountItem(decimal discount, decimal discountValue, IEnumerable<OcrItem> items, int enlarge, LineItemDataCell totalCell)
        {
            var percent = items.FirstOrDefault(c => Regex.IsMatch(c.Text, "%"));
            if (percent != null)
            {
                var insidePicent = percent.Text.ConvertAmount(GetCulture());
                if (insidePicent == discount)
                {
                    return percent;
                }
            }
            IEnumerable<ItemAmountCombination> itemAmountCombinations;
            itemAmountCombinations = items.ExtractAmountCombinations(GetCulture());
            if (itemAmountCombinations != null)
            {
                var combination = itemAmountCombinations.FirstOrDefault(c => Math.Abs(c.Value).IsSimilar(discount, 0.01M));
                if (combination != null)
                {
                    return combination.Item;
                }
                combination = itemAmountCombinations.FirstOrDefault(c => Math.Abs(c.Value).IsSimilar(discountValue, 0.01M));
                if (combination != null &&
                    (Regex.IsMatch(combination.Item.Text, "-")
                    || combination.Item.Region.Right.IsSimilar(totalCell.Region.Right, enlarge) || combination.Item.Region.Bottom.IsSimilar(totalCell.Region.Right, enlarge)))
                {
                    return combination.Item;
                }
            }
            return null;
        }
    }
}
