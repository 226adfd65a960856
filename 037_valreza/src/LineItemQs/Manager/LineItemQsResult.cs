/*
 * Accumulates line-item QS counts as compared files are added. AddNewTable feeds each file to this
 * result and to a child result for its directory. The child is created on first use with the same
 * config, so it holds the same counts for its own files only. AddTable updates the file and row
 * counters and, per configured column, a ColumnResult created the first time that column name
 * appears. Rows are matched through linkedRowPairs, which maps completion rows to recognition
 * rows. A completion row without a link counts as wrong in every column.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Profiles;

namespace valreza.LineItemQs.Manager
{
    /// <summary>
    /// Counts of a line-item QS run: files, rows and cells per configured column, in total and per
    /// input directory.
    /// </summary>
    [Serializable]
    public class LineItemQsResult
    {
        /// <summary>
        /// Keyed by the full directory path, while each child's Folder holds only the last path
        /// segment.
        /// </summary>
        private readonly Dictionary<string, LineItemQsResult> directoryResults = new Dictionary<string, LineItemQsResult>();
        private readonly Dictionary<string, ColumnResult> columnResults = new Dictionary<string, ColumnResult>();
        private readonly List<string> correctFiles = new List<string>();
        private readonly List<string> wrongFiles = new List<string>();

        public LineItemQsResult()
        {
        }

        public LineItemQsResult(LineItemConfig lineItemConfig)
        {
            QsLineItemConfig = lineItemConfig;
        }

        public LineItemConfig QsLineItemConfig { get; set; }

        /// <summary>
        /// Name of the directory of a directory result.
        /// </summary>
        public string Folder { get; set; }

        public int CheckedFiles { get; private set; }
        public List<string> CorrectFiles { get { return correctFiles; } }
        public List<string> WrongFiles { get { return wrongFiles; } }
        public int CorrectFilesCount { get { return correctFiles.Count; } }
        public int WrongFilesCount { get { return wrongFiles.Count; } }
        public int CompletionRowsCount { get; private set; }
        public int RecognitionRowsCount { get; private set; }
        public int CorrectRowsCount { get; private set; }
        /// <summary>
        /// Derived rather than counted: completion rows not judged correct, unlinked ones included.
        /// With 10 completion rows and 7 correct, this gives 3.
        /// </summary>
        public int WrongRowsCount { get { return CompletionRowsCount - CorrectRowsCount; } }

        public Dictionary<string, LineItemQsResult> DirectoryResults { get { return directoryResults; } }

        /// <summary>
        /// Keyed by column name.
        /// </summary>
        public Dictionary<string, ColumnResult> ColumnResults { get { return columnResults; } }

        /// <summary>
        /// Adds the compared tables of one file to this result and to the result of its directory.
        /// </summary>
        public void AddNewTable(LineItemDataTable tableRecognition, LineItemDataTable tableCompletion,
            Dictionary<LineItemDataRow, LineItemDataRow> linkedRowPairs, string directory, string fileName)
        {
            AddTable(tableRecognition, tableCompletion, linkedRowPairs, fileName);
            // Files without a directory count only in the totals.
            if (string.IsNullOrEmpty(directory))
                return;

            LineItemQsResult directoryResult;
            if (!directoryResults.TryGetValue(directory, out directoryResult))
            {
                // A path ending in batch1 gives a child whose Folder is "batch1".
                directoryResult = new LineItemQsResult(QsLineItemConfig) { Folder = new DirectoryInfo(directory).Name };
                directoryResults.Add(directory, directoryResult);
            }
            directoryResult.AddTable(tableRecognition, tableCompletion, linkedRowPairs, fileName);
        }

        /// <summary>
        /// A file is correct when both tables have the same number of rows and every completion row
        /// is linked to a recognition row that matches it in every configured column.
        /// </summary>
        private void AddTable(LineItemDataTable tableRecognition, LineItemDataTable tableCompletion,
            Dictionary<LineItemDataRow, LineItemDataRow> linkedRowPairs, string fileName)
        {
            CheckedFiles++;
            // A null table counts as zero rows. A file with no completion rows is still counted,
            // and the check at the end makes it wrong.
            var completionRows = tableCompletion != null ? tableCompletion.Rows.ToList() : new List<LineItemDataRow>();
            var recognitionCount = tableRecognition != null ? tableRecognition.Rows.Count : 0;
            CompletionRowsCount += completionRows.Count;
            RecognitionRowsCount += recognitionCount;

            var wrongRows = new HashSet<LineItemDataRow>();
            // Without a config or columns, no column result is touched, and every linked row then
            // counts as correct.
            var columns = QsLineItemConfig != null && QsLineItemConfig.ConfigColumns != null ? QsLineItemConfig.ConfigColumns : new List<CaptureThis.Common.Profiles.Column>();
            foreach (var column in columns)
            {
                ColumnResult columnResult;
                if (!columnResults.TryGetValue(column.ColumnName, out columnResult))
                {
                    columnResult = new ColumnResult(column.ColumnName, column.InternalName)
                    {
                        CorrectFiles = new List<string>(),
                        WrongFiles = new List<string>(),
                        WrongFilesRelated = new List<string>()
                    };
                    columnResults.Add(column.ColumnName, columnResult);
                }

                columnResult.FileCount++;
                // A column can be correct for the file only when the row counts agree. Any failed
                // row below also clears this flag.
                var columnCorrect = completionRows.Count == recognitionCount;
                var relatedCorrect = true;
                foreach (var completionRow in completionRows)
                {
                    LineItemDataRow recognitionRow;
                    // For an unlinked row, recognitionRow stays null and its cell is compared
                    // against null.
                    linkedRowPairs.TryGetValue(completionRow, out recognitionRow);
                    columnResult.AllCells++;
                    var equal = columnResult.AddCell(recognitionRow != null ? recognitionRow[column.ColumnName] : null,
                        completionRow[column.ColumnName], tableRecognition, recognitionRow, fileName);
                    // RelatedCells and CorrectRelatedCells count only linked rows, while AllCells
                    // above counts every completion row.
                    if (recognitionRow != null)
                    {
                        columnResult.RelatedCells++;
                        if (equal)
                            columnResult.CorrectRelatedCells++;
                        else
                            relatedCorrect = false;
                    }
                    if (recognitionRow == null || !equal)
                    {
                        // A HashSet, so a row that is wrong in several columns is counted once.
                        wrongRows.Add(completionRow);
                        columnCorrect = false;
                    }
                }

                if (columnCorrect)
                {
                    columnResult.CompleteFileCorrect++;
                    columnResult.CorrectFiles.Add(fileName);
                }
                else
                {
                    columnResult.WrongFiles.Add(fileName);
                    // WrongFilesRelated lists only files where a linked cell differed. Files that
                    // are wrong only through missing links or a row-count mismatch are left out.
                    if (!relatedCorrect)
                        columnResult.WrongFilesRelated.Add(fileName);
                }
            }

            // With 5 completion rows, 4 of them linked and one of those wrong in some column, this
            // gives 3 correct rows.
            var correctRows = completionRows.Count(r => linkedRowPairs.ContainsKey(r) && !wrongRows.Contains(r));
            CorrectRowsCount += correctRows;
            // A correct file needs at least one completion row, all rows correct and equal row
            // counts, so extra recognition rows make the file wrong.
            if (completionRows.Count > 0 && correctRows == completionRows.Count && completionRows.Count == recognitionCount)
                correctFiles.Add(fileName);
            else
                wrongFiles.Add(fileName);
        }
    }
}
