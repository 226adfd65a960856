/*
 * Post-processes the line-item table after recognition and sets up the learned header and
 * structure configuration that recognition uses. The post-processing methods work on the shared
 * dataTable. They shift PO-number cells between rows and drop sentence columns. They also apply
 * text and position rules that remove amount-only rows, strip prefixes from article numbers, swap
 * quantity and unit price cells, and move leading numbers from descriptions into a quantity
 * column. The two Initialize methods read header and table caches. They fill learningFinder,
 * mainStructure, headerStructure and lineItemConfiguration, and add any missing columns to
 * dataTable. ProcessVerticalRecognition adds rows from values found next to learned keywords, and
 * GetResult looks up a stored result across all OCR pages.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.BankAccount.Verification;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Data;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Validation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services;
using valreza.Learning.Data.Cache;
using valreza.Learning.Domain;
using valreza.Recognition.Learning;
using valreza.Recognition.LineItems.Learning;
using valreza.Validation.Core;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;

namespace valreza.Recognition.LineItems
{
    public partial class LineItemFinder : RecognitionBase
    {
        /// <summary>
        /// Per OCR page, moves PO numbers down one row when the last row has none. Each cell goes
        /// from row i-1 to row i, starting at the end so no value is overwritten before it is
        /// copied. Row 0 then gets a new word read at its own first line. Example: rows A, B, C
        /// holding p1, p2 and null end as A = new word, B = p1, C = p2.
        /// </summary>
        private void PostCorrectPoNumber()
        {
            if (dataTable == null) return;

            foreach (var reader in ocrResults)
            {
                // The column and configuration lookups do not depend on the page, so a missing
                // column, config or validator skips every page.
                var datacolumm = dataTable.Columns["PONumber"];
                var config = lineItemConfiguration.FirstOrDefault(c => c.Fieldname == "PONumber");

                if (datacolumm == null || config == null || config.FieldValidator == null)
                    continue;

                // Rows of this page in table order; Count and ElementAt below index into this
                // sequence.
                var rows = dataTable.Rows.Where(c => c.Page == reader.Page);
                var countWithPoNumber = rows.Where(c => c.ContainsColumn("PONumber")).Count();

                // Example: three rows where the first two carry a PONumber column and the last has
                // no PONumber cell. This passes, since 2 == 3 - 1 and the row count is above one.
                if(countWithPoNumber == rows.Count() - 1
                    && rows.Last()["PONumber"] == null
                    && rows.ElementAt(0)["PONumber"] != null && rows.Count() > 1)
                {
                    var firstRow = rows.ElementAt(0);
                    // Rectangle is a struct, so changing Y below alters only this local copy and
                    // not the first row's cell.
                    var correctedRegion = firstRow["PONumber"].Region;
                    var line = reader.GetLine(firstRow.FirstLine);
                    if (line == null)
                        continue;
                    // Keeps the horizontal extent of the existing PO cell but moves it to the
                    // first row's first OCR line, where the missing value is looked for.
                    correctedRegion.Y = line.Region.Y;
                    var vocrItems = reader.GetItemsIntersect(correctedRegion, AF.Common.PageOcr.WordType.Word);
                    if (vocrItems == null)
                        continue;

                    // A word qualifies when the field validator accepts it and both its left and
                    // right edges are IsSimilar to the search box, with a tolerance of twice the
                    // word's height (for example 20 px for a 10 px word).
                    var validPoNumbers = vocrItems.Where(v => (config.FieldValidator as IFieldValidator).Validate(v, "", false) != null
                                                                && MathExtensions.IsSimilar(v.Region.Right, correctedRegion.Right, v.Region.Height * 2)
                                                                && MathExtensions.IsSimilar(v.Region.Left, correctedRegion.Left, v.Region.Height*2));
                    if (validPoNumbers.Any())
                    {
                        // Runs from the last row down to index 1, so row i takes row i-1's cell
                        // before row i-1 is itself replaced.
                        for (int i = rows.Count() - 1; i > 0; i--)
                        {
                            var target = rows.ElementAt(i-1);
                            var source = rows.ElementAt(i);

                            var cell = target["PONumber"];
                            source.AddDataCell("PONumber", cell, true);
                        }
                        var last = rows.ElementAt(0);
                        // The first row, now freed, gets the first qualifying word as a new cell.
                        last.AddDataCell("PONumber", validPoNumbers.ElementAt(0).CreateDataCell(), true);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every Sentence-type column when the configuration asks for it; with no
        /// Configuration nothing is removed.
        /// </summary>
        private void RemovePositionText()
        {
            if (Configuration != null && Configuration.RemovePositionText)
            {
                // The matching columns are copied into a list first, so removing them from
                // dataTable.Columns does not change the list being walked.
                var columns = dataTable.Columns.Where(c => c.FieldType == FieldType.Sentence).ToList();
                for (int i = 0; i < columns.Count(); i++)
                {
                    dataTable.Columns.Remove(columns.ElementAt(i));
                }
            }
        }

        private void PostAnalyzing()
        {
            // In this mode a row is a candidate when its first OCR line is only an optional
            // three-digit number, words, and an amount with two decimals and optional EUR, such as
            // "Versand 12,50 EUR", and does not contain "pauschal". The row is removed when no row
            // follows it or the next row has no Description. When the next Description contains
            // "pauschal", that next row is removed instead. Otherwise the row itself is removed.
            if (_isSprint)
            {
                List<LineItemDataRow> rowsToRemove = new List<LineItemDataRow>();
                foreach(var row in dataTable.Rows)
                {
                    var page = OcrResults.GetPage(row.Page);
                    if (page == null)
                        continue;
                    var line = page.GetLine(row.FirstLine);
                    if (line == null)
                        continue;
                    if (Regex.IsMatch(line.Text, @"^ ?(\d{3} )?[A-Z ]* (\d\.?)?\d{1,3}[,.]\d{2}( ?EUR)?$", RegexOptions.IgnoreCase)
                        && !line.Text.ToLower().Contains("pauschal"))
                    {
                        // The following row is found by Index + 1, not by its position in the
                        // collection.
                        LineItemDataRow next = dataTable.Rows.FirstOrDefault(c => c.Index == row.Index + 1);
                        if (next == null)
                            rowsToRemove.Add(row);
                        else
                        {
                            var descCell = next["Description"];
                            if (descCell == null)
                                rowsToRemove.Add(row);
                            else if(descCell.Text.ToLower().Contains("pauschal"))
                            {
                                rowsToRemove.Add(next);
                            }
                            else if(!rowsToRemove.Contains(row))
                                rowsToRemove.Add(row);
                        }
                    }
                }

                // Removal waits until the scan ends, because changing dataTable.Rows inside the
                // foreach above would break its enumeration.
                foreach (var item in rowsToRemove)
                {
                    dataTable.Rows.Remove(item);
                }
            }

            // Article numbers starting "2 ", "3 " and "4 " on three rows with consecutive Index
            // values are taken as a sign that position numbers were read into the article column.
            // Only then is a leading one- or two-digit number stripped from every article cell.
            // The cell's first inner OCR item is dropped, and the region is rebuilt from the rest.
            // Example: "12 A4711" becomes "A4711".
            if (!string.IsNullOrEmpty(articleNumberColumn))
            {
                var firstRow = dataTable.Rows.FirstOrDefault(c => c[articleNumberColumn] != null 
                                                                && c[articleNumberColumn].Text.StartsWith("2 "));
                if (firstRow != null)
                {
                    var secondRow = dataTable.Rows.FirstOrDefault(c => c.Index == firstRow.Index + 1 
                                                                    && c[articleNumberColumn] != null 
                                                                    && c[articleNumberColumn].Text.StartsWith("3 "));
                    var thirdRow = dataTable.Rows.FirstOrDefault(c => c.Index == firstRow.Index + 2 
                                                                    && c[articleNumberColumn] != null 
                                                                    && c[articleNumberColumn].Text.StartsWith("4 "));
                    if(secondRow != null && thirdRow != null)
                    {
                        foreach (var row in dataTable.Rows)
                        {
                            var articleCell = row[articleNumberColumn];
                            if (articleCell == null)
                                continue;
                            if(Regex.IsMatch(articleCell.Text, @"^\d{1,2} ")
                                && articleCell.LinkedOcrItem != null 
                                && articleCell.LinkedOcrItem.InnerItems != null 
                                && articleCell.LinkedOcrItem.InnerItems.Count > 1)
                            {
                                var newItems = articleCell.LinkedOcrItem.InnerItems.Skip(1).ToList();
                                // Text and region are changed together, so the cell's text matches
                                // the OCR items its new region covers.
                                articleCell.Text = Regex.Replace(articleCell.Text, @"^\d{1,2} ", "");
                                articleCell.Region = newItems.FirstOrDefault().Region.ConnectRectangles(newItems.Select(c => c.Region));
                            }
                        }
                    }
                }
                
                // Applies to all rows whatever the check above found. Example: "12345 (67890)" or
                // "12345(67890)" becomes "12345".
                foreach (var row in dataTable.Rows)
                {
                    var cell = row[articleNumberColumn];
                    if (cell != null)
                    {
                        if (Regex.IsMatch(cell.Text, @"^\d{5,9} ?\(\d{5,9}\)$"))
                        {
                            cell.Text = Regex.Replace(cell.Text, @" ?\(\d{5,9}\)", "");
                        }
                    }
                }

                // Handles rows where quantity lies left of unit price, which lies left of unit,
                // and unit price's right edge nearly touches unit's left edge, within twice the
                // unit price height. The quantity and unit price cells then trade text, region and
                // linked OCR item.
                if (dataTable.Columns["Quantity"] != null
                    && dataTable.Columns["UnitPrice"] != null
                    && dataTable.Columns["Unit"] != null)
                {
                    foreach(var row in dataTable.Rows)
                    {
                        var quantity = row["Quantity"];
                        var unitPrice = row["UnitPrice"];
                        var unit = row["Unit"];

                        if(unit != null && quantity != null && unitPrice != null)
                        {
                            if(unitPrice.Region != Rectangle.Empty
                               && unit.Region != Rectangle.Empty
                               && quantity.Region != Rectangle.Empty
                               && quantity.Region.Left < unitPrice.Region.Left
                               && unitPrice.Region.Left < unit.Region.Left
                               && (unitPrice.Region.Right - unit.Region.Left).IsSimilar(0, unitPrice.Region.Height * 2))
                            {
                                // All four old values are saved before either cell is written;
                                // without them the second assignment would copy back the value
                                // just set.
                                var itemInUnit = unitPrice.LinkedOcrItem;
                                var itemInQuantity = quantity.LinkedOcrItem;

                                var text = quantity.Text;
                                var otherText = unitPrice.Text;
                                var otherRect = unitPrice.Region;
                                var otherRegion = quantity.Region;

                                unitPrice.LinkedOcrItem = itemInQuantity;
                                unitPrice.Text = text;
                                unitPrice.Region = otherRegion;

                                quantity.LinkedOcrItem = itemInUnit;
                                quantity.Text = otherText;
                                quantity.Region = otherRect;
                            }
                        }

                    }
                }
            }

            // Collects rows that have a description starting with up to four digits but no
            // quantity cell.
            if (!string.IsNullOrEmpty(sentenceColumn) && !string.IsNullOrEmpty(quantityColumn))
            {
                string startRegex = @"^\d{1,4}";

                List<LineItemDataRow> candidates = new List<LineItemDataRow>();
                foreach (var row in dataTable.Rows)
                {
                    if(row[sentenceColumn] != null && row[quantityColumn] == null)
                    {
                        if (Regex.IsMatch(row[sentenceColumn].Text, startRegex))
                        {
                            candidates.Add(row);
                        }
                    }
                }

                // Fewer than five such rows leaves every row unchanged.
                if(candidates.Count > 4)
                {
                    foreach(var row in candidates)
                    {
                        // Example: "12 Schrauben M6" leaves "Schrauben M6" in the sentence column
                        // and "12" as a new PostProcessing quantity cell. The match takes at most
                        // four digits, so "12345 x" would split into "1234" and "5 x".
                        var text = row[sentenceColumn].Text;
                        var firstnumber = Regex.Match(text, startRegex).Value;
                        text = text.Substring(firstnumber.Length).Trim();

                        row[sentenceColumn].Text = text;
                        var dataCell = firstnumber.CreateDataCell(row.Page, RecognitionType.PostProcessing, row.DataTable.RecognitionSource, quantityColumn);
                        row.AddDataCell(quantityColumn, dataCell, false);
                    }
                }
            }
        }

        /// <summary>
        /// Runs a LineItemHeaderFinder over the cached headers and returns the largest number of
        /// fields it found in any HeaderFields entry. It returns 0 when the cache is null,
        /// HeaderFields is null or every entry is empty. Example: entries with 3, 0 and 5 fields
        /// give 5. Every path sets learningFinder, to null when no cache is given.
        /// </summary>
        private int InitializeHeaderConfiguration(HeaderCache cache)
        {
            if(cache == null)
            {
                learningFinder = null;
                return 0;
            }
            else
            {
                LineItemHeaderFinder finder = new LineItemHeaderFinder();
                finder.HeaderConfiguration = new LineItemHeaderConfiguration[cache.Headers.Count];
                int counter = 0;
                foreach (var item in cache.Headers)
                {
                    // Each cached header is passed through Clone before the finder gets it.
                    finder.HeaderConfiguration[counter] = (LineItemHeaderConfiguration)item.Clone();
                    counter++;
                }

                // PreSetRecognitionObjects must run before Process and PostSetRecognitionObjects
                // after it; the finder is handed this recognizer's objects around its own run.
                finder.LinkName = "LEARNING";
                finder.PreSetRecognitionObjects(this);
                finder.Process(new ScriptTimeResult());
                finder.PostSetRecognitionObjects(this);

                learningFinder = finder;

                if (finder.HeaderFields == null)
                {
                    return 0;
                }
                else
                {
                    // The finder's fields only count here: each is marked unrecognized and its
                    // result for that page is removed from _results.
                    foreach (var fields in finder.HeaderFields)
                    {
                        foreach (var field in fields.Value)
                        {
                            field.Recognized = false;
                            _results.RemoveResult(field.ItemName, field.Page);
                        }
                    }
                    if (finder.HeaderFields.Where(c => c.Value.Count > 0).Any())
                        return finder.HeaderFields.Max(c => c.Value.Count);
                    else
                    {
                        return 0;
                    }
                }
            }
        }

        /// <summary>
        /// Builds mainStructure from the learned entries of the table cache and leaves it null when
        /// the cache is null or nothing is learned. It then turns each structure entry into the
        /// lineItemConfiguration array, adds any missing column to dataTable and builds
        /// headerStructure from the same array. Finally it detaches the header finder and header
        /// structure held by rowFinder.
        /// </summary>
        private void InitializeStructureConfiguration(TableCache cache)
        {
            mainStructure = null;

            if(cache == null)
            {
                return;
            }

            mainStructure = new LineItemStructure();
            mainStructure.StructureConfigurations = new List<LineItemStructureConfiguration>();

            foreach (var config in cache.Structure)
            {
                if (config.Learned)
                {
                    // InitializeFormats runs on the cached object itself, before it is cloned into
                    // the structure.
                    config.InitializeFormats();

                    mainStructure.StructureConfigurations.Add((LineItemStructureConfiguration)config.Clone());
                }
                // Sentence and article column names are taken from every entry, learned or not;
                // when several match, the last one wins.
                if (config.Fieldtype == FieldType.Sentence)
                    mainStructure.sentenceColumn = config.Fieldname;

                if (config.Fieldtype == FieldType.ArticleNumber)
                    mainStructure.articleColumn = config.Fieldname;
            }
            // Without any learned configuration there is no structure to use, as with a null cache.
            if (mainStructure.StructureConfigurations.Count == 0)
            {
                mainStructure = null;
                return;
            }
            // Each configuration needs at least one attached rectangle.
            mainStructure.maxRightConfiguration = mainStructure.StructureConfigurations.OrderByDescending(c => c.AttachedRectangles[0].Right)
                .ElementAt(0);
            mainStructure.restMaxRightConfigurations = mainStructure.StructureConfigurations.Where(c => c != mainStructure.maxRightConfiguration).ToList();

            mainStructure.Active = true;

            var configurationList = new List<LineItemConfiguration>();
            foreach (var item in mainStructure.StructureConfigurations)
            {
                if (!item.FoundAmountFormatRegex)
                {
                    // A field validator is assigned only when no amount-format regex was found for
                    // the entry; otherwise the item keeps the validator it already has.
                    item.FieldValidator = GetFieldValidatorLineItems(item.Fieldtype, true);
                }
                var config = item.ToLineItemStructureConfiguration();
                config.LinkedHeader = item.Fieldname;
                configurationList.Add(config);
            }

            lineItemConfiguration = configurationList.ToArray();
            if (lineItemConfiguration != null)
            {
                foreach (var item in lineItemConfiguration)
                {
                    if (dataTable.Columns[item.Fieldname] == null)
                    {
                        dataTable.Columns.Add(item.Fieldname, item.Fieldtype);
                    }
                }
            }

            // headerStructure and mainStructure both share the same lineItemConfiguration array.
            headerStructure = new LineItemStructure();
            headerStructure.LineItemConfiguration = lineItemConfiguration;
            headerStructure.InitializeStructureConfigurations();

            mainStructure.LineItemConfiguration = lineItemConfiguration;

            rowFinder.HeaderFinder = null;
            if (rowFinder != null && rowFinder.HeaderStructure != null)
            {
                rowFinder.HeaderStructure.StructureConfigurations = null;
                rowFinder.HeaderStructure = null;
            }
        }

        /// <summary>
        /// For each learned header that has sample values, looks for short OCR groups whose left
        /// edge is within five header heights of the header's left edge and whose text IsSimilar to
        /// any sample at level 90. Each value read from such a keyword becomes a new row with one
        /// SenderTraining cell. Columns are created on demand.
        /// </summary>
        private void ProcessVerticalRecognition(LearningCombination combination, SinglePageResultReader reader)
        {
            if (reader == null || reader.ShortGroups == null)
                return;

            if (combination.TableCache != null && combination.HeaderCache != null)
            {
                foreach (var item in combination.HeaderCache.Headers)
                {
                    try
                    {
                        var field = new LearningFieldInternal();
                        field.Region = item.Region;
                        field.FieldId = item.FieldName;
                        // First throws when the table cache has no structure entry for this
                        // header's field name; the catch below logs it and goes on with the next
                        // header.
                        var structConfiguration = combination.TableCache.Structure.First(c => c.Fieldname == item.FieldName);
                        field.FieldRegion = structConfiguration.Region;
                        field.FieldType = structConfiguration.Fieldtype.ToString();
                        field.Alignment = Alignment.LeftRight;
                        field.Startposition = -1;
                        if (item.FieldValues != null && item.FieldValues.Count > 0)
                        {
                            var groups = reader.ShortGroups.Where(v => MathExtensions.IsSimilar(v.Region.Left, item.Region.Left, item.Region.Height * 5));
                            var items = groups.Where(c => c.Text.IsSimilar(item.FieldValues.ToArray(), 90));

                            if (items != null
                                && items.Any())
                            {
                                foreach (var ocritem in items)
                                {
                                    var result = field.GetFieldValueFromKeyword(reader, 0.085f, 0.11f, ocritem, null);
                                    if (result != null)
                                    {
                                        var row = new LineItemDataRow();
                                        // The row is added to the table before its cell is set.
                                        dataTable.Rows.Add(row);

                                        var cell = result.LinkedOcrItem.CreateDataCell(RecognitionType.Value,
                                                                        RecognitionSource.SenderTraining);

                                        if (dataTable.Columns[item.FieldName] == null)
                                        {
                                            dataTable.Columns.Add(item.FieldName, structConfiguration.Fieldtype);
                                        }
                                        row.AddDataCell(item.FieldName, cell, true);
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
            }
        }

        /// <summary>
        /// Looks for the named result in two passes over the pages in order. The first pass returns
        /// the first result of type Full. Only when none exists does the second pass return the
        /// first Valid one, and if neither is found it returns null. Example: a valid non-Full
        /// result on page 1 and a Full one on page 2 returns the page 2 result.
        /// </summary>
        private RecognitionResult GetResult(string name)
        {
            foreach (var reader in ocrResults.OcrPages)
            {
                var result = _results.GetResult(name, reader.Page);
                if (result != null && result.RecognitionType == RecognitionType.Full)
                {
                    return result;
                }
            }
            foreach (var reader in ocrResults.OcrPages)
            {
                var result = _results.GetResult(name, reader.Page);
                if (result != null && result.Valid)
                {
                    return result;
                }
            }
            return null;
        }        
    }
}
