/*
 * Converts a recognized line-item table row into a trained line item by turning each linked data
 * cell into trained cell data. Cells whose column name matches a field of some line-item type are
 * stored under that field's id. Other cells that carry a static-text or undefined-text id become
 * fixed-value or undefined entries. A shared fill step copies region, page, text and multi-line
 * state, and for format fields attaches the formats that the training format tester matches
 * against the value.
 */
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
using valreza.AF.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.Services.Formate;
using Ninject;

namespace valreza.Recognition.LineItems
{
    public static class LineItemExtensions
    {
        /// <summary>
        /// Throws ArgumentNullException for a null row or table; clientId and profile are only
        /// passed on to format testing.
        /// </summary>
        public static TrainedLineItem ToTrainedLineItem(this LineItemDataRow row, LineItemTable table, int clientId, Profile profile)
        {
            if (row == null) throw new ArgumentNullException("row");
            if (table == null) throw new ArgumentNullException("table");

            // The line-item service is resolved from the Ninject kernel on every call.
            var lineItemService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
            var trainedLineItem = new TrainedLineItem();

            foreach (var lineItemDataCell in row.LinkedDataCells)
            {
                // Each type is checked for every cell; a static-text or undefined-text cell is
                // added once, and only when no type has a field with its column name.
                bool hasField = table.Types.Any(t => t.Fields.Any(c => c.Value.Name == lineItemDataCell.ParentColumn.ColumnName));
                // Reset for each cell, so one cell yields at most one static-text or undefined
                // entry, however many types the table has.
                bool textAdded = false;
                foreach (LineItemType lineItemType in table.Types)
                {
                    var field = lineItemType.Fields.Where(c => c.Value.Name == lineItemDataCell.ParentColumn.ColumnName).Select(c => c.Value).FirstOrDefault();
                    if (field != null)
                    {
                        // Formats are looked up per matching type as a dictionary keyed by field
                        // id, and the fill step reads it only for format fields.
                        var possibleFormatsForFields = lineItemService.GetPossibleFormatsForLineItemType(lineItemType);
                        var trainedCells = trainedLineItem.Data.TrainedCells;
                        // Entries are keyed by field id, so a later cell or type with the same id
                        // refills the existing entry and overwrites its region, values, page and
                        // formats.
                        if (!trainedCells.ContainsKey(field.Id))
                        {
                            var trainedCellData = new TrainedLineItemCellData();
                            trainedCellData.Mandatory = true;
                            trainedCells.Add(field.Id, trainedCellData);
                        }

                        FillTrainedLineItemCellData(lineItemDataCell, trainedCells[field.Id], field, possibleFormatsForFields, clientId, profile);
                    }
                    else if (!hasField && !textAdded && lineItemDataCell.StaticTextId > 0)
                    {
                        var trainedCellData = new TrainedLineItemCellData();
                        // With a null field the fill step copies only geometry and text, leaving
                        // formats and ColumnId unset.
                        FillTrainedLineItemCellData(lineItemDataCell, trainedCellData, null, null, clientId, profile);
                        trainedCellData.StaticTextId = lineItemDataCell.StaticTextId;
                        trainedCellData.IsFixedValue = true;
                        trainedCellData.Mandatory = true;
                        trainedLineItem.Data.AddStaticText(trainedCellData);
                        textAdded = true;
                    }
                    else if (!hasField && !textAdded && lineItemDataCell.UndefinedTextId > 0)
                    {
                        var trainedCellData = new TrainedLineItemCellData();
                        FillTrainedLineItemCellData(lineItemDataCell, trainedCellData, null, null, clientId, profile);
                        trainedCellData.UndefinedTextId = lineItemDataCell.UndefinedTextId;
                        trainedCellData.IsUndefined = true;
                        trainedCellData.Mandatory = true;
                        trainedLineItem.Data.AddUnlinkedCell(trainedCellData);
                        textAdded = true;
                    }
                }
            }

            // The row's own type id is copied, whichever types supplied the matching fields.
            trainedLineItem.LineItemTypeId = row.LineItemTypeId;

            return trainedLineItem;
        }

        private static void FillTrainedLineItemCellData(LineItemDataCell lineItemDataCell, TrainedLineItemCellData trainedCellData, Field field, Dictionary<int, List<Format>> possibleFormatsForFields, int clientId, Profile profile)
        {
            trainedCellData.IsMultiLine = false;
            if (lineItemDataCell.LinkedOcrItem != null)
            {
                // A cell spans several lines when its OCR item's first line differs from its
                // bottom line; it stays false without a linked OCR item.
                trainedCellData.IsMultiLine = !(lineItemDataCell.LinkedOcrItem.Line == lineItemDataCell.LinkedOcrItem.BottomLine);
            }

            trainedCellData.Region = lineItemDataCell.Region;
            // OriginalValue takes the OCR text when an OCR item is linked, and Value always takes
            // the cell text, so the two can differ.
            trainedCellData.OriginalValue = (lineItemDataCell.LinkedOcrItem != null) ? lineItemDataCell.LinkedOcrItem.Text : lineItemDataCell.Text;
            trainedCellData.Value = lineItemDataCell.Text;
            trainedCellData.Page = lineItemDataCell.Page;

            if (field != null)
            {
                if (field.IsFormatField())
                {
                    trainedCellData.AttachedFormats = new List<FormatAttached>();

                    // The dictionary indexer throws KeyNotFoundException if the field id has no
                    // entry.
                    var possibleformats = possibleFormatsForFields[field.Id];

                    var result = FormatTesterForTraining.GetFormatMatchResult(trainedCellData.Value, field, possibleformats, null, null, profile, clientId);

                    // Only a StandardFormatMatchResult adds formats; any other result leaves the
                    // new list empty.
                    if (result is StandardFormatMatchResult ft)
                    {
                        var formats = ft.FormatResults.Select(c => c.Format).ToList();

                        foreach (var format in formats)
                        {
                            var attachedFormat = new FormatAttached(format);
                            trainedCellData.AttachedFormats.Add(attachedFormat);
                        }
                    }
                }
                else
                {
                    // Non-format fields get a ColumnId and no formats, while format fields keep
                    // whatever ColumnId they already had.
                    trainedCellData.AttachedFormats = null;
                    trainedCellData.ColumnId = field.Id;
                }
            }
        }
    }
}
