using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.Configuration;

namespace valreza.Recognition.LineItems
{
    /// <summary>
    /// The layout of one table row: for each column a structure configuration whose region holds
    /// the absolute x position and the y position relative to the top of the row. It is learned
    /// (from the table cache), taken from the headers of a page, or built from the rows found on
    /// a page, and finds the columns of further rows from an OCR line.
    /// </summary>
    [Serializable]
    public class LineItemStructure
    {
        /// <summary>
        /// Column that holds the sentence (description)
        /// </summary>
        public string sentenceColumn;

        /// <summary>
        /// Column that holds the article number
        /// </summary>
        public string articleColumn;

        /// <summary>
        /// The configuration lying furthest right; its items anchor a row in the learned search
        /// </summary>
        public LineItemStructureConfiguration maxRightConfiguration;

        /// <summary>
        /// All configurations but the one furthest right
        /// </summary>
        public List<LineItemStructureConfiguration> restMaxRightConfigurations;

        /// <summary>
        /// Relative regions of the cells of the rows added with AddDataRow, by column
        /// </summary>
        private Dictionary<string, List<Rectangle>> rowCellRegions = new Dictionary<string, List<Rectangle>>();
        private int addedRows = 0;

        public List<LineItemStructureConfiguration> StructureConfigurations { get; set; }

        public LineItemConfiguration[] LineItemConfiguration { get; set; }

        /// <summary>
        /// The structure is complete and finds rows
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// Reference of the relative cell regions: its top is the top of the row
        /// </summary>
        public Rectangle RelativeRect { get; set; }

        /// <summary>
        /// Header finder of the learned structure; its headers measure how well a learned cell fits
        /// </summary>
        public LineItemHeaderFinder LearningHeaderFinder { get; set; }

        /// <summary>
        /// Height of a row, from the top of its highest cell to the bottom of its lowest
        /// </summary>
        public int StructureHeight { get; private set; }

        /// <summary>
        /// One structure configuration for each line item configuration, with no region yet
        /// </summary>
        public void InitializeStructureConfigurations()
        {
            StructureConfigurations = new List<LineItemStructureConfiguration>();
            if (LineItemConfiguration != null)
            {
                foreach (var config in LineItemConfiguration.Where(c => c != null))
                {
                    StructureConfigurations.Add(config.ToLineItemStructureConfiguration());
                }
            }
        }

        /// <summary>
        /// Takes the region of a header field as region of the columns linked to it
        /// </summary>
        /// <param name="result">The header field; its name is the linked header of the columns</param>
        /// <param name="relative">The region is made relative to the top of RelativeRect</param>
        /// <param name="overwrite">A region that the column already has is replaced</param>
        public void AddCellConfiguration(RecognitionResult result, bool relative, bool overwrite)
        {
            if (result == null)
                return;
            if (StructureConfigurations == null)
                InitializeStructureConfigurations();

            Rectangle region = result.Region;
            if (relative)
                region = new Rectangle(region.X, region.Y - RelativeRect.Top, region.Width, region.Height);

            foreach (var config in StructureConfigurations.Where(c => c.LinkedHeader == result.ItemName || (String.IsNullOrEmpty(c.LinkedHeader) && c.Fieldname == result.ItemName)))
            {
                if (overwrite || config.Region == Rectangle.Empty)
                {
                    config.Region = region;
                    config.HeaderText = result.Text;
                }
            }
        }

        public void ComputeStructureHeight()
        {
            var regions = StructureConfigurations == null ? new List<Rectangle>() : StructureConfigurations.Where(c => c.Region != Rectangle.Empty).Select(c => c.Region).ToList();
            StructureHeight = regions.Count == 0 ? 0 : regions.Max(c => c.Bottom) - regions.Min(c => c.Top);
        }

        /// <summary>
        /// Finds the columns of the row that starts on the given line
        /// </summary>
        /// <param name="checkCount">At least half of the columns of the structure must be found</param>
        /// <param name="minColumns">Columns a row needs at least; 0 means two</param>
        /// <returns>The columns found, or null when the line holds no row</returns>
        public RowColumnResult GetRow(OcrLine line, SinglePageResultReader reader, bool checkCount, int minColumns, ScriptConfiguration config)
        {
            if (line == null || reader == null || StructureConfigurations == null)
                return null;

            var result = new RowColumnResult();
            var foundItems = new List<OcrItem>();
            int otherBottom = 0;
            foreach (var structure in StructureConfigurations.Where(c => c.Region != Rectangle.Empty).OrderBy(c => c.Region.Y))
            {
                var item = structure.FindItem(reader, line.Region.Top, foundItems, line, false, otherBottom, config);
                if (AddColumn(result, structure.Fieldname, item))
                {
                    foundItems.Add(item);
                    otherBottom = item.Region.Bottom;
                }
            }
            return CheckRow(result, checkCount, minColumns);
        }

