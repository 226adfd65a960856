/*
 * Checks each line item row for a consistent relation between unit price, quantity, total and an
 * optional discount, and rewrites cells when a relation holds. Validate passes every row of a
 * table to ValidateRow, which reads the cells named by the column properties. It compares the
 * plain product price × quantity with the total, then the product scaled down by 100 and by 1000.
 * A second chain of checks folds in the discount, either as a percentage or as an absolute amount.
 * A match marks the cells as safe by calculation, flags the row and may rescale the quantity or
 * price text; a safe discount also yields a derived discount-value cell.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

using Ninject;

using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;

using valreza.AF.Common;
using valreza.AF.Common.Extensions;

using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;


namespace valreza.CaptureIntelligence.Services.Validations
{
    [Serializable]
    public class PriceCalculationValidation
    {
        #region Properties

        /// <summary>
        /// Each column property holds the key used to pick one cell out of a row in ValidateRow.
        /// Only the discount value column has a default; the other four stay null until set.
        /// </summary>
        string quantityColumn;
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

        string unitPriceColumn;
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

        string totalPriceColumn;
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

        string discountColumn;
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
        /// Names the column that receives the derived discount amount. Setting it to null or an
        /// empty string turns off the creation of that derived cell.
        /// </summary>
        string discountValueColumn = "DiscountValue";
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
        #endregion

        CultureInfo ci = new CultureInfo(1031);

        /// <summary>
        /// Gives the label under which this validation is shown.
        /// </summary>
        public override string ToString()
        {
            return "Validate row amount relations";
        }

        #region ValidateRow
        /// <summary>
        /// Works only on the cells of one row. The table is needed only when a discount-value
        /// column has to be looked up or added. Every branch below only sets PriceCalculationValid
        /// to true and never resets it, so a row that matches nothing keeps its earlier value.
        /// </summary>
        public void ValidateRow(LineItemDataRow item, LineItemDataTable table)
        {
            // 100 is used both as the percent base for discounts and as the factor in the "total
            // is product / 100" checks. 1000 is the factor in the "product / 1000" checks.
            int test = 100;
            int test2 = 1000;

            LineItemDataCell price = item[this.unitPriceColumn];
            LineItemDataCell sum = item[this.totalPriceColumn];
            LineItemDataCell quantity = item[this.quantityColumn];
            LineItemDataCell discount = item[this.discountColumn];

            // A quantity text such as "2,500" or "3.100" ends in a separator, one digit and two
            // zeros; the last character is cut, so "2,500" becomes "2,50". Only the text is
            // changed here, before any value is compared.
            if (quantity != null)
            {
                if (Regex.IsMatch(quantity.Text, "(,|\\.)[0-9][0]{2}$"))
                {
                    quantity.Text = quantity.Text.Substring(0, quantity.Text.Length - 1);
                }
            }

            // calculatedDiscount starts at 0 and is not reassigned in this method, so the checks
            // that multiply by it compare the total with zero.
            decimal? calculatedDiscount = 0;
            // All three of price, total and quantity must exist and carry a value.
            // PriceCalculationPossible is set as soon as this holds, even if no later check
            // matches.
            if (price != null && sum != null && quantity != null && price.InternalValue != null && quantity.InternalValue != null && sum.InternalValue != null)
            {
                item.PriceCalculationPossible = true;

                // These casts unbox the stored values. A value boxed as a type other than decimal
                // would make the cast throw InvalidCastException.
                decimal? p = (decimal?)price.InternalValue;
                decimal? s = (decimal?)sum.InternalValue;
                decimal? q = (decimal?)quantity.InternalValue;
                decimal? d = null;

                // A discount cell that is present may still hold no value. It is then read as
                // null and counted as zero below.
                if (discount != null)
                    d = (decimal?)discount.InternalValue;

                // A missing discount value counts as no discount, so the discount checks below
                // still run with d = 0 when the cell exists.
                if (d == null)
                    d = 0;

                if (p != null && s != null && q != null)
                {
                    // pxm is the undiscounted line total. psl starts equal to it and is replaced
                    // by the discounted total only when a discount is present.
                    decimal pxm = (decimal)(p * q);
                    decimal psl = pxm;

                    if (d != 0)
                    {
                        // The discount is read as a percentage, and its sign is ignored through
                        // Math.Abs. Example: p = 10, q = 3, d = -5 gives (10 − 10·5/100)·3 = 9.5·3
                        // = 28.5.
                        psl = (decimal)((p - (p * Math.Abs((decimal)d) / test)) * q);
                    }

                    // With calculatedDiscount at 0, pxm × 0 is 0, so this branch is taken when the
                    // total lies within 0.01 of zero. The quantity text then becomes 0.
                    if (calculatedDiscount != null && (pxm * calculatedDiscount).IsSimilar(s, 0.01M))
                    {
                        price.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                        quantity.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                        item.PriceCalculationPossible = true;
                        item.PriceCalculationValid = true;

                        // The matched values are written back as text so that the shown cells
                        // agree with the numbers that passed the check.
                        quantity.Text = (q * calculatedDiscount).Round(2).ToString();
                        price.Text = p.ToString();
                        sum.Text = s.ToString();
                    }
                    else if (pxm.Round(2, RoundingMode.Up).IsSimilar((decimal)s, 0.02M) || pxm.Round(2, RoundingMode.Down) == s)
                    {
                        price.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                        quantity.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                        item.PriceCalculationPossible = true;
                        item.PriceCalculationValid = true;

                        quantity.Text = q.ToString();
                        price.Text = p.ToString();
                        sum.Text = s.ToString();
                    }
                    else if ((pxm / 100).Round(2, RoundingMode.Up) == s || (pxm / 100).Round(2, RoundingMode.Down) == s)
                    {
                        // A quantity text such as "1500" or "1.500" (one digit, an optional dot,
                        // then three digits) is taken to be 100 times too large. Its text is shown
                        // divided by 100, so 1500 becomes 15.
                        if (Regex.IsMatch(quantity.Text, "^\\d\\.?\\d{3}"))
                        {
                            price.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                            quantity.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                            item.PriceCalculationPossible = true;
                            item.PriceCalculationValid = true;

                            quantity.Text = (q / test).Round(2).ToString();
                            price.Text = p.ToString();
                            sum.Text = s.ToString();
                        }
                        else
                        {
                            // Otherwise the price is taken to be 100 times too large, but only
                            // when the price exceeds 100 and the quantity is below 100. Example: p
                            // = 250, q = 4 gives 1000 / 100 = 10, and the price text becomes 2.50.
                            // If neither case applies, the row is left unmarked.
                            if (p > test && q < test)
                            {
                                price.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                quantity.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                item.PriceCalculationPossible = true;
                                item.PriceCalculationValid = true;


                                quantity.Text = q.ToString();
                                price.Text = (p / test).Round(2).ToString();
                                sum.Text = s.ToString();
                            }
                        }
                    }
                    else if ((pxm / 1000).Round(2, RoundingMode.Up) == s)
                    {
                        if (Regex.IsMatch(quantity.Text, "^\\d{1,2}\\.?\\d{3}"))
                        {
                            price.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                            quantity.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                            item.PriceCalculationPossible = true;
                            item.PriceCalculationValid = true;


                            quantity.Text = (q / test2).Round(3).ToString();
                            price.Text = p.ToString();
                            sum.Text = s.ToString();
                        }
                        else
                        {
                            // When the quantity text does not fit the pattern, the price is
                            // divided by 1000, but only if it exceeds 1000 and the quantity is
                            // below 1000.
                            if (p > test2 && q < test2)
                            {
                                price.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                quantity.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                item.PriceCalculationPossible = true;
                                item.PriceCalculationValid = true;


                                quantity.Text = q.ToString();
                                price.Text = (p / test2).Round(3).ToString();
                                sum.Text = s.ToString();
                            }
                        }
                    }
                    else if ((pxm / 1000).Round(2, RoundingMode.Down) == s)
                    {
                        if (Regex.IsMatch(quantity.Text, "^\\d{1,2}\\.?\\d{3}"))
                        {
                            price.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                            quantity.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                            item.PriceCalculationPossible = true;
                            item.PriceCalculationValid = true;

                            quantity.Text = (q / test2).Round(3).ToString();
                            price.Text = p.ToString();
                            sum.Text = s.ToString();
                        }
                        else
                        {
                            if (p > test2 && q < test2)
                            {
                                price.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                quantity.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                item.PriceCalculationPossible = true;
                                item.PriceCalculationValid = true;

                                quantity.Text = q.ToString();
                                price.Text = (p / test2).Round(3).ToString();
                                sum.Text = s.ToString();
                            }
                        }
                    }

                    //now with discount
                    if (discount != null)
                    {
                        decimal pxmd = 0;
                        decimal pzds = 0;

                        // calculatedDiscount is 0 here, so pzds and pxmd both come out as 0. The
                        // next check therefore matches only a total within 0.01 of zero.
                        if (calculatedDiscount != null)
                        {
                            pzds = (decimal)calculatedDiscount * (decimal)q * (decimal)p / 100 * (decimal)d;
                            pxmd = (decimal)p * (decimal)q * (decimal)calculatedDiscount - pzds;
                        }

                        if (calculatedDiscount != null && pxmd.IsSimilar((decimal)s, 0.01M))
                        {
                            price.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                            quantity.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                            discount.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                            item.PriceCalculationPossible = true;
                            item.PriceCalculationValid = true;


                            quantity.Text = q.ToString();
                            price.Text = p.ToString();
                            sum.Text = s.ToString();
                            // The discount is written without its sign, so "-5" is shown as 5.
                            discount.Text = Math.Abs((decimal)d).ToString();

                        }
                        else if (psl.Round(2, RoundingMode.Up).IsSimilar((decimal)s, 0.05M) || psl.Round(2, RoundingMode.Down).IsSimilar((decimal)s, 0.05M))
                        {
                            price.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                            quantity.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                            discount.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                            item.PriceCalculationPossible = true;
                            item.PriceCalculationValid = true;


                            quantity.Text = q.ToString();
                            price.Text = p.ToString();
                            sum.Text = s.ToString();
                            discount.Text = Math.Abs((decimal)d).ToString();

                        }
                        else if ((psl / 100).Round(2, RoundingMode.Up).IsSimilar((decimal)s, 0.01M))
                        {
                            if (Regex.IsMatch(quantity.Text, "^\\d\\.?\\d{3}"))
                            {
                                price.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                quantity.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                discount.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                item.PriceCalculationPossible = true;
                                item.PriceCalculationValid = true;

                                quantity.Text = (q / test).Round(2).ToString();
                                price.Text = p.ToString();
                                sum.Text = s.ToString();
                                discount.Text = Math.Abs((decimal)d).ToString();
                            }
                            else
                            {
                                if (p > test && q < test)
                                {
                                    price.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                    quantity.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                    discount.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                    item.PriceCalculationPossible = true;
                                    item.PriceCalculationValid = true;

                                    quantity.Text = q.ToString();
                                    price.Text = (p / test).Round(2).ToString();
                                    sum.Text = s.ToString();
                                    discount.Text = Math.Abs((decimal)d).ToString();
                                }
                            }
                        }
                        else if ((psl / 100).Round(2, RoundingMode.Down).IsSimilar((decimal)s, 0.01M))
                        {
                            if (Regex.IsMatch(quantity.Text, "^\\d\\.?\\d{3}"))
                            {
                                price.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                quantity.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                discount.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                item.PriceCalculationPossible = true;
                                item.PriceCalculationValid = true;

                                quantity.Text = (q / test).Round(2).ToString();
                                price.Text = p.ToString();
                                sum.Text = s.ToString();
                                discount.Text = Math.Abs((decimal)d).ToString();
                            }
                            else
                            {
                                if (p > test && q < test)
                                {
                                    price.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                    quantity.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                    discount.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                    item.PriceCalculationPossible = true;
                                    item.PriceCalculationValid = true;

                                    quantity.Text = q.ToString();
                                    price.Text = (p / test).Round(2).ToString();
                                    sum.Text = s.ToString();
                                    discount.Text = Math.Abs((decimal)d).ToString();
                                }
                            }
                        }
                        else if ((psl / 1000).Round(2, RoundingMode.Up).IsSimilar((decimal)s, 0.01M))
                        {
                            if (Regex.IsMatch(quantity.Text, "^\\d{1,2}\\.?\\d{3}"))
                            {
                                price.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                quantity.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                discount.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                item.PriceCalculationPossible = true;
                                item.PriceCalculationValid = true;

                                quantity.Text = (q / test2).Round(3).ToString();
                                price.Text = p.ToString();
                                sum.Text = s.ToString();
                                discount.Text = Math.Abs((decimal)d).ToString();
                            }
                            else
                            {
                                if (p > test2 && q < test2)
                                {
                                    price.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                    quantity.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                    discount.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                    item.PriceCalculationPossible = true;
                                    item.PriceCalculationValid = true;

                                    quantity.Text = q.ToString();
                                    price.Text = (p / test2).Round(3).ToString();
                                    sum.Text = s.ToString();
                                    discount.Text = Math.Abs((decimal)d).ToString();
                                }
                            }
                        }
                        else if ((psl / 1000).Round(2, RoundingMode.Down).IsSimilar((decimal)s, 0.01M))
                        {
                            if (Regex.IsMatch(quantity.Text, "^\\d{1,2}\\.?\\d{3}"))
                            {
                                price.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                quantity.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                discount.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                item.PriceCalculationPossible = true;
                                item.PriceCalculationValid = true;

                                quantity.Text = (q / test2).Round(3).ToString();
                                price.Text = p.ToString();
                                sum.Text = s.ToString();
                                discount.Text = Math.Abs((decimal)d).ToString();

                            }
                            else
                            {
                                if (p > test2 && q < test2)
                                {
                                    price.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                    quantity.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                    discount.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                                    item.PriceCalculationPossible = true;
                                    item.PriceCalculationValid = true;

                                    quantity.Text = q.ToString();
                                    price.Text = (p / test2).Round(3).ToString();
                                    sum.Text = s.ToString();

                                }
                            }
                        }
                        else if (((decimal)q * (decimal)p) - Math.Abs((decimal)d) == s && discount.Text.IndexOf("-") > -1)
                        {
                            price.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                            quantity.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                            discount.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.Certain, null);
                            // The absolute discount is turned into a whole-number percentage of
                            // the gross amount. Example: 10 / (100 / 100) = 10. The price text is
                            // not rewritten in this branch.
                            discount.Text = Math.Round(Math.Abs((decimal)d / ((decimal)q * (decimal)p / 100)), 0).ToString(); ;

                            item.PriceCalculationPossible = true;
                            item.PriceCalculationValid = true;
                            quantity.Text = q.ToString();
                            sum.Text = s.ToString();
                        }

                        // This depends on the discount cell's validity after the checks above. A
                        // discount cell that was already safe before this method runs also passes,
                        // even if no check here matched.
                        if (discount.Validity.IsSafe() && !string.IsNullOrEmpty(this.discountValueColumn))
                        {
                            // The first row that needs the discount-value column adds it to the
                            // table; later rows then find it by name. The field definition comes
                            // from the field service resolved through the IoC kernel.
                            LineItemDataColumn discountValue = table.Columns[discountValueColumn];
                            if (discountValue == null)
                            {
                                IFieldService fieldManagementService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                                Field SummaryOfProductsField = fieldManagementService.GetField(discountValueColumn);

                                discountValue = table.Columns.Add(discountValueColumn, SummaryOfProductsField.InternalName, new List<string>() { "Currency" }, 0);
                            }

                            // The derived amount is the total minus the undiscounted product, so a
                            // discount gives a negative number. Example: s = 28.5, p = 10, q = 3
                            // gives 28.5 − 30 = -1.5.
                            decimal? price2 = s - p * q;

                            // The new result copies the region, page and validity of the discount
                            // cell, so the derived value points to where the discount was read on
                            // the page.
                            RecognitionResult resultStandard = new RecognitionResult(discount.DataTable.RecognitionSource)
                            {
                                FieldName = discountValue.FieldName,
                                FieldId = discountValue.FieldId,
                                InternalNameOfField = discountValue.InternalNameOfField,
                                ScaledRegion = discount.ScaledRegion,
                                Region = discount.Region,
                                Validity = discount.Validity,
                                Page = discount.Page,
                                Text = ((object)price2).ToStringByDefaultFormat(),
                                InternalValue = (object)price2
                            };

                            LineItemDataCell table_standard = new LineItemDataCell(resultStandard);
                            // The value is set on the cell as well as on the result it was built
                            // from.
                            table_standard.InternalValue = (object)price2;

                            item.AddDataCell(discountValueColumn, table_standard, true);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// A null table is ignored. Rows are checked one at a time in table order, and each row's
        /// outcome depends only on its own cells, apart from the shared discount-value column.
        /// </summary>
        public void Validate(LineItemDataTable table)
        {
            if (table != null)
            {
                foreach (LineItemDataRow item in table.Rows)
                {
                    this.ValidateRow(item, table);
                }
            }
        }
    }
}
