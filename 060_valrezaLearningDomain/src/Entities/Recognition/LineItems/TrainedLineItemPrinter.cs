/*
 * Renders a TrainedLineItem as multi-line diagnostic text. The text starts with the rule id and
 * the OCR items of MaxRightData and MaxLeftData, followed by one line per cell giving field id,
 * OCR item and cell type. Cells are ordered by page, line and left edge of their region, so the
 * output follows document order. Any exception raised while building the text is returned as the
 * text instead of being thrown.
 */
using System;
using System.Linq;
using System.Text;

namespace valreza.Learning.Domain.Entities.Recognition.LineItems
{
    public class TrainedLineItemPrinter
    {
        public string ToText(TrainedLineItem trainedLineItem)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine($"RuleId: {trainedLineItem.Id} ");
                // The null-conditional leaves the value empty when MaxRightData or MaxLeftData is
                // missing.
                sb.AppendLine($"MaxRightData: {trainedLineItem.MaxRightData?.OcrItem} ");
                sb.AppendLine($"MaxLeftData: {trainedLineItem.MaxLeftData?.OcrItem} ");

                // Each cell needs an OcrItem; a missing one throws, and the exception text becomes
                // the result.
                var cells = trainedLineItem.Data.AllCells
                    .OrderBy(x => x.OcrItem.Page)
                    .ThenBy(x => x.OcrItem.Line)
                    .ThenBy(x => x.OcrItem.Region.Left)
                    .ToList();

                foreach (var trainedLineItemCellData in cells)
                {
                    sb.Append($"  FieldId: {trainedLineItemCellData.FieldId} ");
                    sb.Append($"  OcrItem: {trainedLineItemCellData.OcrItem} ");
                    sb.Append($"  Type: {trainedLineItemCellData.GetCellType()} ");
                    sb.AppendLine();
                }

                return sb.ToString();
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }
    }
}