        /// <summary>
        /// Finds the columns of a row through the learned structure, anchored by an item of the
        /// column furthest right: every other column is searched where it was learned, moved as
        /// far as the anchor is moved against its learned place.
        /// </summary>
        public RowColumnResult GetRowLearning(OcrLine line, SinglePageResultReader reader, bool checkCount, int minColumns, ScriptConfiguration config, OcrItem anchor)
        {
            if (line == null || reader == null || anchor == null || maxRightConfiguration == null || StructureConfigurations == null)
                return null;

            Rectangle anchorRegion = maxRightConfiguration.Region;
            int columnTop = anchor.Region.Top - anchorRegion.Y;
            int movementRightBorder = anchor.Region.Right - anchorRegion.Right;
            double heightFactor = anchorRegion.Height == 0 ? 1 : (double)anchor.Region.Height / anchorRegion.Height;

            var result = new RowColumnResult();
            var learning = new LearningRowResult();
            var foundItems = new List<OcrItem>();
            AddColumn(result, maxRightConfiguration.Fieldname, anchor);
            foundItems.Add(anchor);
            learning.AddCell(maxRightConfiguration.Fieldname, 0, true, -1);

            foreach (var structure in restMaxRightConfigurations ?? StructureConfigurations.Where(c => c != maxRightConfiguration).ToList())
            {
                if (structure.ComputedRectangles == null || structure.ComputedRectangles.Count == 0)
                    continue;
                RecognitionResult header = LearningHeaderFinder?.GetHeaderField(structure.Fieldname, reader.Page);
                bool foundNoItem;
                var match = structure.FindItemByComputedIndexExactMatch(reader, columnTop, foundItems, line, false, 0, config, 0,
                    movementRightBorder, 0, heightFactor, anchor.Region, header, out foundNoItem);
                if (match != null && AddColumn(result, structure.Fieldname, match.Item))
                {
                    foundItems.Add(match.Item);
                    learning.AddCell(structure.Fieldname, match.IntersectionDistance, match.RegexMatched, match.HeaderIntersectionDistance);
                }
            }
            learning.LearnedCellCount = StructureConfigurations.Count;
            result.LearningRowResult = learning;
            return CheckRow(result, checkCount, minColumns);
        }

