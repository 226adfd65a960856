/*
 * Tallies line-item recognition results per document and shows the counts and their shares in a
 * set of labels. Each AddDataTable call grades one table as red, orange or green. It increments
 * the document count plus exactly one of the three outcome counters, so the three always add up to
 * the document count. The labels only change when SetLabels runs, either directly or through
 * ClearLabels, which zeroes all four counters first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition.LineItems;

using System.Xml.Serialization;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;

using valreza.CaptureThis.Common.Recognition;

namespace valreza.QualityAssurance
{
    public partial class LineItemQuickQsViewer : ControlBase
    {
        /// <summary>
        /// Counters that AddDataTable increments and SetLabels displays; only ClearLabels resets
        /// them.
        /// </summary>
        private int documentCount = 0;
        private int inCorrectCount = 0;
        private int validCount = 0;
        private int invalidCount = 0;

        public LineItemQuickQsViewer()
        {
            InitializeComponent();
        }

        public void ClearLabels()
        {
            documentCount = 0;
            inCorrectCount = 0;
            validCount = 0;
            invalidCount = 0;
            SetLabels();
        }

        /// <summary>
        /// Writes the raw counts and each count as a percentage of documentCount. Percentages stay
        /// 0 while documentCount is 0, so there is no division by zero.
        /// </summary>
        public void SetLabels()
        {
            lblDocumentCount.Text = documentCount.ToString();
            lblIncorrectCount.Text = inCorrectCount.ToString();
            lblValidCount.Text = validCount.ToString();
            lblInvalidCount.Text = invalidCount.ToString();

            decimal valid = 0;
            decimal invalid = 0;
            decimal incorrect = 0;

            if (documentCount > 0)
            {
                if (validCount > 0)
                {
                    // For example, 3 valid of 8 documents gives 3 / 8 * 100 = 37.5; the decimal
                    // casts keep integer division from truncating this to 0.
                    valid = (decimal)validCount / (decimal)documentCount * 100;
                }

                if (invalidCount > 0)
                {
                    invalid = (decimal)invalidCount / (decimal)documentCount * 100;
                }

                if (inCorrectCount > 0)
                {
                    incorrect = (decimal)inCorrectCount / (decimal)documentCount * 100;
                }
            }

            lblIncorrectPercent.Text = incorrect.Round(2).ToString() + " %";
            lblInvalidPercent.Text = invalid.Round(2).ToString() + " %";
            lblValidPercent.Text = valid.Round(2).ToString() + " %";
        }

        /// <summary>
        /// A null or empty table is graded red. Otherwise the first cell that is invalid and not
        /// excused by a bad format grades it orange and ends the scan. Only a table with no such
        /// cell is green.
        /// </summary>
        public TableResult AddDataTable(LineItemDataTable table, Dictionary<string, List<string>> badFormats)
        {
            documentCount++;

            if (table == null || table.Rows.Count == 0)
            {
                inCorrectCount++;
                return TableResult.Red;
            }

            // Columns whose field-type internal name contains "Sentence" are never checked. The
            // query is lazy and is re-run for each row.
            var columns = table.Columns.Where(c => !c.InternalNameOfFieldType.Contains("Sentence")).Select(c => c.ColumnName);


            // Each bad-format string is turned into a pattern via ToRegex under the same column
            // key, so a cell can only be excused by patterns for its own column.
            Dictionary<string, List<string>> badRegexes = new Dictionary<string, List<string>>();
            if (badFormats != null)
            {

                foreach (KeyValuePair<string, List<string>> kvp in badFormats)
                {
                    List<string> value = new List<string>();
                    foreach (string v in kvp.Value)
                    {
                        value.Add(v.ToRegex());
                    }
                    badRegexes.Add(kvp.Key, value);
                }

            }

            foreach (var row in table.Rows)
            {
                foreach (string column in columns)
                {
                    var cell = row[column];
                    bool shouldSkip = false;

                    if (cell != null)
                    {

                        // A null cell is neither excused nor counted as invalid.
                        if (badRegexes != null && badRegexes.ContainsKey(column))
                        {
                            if (cell.Text.IsMatch(badRegexes[column].ToArray()))
                            {
                                shouldSkip = true;
                            }
                        }
                    }


                    if (!shouldSkip && cell != null && !cell.Valid)
                    {
                        invalidCount++;
                        return TableResult.Orange;
                    }
                }
            }


            validCount++;
            return TableResult.Green;
        }

    }
}
