/*
 * Finds the recognized invoice row that belongs to one ERP order position. It tries a fixed
 * sequence of match rules, from strictest to loosest, and stops at the first rule that yields a
 * row. Earlier rules combine position number, article number, quantity and unit price. Later ones
 * fall back to article number alone, description, article number inside the description, and
 * finally position number alone. Fields that took part in a match are collected in a
 * MatchedValueContainer handed back through an out parameter. Some steps also mark a field safe by
 * database. The class is marked Obsolete.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.Validation.FactualCheck;
using valreza.Validation.Core.Input;
using valreza.Validation.IRepositories;
using Ninject;
using System;
using System.Collections.Generic;

namespace valreza.Validation.Core.Validations
{
    [Obsolete]
    public class Recognition4ValidationInputRowByOrderPositionData : Recognition4OrderPositionDataByValidationInputRowBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Recognition4ValidationInputRowByOrderPositionData));


        /// <summary>
        /// Returns null when no rule yields a row. matchedValuesOut is assigned in every case.
        /// </summary>
        public ValidationInputRow GetValidationInputRowByOrderPositionData(List<ValidationInputRow> recognizedRows, OrderPositionData orderPositionData, 
            out MatchedValueContainer matchedValuesOut)
        {
            // The same container is passed to IsArticelNumberMatch for every candidate row tested
            // in each step.
            var matchedValues = new MatchedValueContainer();

            // customerRow starts null, so the first step always runs. Each later step runs only
            // while no row has been found.
            ValidationInputRow customerRow = null;

            if (customerRow == null)
            {
                // Step 1: position number, article number and quantity must all match. Quantity is
                // compared through Count, while the Quantity field is what gets recorded.
                customerRow = recognizedRows.SingleOrDefaultSilent(x => x.OrderPositionNumber.Value == orderPositionData.OrderPositionId
                                && IsArticelNumberMatch(x, orderPositionData, matchedValues)
                                && IsDecimalMatch(x.Count.Value, orderPositionData.Quantity));     //Order Position Number, Article Number and Quantity  Match

                if (customerRow != null)
                {
                    matchedValues.Add(customerRow.OrderPositionNumber);
                    matchedValues.Add(customerRow.Quantity);
                    customerRow.Count.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                }
            }

            if (customerRow == null)
            {
                // Step 2 drops the quantity condition: position number and article number only.
                customerRow = recognizedRows.SingleOrDefaultSilent(x => x.OrderPositionNumber.Value == orderPositionData.OrderPositionId
                && IsArticelNumberMatch(x, orderPositionData, matchedValues));  //Order Position Number and Article Number Match

                if (customerRow != null)
                {
                    matchedValues.Add(customerRow.OrderPositionNumber);
                    _log.InfoFormat("Row {0} matched by PositionNumber and Article No", customerRow.OrderPositionNumber);
                    customerRow.Count.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                }
            }

            if (customerRow == null)
            {
                // Step 3 needs no position number: article number, quantity and unit price after
                // discount.
                customerRow = recognizedRows.SingleOrDefaultSilent(x => IsArticelNumberMatch(x, orderPositionData, matchedValues)
                && IsDecimalMatch(x.Count.Value, orderPositionData.Quantity)     //Article Number and Quantity  Match
                && IsDecimalMatch(x.SinglePriceNetAfterDiscount.Value, orderPositionData.UnitPrice));

                if (customerRow != null)
                {
                    matchedValues.Add(customerRow.Quantity);
                    matchedValues.Add(customerRow.SinglePriceNetAfterDiscount);
                    customerRow.Count.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                    customerRow.Count.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                }
            }

            if (customerRow == null)
            {
                // Step 4: article number and unit price. Only the price is marked safe here.
                customerRow = recognizedRows.SingleOrDefaultSilent(x => IsArticelNumberMatch(x, orderPositionData, matchedValues)
                && IsDecimalMatch(x.SinglePriceNetAfterDiscount.Value, orderPositionData.UnitPrice));     //Article Number  and Single Price Match

                if (customerRow != null)
                {
                    matchedValues.Add(customerRow.SinglePriceNetAfterDiscount);
                    customerRow.SinglePriceNetAfterDiscount.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                }
            }

            if (customerRow == null)
            {
                // Step 5: article number and quantity. Example: two rows share the article number
                // but only one matches the quantity. This step picks that row, which step 6 could
                // not single out.
                customerRow = recognizedRows.SingleOrDefaultSilent(x => IsArticelNumberMatch(x, orderPositionData, matchedValues)
                                                                    && IsDecimalMatch(x.Count.Value, orderPositionData.Quantity));     //Article Number and Quantity Match

                if (customerRow != null)
                {
                    matchedValues.Add(customerRow.Quantity);
                    customerRow.Count.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                }
            }

            if (customerRow == null)
            {
                // Step 6: article number alone. No field is recorded or marked safe here beyond
                // what IsArticelNumberMatch does.
                customerRow = recognizedRows.SingleOrDefaultSilent(x => IsArticelNumberMatch(x, orderPositionData, matchedValues));  //Article Number Match

                if (customerRow != null)
                {
                    _log.InfoFormat("Row {0} matched by Article No", customerRow.OrderPositionNumber);
                }
            }
            if (customerRow == null)
            {
                // Step 7 ignores numbers and matches on description.
                customerRow = recognizedRows.SingleOrDefaultSilent(x => IsDescriptionMatch(x, orderPositionData));   //Description Match

                if (customerRow != null)
                {
                    matchedValues.Add(customerRow.Description);
                    _log.InfoFormat("Row {0} matched by Description", customerRow.OrderPositionNumber);
                }
            }
            if (customerRow == null)
            {
                // Step 8 looks for the order's article number inside a row's description.
                customerRow = recognizedRows.SingleOrDefaultSilent(x => DescriptionContainsArticleNo(x, orderPositionData));   //Article Number present in Description Match

                if (customerRow != null)
                {
                    matchedValues.Add(customerRow.Description);
                    _log.InfoFormat("Row {0} matched by DescriptionContainsArticleNo", customerRow.OrderPositionNumber);
                }
            }
            if (customerRow == null)
            {
                // Step 9, the last resort, uses the position number alone and marks that number
                // safe.
                customerRow = recognizedRows.SingleOrDefaultSilent(x => x.OrderPositionNumber.Value == orderPositionData.OrderPositionId
                                                                    );  //Order Position Number Match

                if (customerRow != null)
                {
                    matchedValues.Add(customerRow.OrderPositionNumber); 
                    _log.InfoFormat("Row {0} matched by PositionNumber", customerRow.OrderPositionNumber);
                    customerRow.OrderPositionNumber.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                }
            }

            matchedValuesOut = matchedValues;

            return customerRow;
        }
    }
}
