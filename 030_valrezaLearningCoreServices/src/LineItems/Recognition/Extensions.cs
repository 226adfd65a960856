/*
 * Extension methods that decide whether an OCR item fits a trained line-item cell or field type,
 * and whether a trained line item already appears in a table. CheckAgainstTrainedLineItemCell runs
 * a chain of checks and stops at the first one that decides. The chain is: reject items already
 * used or overlapping, accept any text field, try the cell's own field type, then format regexes,
 * then attached formats via the format cache service, then the cell regex or fixed value, and
 * finally the field's field types via regex lists and value lists. Both static fields are set when
 * the class is initialized, so the IoC kernel must already be able to supply IFormatCacheService
 * by then.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.RegexLists;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Ninject;

namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    public static class Extensions
    {
        #region Fields

        /// <summary>
        /// Resolved once from the kernel and shared by all calls; only the private OcrItem overload
        /// of CheckFormat uses it.
        /// </summary>
        private static readonly IFormatCacheService _cacheService = Kernel.Instance.Get<IFormatCacheService>();
        private static readonly ILog _log = LogManager.GetLogger(typeof(Extensions));

        #endregion //Fields

        #region Methods

        /// <summary>
        /// Builds a one-row test table from trainedItem through lineItemService.AddRow, then looks
        /// for a row in table that matches it cell by cell. Returns true at the first such row, and
        /// false when table has no rows or none matches.
        /// </summary>
        public static bool IsRecognizedInTable(this TrainedLineItem trainedItem, LineItemDataTable table, IFieldService lineItemService)
        {
            LineItemDataTable testTable = new LineItemDataTable();
            lineItemService.AddRow(trainedItem, testTable, false);

            

            foreach (LineItemDataRow row in table.Rows)
            {
                // A row with a different number of linked cells than the test row can never match,
                // so it is skipped before any cell comparison.
                if (row.LinkedDataCells.Count != testTable.Rows[0].LinkedDataCells.Count)
                    continue;

                bool allCellsMatch = true;
                foreach (LineItemDataCell cell in row.LinkedDataCells)
                {
                    var linkedColumn = testTable.Columns[cell.ParentColumn.ColumnName];

                    // Columns that the test table lacks are skipped, so they do not count against
                    // a match.
                    if (linkedColumn == null)
                        continue;

                    var checkedCell = testTable.Rows[0][cell.ParentColumn.ColumnName];

                    // Region, Page and Text must all be equal; a single difference rules the row
                    // out.
                    if (checkedCell.Region != cell.Region || checkedCell.Page != cell.Page || checkedCell.Text != cell.Text)
                    {
                        allCellsMatch = false;
                        break;
                    }
                }

                if (allCellsMatch)
                    return true;
            }

            return false;
        }

        [Obsolete("Use valreza.Learning.Domain.Entities.Recognition.FieldInternalNameExtensions.IsTextType()")]
        public static bool IsTextField(this Field field)
        {
            return field.IsTextType();
        }

        /// <summary>
        /// Prüft, ob ein OcrItem durch eine TrainedLineItemCell gefunden wurde.
        /// </summary>
        /// <param name="ocrItem"></param>
        /// <param name="foundItems">Bereits "besetzte" OcrItems</param>
        /// <param name="formatRegexes">Formatbildung, quasi das "Regex" des FieldType oder TrainedLineItem</param>
        /// <param name="cellData">Die Zelle, die verglichen werden soll</param>
        /// <param name="field">Das Feld, welches verglichen wird</param>
        /// <param name="regexListRecognitionService">Zum Prüfen auf RegexLists, aka SpecialFormats</param>
        /// <param name="valueListRecognitionService">Zum Prüfen auf ValueLists</param>
        /// <param name="clientId">ClientId für die Value Lists</param>
        /// <returns></returns>
        public static bool CheckAgainstTrainedLineItemCell(this OcrItem ocrItem, ICollection<OcrItem> foundItems,
                                                           string[] formatRegexes, TrainedLineItemCellData cellData, Field field,
                                                           IRegexListRecognitionService regexListRecognitionService,
                                                           IValueListRecognitionService valueListRecognitionService, int clientId)
        {
            // Any exception in the chain is logged, and the method then returns false.
            try
            {
                //Nicht mehrfach Parsen & pauschal Doppelzuordnung umschiffen.
                if (ocrItem.RemoveOcrItemByPreCheck(foundItems))
                    return false;

                if (field != null)
                {
                    // Text-type fields accept any remaining OCR item without looking at its
                    // content.
                    if (field.IsTextType())
                    {
                        return true;
                    }
                }

                bool updateFormatRegexes = false;
                // FieldTypeId > 0 means the cell carries its own field type. The assert only fires
                // in debug builds; in release a null FieldType simply falls through to the format
                // regex check.
                if (cellData != null && cellData.FieldTypeId > 0)
                {
                    System.Diagnostics.Debug.Assert(cellData.FieldType != null, "FieldType muss zuvor auf die Zelle geladen werden!");
                    // A match on the cell's own field type accepts the item, while a miss
                    // continues to the later checks.
                    if (cellData.FieldType != null && cellData.FieldType.InternalName != "Custom")
                    {
                        var result = CheckAgainstFieldType(ocrItem, regexListRecognitionService, valueListRecognitionService, clientId, cellData.FieldType);
                        if (result)
                            return true;
                    }
                    else if (cellData.FieldType != null)
                    {
                        //CUSTOM fieldtype
                        updateFormatRegexes = true;
                    }
                }

                // A match against any of formatRegexes accepts the item, whatever its field type.
                if (formatRegexes != null && ocrItem.Text.IsMatch(formatRegexes, RegexOptions.None))
                    return true;

                // For a cell whose field type is "Custom", only the format regexes decide; without
                // a match the item is rejected and no later check runs.
                if (updateFormatRegexes)
                {
                    return false;
                }
                
                if (cellData != null)
                {
                    // When the cell has attached formats, they alone decide the result; the regex,
                    // fixed-value and field-type checks below are skipped.
                    if (cellData.AttachedFormats != null && cellData.AttachedFormats.Count > 0)
                    {
                        if (field != null && field.IsAmountOrNumberType())
                        {
                            // For amount or number fields, cheap plausibility filters run before
                            // the format checks: text longer than 15 characters, with no digit, or
                            // with too many letters is rejected.
                            if (ocrItem.Text.Length > 15)
                            {
                                //Sehr langer Text... im Allgemeinen kein Zahlenwert
                                return false;
                            }

                            if (!Regex.IsMatch(ocrItem.Text, @"\d"))
                                return false;
                        
                            var testText = ocrItem.Text.Replace("EUR", "");
                            // Letters counted are a-z, ü, ö and ä, case ignored. Example: "12,50
                            // EUR" becomes "12,50 ", no letters are removed, so it passes.
                            // "Artikel 12" keeps 3 of its 10 characters, and 3 + 3 < 10, so it is
                            // rejected.
                            if (Regex.Replace(testText, @"[a-züöä]", "", RegexOptions.IgnoreCase).Length + 3 < testText.Length)
                            {
                                //Dieser Text war wohl kein Betrag, da er zu viele Buchstaben enthält
                                return false;
                            }
                        }

                        if (cellData.AttachedFormats != null && cellData.AttachedFormats.Count > 0)
                        {
                            // Each attached format is checked through the cached format service,
                            // and the first success returns true.
                            foreach (var format in cellData.AttachedFormats)
                            {
                                var relFormat = format.RelatedFormat;
                                if (CheckFormat(ocrItem, relFormat)) return true;
                            }
                        }

                        return false;
                    }

                    // Only reached for cells without attached formats.
                    if (!string.IsNullOrEmpty(cellData.Regex) && Regex.IsMatch(ocrItem.Text, cellData.Regex))
                    {
                        return true;
                    }

                    // A fixed value accepts only an exact, case-sensitive equal text.
                    if (cellData.IsFixedValue && cellData.Value == ocrItem.Text)
                    {
                        return true;
                    }
                }

                //Hier checken wir nun die FieldTypes anhand ihrer Daten gegen das OcrItem.
                if (field != null && regexListRecognitionService != null && valueListRecognitionService != null)
                {
                    foreach (var fieldtype in field.FieldTypes)
                    {
                        var result = CheckAgainstFieldType(ocrItem, regexListRecognitionService, valueListRecognitionService, clientId, fieldtype);
                        if (result)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Prüftder OcrItem bereits "gebunden" ist.
        /// </summary>
        /// <param name="ocrItem"></param>
        /// <param name="foundItems">The found items.</param>
        /// <returns>
        ///   <c>true</c> wenn der Eintrag bereits verwendet wurde, andernfalls <c>false</c>.
        /// </returns>
        public static bool RemoveOcrItemByPreCheck(this OcrItem ocrItem, ICollection<OcrItem> foundItems)
        {
            // Only reports; foundItems is not changed. A Recognized item is rejected even when
            // foundItems is empty.
            if (ocrItem.Recognized)
                return true;

            if (foundItems == null || foundItems.Count == 0)
                return false;

            if (foundItems.Contains(ocrItem))
                return true;

            // An item counts as taken when it is on the same page as a found item and
            // IntersectConflictCheck reports a conflict between their regions.
            var intCheck = new IntersectConflictCheck();
            foreach (OcrItem item in foundItems)
            {
                if (item.Page == ocrItem.Page && intCheck.HasIntersectConflict(item.Region, ocrItem.Region, true))
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Tries the special-format groups of a SpecialFormatFieldType first, then the field type's
        /// value list; either one can accept the text.
        /// </summary>
        private static bool CheckAgainstFieldType(OcrItem ocrItem, IRegexListRecognitionService regexListRecognitionService,
                                                  IValueListRecognitionService valueListRecognitionService, int clientId, FieldType fieldtype)
        {
            var sfft = fieldtype as SpecialFormatFieldType;
            if (sfft != null && regexListRecognitionService != null)
            {
                //Spezialformatfeld:
                foreach (var specialFormatGroup in sfft.AssignedSpecialFormats)
                {
                    try
                    {
                        // A group with a positive RegexListId accepts only if that regex list
                        // recognizes the text; a group without one accepts outright. An exception
                        // in one group is logged and the next group is tried.
                        if (specialFormatGroup.RegexListId > 0)
                        {
                            if (regexListRecognitionService.Recognize(ocrItem.Text, specialFormatGroup.RegexListId))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(String.Format("Error at CheckAgainstFieldType: {0}({1}): {2}", sfft.DisplayName, sfft.InternalName, ex));
                    }
                }
            }

            // A ValueListId of 0 also qualifies. The list is fetched through the kernel on every
            // call, and only the boolean result is used; prettyValue and the matched row are
            // discarded.
            if (fieldtype.ValueListId > -1 && valueListRecognitionService != null)
            {
                //VL check
                var valuelistService = Kernel.Instance.Get<valreza.Learning.Core.IServices.IValueListService>();
                IValueList valueList = valuelistService.GetValueList(fieldtype.ValueListId);
                string prettyValue;
                ValueRow matchValueRow;
                if (valueListRecognitionService.Recognize(null, ocrItem.Text, valueList, out prettyValue, clientId, out matchValueRow))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Results come from the format cache service rather than running normalizations and format
        /// matching directly, as the string overload does.
        /// </summary>
        private static bool CheckFormat(OcrItem ocrItem, Format relatedFormat)
        {
            return _cacheService.CheckFormat(ocrItem, relatedFormat);
        }

        /// <summary>
        /// Checks whether text passes as regular expression against a format.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="relatedFormat">The related format.</param>
        /// <returns>
        ///   <c>true</c> if [is allowed by format] [the specified REGEXP]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CheckFormat(this string text, Format relatedFormat)
        {
            //Normalizations
            string normalizedText = relatedFormat.FormatProvider.RunNormalizations(
                text, 
                relatedFormat.AttachedOcrNormalizations.Select(c => c.NormalizationProvider)
            );
           
            //Checken
            FormatResult result = relatedFormat.FormatProvider.IsMatch(normalizedText);

            //Ergebnis
            return result != null && result.Success;
        }

        #endregion //Methods
    }
}
