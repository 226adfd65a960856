using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.LineItems;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.Learning.Domain.ValueObjects.Recognition.LineItems
{
    /// <summary>
    /// One row that a trained line item rule found: the cells found per column, the static texts
    /// and the undefined cells, and what the row finder noted while searching them.
    /// </summary>
    [Serializable]
    public class LearningRowResult2
    {
        public int TrainedLineItemId { get; set; }

        public TrainedLineItem TrainedLineItem { get; set; }

        public int LineItemTypeId { get; set; }

        public string InternalNameOfLineItemType { get; set; }

        /// <summary>
        /// Found cells of the columns, by column (field) id.
        /// </summary>
        public Dictionary<int, LearningCellResult2> LearningCellResults { get; set; } = new Dictionary<int, LearningCellResult2>();

        public List<LearningCellResult2> StaticResults { get; set; } = new List<LearningCellResult2>();

        public List<LearningCellResult2> UndefinedResults { get; set; } = new List<LearningCellResult2>();

        /// <summary>
        /// Horizontal shift of the row against the trained rule, found at its right-most cell.
        /// </summary>
        public int MovementLeftBorder { get; set; }

        public int CellNotFoundCounter { get; set; }

        public bool IsTrainedOnThisLine { get; set; }

        public bool AreMultiLineColumnsFilled { get; set; }

        public bool UsedAsCompletedRow { get; set; }

        /// <summary>
        /// False once a mandatory trained cell was searched and not found (MandatoryCheck).
        /// </summary>
        public bool FoundAllMandatoryCells { get; private set; } = true;

        /// <summary>
        /// The OCR items of the row's region that no found cell holds.
        /// </summary>
        public RegionCheckResult EmptyRegionResult { get; set; }

        public void AddCell(int columnId, int intersectionDistance, bool regexMatched, OcrItem ocrItem, string internalNameOfField,
            List<string> internalNamesOfFieldtypes, string columnName, Rectangle computedRegionOnImage, bool isFixedValue, int staticTextId,
            bool isUndefined, int undefinedTextId, bool isValueListField, TrainedLineItemCellData cellData, string normalizedText)
        {
            var cell = new LearningCellResult2
            {
                FieldId = columnId,
                IntersectionDistance = intersectionDistance,
                RegexMatched = regexMatched,
                OcrItem = ocrItem,
                InternalNameOfField = internalNameOfField,
                InternalNameOfFieldtype = internalNamesOfFieldtypes != null ? internalNamesOfFieldtypes.FirstOrDefault() : null,
                ColumnName = columnName,
                ComputedRegionOnImage = computedRegionOnImage,
                IsFixedValue = isFixedValue,
                StaticTextId = staticTextId,
                IsUndefined = isUndefined,
                UndefinedId = undefinedTextId,
                IsValueListField = isValueListField,
                IsMandatory = cellData != null && cellData.Mandatory,
                TrainedLineItemCellData = cellData,
                NormalizedText = normalizedText
            };
            if (isUndefined)
            {
                UndefinedResults.Add(cell);
            }
            else if (staticTextId > 0)
            {
                StaticResults.Add(cell);
            }
            else
            {
                LearningCellResults[columnId] = cell;
            }
        }

        /// <summary>
        /// After a trained cell was searched: a mandatory one that no found cell stands for makes
        /// the row incomplete.
        /// </summary>
        public void MandatoryCheck(TrainedLineItemCellData cellData)
        {
            if (cellData == null || !cellData.Mandatory) return;
            if (!GetAllLearningCellResults().Any(c => c.TrainedLineItemCellData == cellData))
            {
                FoundAllMandatoryCells = false;
            }
        }

        public IList<LearningCellResult2> GetAllLearningCellResults()
        {
            return LearningCellResults.Values.Concat(StaticResults).Concat(UndefinedResults).ToList();
        }

        private IEnumerable<OcrItem> FoundItems
        {
            get { return GetAllLearningCellResults().Where(c => c.OcrItem != null).Select(c => c.OcrItem); }
        }

        public int FoundCellsCount
        {
            get { return LearningCellResults.Count; }
        }

        public int MandatoryLearnedCellCount
        {
            get { return GetAllLearningCellResults().Count(c => c.IsMandatory); }
        }

        public bool HasUndefinedCells
        {
            get { return UndefinedResults.Any(); }
        }

        public bool FoundAllUndefinedCells
        {
            get { return TrainedLineItem == null || UndefinedResults.Count >= TrainedLineItem.Data.UndefinedCells.Count; }
        }

        /// <summary>
        /// Every found column cell matched its regex, except the description columns, whose text is free.
        /// </summary>
        public bool AllRegexesWithoutDescriptionsMatched
        {
            get { return LearningCellResults.Values.Where(c => c.InternalNameOfFieldtype != "Description").All(c => c.RegexMatched); }
        }

        /// <summary>
        /// The found cells whose trained cell may span several lines.
        /// </summary>
        public List<LearningCellResult2> CellResultsRelevantForMultiLine
        {
            get { return GetAllLearningCellResults().Where(c => (c.TrainedLineItemCellData as TrainedLineItemCellData)?.IsMultiLine == true).ToList(); }
        }

        public int Page
        {
            get { return FoundItems.Select(x => x.Page).DefaultIfEmpty(0).First(); }
        }

        public int TopLine
        {
            get { return FoundItems.Select(x => x.Line).DefaultIfEmpty(0).Min(); }
        }

        public int BottomLine
        {
            get { return FoundItems.Select(x => Math.Max(x.Line, x.MaxLine)).DefaultIfEmpty(0).Max(); }
        }

        public int LineCount
        {
            get { return FoundItems.Any() ? BottomLine - TopLine + 1 : 0; }
        }

        /// <summary>
        /// Lines of the row counted over the cells that span one line only.
        /// </summary>
        public int LineCountWithoutMultiline
        {
            get
            {
                var singleLineItems = GetAllLearningCellResults()
                    .Where(c => c.OcrItem != null && (c.TrainedLineItemCellData as TrainedLineItemCellData)?.IsMultiLine != true)
                    .Select(c => c.OcrItem).ToList();
                return singleLineItems.Any() ? singleLineItems.Max(x => x.Line) - singleLineItems.Min(x => x.Line) + 1 : 0;
            }
        }

        /// <summary>
        /// The smallest rectangle around the found cells.
        /// </summary>
        public Rectangle Region
        {
            get
            {
                var regions = CapturedRegions;
                return regions.Any() ? regions.Aggregate(Rectangle.Union) : Rectangle.Empty;
            }
        }

        public List<Rectangle> CapturedRegions
        {
            get { return FoundItems.Select(x => x.Region).Where(r => !r.IsEmpty).ToList(); }
        }

        public int AddedWidths
        {
            get { return CapturedRegions.Sum(r => r.Width); }
        }

        public string GetText()
        {
            return string.Join(" ", GetAllLearningCellResults().Where(c => c.OcrItem != null).OrderBy(c => c.OcrItem.Region.Left).Select(c => c.OcrItem.Text));
        }

        /// <summary>
        /// A row with copies of the found cells and the same rule and notes.
        /// </summary>
        public LearningRowResult2 Copy()
        {
            var copy = (LearningRowResult2)MemberwiseClone();
            copy.LearningCellResults = LearningCellResults.ToDictionary(x => x.Key, x => x.Value.Copy());
            copy.StaticResults = StaticResults.Select(x => x.Copy()).ToList();
            copy.UndefinedResults = UndefinedResults.Select(x => x.Copy()).ToList();
            return copy;
        }

        public override string ToString()
        {
            return string.Format("Rule: {0}, Page: {1}, Lines: {2}-{3}, Cells: {4}", TrainedLineItemId, Page, TopLine, BottomLine, FoundCellsCount);
        }
    }
}
