/*
 * Reorders groups of recognition results by checking each group's field texts against a data
 * connection table. SortResults can first order the groups by horizontal span. For each group it
 * copies the related item texts into the shared column definitions and calls Validate on a
 * connection that is fetched once and then cached. When that lookup fails, it can fall back to the
 * base class's fuzzy Improve. Hits receive points and may be marked valid, while non-hits and
 * groups overlapping a hit can be dropped. Unless the first hit is returned at once, the remaining
 * groups come back ordered by total points.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

using valreza.Recognition;
using valreza.Recognition.ScriptDataConnection;
using valreza.Recognition.Recognition.ScriptDataConnection;
using valreza.Core.DataConnection;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Exceptions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.AF.Common.Attributes;
using valreza.Recognition.ResultSorter;

namespace valreza.Recognition.Recognition.ResultSorter
{
    [Serializable]
    public class DataConnectionSorter : SorterBase
    {
        /// <summary>
        /// Guards InitializeDataCon so the connection is fetched once per instance. Nothing in this
        /// class resets it, so changing ConnectionIdentifier afterwards keeps the connection
        /// already fetched.
        /// </summary>
        private bool initializedDatacCon = false;

        /// <summary>
        /// Shared with input.ColumnDefinition. SortResults overwrites each definition's QueryText
        /// for every group it checks, so the values left behind are those of the last group
        /// checked.
        /// </summary>
        private DataValidationColumnDefinition[] columnDefinitions;
        /// <summary>
        /// Reused across groups and calls; only ColumnDefinition and Table are assigned before each
        /// Validate.
        /// </summary>
        private DataInput input = new DataInput();
        private IScriptDataConnection dataCon;
        private bool takeFirstHit = true;
        private bool cleanAfterHit = true;
        private bool cleanNonHits = true;
        private bool setToValid = false;
        private string table = "CITY";
        private Guid connectionIdentifier = Guid.Empty;
        private bool initialized = false;
        private bool preferWidest = false;
        private bool preferThinnest = false;
        /// <summary>
        /// Item name skipped by the overlap check that runs after a hit; null or empty means every
        /// item is checked.
        /// </summary>
        private string ignoreWithCleanCheck;

        public DataConnectionSorter()
		{
		}

        [SerializeToScript]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public DataValidationColumnDefinition[] ColumnDefinitions
        {
            set
            {
                columnDefinitions = value;
            }
            get
            {
                return columnDefinitions;
            }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.StringConfiguration), 0, "Select the data table", "Data connection")]
        public string Table 
        {
            get
            {
                return this.table;
            }
            set
            {
                this.table = value;
            }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.SelectDataConConfiguration), 1, "Specify the data connection:", "", "")]
        public Guid ConnectionIdentifier 
        {
            set
            {
                connectionIdentifier = value;
            }
            get
            {
                return connectionIdentifier;
            }
        }

		/// <summary>
		/// initialize dataconnection
		/// </summary>
		private void InitializeDataCon() 
		{
			if (!initializedDatacCon)
			{
                // Resolved through the base class from the configured identifier; SortResults has
                // already thrown if DataConnections is null.
                dataCon = GetDataConnection(connectionIdentifier);
				initializedDatacCon = true;
			}
		}

        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), 6, "Take the first item that matches.", "", "")]
        public bool TakeFirstHit
        {
            get
            {
                return takeFirstHit;
            }
            set
            {
                takeFirstHit = value;
            }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), 6, "Remove items that also contain the ocr item from the hit", "", "")]
        public bool CleanAfterHit
        {
            get
            {
                return cleanAfterHit;
            }
            set
            {
                cleanAfterHit = value;
            }
        }


        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), 5, "Remove items that do not match with the data connection", "", "")]
        public bool CleanNonHits
        {
            get
            {
                return cleanNonHits;
            }
            set
            {
                cleanNonHits = value;
            }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), 5, "Set results to valid:", "", "")]
        public bool SetToValid
        {
            get
            {
                return setToValid;
            }
            set
            {
                setToValid = value;
            }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), 5, "Prefer widest matches:", "", "")]
        public bool PreferWidest
        {
            get
            {
                return preferWidest;
            }
            set
            {
                preferWidest = value;
            }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), 5, "Prefer thinnest matches:", "", "")]
        public bool PreferThinnest
        {
            get
            {
                return preferThinnest;
            }
            set
            {
                preferThinnest = value;
            }
        }

        public override RecognitionResult[][] SortResults(RecognitionResult[][] resultsArray)
        {
            if (resultsArray == null || resultsArray.Length == 0)
            {
                AddDetail(StaticVariables.NoResultsToSort);
                return null;
            }

            if (Testmode) { AddDetail("Start sorting with results", resultsArray); }

            // Thrown before any sorting or scoring, with the configured identifier in the message.
            if (DataConnections == null) throw new DataConnectionException(string.Format(valreza_Recognition.ResultSorterDataConnectionExistException, connectionIdentifier.ToString()));

            // Thinnest wins when both flags are set. A group's width is its rightmost Right minus
            // its leftmost Left, e.g. items spanning 40 to 90 and 120 to 200 give 160. Both
            // branches also drop null groups; without either flag the nulls stay and the loop
            // skips them.
            if (preferThinnest)
            {
                resultsArray = resultsArray.Where(c => c != null).OrderBy(c => c.Max(x => x.Region.Right) - c.Min(x => x.Region.Left)).ToArray();
            }
            else if (preferWidest)
            {
                resultsArray = resultsArray.Where(c => c != null).OrderByDescending(c => c.Max(x => x.Region.Right) - c.Min(x => x.Region.Left)).ToArray();
            }

            // Reset on each call; set only when a group matches exactly or through fuzzy
            // improvement.
            Succeed = false;
            InitializeDataCon();
            DataOutput output = new DataOutput();
            input.ColumnDefinition = columnDefinitions;
            for (int x = 0; x < resultsArray.Length; x++)
            {
                if (resultsArray[x] != null)
                {
                    // Every non-null group gets base points of 10 times the multiplier before the
                    // lookup, so hits and non-hits alike have a score for the final ordering.
                    SetPoints(10 * this.PointMultiplicator, resultsArray[x]);

                    foreach (var definition in columnDefinitions)
                    {
                        // Each column's query text comes from the group's first item whose
                        // ItemName equals the column's RelatedField; First throws if the group has
                        // no such item.
                        definition.QueryText = resultsArray[x].First(c => c.ItemName == definition.RelatedField).Text;
                    }
                    input.Table = Table;

                    output = (DataOutput)dataCon.Validate(input);

                    if (output.Succeed)
                    {
                        // A hit whose first column text ends in BOX, ignoring case (e.g. "PO
                        // Box"), earns no hit points and does not set Succeed. output.Succeed
                        // still stays true, so the group is kept below and can be returned by
                        // TakeFirstHit. At least one column definition must exist.
                        if (!Regex.IsMatch(input.ColumnDefinition[0].QueryText, "BOX$", RegexOptions.IgnoreCase))
                        {
                            SetPoints(100 * this.PointMultiplicator, resultsArray[x]);
                            Succeed = true;

                            if (setToValid) SetValidState(true, resultsArray[x]);
                        }
                    }

                    // Improve is tried only after a failed lookup, and only when normalisation is
                    // enabled and an Improvement is configured. Levenshtein, Like and Soundex
                    // matches score 80, 70 and 60 times the multiplier and count as a hit. Any
                    // other fuzzy type sets Succeed and validity but leaves output.Succeed false,
                    // so the group is handled as a non-hit below.
                    if (!output.Succeed && this.ImproveAndNormalize)
                    {
                        if (this.Improvement != null)
                        {
                            ImprovementResult result = Improve(resultsArray[x]);
                            if (result.Succeed)
                            {
                                if (setToValid) SetValidState(true, resultsArray[x]);
                                Succeed = true;
                                if (result.FuzzyType == FuzzyType.Levenshtein)
                                {
                                    SetPoints(80 * this.PointMultiplicator, resultsArray[x]);
                                    output.Succeed = true;
                                }
                                else if (result.FuzzyType == FuzzyType.Like)
                                {
                                    SetPoints(70 * this.PointMultiplicator, resultsArray[x]);
                                    output.Succeed = true;
                                }
                                else if (result.FuzzyType == FuzzyType.Soundex)
                                {
                                    SetPoints(60 * this.PointMultiplicator, resultsArray[x]);
                                    output.Succeed = true;
                                }
                            }
                        }
                    }

                    if (!output.Succeed && this.cleanNonHits)
                    {
                        // Nulling in place keeps indexes stable for the rest of the loop and for
                        // the overlap pass; nulls are filtered out at the end.
                        resultsArray[x] = null;
                        continue;
                    }

                    if (output.Succeed && this.takeFirstHit)
                    {
                        // Returns only this group, without sorting, and ignores every later group.
                        return new RecognitionResult[][] { resultsArray[x] };
                    }

                    if (output.Succeed)
                    {
                        if (cleanAfterHit)
                        {
                            // Drops each other group that has an item whose region contains, or
                            // lies inside, the hit's item at the same index. Items are paired by
                            // position, so groups need the same field order, and the hit needs at
                            // least as many items as the other group. One overlapping pair is
                            // enough, hence the break.
                            for (int b = 0; b < resultsArray.Length; b++)
                            {
                                if (resultsArray[b] != null)
                                {
                                    for (int n = 0; n < resultsArray[b].Length; n++)
                                    {
                                        if (string.IsNullOrEmpty(this.ignoreWithCleanCheck) || resultsArray[b][n].ItemName != this.ignoreWithCleanCheck)
                                        {
                                            if (resultsArray[b][n].Region.Contains(resultsArray[x][n].Region) || resultsArray[x][n].Region.Contains(resultsArray[b][n].Region))
                                            {
                                                // Reference check that keeps the hit itself, whose
                                                // regions always contain themselves.
                                                if (resultsArray[b] != resultsArray[x])
                                                {
                                                    resultsArray[b] = null;
                                                    break;
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }

            // Remaining groups are ranked by the sum of their items' Points, highest first.
            IOrderedEnumerable<RecognitionResult[]> results = resultsArray.Where(x => x != null).OrderByDescending(x => x.Sum(c => c.Points));
            return results.ToArray();

        }

        /// <summary>
        /// Gets or sets the ignore with clean check.
        /// </summary>
        /// <value>The ignore with clean check.</value>
        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.StringConfiguration), 0, "Dont check this field", "", "")]
        public string IgnoreWithCleanCheck
        {
            set
            {
                ignoreWithCleanCheck = value;
            }
            get
            {
                return ignoreWithCleanCheck;
            }
        }

        public override string ToString()
        {
            return "DataConnection";
        }
    }
}
