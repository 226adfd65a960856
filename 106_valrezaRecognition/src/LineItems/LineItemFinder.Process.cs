/*
 * Runs one line-item recognition pass and records its timing. Process(ScriptTimeResult) first sets
 * flags on TotalAmountSumRule and RowFinder from the item name, the detected DMS and the OCR
 * plugin. It then runs the private Process chain (Initialize, InitializePage, ProcessRecognition,
 * Validate) once, or twice when a vertical rule applies to "Invoice Line Items". In that case the
 * two result tables are merged into one via GetBestTable. A finally block hands recognition
 * objects back and disposes the rules. CreateFromNet builds a single row from the NetCash and
 * Gross results, and LineItemBorder is a configurable field name with two flags.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using static valreza.AF.Common.Extensions.StringExtensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.Services;
using valreza.Learning.Keyword;
using valreza.Recognition.LineItems.LineItemRules;
using valreza.Recognition.LineItems.Learning;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using valreza.CaptureThis.Common.Extensions;
using System.Diagnostics;
using valreza.AF.Common.PageOcr.QuickPdfLibrary;

namespace valreza.Recognition.LineItems
{
    public partial class LineItemFinder : RecognitionBase
    {
        private static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(LineItemFinder));

        /// <summary>
        /// Adds one row holding the gross amount as the total price and the net amount as the net
        /// price. This happens only when both results exist, are valid, are linked to OCR items,
        /// parse as amounts in the current culture, and gross equals net times 1.19 after rounding
        /// to two places.
        /// </summary>
        private void CreateFromNet()
        {
            var net = GetResult("NetCash");
            var gross = GetResult("Gross");
            if (net != null && gross != null)
            {
                if (net.Valid && gross.Valid && gross.LinkedOcrItem != null && net.LinkedOcrItem != null)
                {
                    var netNum = net.Text.ConvertAmount(GetCulture());
                    var grossNum = gross.Text.ConvertAmount(GetCulture());
                    if (grossNum != null && netNum != null)
                    {
                        // Both sides are rounded to two decimals before comparing. For example,
                        // net 84.03 times 1.19 is 99.9957, which rounds to 100.00 and matches a
                        // gross of 100.00.
                        if (Math.Round((decimal)(netNum * (decimal)1.19), 2) == Math.Round(grossNum.Value, 2))
                        {
                            var row = new LineItemDataRow();
                            // The row is added to the table first and filled with cells
                            // afterwards.
                            dataTable.Rows.Add(row);
                            var cell = gross.LinkedOcrItem.CreateDataCell(RecognitionType.Total, RecognitionSource.Keyword);
                            // Both cells are marked Ignore, so the validity they carry is set here
                            // rather than derived from matching.
                            cell.Validity = new ValidityContainer(ValidityState.Ignore, ValiditySource.InvoiceDetector, MatchingValidity.None, null);
                            // The column is added only when missing, so a table that already has
                            // it keeps a single column of that name.
                            if (dataTable.Columns[totalPriceField] == null)
                                dataTable.Columns.Add(totalPriceField);
                            row.AddDataCell(totalPriceField, cell, true);

                            var cell2 = net.LinkedOcrItem.CreateDataCell(RecognitionType.Total, RecognitionSource.Keyword);
                            cell2.Validity = new ValidityContainer(ValidityState.Ignore, ValiditySource.InvoiceDetector, MatchingValidity.None, null);
                            if (dataTable.Columns[netPriceField] == null)
                                dataTable.Columns.Add(netPriceField);
                            row.AddDataCell(netPriceField, cell2, true);
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Returns 0 on every normal exit. Any exception from the main body is caught and logged,
        /// and the finally block runs either way.
        /// </summary>
        public override int Process(ScriptTimeResult timeResults)
        {
            try
            {
                TotalAmountSumRule.PagesToProcess = PagesToProcess;
                // Reset at the start of each call so a value from an earlier run does not carry
                // over.
                _foundByVerticalRule = false;
                var stopWatch = new System.Diagnostics.Stopwatch();
                stopWatch.Start();
                if (ItemName == "Lackierung")
                {
                    //We currently do not have a working table or cost based approach to find any of these
                    //line items, so we have to find them by a GP relationship.
                    var analyzer = new valreza.Recognition.Recognition.LineItems.PaintingTableAnalyzer();
                    // Configuration?.Profile passes null when no configuration is set.
                    analyzer.ProcessRecognition(OcrResults, Results, Configuration?.Profile);
                }

                if (ItemName == "Lackierung" ||
                    ItemName == "Arbeitslohn" ||
                    ItemName == "Ersatzteile" ||
                    ItemName == "Nebenkosten" ||
                    ItemName == "Sonstiges")
                {
                    // Set explicitly in both branches, because the value would otherwise persist
                    // from the previous item processed.
                    TotalAmountSumRule._IsCalculationParsing = true;
                }
                else
                {
                    TotalAmountSumRule._IsCalculationParsing = false;
                }

                if (ItemName == "Invoice Line Items")
                {
                    // DMS detection runs only for "Invoice Line Items". For other item names these
                    // four flags keep whatever values they already had.
                    _isBradeto = valreza.Recognition.Recognition.LineItems.SimpleDmsChecker.IsDms("Bradeto", OcrFile, ocrResults, -1);
                    _isSprint = valreza.Recognition.Recognition.LineItems.SimpleDmsChecker.IsDms("Sprint", OcrFile, ocrResults, -1);
                    _isMbs = valreza.Recognition.Recognition.LineItems.SimpleDmsChecker.IsDms("MBS", OcrFile, ocrResults, -1);
                    _isMibag = valreza.Recognition.Recognition.LineItems.SimpleDmsChecker.IsDms("Mibag", OcrFile, ocrResults, -1);
                }

                // The ignore-line check follows the Sprint detection result.
                TotalAmountSumRule._runDmsIgnoreLineCheck = _isSprint;

                TotalAmountSumRule._isPolygon = _isPolygon;
                TotalAmountSumRule._isMbs = _isMbs;

                // Reset to false on every call and set true only when the plugin's exact runtime
                // type is QuickPdfLibraryPlugin. Because the type comparison is exact, a subclass
                // of that plugin leaves it false.
                RowFinder.IsTextBased = false;
               
                //if pdfplugin = quickpdflibrary --> true 
                if (ocrResults != null)
                {
                    if (OcrResults.OcrPlugin != null)
                    {
                        if (OcrResults.OcrPlugin.GetType() == typeof(valreza.AF.Common.PageOcr.QuickPdfLibrary.QuickPdfLibraryPlugin))
                        {
                            RowFinder.IsTextBased = true;
                        }
                    }
                }

                // In two-pass mode the first pass runs with vertical rules only, since horizontal
                // rules are switched off here.
                mustRunTwice = MustRunTwice();
                runHorizontalRuleRecognition = true;
                runVerticalRuleRecognition = true;
                if (mustRunTwice)
                {
                    //We need to run this recognition in two steps:
                    runHorizontalRuleRecognition = false;
                }

                Process();

                if (mustRunTwice)
                {
                    // Swapping both flags makes the second pass run with horizontal rules only.
                    runHorizontalRuleRecognition = !runHorizontalRuleRecognition;
                    runVerticalRuleRecognition = !runVerticalRuleRecognition;

                    // The first pass's table is captured before the second pass so the two results
                    // can be compared.
                    LineItemDataTable firstTable = dataTable;
                    // Called between the passes so the second pass starts from the OCR item state
                    // SetOcrItemsNoNotRecognized leaves.
                    SetOcrItemsNoNotRecognized();
                    Process();
                    var secondTable = dataTable;
                    var result = valreza.Recognition.Recognition.Analyzer.GetBestLineItems.GetBestTable(firstTable, secondTable);
                    // Both pass tables are removed from Results, and only the sorted table from
                    // GetBestTable is added back. This leaves Results with one line-item table
                    // from this run.
                    Results.DataTables.Remove(secondTable);
                    Results.DataTables.Remove(firstTable);

                    result.SortRows();
                    //only add one table
                    Results.DataTables.Add(result);
                }

                stopWatch.Stop();
                // QA mode sets Testmode true inside Process; clearing it here stops the timing
                // detail from being added in QA runs.
                if(StaticVariables.LineItemQa)
                    Testmode = false;
                if (Testmode)
                {
                    AddDetail("Processed recognition in " + stopWatch.ElapsedMilliseconds + " ms");
                }
                timeResults.ProcessingTime = stopWatch.ElapsedMilliseconds;
                timeResults.identifier = (Identifier).ToString();
                timeResults.ResultName = ToString();
                timeResults.ResultType = GetType();
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the caller still receives 0 and the
                // cleanup still runs.
                HandleException(ex, "Log Only Policy", false);
            }
            finally
            {
                // Cleanup order: reset the learning flag, then call PostSetRecognitionObjects on
                // the row finder, field validators, regions and rules. Each rule is disposed right
                // after its post-set. Only columnCorrector is used without a null check.
                StaticFunctions.useLearning = false;
                if (rowFinder != null)
                    rowFinder.PostSetRecognitionObjects(this);
                if (lineItemConfiguration != null)
                {
                    foreach (var a in lineItemConfiguration.Where(c => c.FieldValidator != null))
                    {
                        (a.FieldValidator as RecognitionObjectBase).PostSetRecognitionObjects(this);
                    }
                }

                if (lineItemRegions != null)
                {
                    foreach (var region in lineItemRegions)
                        region.PostSetRecognitionObjects(this);
                }
                if (lineItemRules != null)
                {
                    foreach (var rule in lineItemRules)
                    {
                        (rule as LineItemRuleBase).PostSetRecognitionObjects(this);
                        (rule as LineItemRuleBase).Dispose();
                    }
                }
                columnCorrector.PostSetRecognitionObjects(this);
            }
            return 0;
        }

        /// <summary>
        /// The steps must keep this order: Initialize, then page setup, then recognition, then
        /// validation of the resulting dataTable.
        /// </summary>
        private void Process()
        {
            Initialize();
            // In QA mode, per-run details are reset and recognition objects are pre-set against
            // Parent before the page is initialized.
            if (StaticVariables.LineItemQa)
            {
                Details = new Dictionary<int, RecognitionObjectProcessingDetail>();
                PreSetRecognitionObjects(Parent);
                Testmode = true;
            }
            InitializePage();
            ProcessRecognition();
            Validate();
        }

        /// <summary>
        /// Returns true only when at least one rule is vertical and the item is "Invoice Line
        /// Items". A null rule list gives false.
        /// </summary>
        private bool MustRunTwice()
        {
            bool mustRunTwice = false;
            if (LineItemRules != null && LineItemRules.Any(c => c.RuleType == LineItemRuleType.Vertical)
                && ItemName == "Invoice Line Items")
            mustRunTwice = true;
            return mustRunTwice;
        }

        private void TestMethod()
        {
        }

        /// <summary>
        /// Builds one combination per table cache entry. Each combination takes the first header
        /// cache entry whose Identifier equals the table's LinkedHeader. With no match or no header
        /// cache, HeaderCache is left unset; with no table cache, the list is empty.
        /// </summary>
        private List<LearningCombination> GetLearningCombinations()
        {
            List<LearningCombination> learningCombinations = new List<LearningCombination>();
            if(tableCache != null)
            {
                foreach(var table in tableCache)
                {
                    LearningCombination learningCombination = new LearningCombination();
                    learningCombination.TableCache = table.Value;
                    if(headerCache != null)
                    {
                        if(headerCache.Where(c => c.Value.Identifier == table.Value.LinkedHeader).Any())
                        learningCombination.HeaderCache = headerCache.Where(c => c.Value.Identifier == table.Value.LinkedHeader).FirstOrDefault().Value;
                    }
                    learningCombinations.Add(learningCombination);
                }
            }

            return learningCombinations;
        }

        /// <summary>
        /// Each validator is pre-set, given the main structure's configurations and run on
        /// dataTable. The finally block post-sets every validator and clears its Structures even if
        /// one validation throws, though the exception itself still propagates.
        /// </summary>
        private void Validate()
        {
            try
            {
                if (validator != null)
                {
                    foreach (var v in validator)
                    {
                        (v as RecognitionObjectBase).PreSetRecognitionObjects(this);
                        v.Structures = mainStructure.StructureConfigurations;
                        v.Validate(dataTable);
                    }
                }
            }
            finally
            {
                if (validator != null)
                {
                    foreach (var v in validator)
                    {
                        (v as RecognitionObjectBase).PostSetRecognitionObjects(this);
                        v.Structures = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Describes one table-border field by name, whether it marks the end of the table, and whether
    /// it must intersect the bottom region. The bottom-region requirement defaults to true.
    /// </summary>
    public class LineItemBorder
    {
        private string fieldName;
        private bool isEndofTable = false;
        private bool mustIntersectWithBottomRegion = true;

        public override string ToString()
        {
            // An empty or null field name shows the prompt text instead, so the configuration list
            // never shows a blank entry.
            if (!String.IsNullOrEmpty(fieldName))
            {
                return fieldName;
            }
            else
            {
                return "Specify field name";
            }
        }

        [SerializeToScript((System.Type)null, false)]
        [AF.Common.ShowConfiguration((typeof(ConfigurationForms.FieldnameConfiguration)), "", "", "Fieldname:", 0)]
        [Attributes.Configurable(Attributes.ConfigurationType.Fieldname)]
        public string Fieldname
        {
            get
            {
                return fieldName;
            }
            set
            {
                fieldName = value;
            }
        }

        [AF.Common.ShowConfiguration((typeof(ConfigurationForms.BooleanConfiguration)), "", "", "Is this field the end of the Table?", 1)]
        public bool IsEndOfTable
        {
            get
            {
                return isEndofTable;
            }
            set
            {
                isEndofTable = value;
            }
        }
        [SerializeToScript((System.Type)null, false)]
        [AF.Common.ShowConfiguration((typeof(ConfigurationForms.BooleanConfiguration)), "", "", "Must intersect with bottom region?", 2)]
        public bool MustIntersectWithBottomRegion
        {
            get
            {
                return mustIntersectWithBottomRegion;
            }
            set
            {
                mustIntersectWithBottomRegion = value;
            }
        }
    }
}