        /// <summary>
        /// Searches the columns that a row lacks at their place in the structure, measured from a
        /// cell that the row has.
        /// </summary>
        public void FillUp(LineItemDataRow row, SinglePageResultReader reader, ScriptConfiguration config)
        {
            if (row == null || reader == null || StructureConfigurations == null)
                return;

            var cells = row.LinkedDataCells.Where(c => c.Page == reader.Page && c.Region != Rectangle.Empty && c.ColumnName != null).ToList();
            LineItemDataCell anchorCell = null;
            LineItemStructureConfiguration anchorConfig = null;
            foreach (var cell in cells)
            {
                anchorConfig = StructureConfigurations.FirstOrDefault(c => c.Fieldname == cell.ColumnName && c.Region != Rectangle.Empty);
                if (anchorConfig != null)
                {
                    anchorCell = cell;
                    break;
                }
            }
            if (anchorCell == null)
                return;

            int columnTop = anchorCell.Region.Top - anchorConfig.Region.Y;
            var line = reader.GetLine(anchorCell.OcrLine);
            var foundItems = cells.Where(c => c.LinkedOcrItem != null).Select(c => c.LinkedOcrItem).ToList();
            foreach (var structure in StructureConfigurations.Where(c => c.Region != Rectangle.Empty && row[c.Fieldname] == null))
            {
                var item = structure.FindItem(reader, columnTop, foundItems, line, false, 0, config);
                if (item != null && !row.LinkedDataCells.Any(c => c.Page == reader.Page && c.Region.IntersectsWith(item.Region)))
                {
                    row.AddDataCell(structure.Fieldname, item.CreateDataCell(), true);
                    foundItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Adds the cells of a row found on a page to the structure being built
        /// </summary>
        /// <returns>false when the row does not fit: it has no cell on its page, or shares no column with the rows added before</returns>
        public bool AddDataRow(LineItemDataRow row)
        {
            if (row == null)
                return false;
            var cells = row.LinkedDataCells.Where(c => c.Page == row.Page && c.Region != Rectangle.Empty && !String.IsNullOrEmpty(c.ColumnName)).ToList();
            if (cells.Count == 0)
                return false;
            if (addedRows > 0 && !cells.Any(c => rowCellRegions.ContainsKey(c.ColumnName)))
                return false;

            int top = cells.Min(c => c.Region.Top);
            foreach (var cell in cells)
            {
                if (!rowCellRegions.ContainsKey(cell.ColumnName))
                    rowCellRegions.Add(cell.ColumnName, new List<Rectangle>());
                rowCellRegions[cell.ColumnName].Add(new Rectangle(cell.Region.X, cell.Region.Y - top, cell.Region.Width, cell.Region.Height));
            }
            addedRows++;
            return true;
        }

        /// <summary>
        /// Builds the structure configurations from the rows added so far; the structure becomes
        /// active when it has more than one column. A structure without added rows (a learned one)
        /// stays as it is.
        /// </summary>
        public void FinalInitialization()
        {
            if (addedRows == 0)
                return;

            var configurations = new List<LineItemStructureConfiguration>();
            foreach (var pair in rowCellRegions)
            {
                var lineItemConfig = LineItemConfiguration?.FirstOrDefault(c => c != null && c.Fieldname == pair.Key);
                if (lineItemConfig == null)
                    continue;

                var structure = lineItemConfig.ToLineItemStructureConfiguration();
                var regions = pair.Value;
                int left = regions.Min(c => c.Left);
                int right = regions.Max(c => c.Right);
                int top = (int)regions.Average(c => c.Top);
                int height = (int)regions.Average(c => c.Height);
                structure.Region = new Rectangle(left, top, right - left, height);
                structure.AttachedRectangles = new List<Rectangle> { structure.Region };
                structure.ComputedRectangles = new List<Rectangle> { structure.Region };
                structure.Widths = regions.Select(c => c.Width).ToList();
                structure.Lengths = regions.Select(c => c.Height).ToList();
                structure.MinWidth = structure.Widths.Min();
                structure.MaxWidth = structure.Widths.Max();
                structure.AverageWidth = (int)structure.Widths.Average();
                structure.MinLength = structure.Lengths.Min();
                structure.MaxLength = structure.Lengths.Max();
                structure.AverageLength = (int)structure.Lengths.Average();
                structure.Learned = true;
                configurations.Add(structure);

                if (structure.Fieldtype == FieldType.Sentence)
                    sentenceColumn = structure.Fieldname;
                if (structure.Fieldtype == FieldType.ArticleNumber)
                    articleColumn = structure.Fieldname;
            }

            StructureConfigurations = configurations;
            maxRightConfiguration = configurations.OrderByDescending(c => c.Region.Right).FirstOrDefault();
            restMaxRightConfigurations = configurations.Where(c => c != maxRightConfiguration).ToList();
            ComputeStructureHeight();
            Active = configurations.Count > 1;
        }

        /// <summary>
        /// Adds an item as a column, unless the column is already found or the item overlaps a found column
        /// </summary>
        private static bool AddColumn(RowColumnResult result, string column, OcrItem item)
        {
            if (item == null || column == null || result.Columns.ContainsKey(column) || result.Columns.Values.Any(c => c.Region.IntersectsWith(item.Region)))
                return false;
            result.Columns.Add(column, item);
            return true;
        }

        private RowColumnResult CheckRow(RowColumnResult result, bool checkCount, int minColumns)
        {
            int structureColumns = StructureConfigurations.Count(c => c.Region != Rectangle.Empty);
            int required = minColumns > 0 ? minColumns : 2;
            if (checkCount)
                required = Math.Max(required, (structureColumns + 1) / 2);
            if (result.Columns.Count < required)
                return null;
            result.GoodRow = result.Columns.Count >= structureColumns;
            return result;
        }
    }
}
