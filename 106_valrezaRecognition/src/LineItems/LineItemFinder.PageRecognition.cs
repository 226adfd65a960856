/*
 * Builds the line item table for one OCR page by running a fixed series of recognition passes over
 * a shared dataTable. For each region configuration that finds a table on the page, it sets up the
 * header finder, row finder and rules for the page. Rows then come from up to three sources:
 * structure recognition, the first vertical rule that validates, and a line-by-line horizontal
 * scan. Later passes repeatedly correct columns, infer discounts, grow sentence cells across lines
 * and to the right, and apply the structure again. Fields such as headerFinderFromPriviousPage,
 * rowRegionField, verticalMatched and processedfirstRow carry state from one page's call to the
 * next, so pages are expected to be processed in order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.QuickPdfLibrary;
using valreza.AF.Common.Recognition;
using valreza.CompletionV2.Common;
using valreza.Data;
using valreza.ElectronicDataInterchange;
using valreza.Learning.Domain;
using valreza.Learning.Keyword;
using valreza.Recognition.Recognition.LineItems;
using valreza.Translation;
using valreza.Validation.Core;
using valreza.AF.Data;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.HumanReadableRepresentation;
using valreza.Learning.Core.ServiceBase;
using valreza.Recognition.LineItems.LineItemRules;
using valreza.Data.MasterData;

namespace valreza.Recognition.LineItems
{
    public partial class LineItemFinder : RecognitionBase
    {
        /// <summary>
        /// Runs the whole pipeline for one page and adds or fills rows for that page in dataTable.
        /// It returns without changing the table when the reader has no words, when the page is
        /// outside PagesToProcess, or when the page fails RunValidPageForDmsCheck. The header
        /// finder, row region field and vertical match state it leaves behind are read again on the
        /// next page's call.
        /// </summary>
        private void ProcessPageRecognition(SinglePageResultReader reader)
        {
            // The entry is added before any early return, so every page passed in gets a key,
            // including skipped pages. It holds an empty Rectangle until a region configuration
            // produces a page config for the page.
            if (!this.currentLineItemsRegions.ContainsKey(reader.Page))
            {
                this.currentLineItemsRegions.Add(reader.Page, new Rectangle());
            }
            // Clears the test-mode trace details so details from an earlier page are not attached
            // to this one.
            LineItemTrace.NulLDetails();
            // With no region configurations there is no way to find a table region, so the page is
            // left untouched.
            if (this.lineItemRegions is null)
            {
                // Have to skip this one
            }
            else
            {
                // This should be recognized
                if (reader == null || reader.Words == null)
                {
                    return;
                }
                // A null PagesToProcess means every page is processed. Otherwise any page not in
                // the set is skipped.
                if (this.PagesToProcess != null)
                {
                    if (!this.PagesToProcess.Contains(reader.Page))
                        return;
                }

                // Only use pages with recognition results as processing is disabled during teaching
                if (!this.RunValidPageForDmsCheck(reader))
                {
                    return;
                }
                // bottomBorders is rebuilt from scratch on each page. For each bottom field, the
                // Top of its result on this page is recorded, so a result at Top 1500 adds 1500.
                // Fields without a result on this page add nothing, and the list may end up empty.
                if (this.bottomFields is object)
                {
                    this.bottomBorders = new List<int>();
                    foreach (string field in this.bottomFields)
                    {
                        // Results are looked up per field and page, so a field found only on
                        // another page does not limit this page.
                        var tempResult = _results.GetResult(field, reader.Page);
                        if (tempResult is object)
                        {

                            this.bottomBorders.Add(tempResult.Region.Top);
                        }
                    }
                }

                // find region of interest
                foreach (LineItemRegionConfiguration regionConfiguration in this.lineItemRegions)
                {
                    // The finder's ItemName is copied into the configuration before CreateRegion,
                    // so region creation sees the same item name.
                    regionConfiguration.ItemName = this.ItemName;
                    LineItemPageConfig pageConfig = regionConfiguration.CreateRegion(reader);
                    // A null page config means this configuration found no table on the page, and
                    // nothing further runs for it.
                    if (pageConfig is object)
                    {
                        // A page without its own header can borrow the previous page's header
                        // finder, but only when the item name does not start with "Invoice". This
                        // lets a table that continues across a page break keep the column layout
                        // found on the page before.
                        if (pageConfig.HeaderFinder is null)
                        {
                            if (!this.ItemName.StartsWith("Invoice"))
                            {
                                if (this.headerFinderFromPriviousPage is object)
                                {
                                    // Last page has a header finder. Was it able to find the bottom border. Yes, then copy the
                                    // finder to connect them
                                    int bb = this.headerFinderFromPriviousPage.GetBottomBorder(reader.Page - 1);
                                    // The previous finder is reused only if its bottom border on
                                    // the previous page is positive and lies below the top quarter
                                    // of this image. With ImageHeight 3200 the border must exceed
                                    // 800, so a table that ended near the top of the previous page
                                    // is not carried over.
                                    if (bb > 0 && bb > reader.ImageHeight/4)
                                    {
                                        pageConfig.HeaderFinder = this.headerFinderFromPriviousPage;
                                    }
                                }
                            }
                        }


                        // This is stored even when it is null. A page can therefore inherit a
                        // header finder only from the page directly before it.
                        headerFinderFromPriviousPage = pageConfig.HeaderFinder;
                        // Replaces the empty rectangle that was placed for this page at the start
                        // of the method.
                        this.currentLineItemsRegions[reader.Page] = pageConfig.Region;
                        // The header finder is connected to the structure and the left borders are
                        // set up before any row finding uses the finder.
                        ConnectHeaderFinderAndStructure(pageConfig.HeaderFinder, reader.Page);
                        InitializeLeftBordersForConfigs(reader, pageConfig.HeaderFinder);

                        // If the table ends at the very bottom, stop lines have to be checked
                        if (pageConfig.Region.Bottom == reader.ImageHeight)
                        {
                            this.mustCheckStop = true;
                        }
                        else
                        {
                            this.mustCheckStop = false;
                        }
                        // The row finder and every rule get this page's number, and their header
                        // fields are cleared. Without this, they would work with header fields
                        // cached on a previous page.
                        this.rowFinder.Page = reader.Page;
                        if (lineItemRules != null)
                        {
                            foreach (var rule in this.lineItemRules)
                            {
                                rule.Page = reader.Page;
                                rule.HeaderFields = null;
                            }
                        }
                        // The position rule gets the same reset as the other line item rules.
                        if (this.positionRule is object)
                        {
                            this.positionRule.HeaderFields = null;
                            this.positionRule.Page = reader.Page;
                        }
                        if (pageConfig.HeaderFinder is object)
                        {
                            // The header finder is given the shared header structure. The row
                            // finder receives the same finder object, so both work against one
                            // layout.
                            pageConfig.HeaderFinder.HeaderStructure = this.headerStructure;
                        }
                        this.rowFinder.HeaderFinder =  pageConfig.HeaderFinder;

                        // Lists the column regions of the structure in the test output. Field
                        // names must be unique here, because Dictionary.Add throws
                        // ArgumentException on a repeated key.
                        if (this.Testmode)
                        {
                            var regions = new Dictionary<string, Rectangle>();
                            if (this.headerStructure.LineItemConfiguration is object)
                            {
                                foreach (var config in headerStructure.StructureConfigurations)
                                {
                                    regions.Add(config.Fieldname, config.Region);
                                }
                                // Add column structure to the detail
                                this.AddDetail("Created line item structure on page " + reader.Page, "", regions, this.detail, reader.Page);
                            }
                        }

                        if (this.Testmode)
                        {
                            // The returned detail becomes the parent that later test-mode entries
                            // on this page attach to.
                            this.detail = this.AddDetail("Created Line Item Region on page " + reader.Page, pageConfig.Region,
                                                     detailProcessingType: null, curPage: reader.Page);
                        }

                        // Later holds the number of rows on this page that exist after structure
                        // recognition. The horizontal scan reads it.
                        var structureCounter = 0;

                        // Stays false unless structure recognition runs. When true, the horizontal
                        // scan only fills rows that already exist, with the exceptions tested
                        // further down.
                        bool dataTableFilled = false;

                        // Structure recognition runs first only when an active main structure
                        // exists and no row region field has been chosen by a vertical rule.
                        if (this.mainStructure != null && this.mainStructure.Active && String.IsNullOrEmpty(this.rowRegionField))
                        {

                            if (this.Testmode)
                            {
                                LineItemTrace.LastBase = this;
                                LineItemTrace.Detail2 =  this.AddDetail("Struktur für Seite vorhanden. Starte Struktur erkennung", detail, reader.Page);
                            }

                            // Not Interrested in creatin a DMS if the structure is reconstructed, it worked before probably and breakes the table
                            bool dms= this.ProcessPageStructureRecognition(reader, pageConfig, false, true, false);
                            // Set after the call whatever it returned. This switches the
                            // horizontal scan into matching mode even when no rows were added.
                            dataTableFilled = true; // Structure recognition suceed even if it filled nothing of the datatable

                            if (this.Testmode)
                            {
                                this.AddDetail("Table after page structure recognition", this.detail, this.dataTable, reader.Page, reader);
                            }
                        }

                        // Counts every row on this page, however it was made. For example, 0 when
                        // structure recognition added nothing, which still lets the horizontal
                        // scan create rows when learning is on.
                        structureCounter = this.dataTable.Rows.Where(c => c.Page == reader.Page).Count();


                        // Remove rowregion if previous learning rule was not verified and learning is detecting lines in this page
                        if (!verticalMatched)
                        {
                            this.rowRegionField = null;
                        }

                        // Check for vertical rule
                        if (this.verticalRules != null  && !this.verticalMatched && runVerticalRuleRecognition)
                        {
                            // Only finalization rules are tried. The first rule that validates
                            // ends the loop with break, so at most one rule builds rows per page.
                            var finalizationRules = this.verticalRules.Where(v => v.IsFinalizationRule);
                            if (finalizationRules.Any())
                            {
                                foreach (var rule in finalizationRules)
                                {
                                    // Each rule is given the page's header finder, region, page
                                    // number, the region configurations and all OCR results before
                                    // FindColumn reads its column.
                                    rule.HeaderFinder = pageConfig.HeaderFinder;
                                    rule.Region = pageConfig.Region;
                                    rule.Page = reader.Page;
                                    rule.RegionConfigs = this.lineItemRegions;
                                    rule.MultiPage = this.OcrResults;
                                    // A rule whose MainField has no column configuration is
                                    // skipped without any validation.
                                    var colConfig = this.lineItemConfiguration.FirstOrDefault(c => c.Fieldname == rule.MainField);
                                    if (colConfig is object)
                                    {
                                        IEnumerable<OcrItem> columnItems;
                                        // Rules based on LineItemRuleBase also get the item name
                                        // and the main script processor's container and script
                                        // name. The container is set back to null once the rule
                                        // has been tried.
                                        if (rule is LineItemRuleBase)
                                        {
                                            var scriptProcessor = this.FindMainScriptProcessor();

                                            (rule as LineItemRuleBase).ParentItemName = this.ItemName;
                                            (rule as LineItemRuleBase).Container = scriptProcessor.RecognitionContainer;
                                            (rule as LineItemRuleBase).MainScriptName = scriptProcessor.ScriptName;

                                        }
                                        columnItems = rule.FindColumn(colConfig);


                                        // Up to four validation attempts are made, and each stops
                                        // at the first success. They use, in order, the items
                                        // without plain numbers, all items, the items not below
                                        // the rule's bottom result, and the items chosen by
                                        // GetItemsForVerticleRule.
                                        if (columnItems is object)
                                        {
                                            // First try without plain numbers
                                            var checkItems = columnItems.Where(c => !Regex.IsMatch(c.Text, "^\\d{1,10}[€E]?$"));
                                            var ruleResult = rule.Validate(checkItems, null, reader);
                                            if (ruleResult is object)
                                            {
                                                // A successful match adds the rule's type to the
                                                // result and builds rows keyed on the rule's main
                                                // field. It also makes that field the row region
                                                // field and sets verticalMatched, so later pages
                                                // skip the vertical rules.
                                                this._foundByVerticalRule = true;
                                                // Do as if trough normal Run
                                                ruleResult.Rules.Add(rule.GetType());
                                                BuildRows(ruleResult, rule.MainField);
                                                this.rowRegionField = rule.MainField;
                                                verticalMatched = true;
                                                break;
                                            }

                                            // Attempts two and three run only when the
                                            // plain-number filter actually removed items. If
                                            // nothing was removed, validating all items would just
                                            // repeat the first attempt.
                                            if (checkItems.Count() != columnItems.Count())
                                            {
                                                ruleResult = rule.Validate(columnItems, null, reader);
                                                if (ruleResult is object)
                                                {
                                                    this._foundByVerticalRule = true;
                                                    ruleResult.Rules.Add(rule.GetType());
                                                    BuildRows(ruleResult, rule.MainField);
                                                    this.rowRegionField = rule.MainField;
                                                    verticalMatched = true;
                                                    break;
                                                }

                                                // Only use the items above the bottom result
                                                if (rule.BottomResult is object)
                                                {
                                                    // Keeps items on pages up to the bottom result's
                                                    // page whose Top is not below the bottom result's
                                                    // Top. With a bottom result at Top 1800, an item at
                                                    // Top 1900 is dropped.
                                                    checkItems = columnItems.Where(c => c.Page <= rule.BottomResult.Page && !(c.Region.Top > rule.BottomResult.Region.Top));
                                                    // Validation is repeated only when this cut removed
                                                    // at least one item.
                                                    if (checkItems.Count() != columnItems.Count())
                                                    {
                                                        ruleResult = rule.Validate(checkItems, null, reader);
                                                        if (ruleResult is object)
                                                        {
                                                            this._foundByVerticalRule = true;
                                                            ruleResult.Rules.Add(rule.GetType());
                                                            BuildRows(ruleResult, rule.MainField);
                                                            this.rowRegionField = rule.MainField;
                                                            verticalMatched = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }

                                            // The fourth attempt runs whether or not the earlier
                                            // filters removed anything, as long as the alternative
                                            // selection returns items.
                                            checkItems = new GetItemsForVerticleRule().GetItems1(columnItems);
                                            if (checkItems.Any())
                                            {
                                                ruleResult = rule.Validate(checkItems, null, reader);
                                                if (ruleResult is object)
                                                {
                                                    this._foundByVerticalRule = true;
                                                    ruleResult.Rules.Add(rule.GetType());
                                                    BuildRows(ruleResult, rule.MainField);
                                                    this.rowRegionField = rule.MainField;
                                                    verticalMatched = true;
                                                    break;
                                                }
                                            }
                                        }

                                        if (rule is LineItemRuleBase)
                                        {
                                            (rule as LineItemRuleBase).Container = null;
                                        }
                                    }
                                }

                                if (this.Testmode)
                                {
                                    this.AddDetail("Table after vertical rules", this.detail, this.dataTable, reader.Page, reader);
                                }
                            }
                        }

                        // When a row region field exists, from a vertical rule on this page or an
                        // earlier one, each row on this page is examined again around its cell in
                        // that field to fill its other columns.
                        if (!string.IsNullOrEmpty(this.rowRegionField))
                        {
                            if (this.Testmode)
                            {
                                LineItemTrace.NulLDetails();
                                LineItemTrace.Detail = this.AddDetail("ANHAND ROWREGION FIELD NACH VERTICAL RULE", this.detail, reader.Page);
                            }
                            foreach (var row in this.dataTable.Rows)
                            {
                                if (row.Page == reader.Page)
                                {
                                    // Rows without a cell in the row region field are skipped.
                                    var itemCell = row[this.rowRegionField];
                                    if (itemCell is object)
                                    {
                                        // Check around
                                        Rectangle rect = GetRowRegion(itemCell, rowRegionField, pageConfig.HeaderFinder, reader, row, false);
                                        Rectangle secondRow = GetRowRegion(itemCell, rowRegionField, pageConfig.HeaderFinder, reader, row, true);
                                        if (this.Testmode)
                                        {
                                            if (LineItemTrace.Detail is object)
                                            {
                                                #pragma warning disable CS0618
                                                this.AddDetail("Checking Region for items", rect, detailProcessingType: LineItemTrace.Detail, curPage: reader.Page);
                                                #pragma warning restore CS0618
                                                this.AddDetail("Checking Region2 for items", secondRow, detailProcessingType: LineItemTrace.Detail, curPage: reader.Page);
                                            }
                                        }

                                        // Digit words and words inside the row region become the
                                        // first item sets passed to the row finder.
                                        var shortsGroupsWithDigits = reader.GetItemsAtRectangle(rect, AF.Common.PageOcr.WordType.DigitWord, false);
                                        var innerItemsWithDigits = reader.GetItemsAtRectangle(rect, AF.Common.PageOcr.WordType.Word, false);

                                        var shortGroupsWithDigits2 = shortsGroupsWithDigits;
                                        var innerItemsWithDigits2 = innerItemsWithDigits;
                                        // When both regions are equal, the second item sets are
                                        // the very same collections as the first.
                                        if (rect != secondRow)
                                        {
                                            shortGroupsWithDigits2 = reader.GetItemsAtRectangle(secondRow.ConnectRectangle(rect), AF.Common.PageOcr.WordType.DigitWord, false);
                                            innerItemsWithDigits2 = reader.GetItemsAtRectangle(secondRow.ConnectRectangle(rect), AF.Common.PageOcr.WordType.Word, false);
                                        }
                                        // Declared inside the row loop, so every FindRowByHeaders
                                        // call in this loop receives 0.
                                        int lowestHeaderBottom = 0;
                                        if (innerItemsWithDigits is object)
                                        {
                                            this.rowFinder.ItemName = this.ItemName;
                                            var rowFinderResult = rowFinder.FindRowByHeaders(innerItemsWithDigits, shortsGroupsWithDigits, innerItemsWithDigits2, shortGroupsWithDigits2, reader, row, this.minColumns, lowestHeaderBottom, this.multiLine, this.Configuration);
                                            if (rowFinderResult is object && rowFinderResult.Succeed)
                                            {
                                                // With an existing row and false as the third
                                                // argument, BuildRow works on the row taken from the
                                                // table rather than on one found by line.
                                                var checkRow = BuildRow(rowFinderResult.RowColumnResult, row, false, reader.Page);
                                                if (checkRow is object)
                                                {
                                                    lowestHeaderBottom = checkRow.Region(reader.Page).Bottom;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            if (this.Testmode)
                            {
                                this.AddDetail("Filling up after vertical rule", this.detail, this.dataTable, reader.Page, reader);
                            }
                        }

                        if (this.Testmode)
                        {
                            LineItemTrace.NulLDetails();
                            LineItemTrace.LastBase = this;
                            LineItemTrace.Detail = this.AddDetail("Prüfe Row Rules und Header", this.detail, reader.Page);
                        }



                        // The horizontal scan runs only when no row region field was chosen and
                        // horizontal recognition is enabled. It walks the OCR lines inside the
                        // table region in the order the reader returns them.
                        if (String.IsNullOrEmpty(this.rowRegionField) && runHorizontalRuleRecognition)
                        {
                            // Here is were normal function starts
                            var lines = reader.GetLinesAtRectangle(pageConfig.Region);

                            // Quick Pdf Lib has issues if table starts with action.
                            if (pageConfig.TopHeaderFinderLine > -1 && this.OcrResults.OcrPlugin is object && this.OcrResults.OcrPlugin.GetType() == typeof(QuickPdfLibraryPlugin))
                            {
                                // Check in first line the action will not be detected. Has all the same options like the others
                                var line2 = reader.GetLine(pageConfig.TopHeaderFinderLine + 1);
                                if (line2 is object && line2.Region.IntersectsWith(pageConfig.Region) && !lines.Contains(line2))
                                {
                                    // ToList creates a List, so the following cast to
                                    // List<OcrLine> and the Insert work.
                                    lines = lines.ToList();
                                    ((List<OcrLine>)lines).Insert(0, line2);
                                }
                            }

                            if (lines is object)
                            {
                                // lowestLineBottom holds the bottom of the previous line for the
                                // stop check. lowestHeaderBottom holds the bottom of the last row
                                // built and is passed to the row finder.
                                int lowestLineBottom = 0;
                                int lowestHeaderBottom = 0;

                                foreach (var line in lines)
                                {
                                    // Get all searched line items in the row
                                    // getting the lines around the row we are looking for
                                    // Go on when they are not there

                                    if (this.CheckStop(line, lowestLineBottom, 0))
                                    {
                                        if (this.checkDistance)
                                            break;
                                    }

                                    LineItemDataRow curRow = null;
                                    if (dataTableFilled)
                                    {
                                        // In matching mode, a line belongs to an existing row on
                                        // this page if any of that row's linked cells lies on the
                                        // line's index.
                                        curRow = this.dataTable.Rows.FirstOrDefault(c => c.Page == reader.Page && c.LinkedDataCells.Where(x => x.Line == line.LineIndex).Any());
                                    }

                                    if (this.Testmode)
                                    {
                                        if (LineItemTrace.Detail is object)
                                        {
                                            LineItemTrace.Detail2 = this.AddDetail("Prüfe line: " + line.Text + " Index:" + line.LineIndex, line.Region, detailProcessingType: LineItemTrace.Detail, curPage: reader.Page);
                                        }
                                    }
                                    // True when no row in the table is on this page yet.
                                    var completelyEmptyTable = this.dataTable.Rows.All(c => c.Page != reader.Page);

                                    // True only when the header finder has final results and the
                                    // first one's value is on this page.
                                    var headerExistsOnPage = pageConfig.HeaderFinder is object && pageConfig.HeaderFinder.finalResults is object && pageConfig.HeaderFinder.finalResults.Any() && pageConfig.HeaderFinder.finalResults.FirstOrDefault().Value is object && pageConfig.HeaderFinder.finalResults.FirstOrDefault().Value.Page == reader.Page;
                                    // A line is processed if no structure rows exist, or it
                                    // matches an existing row, or structure found nothing on this
                                    // page while learning is on, or, for Invoice Line Items only,
                                    // the page has no rows and its header is on this page. Since
                                    // && binds tighter than ||, the last three conditions form one
                                    // group.
                                    if (!dataTableFilled || curRow is object || (dataTableFilled && structureCounter==0 && this.useLearning) || completelyEmptyTable && headerExistsOnPage && this.ItemName == "Invoice Line Items")
                                    {
                                        // Lines that match the subtotal pattern, or that
                                        // SimpleDmsChecker ignores, never become rows.
                                        if (!Regex.IsMatch(line.Text, TotalAmountSumRule.zwischenSumme) && !SimpleDmsChecker.IgnoreLine(line.Text, this._isSprint, this._isPolygon))
                                        {
                                            this.rowFinder.ItemName = this.ItemName;
                                            // A single line has no second row region, so its items
                                            // and short groups are passed both as the first and as
                                            // the second item sets.
                                            var rowFinderResult = rowFinder.FindRowByHeaders(line.InnerItems, line.InnerShortGroups, line.InnerItems, line.InnerShortGroups, reader, curRow, this.minColumns, lowestHeaderBottom, this.multiLine, this.Configuration);
                                            LineItemDataRow createdRow = null;
                                            if (rowFinderResult is object && rowFinderResult.Succeed)
                                            {
                                                // BuildRow receives curRow, which is null when no
                                                // existing row matched the line, together with the
                                                // dataTableFilled flag.
                                                createdRow = BuildRow(rowFinderResult.RowColumnResult, curRow, dataTableFilled, reader.Page);
                                                if (createdRow is object)
                                                {
                                                    // The bottom of the new row becomes the
                                                    // lowestHeaderBottom passed to the row finder for
                                                    // the next line.
                                                    lowestHeaderBottom = createdRow.Region(reader.Page).Bottom;
                                                }

                                                if (this.Testmode)
                                                {
                                                    if (LineItemTrace.Detail is object)
                                                    {
                                                        this.AddDetail("Row erstellt", createdRow.Region(reader.Page), LineItemTrace.Detail2, reader.Page);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Updated after every line, whether or not a row was built, so
                                    // the stop check always compares against the line just before.
                                    lowestLineBottom = line.Region.Bottom;
                                }

                                if (this.Testmode)
                                {
                                    this.AddDetail("Table after horizontal rules and header analyzing", this.detail, this.dataTable, reader.Page, reader);
                                }

                            }
                        }

                        // Run after recognition to fix alignment
                        this.RunUnitRecognition(reader);

                        // First of three column correction passes. This pass and the second use
                        // false as the last argument; the third, after the second structure pass,
                        // uses true.
                        this.columnCorrector.Page = reader.Page;
                        foreach (var column in this.lineItemConfiguration)
                        {
                            this.columnCorrector.PageConfig = pageConfig;
                            this.columnCorrector.CorrectColumn(this.dataTable, column, reader.Page, false);
                        }

                        if (this.Testmode)
                        {
                            this.AddDetail("Table after correcting columns.", this.detail, this.dataTable, reader.Page, reader);
                        }


                        // The discount rate is inferred only when learning is off. It needs a
                        // discount column, a TotalPrice column, and a region for the discount
                        // column on this page.
                        if (!StaticFunctions.useLearning)
                        {
                            var dRateField = this.lineItemConfiguration.FirstOrDefault(c => c.IsDiscount);
                            var totalPriceField = this.lineItemConfiguration.FirstOrDefault(c => c.Fieldname == "TotalPrice");
                            if (dRateField is object && totalPriceField is object)
                            {
                                var discountColumn = this.dataTable.Columns[dRateField.Fieldname];
                                if (discountColumn is object && discountColumn.Region(reader.Page) != Rectangle.Empty)
                                {
                                    int discountLeft = discountColumn.Region(reader.Page).Left;
                                    var culture = this.GetCulture();
                                    foreach (var row in this.dataTable.Rows)
                                    {
                                        if (row.Page == reader.Page)
                                        {
                                            var cellDRate = row[dRateField.Fieldname];
                                            var cellTotal = row[totalPriceField.Fieldname];
                                            // Only rows with an empty discount cell and a filled
                                            // total are considered. The candidate amounts come
                                            // from the OCR line of the total cell.
                                            if (cellDRate is null && cellTotal is object)
                                            {
                                                var curline = reader.GetLine(cellTotal.Line);
                                                var totalAmount = cellTotal.Text.ConvertAmount(culture);

                                                if (curline is object && curline.InnerItems is object && totalAmount is object)
                                                {
                                                    var itemAmountsOnLine = curline.InnerItems.ExtractAmountCombinations(culture);
                                                    if (itemAmountsOnLine is object && itemAmountsOnLine.Any())
                                                    {
                                                        // Item has value and is close to the header
                                                        var tempDiscount = itemAmountsOnLine.FirstOrDefault(c => c.Item.Region.Left.IsSimilar(discountLeft, c.Item.Region.Height));
                                                        if (tempDiscount is object)
                                                        {
                                                            // Check if with discount it would get the total price
                                                            var tempTotal = itemAmountsOnLine.FirstOrDefault(c => (c.Value - (c.Value * tempDiscount.Value / 100)).IsSimilar(totalAmount.Value, 0.01M));
                                                            if (tempTotal is object)
                                                            {
                                                                // Found some discount 
                                                                row.AddDataCell(dRateField.Fieldname, valreza.CaptureThis.Common.Extensions.LineItemExtensions.CreateDataCell(tempDiscount.Item, RecognitionType.Recognised, RecognitionSource.InputScreen, dRateField.Fieldname), true);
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


                        // Rows on this page without a sentence cell are passed to
                        // FindWidestSentence. Rows that already have one are left as they are.
                        if (!String.IsNullOrEmpty(this.sentenceColumn))
                        {
                            foreach (var row in this.dataTable.Rows)
                            {
                                if (row.Page == reader.Page)
                                {
                                    if (row[this.sentenceColumn] is null)
                                    {
                                        this.FindWidestSentence(row, reader);
                                    }
                                }
                            }

                            if (this.Testmode)
                            {
                                this.AddDetail("Table after finding sentence.", this.detail, this.dataTable, reader.Page, reader);
                            }
                        }


                        // The article number search runs before the sentence fill, using this
                        // page's header finder.
                        this.FindWidestArticleNumber(reader, pageConfig.HeaderFinder);

                        // count, bottom and tempBorder are reset before the sentence and structure
                        // passes. Further down, a positive count with a bottom above the table
                        // region's bottom triggers a structure check of the remaining strip.
                        this.count = 0;
                        this.bottom = 0;
                        this.tempBorder = 0;
                        this.FillSentence(reader, pageConfig, false);

                        // Correct lines
                        this.columnCorrector.Page = reader.Page;
                        foreach (var column in this.lineItemConfiguration)
                        {
                            this.columnCorrector.PageConfig = pageConfig;
                            this.columnCorrector.CorrectColumn(this.dataTable, column, reader.Page, false);
                        }

                        if (this.Testmode)
                        {
                            this.AddDetail("Table after correcting columns. #2", this.detail, this.dataTable, reader.Page, reader);
                        }

                        // Recognize empty position numbers
                        this.FillSentence(reader, pageConfig, true);

                        if (!StaticFunctions.useLearning)
                        {
                            // BuildStructure and the removal of the rows in removeRows run only
                            // when learning is off.
                            this.BuildStructure(reader);

                            // Remove possible bad rows
                            if (this.removeRows is object)
                            {
                                foreach (var row in this.removeRows)
                                {
                                    this.dataTable.Rows.Remove(row);
                                }
                            }
                        }

                        // With more than one page, the main structure is finalised after each
                        // page, when a main structure is set.
                        if (this.ocrResults.PageCount > 1 && this.mainStructure != null)
                        {
                            this.mainStructure.FinalInitialization();
                        }

                        // For example, with a table region Bottom of 2000 and bottom at 1400,
                        // checkRegion spans 1400 to 2000 at the table's width.
                        // ProcessStructureForRegion then looks for further rows in that strip.
                        if (this.count > 0)
                        {
                            if (this.bottom < pageConfig.Region.Bottom)
                            {
                                // Check for last line with structure
                                Rectangle checkRegion = new Rectangle(pageConfig.Region.X, this.bottom, pageConfig.Region.Width, pageConfig.Region.Bottom - this.bottom);
                                if (this.Testmode)
                                {
                                
                                    this.AddDetail("Checking region with structure #1", checkRegion, detailProcessingType: this.detail, curPage: reader.Page);
                                }
                                ProcessStructureForRegion(reader, checkRegion);
                            }
                        }


                        if (this.Testmode)
                        {
                            this.AddDetail("Table after checking table against structure. #1", this.detail, this.dataTable, reader.Page, reader);

                            LineItemTrace.NulLDetails();
                            LineItemTrace.Detail = this.AddDetail("Starte Struktur Erkennung", this.detail, reader.Page);
                        }

                        // Run learning structure one more time to find missing stuff
                        if (!useLearning && !_isMbs)
                        {
                            // The second structure pass is skipped when learning is used or _isMbs
                            // is set. Its last argument is true only when no vertical rule has
                            // matched.
                            this.ProcessPageStructureRecognition(reader, pageConfig, true, false, !verticalMatched);

                            if (this.Testmode)
                            {
                                this.AddDetail("Table after checking table against structure. #2", this.detail, this.dataTable, reader.Page, reader);
                            }
                        }

                        // Correct lines with selected columns
                        this.columnCorrector.Page = reader.Page;
                        // Third correction pass, now with true as the last argument, run after the
                        // second structure pass.
                        foreach (var column in this.lineItemConfiguration)
                        {
                            this.columnCorrector.PageConfig = pageConfig;
                            this.columnCorrector.CorrectColumn(this.dataTable, column, reader.Page, true);
                        }

                        if (this.Testmode)
                        {
                            this.AddDetail("Table after correcting columns. #3", this.detail, this.dataTable, reader.Page, reader);
                        }

                        // Atempt to find missing sentence fields
                        if (!String.IsNullOrEmpty(this.sentenceColumn))
                        {
                            // A row missing a sentence cell can take it from the line of its first
                            // linked cell. The first unrecognised item there whose left edge is
                            // similar to the above row's sentence (height as tolerance) becomes
                            // the sentence cell.
                            foreach (var row in this.dataTable.Rows)
                            {
                                if (row.Page == reader.Page)
                                {
                                    // The above row is found by Index − 1, so it can lie on the
                                    // previous page.
                                    var aboveRow = this.dataTable.Rows.FirstOrDefault(c => c.Index == row.Index - 1);
                                    if (aboveRow is object && aboveRow[this.sentenceColumn] is object && row.LinkedDataCells.Count > 0 && row[this.sentenceColumn] is null)
                                    {
                                        var left = aboveRow[this.sentenceColumn].Region.Left;
                                        var height = aboveRow[this.sentenceColumn].Region.Height;
                                        var line = row.LinkedDataCells.ElementAt(0).Line;
                                        // A line index of 0 is treated as having no line, and the
                                        // row is skipped.
                                        if (line != 0)
                                        {
                                            var testLine = reader.GetLine(line);
                                            if (testLine is object)
                                            {
                                                var testItems = testLine.InnerItems.Where(v => v.Recognized == false && left.IsSimilar(v.Region.Left, height));
                                                if (testItems is object && testItems.Any())
                                                {
                                                    row.AddDataCell(this.sentenceColumn, valreza.CaptureThis.Common.Extensions.LineItemExtensions.CreateDataCell(testItems.ElementAt(0), RecognitionType.Recognised, RecognitionSource.InputScreen, this.sentenceColumn), true);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Article numbers are filled, then sentences are filled once more before
                        // the multi-line sentence pass below.
                        this.FillArticleNumber(pageConfig, reader);
                        this.FillSentence(reader, pageConfig, false);

                        this.tempBorder = 0;
                        var rowsOnthisPage = 0;
                        // The lower limit for growing the last row's sentence, derived by
                        // GetBottomBorder from the bottom of the table region.
                        var tempbottom = this.GetBottomBorder(pageConfig.Region.Bottom);
                        int maxTotalPriceLeft = 0;
                        int articleNumberLeft = 0;

                        // maxTotalPriceLeft gets the Right edge of the main structure's rightmost
                        // column. articleNumberLeft gets the Left edge of the forced article
                        // column. Both stay 0 when there is no main structure or no such column.
                        if(this.mainStructure != null)
                        {
                            if(this.mainStructure.maxRightConfiguration != null)
                            {
                                var maxRightColumn = this.dataTable.Columns[this.mainStructure.maxRightConfiguration.Fieldname];
                                if (maxRightColumn != null)
                                {
                                    maxTotalPriceLeft = maxRightColumn.Region(reader.Page).Right;
                                }
                            }

                            if(!String.IsNullOrEmpty(this.mainStructure.articleColumn))
                            {
                                var forcedArticleColumn = this.dataTable.Columns[this.mainStructure.articleColumn];
                                if(forcedArticleColumn != null)
                                {
                                    articleNumberLeft = forcedArticleColumn.Region(reader.Page).Left;
                                }
                            }
                        }

                        foreach (var row in this.dataTable.Rows.Where(c => c.Page == reader.Page))
                        {
                            rowsOnthisPage++;
                            // Marks rows that are neither the first nor the last row on their
                            // page. This decides the default sentence distance below.
                            var hasDescendingRow = this.dataTable.IsNotFirstOrLastRowOnPage(row);
                            foreach (var column in this.lineItemConfiguration.Where(c => c.Fieldtype == FieldType.Sentence))
                            {
                                var curFamcell = row[column.Fieldname];
                                if (curFamcell is object)
                                {
                                    // The right border is built up column by column, since each
                                    // call receives the previous tempBorder.
                                    this.tempBorder = this.GetRightBorder(this.tempBorder, reader.Page, pageConfig, this.dataTable, column.Fieldname);
                                    // A cell already widened keeps its text. Other cells are
                                    // extended to the right up to tempBorder.
                                    if (!curFamcell.Widened)
                                    {
                                        curFamcell.LinkedOcrItem = curFamcell.LinkedOcrItem.FillSentence(reader, this.tempBorder, 0, column.GoodLeftBorder, column.AllowWideDistances);
                                        curFamcell.Text = curFamcell.LinkedOcrItem.Text;
                                    }

                                    // A non-zero SentenceDistance is used as it is. Zero becomes 3
                                    // for rows with neighbours and 1 otherwise. maxDistance
                                    // matches it, except that item names not starting with
                                    // "Invoice" always use 4.
                                    var tempSentenceDistance = column.SentenceDistance;
                                    if (hasDescendingRow && column.SentenceDistance == 0)
                                    {
                                        tempSentenceDistance = 3;
                                    }
                                    else if (tempSentenceDistance == 0)
                                    {
                                        tempSentenceDistance = 1;
                                    }

                                    var maxDistance = tempSentenceDistance;
                                    if(!this.ItemName.StartsWith("Invoice"))
                                    {
                                        maxDistance = 4;
                                    }

                                    // Until one row has been processed, text found above the
                                    // sentence is appended, after a newline, to the previous row's
                                    // sentence cell. processedfirstRow is set after each row and
                                    // is never cleared in this method, so this happens at most
                                    // once.
                                    if (!this.processedfirstRow)
                                    {
                                        if (row.Index > 0)
                                        {
                                            // Index > 0 guarantees that there is a previous row.
                                            // The search upward stops at the top of the table
                                            // region.
                                            var tempAdded = curFamcell.LinkedOcrItem.FillMultiLineSentenceAbove(reader, tempSentenceDistance, this.tempBorder, pageConfig.Region.Top, true, column.AllowWideDistances);
                                            if (!string.IsNullOrEmpty(tempAdded))
                                            {
                                                var aboveRow = this.dataTable.Rows[row.Index - 1];
                                                if (aboveRow is object && aboveRow[column.Fieldname] is object)
                                                {
                                                    var aboveCell = aboveRow[column.Fieldname];
                                                    aboveCell.Text += Environment.NewLine + tempAdded;
                                                }
                                            }
                                        }
                                    }

                                    // The sentence can grow downward until the next row's region
                                    // on this page. The last row in the table grows until
                                    // tempbottom.
                                    if (this.dataTable.Rows.Count > row.Index + 1)
                                    {
                                        // It has a row after this one
                                        var descendingRow = this.dataTable.Rows[row.Index + 1];
                                        curFamcell.LinkedOcrItem = curFamcell.LinkedOcrItem.FillMultiLineSentence(reader, descendingRow.Region(reader.Page), tempSentenceDistance, this.tempBorder, maxTotalPriceLeft, articleNumberLeft, column.AllowWideDistances, maxDistance);
                                    }
                                    else
                                    {
                                        // This is the last row
                                        curFamcell.LinkedOcrItem = curFamcell.LinkedOcrItem.FillMultiLineSentence(reader, tempbottom, tempSentenceDistance, this.tempBorder, maxTotalPriceLeft, articleNumberLeft, column.AllowWideDistances, maxDistance);
                                    }
                                    // The cell text is replaced by the text of the grown OCR item,
                                    // so lines added above or below become part of the value.
                                    curFamcell.Text = curFamcell.LinkedOcrItem.Text;
                                }
                            }
                            this.processedfirstRow = true;
                        }

                        // Runs when this page has no rows, the previous page has rows, and the
                        // table region touches neither the top nor the bottom of the image. Text
                        // in this region may then continue the last sentence of the previous page.
                        if(rowsOnthisPage == 0
                            && this.dataTable.Rows.Where(c => c.Page == reader.Page-1).Any() && pageConfig.Region.Top > 1 && pageConfig.Region.Bottom < reader.ImageHeight)
                        {
                            // Try first row on this table. Get last row of previous table
                            var lasRow = this.dataTable.Rows.Where(c => c.Page == reader.Page - 1).Last();
                            if (lasRow is object)
                            {
                                foreach (var column in this.lineItemConfiguration)
                                {
                                    // Unlike the pass above, the configured SentenceDistance is
                                    // used here without replacing 0.
                                    int alignMaxDistance = column.SentenceDistance;
                                    if(column.Fieldtype == FieldType.Sentence)
                                    {
                                        var curFamcell = lasRow[column.Fieldname];
                                        if(curFamcell is object)
                                        {
                                            var curItem = new OcrItem();
                                            // A probe item sits at the table's bottom with the
                                            // cell's left edge, width and height. For example,
                                            // Bottom 1200 and height 40 give a probe from 1160 to
                                            // 1200. Text found above it, up to the region's Top,
                                            // is appended to the previous page's last row.
                                            curItem.Region = new Rectangle(curFamcell.LinkedOcrItem.Region.Left, pageConfig.Region.Bottom - curFamcell.Region.Height, curFamcell.LinkedOcrItem.Region.Width, curFamcell.Region.Height);
                                            curItem.Line = reader.GetLineIndexForRegion(curItem.Region);

                                            if (this.Testmode)
                                            {
                                                this.AddDetail("Checking region für multi line sentence.",curItem.Region,detailProcessingType:this.detail,curPage: reader.Page);
                                            }

                                            var tempAdded = curItem.FillMultiLineSentenceAbove(reader, alignMaxDistance, this.tempBorder, pageConfig.Region.Top, false, column.AllowWideDistances);
                                            if (!string.IsNullOrEmpty(tempAdded))
                                            {
                                                if (lasRow is object && lasRow[column.Fieldname] is object)
                                                {
                                                    var aboveCell = lasRow[column.Fieldname];
                                                    aboveCell.Text += Environment.NewLine + tempAdded;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }


                        if (this.Testmode)
                        {
                            this.AddDetail("Table after finding multi line sentences.", this.detail, this.dataTable, reader.Page, reader);
                        }

                        // For columns with FillUpRight or BestRegex that have cells on this page,
                        // the right border is computed again from 0. Each cell on this page is
                        // then extended right and/or filled by regex up to that border.
                        foreach (var column in this.lineItemConfiguration)
                        {
                            LineItemDataColumn dataColumn = null;
                            this.tempBorder = 0;
                            var containIssues = false;
                            if (column.FillUpRight || column.BestRegex is object)
                            {
                                dataColumn = this.dataTable.Columns[column.Fieldname];
                                if (dataColumn.LinkedDataCells.Where(c => c.Page == reader.Page).Any())
                                {
                                    containIssues = true;
                                    this.tempBorder = GetRightBorder(this.tempBorder, reader.Page, pageConfig, this.dataTable, column.Fieldname);
                                }
                            }
                            if (containIssues)
                            {
                                if (column.FillUpRight)
                                {
                                    foreach (var cell in dataColumn.LinkedDataCells)
                                    {
                                        if (cell.Page == reader.Page)
                                        {
                                            this.FillCellToRight(cell, this.tempBorder, reader, column.RightRegex);
                                        }
                                    }
                                }

                                if (column.BestRegex is object)
                                {
                                    foreach (var cell in dataColumn.LinkedDataCells)
                                    {
                                        if (cell.Page == reader.Page)
                                        {
                                            this.FillCell(cell, this.tempBorder, reader, column.BestRegex);
                                        }
                                    }
                                }
                            }
                        }

                        if (this.Testmode)
                        {
                            var regions = new Dictionary<string, Rectangle>();
                            foreach (var config in mainStructure.StructureConfigurations)
                            {
                                regions.Add(config.Fieldname, config.Region);
                            }
                            // Add column structure to the detail
                            this.AddDetail("Created line item structure on page " + reader.Page, "", regions, this.detail, reader.Page);
                        }

                        // Final passes in fixed order: fields found from the right, unit
                        // recognition again, discount percent, article alignment, and last the
                        // removal of bad rows, so that removal sees the finished table.
                        this.FindRightFromFields(reader);

                        // Run after recognition to fix alignment
                        this.RunUnitRecognition(reader);

                        // Find discount percent
                        this.FindDiscountPercent(reader);

                        // run after recognition to find articles that might be misaligned
                        this.CheckArticleNumberAlignAndFillColumn(reader);

                        // removed invalid rows and mark as bad in learning data if used.
                        this.RemoveBadRowsLearning(reader);
                    }


                    // For Invoice Line Items, this page's header field settings are marked as not
                    // recognised after the table is built. This changes the Recognized flag that
                    // filters such as the sentence fill above check.
                    if (this.ItemName == "Invoice Line Items" && pageConfig is object)
                    {
                        // Remove regionfields from structure
                        var pageStructure = pageConfig.HeaderFinder;
                        if (pageStructure is object && pageStructure.HeaderFields is object)
                        {
                            if (pageStructure.HeaderFields.ContainsKey(reader.Page))
                            {
                                foreach (var setting in pageStructure.HeaderFields[reader.Page])
                                {
                                    setting.Recognized = false;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
