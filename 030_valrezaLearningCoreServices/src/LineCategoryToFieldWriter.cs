/*
 * Turns booking line items into per-category totals and writes each total into the recognition
 * result of every profile field bound to that category. CalculateSums groups rows by the text of
 * their LineCategory cell and adds up the TotalPrice or PostingNet amount.
 * CalculateLineCategorySumsAndSetFields then gets the profile's relevant fields from the profile
 * service. For each field with a matching category, it either confirms the existing result or
 * overwrites it with the formatted sum. Errors in either method are logged and swallowed, so the
 * caller never sees an exception.
 */
using System;
using System.Collections.Generic;

using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;

using Ninject;

namespace valreza.Learning.Core.Services
{
    public class LineCategoryToFieldWriter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LineCategoryToFieldWriter));

        /// <summary>
        /// Fields are changed in place in order; if one throws, those before it keep their new
        /// values and the rest are skipped.
        /// </summary>
        public void CalculateLineCategorySumsAndSetFields(
            RecognitionDocument recognitionDocument,
            Profile profile,
            LineItemDataTable bookingTableFromLineItems,
            Doctype recognizedDoctype)
        {
            try
            {
                var sums = CalculateSums(bookingTableFromLineItems);
                var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                var fieldsForProfile = profileService.GetRelevantFieldsForProfile(profile);

                foreach (var field in fieldsForProfile)
                {
                    var linecategory = field.LineCategory;
                    if (!string.IsNullOrWhiteSpace(linecategory))
                    {
                        // The lookup is case sensitive, so the field's LineCategory must match the
                        // cell text exactly; "Freight" does not find "freight".
                        if (sums.ContainsKey(linecategory))
                        {
                            var value = sums[linecategory];
                            var formattedText = Booking.ColumnFormatterService.GetFormattedTextForColumn(field, value, recognizedDoctype);

                            var fieldResult = recognitionDocument.GetOrCreateFinalResult(field);
                            // An existing result counts as confirmed when its stored value equals
                            // the sum or its displayed text equals the formatted sum; it is then
                            // only marked safe, keeping its text and source.
                            if (Equals(fieldResult.InternalValue, value) || fieldResult.Text == formattedText)
                            {
                                fieldResult.Validity = ValidityContainer.SafeByCalculation;
                            }
                            else
                            {
                                fieldResult.Reset();
                                fieldResult.Set(formattedText, value);
                                fieldResult.RecognitionSource = RecognitionSource.Calculated;
                                fieldResult.Validity = ValidityContainer.UnsafeByCalculation; // leads to offer man-machine-learning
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

        /// <summary>
        /// Calculates sums for all category bags
        /// </summary>
        /// <returns>sums by category name</returns>
        private IDictionary<string, decimal> CalculateSums(LineItemDataTable bookingTableFromLineItems)
        {
            var result = new Dictionary<string, decimal>();
            try
            {
                if (bookingTableFromLineItems != null)
                {
                    var linecatColumn = bookingTableFromLineItems.GetColumnByInternalNameOrName("LineCategory");
                    if (linecatColumn != null)
                    {
                        var totalpriceColumn = bookingTableFromLineItems.GetColumnByInternalNameOfField(new[] { "TotalPrice", "PostingNet" });

                        foreach (var row in bookingTableFromLineItems.Rows)
                        {
                            var pos = row.GetCellByColumn(totalpriceColumn);
                            var lineCategoryCell = row.GetCellByColumn(linecatColumn);

                            var category = lineCategoryCell.Text;
                            // Rows with a blank category are pooled: 10.00 under "Freight" plus
                            // 50.00 and 25.50 with no category give Freight = 10.00 and
                            // AmountOfGoods = 75.50.
                            if (string.IsNullOrWhiteSpace(category)) category = "AmountOfGoods";
                            
                            // The entry is created before the amount is checked, so a category
                            // whose amount cells are all empty still sums to 0 and sets its fields
                            // to 0.
                            if (!result.ContainsKey(category)) result[category] = 0.0M;

                            var numpos = (decimal?)pos.InternalValue;
                            if (numpos != null) result[category] += numpos.Value;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // Clearing on error means a partly summed table writes no totals at all.
                result.Clear();
            }

            return result;
        }
    }

}
