/*
 * Adds up the net line-item totals of the base line-item table per category and uses those sums to
 * fill or check six header amounts. Each row's amount goes into its category's bucket, with its
 * sign taken from the debit/credit marker. The sum of all buckets is then compared with the net
 * total to decide whether the table is complete. For each of the six categories, CheckOrSetSum
 * either writes the calculated sum into an empty or previously calculated header field, or grades
 * a read value against it. The check always returns true, so its effect is only the field values
 * and validity states it leaves behind.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Validation.Core.Validations
{
    public class CalcSumByLineItemCategory : ValidationBase
    {
        public CalcSumByLineItemCategory()
        {
            Name = "CalcSumByLineItemCategory";
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            int sign = -1;

            // Get the base table which has NO recognition source.
            var lineItemTable = container.GetLineItemTable("Invoice Line Items", RecognitionSource.None);
            // An empty table skips everything, leaving every header field and its validity
            // untouched.
            if (lineItemTable.Rows.Any())
            {
                var sumPerCategory = new Dictionary<string, decimal>();

                var ocrElkeItemsAreVorhanden = lineItemTable.Rows.Any(x => !x.Category.IsEmpty);
                // True only when every row has a non-empty category. It is one of the two
                // conditions under which CheckOrSetSum may write a calculated sum as a final
                // value.
                var ocrElkeItemIstVorhanden = lineItemTable.Rows.All(x => !x.Category.IsEmpty);

                foreach (var item in lineItemTable.Rows)
                {
                    var category = item.Category.Value;
                    // Rows without a category count as goods, so a table with no categories at all
                    // puts its whole amount into "AmountOfGoods".
                    if (string.IsNullOrWhiteSpace(category))
                    {
                        category = "AmountOfGoods";
                    }

                    // The bucket is created even when the row's amount is null. A category made
                    // only of null amounts therefore still exists with sum 0 and is still set or
                    // checked by CheckOrSetSum.
                    if (!sumPerCategory.ContainsKey(category)) sumPerCategory[category] = 0.0m;

                    decimal? tpnad = item.TotalPriceNetAfterDiscount.Value;
                    // A blank sign or "H" keeps the amount as read; any other marker flips it. For
                    // example, 100 with "H" adds 100, and 10 with "S" adds -10.
                    var isNegative = string.IsNullOrWhiteSpace(item.DebitAndCreditSign.Value)
                                     || item.DebitAndCreditSign.Value == "H";

                    // A null amount stays null after the multiplication and is skipped by the null
                    // check below.
                    if (!isNegative)
                        tpnad = tpnad * sign;

                    if (tpnad != null)
                    {
                        sumPerCategory[category] = sumPerCategory[category] + (decimal)tpnad;
                    }
                }

                var sum = sumPerCategory.Values.Sum();

                // True when the table's total matches the header net total within
                // Config.SumTolerance, compared through IsSimilarWithoutSign. For example, buckets
                // 100 and -10 give 90, which must match a net total of 90.
                var checkNetTotalEqualsLineItemAmount = MathExtensions.IsSimilarWithoutSign(container.NetTotal.Value, sum, Config.SumTolerance);

                // The six calls touch different header fields, so their order does not matter. A
                // category that never appeared in the table takes the else branch of
                // CheckOrSetSum.
                CheckOrSetSum(sumPerCategory, "AmountOfGoods", container.CostOfGoodsNet, checkNetTotalEqualsLineItemAmount, ocrElkeItemIstVorhanden);
                CheckOrSetSum(sumPerCategory, "AdditionalCharge", container.SumAdditionalCharge, checkNetTotalEqualsLineItemAmount, ocrElkeItemIstVorhanden);
                CheckOrSetSum(sumPerCategory, "PackagingAndShipping", container.PackagingAndDeliveryNet, checkNetTotalEqualsLineItemAmount, ocrElkeItemIstVorhanden);
                CheckOrSetSum(sumPerCategory, "Shipping", container.DeliveryNet, checkNetTotalEqualsLineItemAmount, ocrElkeItemIstVorhanden);
                CheckOrSetSum(sumPerCategory, "Packaging", container.PackagingNet, checkNetTotalEqualsLineItemAmount, ocrElkeItemIstVorhanden);
                CheckOrSetSum(sumPerCategory, "Discount", container.SumDiscount, checkNetTotalEqualsLineItemAmount, ocrElkeItemIstVorhanden);
            }

            return true;
        }

        /// <summary>
        /// Writes or grades one header field against its category sum. isTableNetTotalComplete says
        /// the table matched the net total, and allCategoriesSet says every row had a category.
        /// </summary>
        private void CheckOrSetSum(Dictionary<string, decimal> sumPerCategory, string categoryToUse, ValidationInputField<decimal?> headerSumField, bool isTableNetTotalComplete, bool allCategoriesSet)
        {
            if (sumPerCategory.ContainsKey(categoryToUse))
            {
                decimal? categorySum = sumPerCategory[categoryToUse];

                // Only empty or default fields, or fields this step calculated earlier, may be
                // overwritten. Fields whose source counts as learning are never overwritten, even
                // if they are empty.
                if ((headerSumField.IsNullOrDefault || headerSumField.RecognitionSource == RecognitionSource.Calculated) && !headerSumField.RecognitionSource.IsLearning())
                {
                    // A calculated value is only adopted as the field value when the table is
                    // complete and fully categorised. Otherwise it is merely offered as
                    // CalculatedValue and marked unsafe.
                    if (allCategoriesSet && isTableNetTotalComplete)
                    {
                        headerSumField.Value = categorySum;
                        headerSumField.CalculatedValue = categorySum;
                        headerSumField.Validity = ValidityContainer.SafeByCalculation;
                    }
                    else
                    {
                        headerSumField.CalculatedValue = categorySum;
                        headerSumField.Validity = ValidityContainer.UnsafeByCalculation;
                    }

                    // this is important to set because based on it other validations and 
                    // post-actions work
                    headerSumField.RecognitionSource = RecognitionSource.Calculated;

                }
                else
                {
                    // A read value is safe when it matches the category sum within tolerance. A
                    // mismatch is only marked wrong when both conditions hold; otherwise the
                    // field's validity stays as it was.
                    if (headerSumField.Value.IsSimilarWithoutSign(categorySum, Config.SumTolerance))
                    {
                        headerSumField.Validity = ValidityContainer.SafeByCalculation;
                    }
                    else if (isTableNetTotalComplete)
                    {
                        if (allCategoriesSet)
                        {
                            headerSumField.Validity = ValidityContainer.WrongByCalculation;
                        }
                    }
                }
            }
            else
            {
                // When the table has no rows of this category, a value calculated by an earlier
                // run loses its safe state, while read values are left alone.
                if (headerSumField.HasValue && headerSumField.RecognitionSource == RecognitionSource.Calculated)
                {
                    headerSumField.Validity = ValidityContainer.UnsafeByCalculation;
                }
            }
        }
    }
}
