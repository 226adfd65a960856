/*
 * Runs one line-item recognition step, choosing a path by item name and by whether classified
 * invoices are stored in Variables. Invoice steps run once per classified invoice of the wanted
 * types, with the LineItemFinder limited to that invoice's pages, and only the table with the most
 * rows is kept in the result. Expertise steps run on the pages outside invoices with
 * HasAudatexInvoice set, then again per such invoice. Per-invoice tables are filed under their
 * invoice in a container list kept in Variables under "InvoiceLineItems", which later steps on the
 * same result set reuse. Each run calls PreSetRecognitionObjects, Process and
 * PostSetRecognitionObjects in that order, then takes the new table out of DataTables by name.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.Recognition.PostScriptActions.AOTemp;
using valreza.Recognition.Recognition.LineItems;
using valreza.Recognition.LineItems;
using System;

namespace valreza.Recognition.Recognition.RecognitionMain
{
    public static class LineItemStepProcessor
    {
        private static bool eventsSetted;
        internal static void Process(IRecognitionStep step, RecognitionResultSet recognitionResultSet,
                                     ScriptProcessor scriptProcessor, ScriptTimeResult timeResult,
                                     MultiPageResultReader multiPageResultReader,
                                     valreza.Recognition.Configuration.ScriptConfiguration config)
        {
            // With no configuration the step runs; a configuration with EnableFreeForm off skips
            // line-item recognition entirely.
            if (config != null)
            {
                if (!config.EnableFreeForm)
                {
                    return;
                }
            }

            List<valreza.Recognition.Recognition.PostScriptActions.AOTemp.InvoiceDataTableContainer> invoiceDataTableContainers = null;
            if (recognitionResultSet.Variables == null)
            {
                recognitionResultSet.Variables = new Dictionary<string, object>();
            }

            // The container list is created once per result set and reused by later calls, so
            // tables from several steps accumulate in it.
            if (recognitionResultSet != null && recognitionResultSet.Variables.ContainsKey("InvoiceLineItems"))
            {
                invoiceDataTableContainers = (List<valreza.Recognition.Recognition.PostScriptActions.AOTemp.InvoiceDataTableContainer>)recognitionResultSet.Variables["InvoiceLineItems"];
            }
            else
            {
                if (recognitionResultSet.Variables == null)
                {
                    recognitionResultSet.Variables = new Dictionary<string, object>();
                }

                invoiceDataTableContainers = new List<valreza.Recognition.Recognition.PostScriptActions.AOTemp.InvoiceDataTableContainer>();
                recognitionResultSet.Variables.Add("InvoiceLineItems", invoiceDataTableContainers);
            }

            // Item names are matched exactly and case-sensitively. Both invoice branches and the
            // expertise branch need a "ClassifiedInvoices" entry and a LineItemFinder step; any
            // other combination falls through to a single standard run.
            if (step.ItemName == "Invoice Line Items" &&
                recognitionResultSet.Variables != null && recognitionResultSet.Variables.ContainsKey("ClassifiedInvoices") && step is LineItemFinder)
            {
                // The last argument adds a run over the combined invoice pages; the Gutachter
                // branch below passes false and gets only per-invoice runs.
                ProcessInvoicesByTypes(step, recognitionResultSet, scriptProcessor, timeResult, multiPageResultReader,

                    new string[] { "Werkstattrechnung", "Rechnungskopie" }, invoiceDataTableContainers, true);
            }
            else if (step.ItemName == "Invoice Line Items_Gutachter" &&
                recognitionResultSet.Variables != null && recognitionResultSet.Variables.ContainsKey("ClassifiedInvoices") && step is LineItemFinder)
            {
                ProcessInvoicesByTypes(step, recognitionResultSet, scriptProcessor, timeResult, multiPageResultReader,

                    new string[] { "Rechnung_Gutachter" }, invoiceDataTableContainers, false);
            }
            else if (IsExpertiseStep(step) && recognitionResultSet.Variables != null && recognitionResultSet.Variables.ContainsKey("ClassifiedInvoices") && step is LineItemFinder)
            {
                ProcessExpertise(step, recognitionResultSet, scriptProcessor, timeResult, multiPageResultReader, invoiceDataTableContainers);
            }
            else
            {
                ProcessStandardRecognition(step, recognitionResultSet, scriptProcessor, timeResult, multiPageResultReader);
            }
        }

        /// <summary>
        /// Falls back to one standard run when no invoice has a wanted type or when
        /// MustRunStandardRecognitionByClassification is true. Otherwise each invoice gets its own
        /// run on its pages, and every resulting table is collected and filed under its invoice.
        /// Only the table with the most rows goes back into DataTables; the others stay reachable
        /// only through the containers. PagesToProcess is left holding the last page list used.
        /// </summary>
        private static void ProcessInvoicesByTypes(IRecognitionStep step, RecognitionResultSet recognitionResultSet, 
                                                   ScriptProcessor scriptProcessor, ScriptTimeResult timeResult, MultiPageResultReader multiPageResultReader,
                                                   string[] invoiceTypes, List<valreza.Recognition.Recognition.PostScriptActions.AOTemp.InvoiceDataTableContainer> invoiceDataTableContainers, bool tryAllInvoicesAsOne)
        {
            ((LineItemFinder)step).PagesToProcess = null;
            List<LineItemDataTable> possibleTables = new List<LineItemDataTable>();

            List<Invoice> invoices = (List<Invoice>)recognitionResultSet.Variables["ClassifiedInvoices"];
            bool mustRunStandardRecognitionByClassification = MustRunStandardRecognitionByClassification(scriptProcessor);

            invoices = invoices.Where(c => invoiceTypes.Contains(c.Type)).ToList();
            if (invoices.Count == 0 || mustRunStandardRecognitionByClassification)
            {
                ProcessStandardRecognition(step, recognitionResultSet, scriptProcessor, timeResult, multiPageResultReader);
                return;
            }

            foreach (Invoice invoice in invoices)
            {
                ((LineItemFinder)step).PagesToProcess = invoice.Pages;
                ProcessForInvoice(step, recognitionResultSet, scriptProcessor, timeResult, multiPageResultReader, possibleTables, invoice, invoiceDataTableContainers);
            }

            if (invoices.Count > 1 & tryAllInvoicesAsOne)
            {
                // The combined run leaves out Rechnungskopie pages. For example, A
                // (Werkstattrechnung, pages 1 and 2), B (Rechnungskopie, page 3) and C
                // (Werkstattrechnung, page 4) give pages [1, 2, 4]. Its table is filed under a
                // container whose Invoice is null.
                List<int> pages = invoices.Where(c => c.Type != "Rechnungskopie").SelectMany(c => c.Pages).ToList();
                ((LineItemFinder)step).PagesToProcess = pages;
                ProcessForInvoice(step, recognitionResultSet, scriptProcessor, timeResult, multiPageResultReader, possibleTables, null, invoiceDataTableContainers);
            }

            LineItemDataTable bestTable = GetBestTable(possibleTables);
            if (bestTable != null)
            {
                recognitionResultSet.DataTables.Add(bestTable);
            }
        }

        /// <summary>
        /// True when the classifier reports at least one page for the type named here; a null list
        /// counts as none.
        /// </summary>
        private static bool MustRunStandardRecognitionByClassification(ScriptProcessor scriptProcessor)
        {
            List<int> pages = ClassificationPageAnalyzer.GetPagesForType(scriptProcessor.RecognitionContainer, "ATU Auftragsbestätigung");
            if (pages != null && pages.Any())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears the Recognized flag on the page results and OCR items of the pages about to be
        /// processed, so each run starts with those flags false whatever earlier runs left. The
        /// produced table is removed from DataTables before the next run, so the lookup by name
        /// finds only the new one. A null invoice files the table under the combined-run container,
        /// and no table means nothing is recorded.
        /// </summary>
        private static void ProcessForInvoice(IRecognitionStep step, RecognitionResultSet recognitionResultSet, ScriptProcessor scriptProcessor, ScriptTimeResult timeResult, MultiPageResultReader multiPageResultReader, 
                                              List<LineItemDataTable> possibleTables, Invoice invoice, List<valreza.Recognition.Recognition.PostScriptActions.AOTemp.InvoiceDataTableContainer> invoiceDataTableContainers)
        {
            string tableName = step.ItemName;
            SetOcrItemsNoNotRecognized(recognitionResultSet, multiPageResultReader, ((LineItemFinder)step).PagesToProcess);

            step.PreSetRecognitionObjects(scriptProcessor);
            step.Process(timeResult);
            step.PostSetRecognitionObjects(scriptProcessor);

            LineItemDataTable table = recognitionResultSet.DataTables.FirstOrDefault(c => c.TableName == tableName);
            if (table != null)
            {
                recognitionResultSet.DataTables.Remove(table);
                possibleTables.Add(table);

                AddToInvoice(invoiceDataTableContainers, table, invoice);
            }
        }

        /// <summary>
        /// Flags are cleared only for Arbeitslohn, and then on every page, before any run of this
        /// call. If any invoice has HasAudatexInvoice set and the profile is not ExpertiseCheck,
        /// the step first runs on the remaining pages; for example, OCR pages 1 to 5 with invoice
        /// pages 2 and 3 give [1, 4, 5]. That table is held aside while the step runs once per
        /// invoice. Invoice tables go only to the containers, and the expertise table is put back
        /// at the end, so it is the one left in DataTables.
        /// </summary>
        private static void ProcessExpertise(IRecognitionStep step, RecognitionResultSet recognitionResultSet,
                                             ScriptProcessor scriptProcessor, ScriptTimeResult timeResult, MultiPageResultReader multiPageResultReader, List<valreza.Recognition.Recognition.PostScriptActions.AOTemp.InvoiceDataTableContainer> invoiceDataTableContainers)
        {
            ((LineItemFinder)step).PagesToProcess = null;
            if (step.ItemName == "Arbeitslohn")
            {
                SetOcrItemsNoNotRecognized(recognitionResultSet, multiPageResultReader);
            }

            List<Invoice> invoices = (List<Invoice>)recognitionResultSet.Variables["ClassifiedInvoices"];
            invoices = invoices.Where(c => c.HasAudatexInvoice).ToList();
            // The static TableSuffix is "" for the expertise run and "_Invoice" for each invoice
            // run. It stays "_Invoice" after the loop until the next call here resets it.
            PaintingTableAnalyzer.TableSuffix = "";
            if (invoices.Any() && scriptProcessor.RecognitionContainer.Profile.DisplayName != "ExpertiseCheck")
            {
                LineItemDataTable expertiseLineItems = null;

                List<int> pagesToExclude = invoices.SelectMany(c => c.Pages).ToList();

                List<int> pages = multiPageResultReader.OcrPages.Select(c => c.Page).Except(pagesToExclude).ToList();
                ((LineItemFinder)step).PagesToProcess = pages;

                step.PreSetRecognitionObjects(scriptProcessor);
                step.Process(timeResult);
                step.PostSetRecognitionObjects(scriptProcessor);

                expertiseLineItems = recognitionResultSet.DataTables.FirstOrDefault(c => c.TableName == step.ItemName);
                if (expertiseLineItems != null)
                {
                    recognitionResultSet.DataTables.Remove(expertiseLineItems);
                }

                foreach (Invoice invoice in invoices)
                {
                    PaintingTableAnalyzer.TableSuffix = "_Invoice";
                    ((LineItemFinder)step).PagesToProcess = invoice.Pages;

                    step.PreSetRecognitionObjects(scriptProcessor);
                    step.Process(timeResult);
                    step.PostSetRecognitionObjects(scriptProcessor);

                    valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable table = recognitionResultSet.DataTables.FirstOrDefault(c => c.TableName == step.ItemName);
                    if (table != null)
                    {
                        recognitionResultSet.DataTables.Remove(table);
                        AddToInvoice(invoiceDataTableContainers, table, invoice);
                    }
                }

                if (expertiseLineItems != null)
                {
                    recognitionResultSet.DataTables.Add(expertiseLineItems);
                }
            }
            else
            {
                ProcessStandardRecognition(step, recognitionResultSet, scriptProcessor, timeResult, multiPageResultReader);
            }
        }

        private static void AddToInvoice(List<valreza.Recognition.Recognition.PostScriptActions.AOTemp.InvoiceDataTableContainer> invoiceDataTableContainers, 
                                         valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable table, Invoice invoice)
        {
            // Containers are found with == on Invoice, so each invoice gets one container that
            // collects tables from every step. A null invoice likewise collects all combined-run
            // tables in a single container.
            valreza.Recognition.Recognition.PostScriptActions.AOTemp.InvoiceDataTableContainer invoiceRow = invoiceDataTableContainers.FirstOrDefault(c => c.Invoice == invoice);
            if (invoiceRow == null)
            {
                invoiceRow = new valreza.Recognition.Recognition.PostScriptActions.AOTemp.InvoiceDataTableContainer();
                invoiceRow.Invoice = invoice;
                invoiceDataTableContainers.Add(invoiceRow);
            }

            invoiceRow.LineItemDataTables.Add(table);
        }

        /// <summary>
        /// Clears any page list left on a LineItemFinder by an earlier invoice or expertise run,
        /// then runs the step once; its table stays in DataTables as the step left it.
        /// </summary>
        private static void ProcessStandardRecognition(IRecognitionStep step, RecognitionResultSet recognitionResultSet, ScriptProcessor scriptProcessor, ScriptTimeResult timeResult, 
                                                       MultiPageResultReader multiPageResultReader)
        {
            if (step is LineItemFinder)
            {
                ((LineItemFinder)step).PagesToProcess = null;
            }

            step.PreSetRecognitionObjects(scriptProcessor);
            step.Process(timeResult);
            step.PostSetRecognitionObjects(scriptProcessor);
        }

        /// <summary>
        /// Exactly these five item names count as expertise steps, so any further expertise table
        /// name has to be listed here.
        /// </summary>
        private static bool IsExpertiseStep(IRecognitionStep step)
        {
            if (step.ItemName == "Arbeitslohn") return true;
            if (step.ItemName == "Lackierung") return true;
            if (step.ItemName == "Ersatzteile") return true;
            if (step.ItemName == "Sonstiges") return true;
            if (step.ItemName == "Nebenkosten") return true;

            return false;
        }

        /// <summary>
        /// Picks the table with the most rows. OrderByDescending is stable, so on a tie the earlier
        /// table wins, which puts per-invoice tables ahead of the combined one. An empty list gives
        /// null.
        /// </summary>
        private static CaptureThis.Common.Recognition.LineItems.LineItemDataTable GetBestTable(List<CaptureThis.Common.Recognition.LineItems.LineItemDataTable> possibleTables)
        {
            return possibleTables.OrderByDescending(c => c.Rows.Count).FirstOrDefault();
        }

        /// <summary>
        /// With pages null, every page result and OCR item is cleared; otherwise only those whose
        /// Page is in the list are cleared. Short groups, words and long groups are each skipped
        /// when null.
        /// </summary>
        private static void SetOcrItemsNoNotRecognized(RecognitionResultSet results, MultiPageResultReader ocrResults, List<int> pages = null)
        {
            foreach (var pageKeyPair in results.PageResults)
            {
                foreach (var itemKeyPair in pageKeyPair.Value)
                {
                    if (pages != null && !pages.Contains(itemKeyPair.Value.Page))
                    {
                        continue;
                    }

                    itemKeyPair.Value.Recognized = false;
                }
            }

            if (ocrResults != null)
            {
                foreach (SinglePageResultReader reader in ocrResults)
                {
                    if (pages != null && !pages.Contains(reader.Page))
                    {
                        continue;
                    }

                    if (reader.ShortGroups != null)
                    {
                        foreach (OcrItem item in reader.ShortGroups)
                        {
                            item.Recognized = false;
                        }
                    }

                    if (reader.Words != null)
                    {
                        foreach (OcrItem item in reader.Words)
                        {
                            item.Recognized = false;
                        }
                    }

                    if (reader.LongGroups != null)
                    {
                        foreach (OcrItem item in reader.LongGroups)
                        {
                            item.Recognized = false;
                        }
                    }
                }
            }
        }
    }
}
