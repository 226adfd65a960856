/*
 * Prepares the line-item finder for a recognition pass and supplies the row-building and stop-test
 * helpers used while scanning a page's OCR lines. Initialize loads learned header and table caches
 * when learning is on. It hands the finder to its rules, regions and corrector, and does one-time
 * set-up behind the initialized flag. Without learning it creates a fresh LineItemDataTable in the
 * results and the header and main structures. InitializePage then refreshes per-page state and the
 * row finder. BuildRow, BuildRows and GetRowRegion write into and measure the shared dataTable,
 * while CheckStop and CheckStopLearning decide when a scanned line ends the table.
 */
namespace valreza.Recognition.LineItems
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Text.RegularExpressions;
    using valreza.AF.Common.Extensions;
    using valreza.AF.Common.PageOcr;
    using valreza.AF.Common.Recognition;
    using valreza.CaptureThis.Common.Extensions;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Recognition.LineItems;
    using valreza.ValbeNor.Recognition.RuleProvider;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Data.Cache;
    using valreza.Learning.Domain;
    using valreza.Recognition.LineItems.Learning;
    using valreza.Recognition.LineItems.LineItemRules;
    using valreza.Recognition.Recognition.LineItems.LearningInterfaces;

    /// <summary>
    /// LineItemFinder
    /// </summary>
    public partial class LineItemFinder : RecognitionBase
    {
        /// <summary>
        /// Initializes the line item finder rules
        /// </summary>
        private void Initialize()
        {
            // Both learning flags start false on every call and are set again only when learned
            // data is loaded below, so a previous document's learning state does not carry over.
            this.foundLearningData = false;
            StaticFunctions.useLearning = false;
            if (this.Configuration.MainManager != null && this.useLearning)
            {
                // The service is taken from the main manager, and each load below is keyed by the
                // table name plus the document id.
                ILineItemService lineItemservice = this.Configuration.MainManager.LineItemService;
                int documentId = 0;

                if (documentId > 0)
                {
                    this.headerCache = null;
                    this.tableCache = null;
                    if ((this.tableCache == null || this.tableCache.Count == 0) && (this.headerCache == null || this.headerCache.Count == 0))
                    {
                        // Header configurations come back as a keyed collection whose values are
                        // cast to HeaderCache, and the table caches below are cast to TableCache
                        // in the same way, so an entry of another type throws an
                        // InvalidCastException.
                        var temporaryHeaderData = lineItemservice.GetHeaderConfigurationFiles(this.tableName, documentId);

                        this.headerCache = new Dictionary<int, HeaderCache>();
                        if (temporaryHeaderData != null)
                        {
                            foreach (var item in temporaryHeaderData)
                            {
                                // Dictionary.Add throws on a duplicate key, so the service must
                                // return each key once.
                                this.headerCache.Add(item.Key, (HeaderCache)item.Value);
                            }
                        }

                        var temporaryTableData = lineItemservice.GetTableCacheFiles(this.tableName, documentId);

                        this.tableCache = new Dictionary<int, TableCache>();
                        if (temporaryTableData != null)
                        {
                            foreach (var item in temporaryTableData)
                            {
                                this.tableCache.Add(item.Key, (TableCache)item.Value);
                            }
                        }
                    }

                    // Extra formats per field are merged into the cached table structures. For
                    // each field key except "Description", the formats are appended to the first
                    // structure entry with that Fieldname in every table cache, and keys with no
                    // such entry are ignored.
                    var enhancedFormatList = lineItemservice.GetLineItemFormats(this.tableName, documentId);

                    if (enhancedFormatList != null)
                    {
                        foreach (var formatDict in enhancedFormatList)
                        {
                            foreach (var formatList in formatDict.Value)
                            {
                                if (formatList.Key != "Description")
                                {
                                    foreach (var cacheItem in this.tableCache)
                                    {
                                        var config = cacheItem.Value.Structure.FirstOrDefault(c => c.Fieldname == formatList.Key);
                                        if (config != null)
                                        {
                                            config.Formats.AddRange(formatList.Value);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    StaticFunctions.useLearning = true;

                    // The table configuration and validators are loaded only once per finder in
                    // this branch, guarded by tableConfigInitialized.
                    if (this.tableConfigInitialized == false)
                    {
                        this.tableConfig = (valreza.Recognition.Learning.Table.TableConfiguration)lineItemservice.GetTableConfigurationOld(this.tableName);
                        this.InitializeValidators();
                        this.tableConfigInitialized = true;
                    }

                    // A data table is created only when at least one cache holds entries, and
                    // foundLearningData marks that learned data is in use.
                    if ((this.tableCache != null && this.tableCache.Count > 0) || (this.headerCache != null && this.headerCache.Count > 0))
                    {
                        this.foundLearningData = true;
                        this.dataTable = new LineItemDataTable();
                        this.dataTable.TableName = this.ItemName;
                    }
                }
                // When a table-cache provider is set, its caches replace anything loaded above.
                // Each is stored under the single key 1, and the header cache is included only if
                // its provider returns a non-null cache.
                if (this.useLearning && this.GetTableCache != null)
                {
                    StaticFunctions.useLearning = true;
                    this.headerCache = null;
                    this.tableCache = null;
                    if (this.getHeaderCache != null && this.getHeaderCache.GetHeaderCache() != null)
                    {
                        this.headerCache = new Dictionary<int, HeaderCache>();
                        this.headerCache.Add(1, this.getHeaderCache.GetHeaderCache());
                    }
                    this.tableCache = new Dictionary<int, TableCache>();
                    this.tableCache.Add(1, this.GetTableCache.GetTableCache());
                    this.foundLearningData = true;
                    // Unlike the branch above, this path reloads the table configuration and
                    // validators on every call.
                    this.tableConfig = (valreza.Recognition.Learning.Table.TableConfiguration)lineItemservice.GetTableConfigurationOld(this.tableName);
                    this.InitializeValidators();
                    this.tableConfigInitialized = true;
                    this.dataTable = new LineItemDataTable();
                    this.dataTable.TableName = this.ItemName;
                }
            }
            // Without learning, every configuration gets all three alignment flags and its header
            // border lists cleared; InitializeLeftBordersForConfigs rebuilds the borders per page.
            if (!this.useLearning)
            {
                foreach (var item in this.lineItemConfiguration)
                {
                    item.HeaderAlignment = BorderStyle.Right | BorderStyle.Left | BorderStyle.Center;
                    item.HeaderBorders = null;
                    item.LeftHeaderBorders = null;
                }
            }
            // The corrector, position rule, every rule and every region receive this finder on
            // each call, before the one-time set-up below.
            this.columnCorrector.PreSetRecognitionObjects(this);
            if (this.positionRule != null)
            {
                this.positionRule.PreSetRecognitionObjects(this);
            }
            if (this.lineItemRules != null)
            {
                foreach (var item in this.lineItemRules)
                {
                    (item as LineItemRuleBase).PreSetRecognitionObjects(this);
                }
            }

            if (this.lineItemRegions != null)
            {
                foreach (var item in this.lineItemRegions)
                {
                    item.PreSetRecognitionObjects(this);
                }
            }

            // Everything in this block runs only on the first call, and the flag is set at its
            // end.
            if (!this.initialized)
            {
                if (this.Configuration != null)
                {
                    this.unitRegex = this.Configuration.UnitRegex;
                    // Any leading '^' and trailing '$' characters are trimmed, so for example
                    // "^(kg|m)$" becomes "(kg|m)".
                    this.unitRegexWithoutStartStop = this.unitRegex.TrimStart('^').TrimEnd('$');
                }

                this.positionConfiguration.Fieldname = "Pos";

                this.columnCorrector.LineItemFinder = this;

                // Line-item configurations are initialized before the regions and rules, which are
                // given those configurations afterwards.
                this.InitializeLineItemConfigurations();

                if (this.lineItemRegions != null)
                {
                    foreach (var item in this.lineItemRegions)
                    {
                        item.Initialize();
                    }
                }

                if (this.lineItemRules != null)
                {
                    // Rules are split by RuleType: horizontal ones become the row finder's row
                    // rules and vertical ones its column rules. Rules of any other type stay only
                    // in lineItemRules.
                    this.horizontalRules = this.lineItemRules.Where(v => v.RuleType == LineItemRuleType.Horizontal).ToArray();
                    this.verticalRules = this.lineItemRules.Where(v => v.RuleType == LineItemRuleType.Vertical).ToArray();

                    foreach (var item in this.horizontalRules)
                    {
                        // Each horizontal rule gets the configuration before a
                        // PriceCalculationRule is initialized. The check compares the exact
                        // runtime type, so subclasses are not initialized here.
                        item.Configuration = this.Configuration;
                        if (item.GetType() == typeof(PriceCalculationRule))
                        {
                            ((PriceCalculationRule)item).Initialize();
                        }
                    }

                    this.rowFinder.RowRules = this.horizontalRules;
                    this.rowFinder.ColumnRules = this.verticalRules;

                    // Every rule is cast to LineItemRuleBase to receive the configuration list,
                    // and a rule of another type would cause a NullReferenceException here.
                    foreach (var item in this.lineItemRules)
                    {
                        (item as LineItemRuleBase).LineItemConfiguration = this.lineItemConfiguration;
                    }
                }

                if (this.lineItemConfiguration != null)
                {
                    // A quantity or unit column name that matches no configured Fieldname is set
                    // to null, so later code sees no column rather than an unknown one.
                    if (!string.IsNullOrEmpty(this.quantityColumn) && this.lineItemConfiguration.Where(c => c.Fieldname == this.quantityColumn).Count() == 0)
                    {
                        this.quantityColumn = null;
                    }

                    if (!string.IsNullOrEmpty(this.unitColumn) && this.lineItemConfiguration.Where(c => c.Fieldname == this.unitColumn).Count() == 0)
                    {
                        this.unitColumn = null;
                    }

                    foreach (var item in this.lineItemConfiguration)
                    {
                        // A validator chosen by field type is assigned only when none is set and
                        // no amount-format regex was found, and the configuration's PreCorrection
                        // is copied onto it.
                        if (item.FieldValidator == null && item.FoundAmountFormatRegex == false)
                        {
                            item.FieldValidator = this.GetFieldValidatorLineItems(item.Fieldtype);
                            if (item.FieldValidator != null)
                            {
                                (item.FieldValidator as valreza.CaptureThis.Common.Validation.IFieldValidator).PreCorrection = item.PreCorrection;
                            }
                        }
                    }
                    // These LINQ Where queries are deferred, so each enumeration re-reads
                    // lineItemConfiguration and reflects later changes to its items.
                    this.keywordConfigurations = this.lineItemConfiguration.Where(v => !string.IsNullOrEmpty(v.KeywordFilename));
                    this.rightFromFieldConfigurations = this.lineItemConfiguration.Where(v => v.RightFromField != null && v.RightFromField.Any());
                    this.sentenceConfigurations = this.lineItemConfiguration.Where(v => v.Fieldtype == FieldType.Sentence);
                    this.discountConfiguratrions = this.lineItemConfiguration.Where(v => v.IsDiscount == true);
                }

                this.initialized = true;
            }

            // Keyword search flags are reset on every call, so each run starts with no keyword
            // search found.
            if (this.keywordConfigurations != null)
            {
                foreach (var item in this.keywordConfigurations)
                {
                    item.SearchKeywordsAbove = false;
                    item.FoundKeywordSearchType = false;
                }
            }

            // Line-item regions are collected fresh for each run, keyed by an int.
            this.currentLineItemsRegions = new Dictionary<int, Rectangle>();

            if (!this.useLearning)
            {
                // Each non-learning run gets a new data table. Its columns are added in
                // columnNames order, and only for names that have a configuration and are not yet
                // present, so duplicate names are added once.
                this.dataTable = new LineItemDataTable();
                this.dataTable.TableName = this.ItemName;
                if (this.lineItemConfiguration != null)
                {
                    foreach (var columnName in this.columnNames)
                    {
                        var configuration = this.lineItemConfiguration.FirstOrDefault(c => c.Fieldname == columnName);
                        if (configuration != null)
                        {
                            if (this.dataTable.Columns[columnName] == null)
                            {
                                this.dataTable.Columns.Add(columnName, configuration.Fieldtype);
                            }
                        }
                    }
                }

                this.dataTable.RecognitionSource = RecognitionSource.LineItem;
                this.dataTable.OcrType = this.ocrResults.OcrType;

                // The new table is added to the results here, so every non-learning call adds one
                // more table to DataTables.
                this._results.DataTables.Add(this.dataTable);

                this.headerStructure = new LineItemStructure();
                this.headerStructure.LineItemConfiguration = this.lineItemConfiguration;

                // The header structure is built from the same configuration list before the main
                // structure is replaced.
                this.headerStructure.InitializeStructureConfigurations();

                this.InitializeMainStructure();
                // The row finder's header finder and header structure are cleared, so it keeps no
                // header state from an earlier run.
                this.rowFinder.HeaderFinder = null;
                if (this.rowFinder != null && this.rowFinder != null && this.rowFinder.HeaderStructure != null)
                {
                    this.rowFinder.HeaderStructure.StructureConfigurations = null;
                    this.rowFinder.HeaderStructure = null;
                }
            }
        }

        /// <summary>
        /// Initializes and builds the main structure
        /// </summary>
        private void InitializeMainStructure()
        {
            // A new structure is created and given the finder's configuration list, and any
            // earlier main structure is discarded.
            this.mainStructure = new LineItemStructure();
            this.mainStructure = new LineItemStructure();

            this.mainStructure.LineItemConfiguration = this.lineItemConfiguration;
        }

        /// <summary>
        /// Initialize page
        /// </summary>
        private void InitializePage()
        {
            // Reads the supplier reference and document type that earlier recognition stored in
            // the results.
            var supplierRefIdResult = this._results.GetResult("SupplierRefId");
            var docTypeResult = this._results.GetResult("DocType");

            if (supplierRefIdResult != null && docTypeResult != null)
            {
                // The main structure is reloaded only when a supplier id was already stored, the
                // supplier has changed and the document type also differs. The current values are
                // then stored in both cases.
                if (!string.IsNullOrEmpty(this.supplierRefId) && supplierRefIdResult.Text != this.supplierRefId && this.docType != docTypeResult.Text)
                {
                    this.mainStructure = this.GetStructureFromDatabase(docTypeResult.Text, supplierRefIdResult.Text);
                }

                this.docType = docTypeResult.Text;
                this.supplierRefId = supplierRefIdResult.Text;
            }

            // The row finder gets the current configuration list and this finder on every page.
            if (this.rowFinder != null)
            {
                this.rowFinder.LineItemConfiguration = this.lineItemConfiguration;
                this.rowFinder.PreSetRecognitionObjects(this);
            }
        }

        /// <summary>
        /// Get structure from database use docType and supplierRefId
        /// </summary>
        /// <param name="docType">type of document</param>
        /// <param name="supplierRefId">supplier reference id</param>
        /// <returns>the structure of lineItems found</returns>
        private LineItemStructure GetStructureFromDatabase(string docType, string supplierRefId)
        {
            return null;
        }

        /// <summary>
        /// Find fields on line found
        /// </summary>
        private void FindFieldsOnLine()
        {
        }

        /// <summary>
        /// Build the rows from a given structure and a given column (e.g. description column)
        /// </summary>
        /// <param name="structure">The structrue of rows and columns</param>
        /// <param name="column">The column to take for rows</param>
        private void BuildRows(RowColumnResult structure, string column)
        {
            // Each row of the structure becomes a new table row holding one cell in the given
            // column. The cell is created from the structure row with index 0, and every row
            // receives all of the structure's rules.
            if (structure != null && structure.Rows != null)
            {
                foreach (var line in structure.Rows)
                {
                    LineItemDataRow row = new LineItemDataRow();
                    this.dataTable.Rows.Add(row);

                    var cell = line.CreateDataCell(RecognitionType.LineItem, RecognitionSource.LineItem, column, 0);
                    row.AddDataCell(column, cell, true);

                    if (structure.Rules != null)
                    {
                        row.Rules.AddRange(structure.Rules);
                    }
                }
            }
        }

        /// <summary>
        /// Build a row of all given informations in structure
        /// </summary>
        /// <param name="structure">The structure as valid columns for a row</param>
        /// <param name="row">the row to use, if empty a new row is created</param>
        /// <param name="checkPosition">Flag to check the position of the row to put it on the right location in the table</param>
        /// <param name="page">Process page thats is taken as information for checkPosition</param>
        /// <returns>The build row starting from given row</returns>
        private LineItemDataRow BuildRow(RowColumnResult structure, LineItemDataRow row = null, bool checkPosition = false, int page = 0)
        {
            // A structure without columns leaves the table untouched, and the given row, which may
            // be null, is returned.
            if (structure != null)
            {
                if (structure.Columns != null && structure.Columns.Count > 0)
                {
                    if (row == null)
                    {
                        row = new LineItemDataRow();
                        row.LearningRowResult = structure.LearningRowResult;
                        row.GoodRow = structure.GoodRow;
                        if (checkPosition)
                        {
                            // With checkPosition, the new row is placed by the bottom of the first
                            // column's region. It is inserted before the first row on the same
                            // page whose bottom is lower on the page, otherwise appended. For
                            // example, with rows on that page at bottoms 300 and 500, a new bottom
                            // of 400 is inserted before the 500 row.
                            var region = structure.Columns.FirstOrDefault().Value.Region;
                            var temporaryRow = this.dataTable.Rows.Where(c => c.Page == page).FirstOrDefault(c => c.Region(page).Bottom > region.Bottom);
                            if (temporaryRow != null)
                            {
                                this.dataTable.Rows.InsertAt(row, temporaryRow.Index);
                            }
                            else
                            {
                                this.dataTable.Rows.Add(row);
                            }
                        }
                        else
                        {
                            this.dataTable.Rows.Add(row);
                        }
                    }

                    // Rules are compared as Type objects, so only an exact PriceCalculationRule
                    // type enables the quantity overwrite below.
                    bool hasPriceRule = false;
                    if (structure.Rules != null)
                    {
                        foreach (var item in structure.Rules)
                        {
                            if (item == typeof(PriceCalculationRule))
                            {
                                hasPriceRule = true;
                            }
                        }

                        row.Rules.AddRange(structure.Rules);
                    }

                    // Empty columns of the row are filled from the structure. An existing value is
                    // replaced only for "Quantity" under a price rule, and only when either text
                    // does not convert to an amount or the two amounts differ. For example, "2"
                    // and "2,00" under a culture with a decimal comma both give 2, so the cell is
                    // kept.
                    foreach (var column in structure.Columns)
                    {
                        if (row[column.Key] == null)
                        {
                            LineItemDataCell cell = LineItemExtensions.CreateDataCell(column.Value);
                            row.AddDataCell(column.Key, cell, true);
                        }
                        else if (hasPriceRule && column.Key == "Quantity")
                        {
                            var resCell = row[column.Key].Text.ConvertAmount(this.GetCulture());
                            var resValue = column.Value.Text.ConvertAmount(this.GetCulture());
                            if (!resCell.HasValue || !resValue.HasValue || resCell != resValue)
                            {
                                LineItemDataCell cell = LineItemExtensions.CreateDataCell(column.Value);
                                row.AddDataCell(column.Key, cell, true);
                            }
                        }
                    }
                }
            }

            return row;
        }

        /// <summary>
        /// Get the correct region for a given single cell
        /// </summary>
        /// <param name="cell">The cell to start</param>
        /// <param name="fieldName">The name of the field</param>
        /// <param name="headerFinder">the ohter headerFinder</param>
        /// <param name="reader">The single result reader</param>
        /// <param name="row">the row to process</param>
        /// <param name="priceRegion">flag to get the region for the row (price)</param>
        /// <returns>a focused region for information</returns>
        private Rectangle GetRowRegion(LineItemDataCell cell, string fieldName, LineItemHeaderFinder headerFinder, SinglePageResultReader reader, LineItemDataRow row, bool priceRegion)
        {
            if (cell != null && !string.IsNullOrEmpty(fieldName))
            {
                // The region is chosen by precedence: a position cell in the row, then a
                // TotalPrice span, then a multi-line linked header, and otherwise the widened
                // region of the cell's line.
                var line = cell.Line;

                if (this.positionConfiguration != null && !string.IsNullOrEmpty(this.positionConfiguration.Fieldname))
                {
                    // The position cell is stored in the positionCell field as a side effect of
                    // this call. When it exists, the row region is grown by half its height on
                    // each side. For example, Y 100 and height 40 with a 20-high position cell
                    // give Y 90 and height 60.
                    this.positionCell = row[this.positionConfiguration.Fieldname];
                    if (this.positionCell != null)
                    {
                        var originalRegion = row.Region(reader.Page);
                        var heightSize = positionCell.Region.Height / 2;
                        return new Rectangle(originalRegion.X, originalRegion.Y - heightSize, originalRegion.Width, originalRegion.Height + heightSize * 2);
                    }
                }

                // For TotalPrice with priceRegion set, the region runs across the full image width
                // from the previous table row's bottom down to the cell's bottom. This applies
                // only when the row is not the first row on the page.
                if (fieldName == "TotalPrice" & priceRegion)
                {
                    var containingRows = this.dataTable.Rows.Where(c => c.Page == reader.Page);
                    if (containingRows.Any())
                    {
                        if (row.Index != containingRows.ElementAt(0).Index)
                        {
                            var top = this.dataTable.Rows[row.Index - 1].Region(reader.Page).Bottom;
                            return new Rectangle(0, top, reader.ImageWidth, cell.Region.Bottom - top);
                        }
                    }
                }
                if (fieldName != this.positionFieldName && headerFinder != null)
                {
                    var config = this.lineItemConfiguration.FirstOrDefault(c => c.Fieldname == fieldName);
                    if (config != null && !string.IsNullOrEmpty(config.LinkedHeader))
                    {
                        // _isBradeto forces a single header line, which skips the multi-line
                        // header case.
                        var headerLineCount = headerFinder.LineCount(reader.Page);
                        if (this._isBradeto)
                        {
                            headerLineCount = 1;
                        }

                        if (headerLineCount > 1)
                        {
                            var relativeLine = headerFinder.GetRelativeLine(reader.Page, config.LinkedHeader);
                            var minLine = headerFinder.MinLine(reader.Page);
                            var maxLine = headerFinder.MaxLine(reader.Page);

                            var lines = new List<int>();
                            var calcLines = maxLine - minLine;
                            if (calcLines > 0)
                            {
                                for (int index = 0; index <= calcLines; index++)
                                {
                                    lines.Add(index + line - relativeLine);
                                }

                                return reader.GetRegionForLines(lines);
                            }
                        }
                    }
                }

                return reader.GetRegionForLineWidened(line);
            }

            // A null cell or an empty field name yields an empty rectangle.
            return Rectangle.Empty;
        }

        /// <summary>
        /// Check to stop learning
        /// </summary>
        /// <param name="line">The line to check</param>
        /// <param name="lastRowBottom">last bottom of extracted rows</param>
        /// <param name="headerBottom">the bottom of the header</param>
        /// <param name="foundRowsOnPage">Flag if rows were found on the page</param>
        /// <param name="reader">the page reader</param>
        private bool CheckStopLearning(OcrLine line, int lastRowBottom, int headerBottom, bool foundRowsOnPage, SinglePageResultReader reader)
        {
            // The stop test applies only when learning is on.
            if (!this.useLearning)
            {
                return false;
            }

            // Learning stops once a line's top is more than 24 line heights below the last row's
            // bottom. For example, with LineHeight 30 and lastRowBottom 1000, any line starting
            // below 1720 stops it.
            if (lastRowBottom > 0)
            {
                if (lastRowBottom + (reader.LineHeight * 24) < line.Region.Top)
                {
                    return true;
                }
            }
            // If a header was found but no rows yet, the allowance is 30 line heights below the
            // header's bottom. With LineHeight 30 and headerBottom 400, that is any top below
            // 1300.
            if ((headerBottom > 0 && foundRowsOnPage == false))
            {
                if (headerBottom + (reader.LineHeight * 30) < line.Region.Top)
                {
                    return true;
                }
            }

            return false;   
        }

        /// <summary>
        /// Check stopping of learning
        /// </summary>
        /// <param name="line">the line to check</param>
        /// <param name="lastBottom">The bottom of the last row</param>
        /// <param name="endOfTableOnPage">End of table on page</param>
        private bool CheckStop(OcrLine line, int lastBottom, int endOfTableOnPage = 0)
        {
            // In test mode a trace entry is written to Detail3 when that exists, otherwise to
            // Detail.
            if (this.Testmode == true)
            {
                if (LineItemTrace.Detail != null)
                {
                    if (LineItemTrace.Detail3 != null)
                    {
                        this.AddDetail("Prüfe ob bei Line angehalten werden muss. Letzte BottomLine: " + lastBottom.ToString(), LineItemTrace.Detail3);
                    }
                    else
                    {
                        this.AddDetail("Prüfe ob bei Line angehalten werden muss. Letzte BottomLine: " + lastBottom.ToString(), LineItemTrace.Detail);
                    }
                }
            }
            // Checks run in order, and each early false lets the line be read into the table. The
            // causes are checking switched off, an empty table, no previous bottom, or a line
            // ending above endOfTableOnPage.
            if (!this.mustCheckStop)
            {
                return false;
            }

            if (this.dataTable.Rows.Count == 0)
            {
                return false;
            }

            if (lastBottom == 0)
            {
                return false;
            }

            if (endOfTableOnPage != 0 && line.Region.Bottom < endOfTableOnPage)
            {
                return false;
            }
            var region = line.Region;
            var height = region.Height;
            // Lines narrower than three times their height or shorter than six characters never
            // stop the table.
            if (region.Width < height * 3 || line.Text.Length < 6)
            {
                return false;
            }

            // A line matching any of the fixed phrases, case-insensitively, ends the table at
            // once.
            if (Regex.IsMatch(line.Text, "(leistungsdat..?.? e.tspr.ch)|(e.tspr.cht dem rechnu)|zah.betrag .?.?brutto|(die ?vers.?cherun.? ?zahl)|(lob oder tadel)|(Zahlbetrag Kunde)|(Selbstbeteiligung)|(19 % MwSt.)", RegexOptions.IgnoreCase))
            {
                return true;
            }

            // With an active main structure and learning off, a line closer to lastBottom than the
            // structure height plus three line heights does not stop the table. For example,
            // StructureHeight 100, line height 20 and top 1150 give 1150 - 160 = 990, so a
            // lastBottom above 990 continues.
            if (this.mainStructure != null && this.mainStructure.Active && !this.useLearning)
            {
                if (region.Top - (this.mainStructure.StructureHeight + (region.Height * 3)) < lastBottom)
                {
                    return false;
                }
            }

            // A line stops the table when it lies in the bottom fifth of the page and more than
            // four of its heights below lastBottom. For ImageHeight 3000 the limit is 2400, so
            // with height 20, lastBottom 2000 and top 2500 both tests pass.
            if (this.ItemName == "Arbeitslohn" || this.ItemName == "Ersatzteile" || this.ItemName == "Lackierung" || this.ItemName == "Nebenkosten")
            {
                if (region.Top - (height * 4) > lastBottom && region.Top > Dimension.ImageHeight - (Dimension.ImageHeight / 5))
                {
                    return true;
                }
            }
            else
            {
                if (Dimension != null && region.Top - (height * 4) > lastBottom && region.Top > Dimension.ImageHeight - (Dimension.ImageHeight / 5))
                {
                    return true;
                }
            }
            // Past line index 50, a line containing "DAT Kalk" also ends the table.
            if (line.LineIndex > 50 && line.Text.Contains("DAT Kalk"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Initialize the boarders for positioning columns
        /// </summary>
        /// <param name="reader">the page reader</param>
        /// <param name="finder">The finder</param>
        private void InitializeLeftBordersForConfigs(SinglePageResultReader reader, LineItemHeaderFinder finder)
        {
            if (this.lineItemConfiguration == null)
            {
                return;
            }

            // Every configuration gets empty border lists first, so after this call the lists are
            // not null even when no header finder is given.
            foreach (var item in this.lineItemConfiguration)
            {
                item.HeaderBorders = new List<int>();
                item.LeftHeaderBorders = new List<int>();
            }

            if (finder == null)
            {
                return;
            }

            // For each configuration with a linked header on this page, the borders are taken from
            // the other header fields on the same header line. HeaderBorders holds the left edges
            // of fields to its right, and LeftHeaderBorders holds the right edges of fields to its
            // left. For example, with fields spanning 100-200, 300-400 and 500-600 and the link to
            // the middle one, the lists are [500] and [200].
            foreach (var item in this.lineItemConfiguration)
            {
                if (!string.IsNullOrEmpty(item.LinkedHeader))
                {
                    if (finder.HeaderFields.ContainsKey(reader.Page))
                    {
                        var tempHeader = finder.HeaderFields[reader.Page].FirstOrDefault(c => c.ItemName == item.LinkedHeader);
                        if (tempHeader != null)
                        {
                            item.HeaderBorders = finder.HeaderFields[reader.Page].Where(v => v.Line == tempHeader.Line && v.Region.Left > tempHeader.Region.Left).Select(v => v.Region.Left).ToList();
                            item.LeftHeaderBorders = finder.HeaderFields[reader.Page].Where(v => v.Line == tempHeader.Line && v.Region.Right < tempHeader.Region.Right).Select(v => v.Region.Right).ToList();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the smaller of border and the lowest stored bottom border. With no stored
        /// borders the comparison uses 0, so a positive border returns 0. For example, border 500
        /// with borders {700, 650} returns 500, and with {400} returns 400.
        /// </summary>
        public int GetBottomBorder(int border)
        {
            var minBorder = 0;
            if (this.bottomBorders != null && this.bottomBorders.Any())
            {
                minBorder = this.bottomBorders.Min();
            }

            if (minBorder < border)
            {
                return minBorder;
            }

            return border;
        }
    }
}
