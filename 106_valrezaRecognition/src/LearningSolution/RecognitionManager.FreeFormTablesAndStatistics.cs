/*
 * Part of the recognition manager that links free-form tables to configured line-item tables,
 * formats their cells, chooses and runs a form-recognition container, and writes a document's
 * results into the statistic tables. Much of each method's context comes from shared instance
 * state rather than parameters: the current document, profile, client, manager mode and OCR
 * results must be set before the methods are called. Several services are resolved from the kernel
 * inside the methods. CollectFFTables and FormatFFCellResults put table data into the current
 * document. WriteResultsToStatisticTables stamps every result with archive, profile, client and
 * date, fills in missing fields and hands everything to the result service, using
 * GetMissingResultIds, CreateMissingRecognitionResults and WriteReceiverData as helpers.
 */
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.HumanReadableRepresentation;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Forms;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Linq;
using System.Xml.XPath;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;


namespace valreza.Recognition.LearningSolution
{
    public partial class RecognitionManager : valreza.Learning.Core.ServiceBase.ServiceBase, IRecognitionManager
    {
        /// <summary>
        /// Normalizes the text of every cell linked to a free-form column. It runs the text through
        /// the CI service's training check with the column field's formats and writes a successful
        /// match into the cell's recognition result, passing along the export format from the
        /// field's doctype display setting. A cell whose own text gives no usable match gets a
        /// second try with the raw text of its linked OCR item, when that text differs. Any
        /// exception is logged and swallowed, so a failure on one cell leaves the later cells of
        /// the column unformatted.
        /// </summary>
        private void FormatFFCellResults(LineItemDataColumn column, Field columnField, bool topositiveValue, int clientId)
        {
            try
            {
                // Both are required; a null column or a null field makes the method do nothing.
                if (column != null && columnField != null)
                {
                    var fieldBehaviorService = Kernel.Instance.Get<ICompletionFieldBehaviorService>();
                    // The dictionary lives only for this call, so it holds at most one entry: the
                    // export format of this column field, keyed by the field id.
                    Dictionary<int, Format> formatDictionary = [];
                    IList<Format> colFormats = columnField.GetFormats();

                    if (!formatDictionary.ContainsKey(columnField.Id))
                    {
                        // The doctype comes from the current document via GetDoctypeId; a result
                        // of 0 or less means no doctype was found, and then no export format is
                        // added.
                        var doctypeId = GetDoctypeId(_currentDocument);

                        if (doctypeId > 0)
                        {
                            // Display settings are looked up per field and table and then indexed
                            // by doctype, so the same field can export differently in different
                            // tables or doctypes.
                            DoctypeDisplaySettingContainer settingContainer =
                                fieldBehaviorService.GetSettingContainer(
                                    columnField.Id,
                                    column.DataTable.TableId);

                            if (settingContainer != null)
                            {
                                DoctypeDisplaySetting setting =
                                    settingContainer[doctypeId];

                                if (setting != null)
                                {
                                    Format exportFormat = setting.ExportFormat;

                                    formatDictionary.Add(columnField.Id, exportFormat);
                                }
                            }
                        }
                    }

                    var ciService = Kernel.Instance.Get<ICIService>();

                    // Each linked cell is checked on its own; a match is accepted only when it has
                    // no format conflict and at least one format result.
                    foreach (LineItemDataCell cell in column.LinkedDataCells)
                    {
                        StandardFormatMatchResult trainingResult = ciService
                            .CheckTrainingItem(
                                cell.Text,
                                null,
                                columnField,
                                colFormats,
                                clientId,
                                CurrentProfile);

                        if (trainingResult != null &&
                            !trainingResult.HasFormatConflict &&
                            trainingResult.FormatResults != null &&
                            trainingResult.FormatResults.Count > 0)
                        {
                            WriteFormatResultToRecognitionResult(
                                formatDictionary,
                                trainingResult,
                                cell.RecognitionResult,
                                columnField,
                                topositiveValue);
                        }
                        else if (cell.LinkedOcrItem != null && cell.Text != cell.LinkedOcrItem.Text)
                        {
                            // Fallback to the raw OCR text, tried only when the first check failed
                            // and the cell text is not the same as its OCR item's text; for
                            // example, a cell reading "12,50" whose OCR item reads "12.50" gets a
                            // second check with "12.50".
                            trainingResult = ciService
                                .CheckTrainingItem(
                                    cell.LinkedOcrItem.Text,
                                    null,
                                    columnField,
                                    colFormats,
                                    clientId,
                                    CurrentProfile);

                            if (trainingResult != null &&
                                !trainingResult.HasFormatConflict &&
                                trainingResult.FormatResults != null &&
                                trainingResult.FormatResults.Count > 0)
                            {
                                WriteFormatResultToRecognitionResult(
                                    formatDictionary,
                                    trainingResult,
                                    cell.RecognitionResult,
                                    columnField,
                                    topositiveValue);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the caller gets no signal that formatting stopped
                // partway through the column.
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Resolves the doctype id of a recognition document through a chain of fallbacks. It first
        /// finds the doctype result, looked up as "Dokumenttyp", then by the internal name
        /// "Doctype", then as "DocType". From that result it prefers the doctype of the result's
        /// field, then the id stored on the result, and if both are missing it uses the profile's
        /// default doctype. Returns -1 when none of these yields an id or when anything throws.
        /// </summary>
        private int GetDoctypeId(RecognitionDocument recognitionDocument)
        {
            try
            {
                // -1 is the "not found" marker; every check below treats any value of 0 or less as
                // unresolved.
                int doctypeId = -1;

                var doctypeResult = recognitionDocument.GetFinalResult("Dokumenttyp");
                if (doctypeResult == null)
                {
                    doctypeResult = recognitionDocument.GetFinalResultByInternalName("Doctype");
                    if (doctypeResult == null)
                    {
                        doctypeResult = recognitionDocument.GetFinalResult("DocType");
                    }
                }

                if (doctypeResult != null)
                {
                    // The checks on doctypeId run in a fixed order, so a later source is consulted
                    // only when every earlier one gave nothing positive.
                    if (doctypeId <= 0)
                    {
                        // Without a field id the field-based lookup cannot run, so only an error
                        // is logged and the result's own DoctypeId is tried next.
                        if (doctypeResult.FieldId > 0)
                        {
                            // DoctypeId aus dem Feld bestimmen (siehe Bug 10729)
                            var field = _fieldService.GetField(doctypeResult.FieldId);
                            // The field's DoctypeId takes precedence over the value stored on the
                            // result. When the field's id is positive and the two differ, the
                            // result is overwritten so later readers see the field's value.
                            doctypeId = field.DoctypeId;

                            if (doctypeId > 0 && doctypeResult.DoctypeId != doctypeId)
                            {
                                doctypeResult.DoctypeId = doctypeId;
                            }
                        }
                        else
                        {
                            _log.Error($"FieldId not set for DoctypeResult: {doctypeResult}");
                        }
                    }

                    // Example: a field doctype of 0 and a result DoctypeId of 4 gives 4; if both
                    // are 0, an error is logged and the profile default is tried.
                    if (doctypeId <= 0)
                    {
                        if (doctypeResult.DoctypeId > 0)
                        {
                            doctypeId = doctypeResult.DoctypeId;
                        }
                        else
                        {
                            _log.Error($"DoctypeId not set for DoctypeResult: {doctypeResult}");
                        }
                    }
                }

                // Last fallback is the default doctype of the current profile; only when there is
                // none does the method settle on -1 and log a warning.
                if (doctypeId <= 0)
                {
                    var doctypeService = Kernel.Instance.Get<IDoctypeService>();
                    var doctype = doctypeService.GetDefaultDoctype(CurrentProfile);
                    if (doctype != null)
                    {
                        doctypeId = doctype.Id;
                    }
                    else
                    {
                        doctypeId = -1;
                        _log.Warn("Dokumenttyp wurde nicht erkannt verwende DoctypeId: -1");
                    }
                }

                return doctypeId;
            }
            catch (Exception exception)
            {
                // Any exception also ends in -1, so callers see the same value as for "no
                // doctype".
                _log.Error(exception);
                return -1;
            }
        }

        /// <summary>
        /// Links each free-form data table of a result set to a configured line-item table of the
        /// current profile and routes it into the current document. A linked table takes the
        /// configured table's id, has its columns removed and renamed to fit that table, and is
        /// added to the document's candidate tables for that id. An unlinked table goes into the
        /// document's plain table list. A null result set or a null table list makes the method do
        /// nothing.
        /// </summary>
        private void CollectFFTables(RecognitionResultSetBase freeFormResultSet, int clientId)
        {
            if (freeFormResultSet == null || freeFormResultSet.DataTables == null)
            {
                return;
            }

            var profileService = Kernel.Instance.Get<IProfileService>();
            List<LineItemTable> relevantTables = profileService.GetRelevantTablesForProfile(_currentProfile, true);

            foreach (var tableData in freeFormResultSet.DataTables)
            {
                // Link and source are reset first, so a table that was linked before does not keep
                // pointing at an old line-item table when no match is found now.
                tableData.LinkedLineItemTable = null;
                tableData.RecognitionSource = RecognitionSource.FreeForm;

                // According to the script name a linked Table can be found (the first one if possible)
                // Changed the way to handle Invoice Tables. First check table with UnitPrice, Quantity and TotalPrice if possible
                // after that the rest
                string tableName = "";
                LineItemTable lineItemTable = null;

                // Tables produced by the "Invoice Line Items" script prefer a profile table that
                // has unit price, quantity and total price columns.
                if (tableData.FFSkriptName == "Invoice Line Items")
                {
                    lineItemTable = relevantTables.FirstOrDefault(c => c.HasUnitQuantityAndTotalPrice());
                    if (lineItemTable != null) tableName = lineItemTable.TableName;
                }

                // This match by script name runs for every table and, when it finds a table,
                // replaces the name chosen above. For example, if an invoice table "Positions" and
                // a table "Items" with the same script name both exist, "Items" wins; the
                // unit-price table is used only when no script name matches.
                lineItemTable = relevantTables.FirstOrDefault(c => c.FFSkriptName == tableData.FFSkriptName);
                if (lineItemTable != null) tableName = lineItemTable.TableName;

                // Load the table from database
                LineItemTable linkedTable = null;

                // The table is reloaded by name from the line-item service; an empty name means
                // nothing is loaded and the table stays unlinked.
                if (!string.IsNullOrEmpty(tableName)) linkedTable = _manager.LineItemService.GetTable(tableName);

                if (linkedTable != null)
                {
                    // Fill the informations into the DataTable
                    tableData.LinkedLineItemTable = linkedTable;
                    tableData.TableId = linkedTable.Id;

                    RemoveAndRenameColumnsInFreeFormTable(tableData, linkedTable, clientId);

                    // Linked tables become candidates under the configured table id rather than
                    // final tables of the document.
                    _currentDocument.PossibleDataTables[linkedTable.Id].Add(tableData);
                }
                else
                {
                    _currentDocument.DataTables.Add(tableData);

                    // For unlinked tables a negative table id is clamped to 0, so they never carry
                    // a negative id.
                    if (tableData.TableId < 0) tableData.TableId = 0;
                }
            }
        }

        /// <summary>
        /// Runs form recognition on the document's OCR results with one chosen form-recognition
        /// container and returns the recognized results as the form service delivers them.
        /// Containers are chosen in this order: a supplier container matching a page's variant
        /// fingerprint, then one matching a page's DMS fingerprint, then the configured form name,
        /// and finally, if form recognition is enabled, the supplier's first container without a
        /// fingerprint. Every branch that picks a container needs a supplier, so with only a form
        /// name and no supplier the result is empty. An empty dictionary is also returned when no
        /// container or no OCR results exist, or when recognition returns null.
        /// </summary>
        private Dictionary<int, CaptureThis.Common.Recognition.RecognitionResult> FormularRecognition(Supplier supplier)
        {
            
            // No Supplier and no in the properties seeteed form then break
            if (supplier == null && string.IsNullOrEmpty(_formRecognitionName)) return new Dictionary<int, CaptureThis.Common.Recognition.RecognitionResult>();
            FormRecognitionContainer finalContainer = null;

            // Search Container for the fingerprint of a variant
            foreach (var page in _currentDocument.Pages.Values)
            {
                // Pages are scanned in dictionary order, and the first page whose fingerprint
                // yields any container wins; later pages are not checked.
                if (page.FingerprintByVariantFingerprint != null)
                {
                    if (supplier != null)
                    {
                        var containers = _manager.FormService.GetFormRecognitionContainerForSupplierAndFingerprint(supplier.Id,
                                                                                                                    page.FingerprintByVariantFingerprint.Id);
                        if (containers.Count > 0)
                        {
                            finalContainer = containers.ElementAt(0);
                            break;
                        }
                    }
                }
            }

            // The DMS fingerprint is consulted only when no variant fingerprint produced a
            // container.
            if (finalContainer == null)
            {
                // Search Container for the fingerprint
                foreach (var page in _currentDocument.Pages.Values)
                {
                    if (supplier != null)
                    {
                        if (page.DmsFingerprint != null)
                        {
                            var containers = _manager.FormService.GetFormRecognitionContainerForSupplierAndFingerprint(supplier.Id,
                                                        page.DmsFingerprint.FingerprintId);
                            if (containers.Count > 0)
                            {
                                finalContainer = containers.ElementAt(0);
                                break;
                            }
                        }
                    }
                }
            }

            // The named form applies even when a fingerprint container was already found. With a
            // supplier and at least one template, finalContainer is always replaced, either by a
            // fingerprint-less supplier container built for the form's first template or by
            // converting that template directly.
            if (!string.IsNullOrEmpty(_formRecognitionName))
            {
                var forms = _manager.FormService.GetForms();
                var form = forms.FirstOrDefault(c => c.Name == _formRecognitionName);
                if (form != null)
                {
                    var templates = _manager.FormService.GetFormTemplatesForForm(form.Id);
                    if (templates != null && templates.Count > 0)
                    {
                        if (supplier != null)
                        {
                            var containers = _manager.FormService.GetFormRecognitionContainerForSupplierFingerprintNull(supplier.Id);
                            var firstEntry = templates[0];
                            if (containers.Count > 0)
                            {
                                // Only the first template of the form is considered; a supplier
                                // container for another template of the same form is not picked.
                                finalContainer = containers.FirstOrDefault(c => c.TemplateId == firstEntry.Id);
                            }
                            if (finalContainer == null)
                            {
                                finalContainer = firstEntry.ToRecognitionContainer();
                            }
                        }
                    }
                }
            }

            // General fallback when form recognition is switched on and nothing has been chosen
            // yet: the supplier's first container without a fingerprint.
            if (_useFormRecognition && finalContainer == null)
            {
                if (supplier != null)
                {
                    var containers =
                        _manager.FormService.GetFormRecognitionContainerForSupplierFingerprintNull(
                            supplier.Id);

                    if (containers != null)
                    {
                        if (containers.Count > 0)
                        {
                            finalContainer = containers.ElementAt(0);
                        }
                    }
                }
            }

            if (finalContainer != null && OcrResults != null)
            {
                CaptureThis.Common.Recognition.FormRecognitionResults results = Manager.FormService.RecognizeForm(
                    finalContainer, OcrResults);
                if (results != null)
                {
                    // A container tied to a template also records the template's form id on the
                    // current document; a container with a template id of 0 or less leaves FormId
                    // untouched.
                    if (finalContainer.TemplateId > 0)
                    {
                        var template = _manager.FormService.GetFormTemplate(finalContainer.TemplateId);
                        _currentDocument.FormId = _manager.FormService.GetForm(template.FormId).Id;
                    }
                    return results.Results;
                }
            }
            return new Dictionary<int, CaptureThis.Common.Recognition.RecognitionResult>();
        }

        /// <summary>
        /// Saves the recognition results of a document to the result tables and logs how long it
        /// took. Earlier results for the archive are removed first. Each result is then stamped
        /// with OCR source, archive, profile, client and date and sorted into its page. After that
        /// the method inserts the pages with their results, the final results plus placeholders for
        /// missing fields, and the script results. Missing fields are checked against the profile's
        /// field list, unless a doctype with a positive id is found, in which case the doctype's
        /// fields are used.
        /// </summary>
        private void WriteResultsToStatisticTables(RecognitionDocument recognitionDocument,
                                        List<int> profileFieldIds)
        {
            //Get Services
            _log.InfoFormat(nameof(WriteResultsToStatisticTables));
            // Timing covers the whole method and is logged at the end in readable form.
            Stopwatch sw = new();
            sw.Start();
            var fieldService = Kernel.Instance.Get<IFieldService>();
            var resultService = Kernel.Instance.Get<IResultService>();
            var recognitionResultService = Kernel.Instance.Get<IRecognitionResultService>();
            var trainingResultService = Kernel.Instance.Get<ITrainingResultService>();

            //Get ArchiveId from Document
            var archiveId = recognitionDocument.ArchiveId;

            //Training or Scriptstraining or plain Recognition
            if (recognitionDocument.Mode == ManagerMode.Recognition)
            {
                //We are in Recognition mode, the final results should already be deleted from the training, but there could be leftover from the Doctype recognition
                resultService.DeleteFinalResults(archiveId);
            }
            else
            {
                //We are in training mode, delete all results
                resultService.DeleteFieldResultsForTraining(archiveId);
                // The results that get deleted depend on the document's Mode, while the training
                // flag used for the inserts below comes from the manager's own mode.
                resultService.DeleteResultsForTraining(archiveId);
            }

            //Get the ocr type
            OcrType ocrType = OcrResults?.OcrPlugin?.OcrType ?? default;

            // Get Date of recognition - results that already have one keep it
            DateTime recognitionDate = DateTime.Now;
            //Get Client
            int clientId = _currentClient?.Id ?? Client.NonClientId;

            //Process Normal Results
            foreach (CaptureThis.Common.Recognition.RecognitionResult rr in recognitionDocument.Results.Values)
            {
                //Set the known parameters
                rr.OcrSource = ocrType;
                // These stamps are applied to every result, including ones skipped below for
                // having no field or being full text.
                rr.ArchiveId = archiveId;
                rr.ProfileId = _currentProfile.Id;
                rr.ClientId = clientId;

                //Filling in the remaining - estimated !! - parameters
                if (rr.RecognitionDate == DateTime.MinValue) rr.RecognitionDate = recognitionDate;

                //Checking the parameters
                if (rr.FieldId < 1)
                {
                }
                else
                {
                    //Ignore FullText Field
                    if (rr.InternalNameOfField.IsFullText())
                    {
                        // Full-text results stay in the document's results but are not attached to
                        // any page here.
                        continue;
                    }

                    //All normal Results go into the Pages first - page null goes in page.
                    if (rr.Page > 0)
                    {
                        // Results with a positive page number are filed into that page's list for
                        // their field id. A missing page is created on the fly, with a debugger
                        // break triggered once when a debugger is attached.
                        if (recognitionDocument.Pages != null)
                        {
                            if (!recognitionDocument.Pages.ContainsKey(rr.Page))
                            {
                                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Seite exisierte noch nicht!");

                                //add -> possibly independent of documents
                                recognitionDocument.Pages.Add(rr.Page, new RecognitionPage { Page = rr.Page });
                            }
                            var page = recognitionDocument.Pages[rr.Page];

                            if (!page.Results.ContainsKey(rr.FieldId))
                            {
                                page.Results.Add(rr.FieldId, new List<CaptureThis.Common.Recognition.RecognitionResult>());
                            }

                            var results = page.Results[rr.FieldId];
                            // The containment check keeps a result that is already filed under its
                            // page and field from being added twice.
                            if (!results.Contains(rr))
                            {
                                results.Add(rr);
                            }
                        }
                    }
                    else
                    {
                        // Results without a page are not filed anywhere. On a developer PC a
                        // warning is logged for those with text, unless they come from import,
                        // database or validation or belong to a virtual field.
                        if (!string.IsNullOrWhiteSpace(rr.Text))
                        {
                            // ACHTUNG: Wenn mehrere Texte aus der Kopfzeile zusammen gefasst werden bekommen diese keine Seite zugewiesen
                            if (DebugTools.IsDeveloperPC())
                            {
                                if (!rr.RecognitionSource.IsImport() &&
                                    !rr.RecognitionSource.IsDatabase() &&
                                    !rr.RecognitionSource.IsValidation())
                                {
                                    var field = _fieldService.GetField(rr.FieldId);
                                    if (!field.IsVirtual)
                                    {
                                        _log.WarnFormat("Page für {0} nicht gesetzt!", rr);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //Clean up the Pages dictionary
            if (recognitionDocument.Pages != null)
            {
                // All page results, including those already in the pages before this method, get
                // their page number forced to the dictionary key and are stamped like the document
                // results, so pages and results agree before they are written. Pages also get the
                // shared date and archive id, and a doctype id of -1 when no doctype is set.
                foreach (var pageInformation in recognitionDocument.Pages)
                {
                    RecognitionPage rp = pageInformation.Value;
                    rp.Page = pageInformation.Key;
                    rp.RecognitionDate = recognitionDate;
                    rp.ArchiveId = archiveId;
                    rp.DoctypeId = rp.Doctype != null ? rp.Doctype.Id : -1;

                    foreach (var results in rp.Results.Values)
                    {
                        foreach (var rr in results)
                        {
                            rr.Page = pageInformation.Key;
                            rr.OcrSource = ocrType;
                            rr.ArchiveId = archiveId;
                            rr.ProfileId = _currentProfile.Id;
                            rr.ClientId = clientId;

                            // A result keeps an existing recognition date; only the default
                            // DateTime.MinValue is replaced.
                            if (rr.RecognitionDate == DateTime.MinValue) rr.RecognitionDate = recognitionDate;
                        }
                    }
                }
            }

            // Get write mode
            bool training = _mode == ManagerMode.Training;

            //Write pages and the results from the pages into the DB
            resultService.InsertStatisticTableData(recognitionDocument.Pages.Values.ToList(),
                                                                training,
                                                                recognitionDocument);

            //Determine the doctype
            int doctypeId = -1;
            // The archive's doctype is the DoctypeId of the result stored under "Dokumenttyp", or
            // the document's own doctype when that result is missing or negative; a DoctypeId of 0
            // on that result is kept. It is saved with SetDoctype before any final results are
            // written.
            if (recognitionDocument.Results.TryGetValue("Dokumenttyp", out var doctypeValue))
            {
                doctypeId = doctypeValue.DoctypeId;
            }

            if (doctypeId < 0)
            {
                doctypeId = recognitionDocument.GetDoctypeId();
            }

            resultService.SetDoctype(archiveId, doctypeId, false);

            var profileToUse = profileFieldIds;

            // Example: doctype 12 with fields {4, 9} makes profileToUse {4, 9}; a doctype id of 0
            // or -1 keeps the profile's field ids.
            if (doctypeId > 0)
            {
                var doctypeService = Kernel.Instance.Get<IDoctypeService>();

                var idsDoctype = doctypeService.GetFieldIdsForDoctype(doctypeId);

                profileToUse = idsDoctype;
            }

            // Script training skips the final results entirely; in that mode only pages and script
            // results are written.
            if (!(_mode == ManagerMode.ScriptTraining))
            {
                //Get final Fields
                var finalFields = fieldService.GetFields(profileFieldIds);
                // Organisation-level fields are taken from the profile's field list, not from the
                // doctype-based list, and their stored results are read back by archive and field
                // id.
                var doctypeFieldInternalNames = finalFields.Where(f => f.InternalName
                    .IsCompanyOrganizationvalreZaField()).ToArray();
                var doctypeFields = doctypeFieldInternalNames.Select(f => f.Id).ToArray();

                //Get organisatoric results from current profile fields
                var finalResultsOfCurrentOrgaLevelFields = new List<CaptureThis.Common.Recognition.RecognitionResult>();
                foreach (int id in doctypeFields)
                {
                    // Fields without a stored result are skipped, so they give WriteReceiverData
                    // nothing to copy.
                    var recognitionResult = recognitionResultService.Read(archiveId, id);
                    if (recognitionResult != null)
                    {
                        finalResultsOfCurrentOrgaLevelFields.Add(recognitionResult);
                    }
                }

                //Write statistic tables for final results only 
                var recognitionResultsForStatisticTables = recognitionDocument.Results.Values.ToList();
                // Missing ids are checked against the doctype or profile field list, so every
                // active field gets either a real result or a placeholder.
                var allMissingResultsIds = GetMissingResultIds(recognitionResultsForStatisticTables, profileToUse);
                var allMissingResults =
                    CreateMissingRecognitionResults(allMissingResultsIds, archiveId);

                // Get Receiver Data for Orga Level fields (current result can't provide these)
                WriteReceiverData(recognitionResultsForStatisticTables, finalResultsOfCurrentOrgaLevelFields,
                    training);

                // Write Results - first the tables for training result will be written
                resultService.InsertFinalStatisticTableData(
                    recognitionResultsForStatisticTables,
                    archiveId,
                    allMissingResults,
                    profileToUse,
                    training);
            }

            //Gib mir alle Ergebnisse, die von einem Script stammen.
            var scriptResults = recognitionDocument.Results.Values.Where(v => v.RecognitionSource == RecognitionSource.Script).ToList();

            //Write statistic table - only scriptresults here 
             resultService.InsertScriptStatisticTableData(
                    scriptResults,
                    archiveId,
                    profileToUse);

            sw.Stop();

            _log.InfoFormat("WriteResultsToStatisticTables in {0}", sw.Elapsed.ConvertToHumanReadableTimeDuration());
        }


        /// <summary>
        /// Copies completion text and internal value from the stored organisation-level results
        /// onto the current results with the same field id. A result counts as completed only when
        /// the copied text is not blank and the internal value is not null; outside training, a
        /// completed result is relabelled as coming from walkaway field recognition. A null or
        /// empty stored list, or a stored result with no matching current one, changes nothing.
        /// </summary>
        private void WriteReceiverData(List<CaptureThis.Common.Recognition.RecognitionResult> recognitionResults,
                                             List<CaptureThis.Common.Recognition.RecognitionResult> currentOrgaLevelResults,
                                             bool isTraining)
        {
            if (currentOrgaLevelResults == null || currentOrgaLevelResults?.Count < 1)
            {
                return;
            }
            else
            {
                foreach (CaptureThis.Common.Recognition.RecognitionResult result in currentOrgaLevelResults)
                {
                    // SingleOrDefault throws if two current results share the field id, so the
                    // list must hold at most one result per field.
                    var recognitionResult = recognitionResults.SingleOrDefault(r => r.FieldId == result.FieldId);
                    if (recognitionResult != null)
                    {
                        recognitionResult.CompletionText = result.CompletionText;
                        recognitionResult.CompletionInternalValue = result.CompletionInternalValue;
                        // Example: text "Sales" with internal value 3 gives true; text "  " or a
                        // null internal value gives false, and the copied values still overwrite
                        // the current ones.
                        recognitionResult.IsCompleted = !string.IsNullOrWhiteSpace(result.CompletionText) &&
                                                        result.CompletionInternalValue is not null;

                        if (!isTraining && recognitionResult.IsCompleted)
                        {
                            recognitionResult.RecognitionSource = RecognitionSource.WalkawayFieldRecognition;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a placeholder result with source NoResult for each missing field id, so every
        /// active field except doctype fields has a row in the final statistic tables. Each
        /// placeholder carries the current archive, client and profile and the field's doctype, is
        /// marked as not exported, is dated now and is put on page 1.
        /// </summary>
        private List<CaptureThis.Common.Recognition.RecognitionResult> CreateMissingRecognitionResults(IEnumerable<int> missingFieldIds, string archiveId)
        {
            List<CaptureThis.Common.Recognition.RecognitionResult> allRecognitionResults = new List<CaptureThis.Common.Recognition.RecognitionResult>();
            foreach (int missingId in missingFieldIds)
            {
                var field = _manager.FieldService.GetField(missingId);
                if (field.IsDoctypeField)
                {
                    // DoctypeFields werden nur in der Form erkannt oder explizit eingetragen
                    // sie werden bei jedem Dokument aufs newe von der Form überschrieben - siehe @077
                    continue;
                }
                CaptureThis.Common.Recognition.RecognitionResult allRecognitionResult = new CaptureThis.Common.Recognition.RecognitionResult(RecognitionSource.NoResult, missingId,
                    field.Name, field.InternalName);
                allRecognitionResult.ArchiveId = archiveId;
                // Without a current client the placeholder gets client id -1.
                allRecognitionResult.ClientId = _currentClient != null ? _currentClient.Id : -1;
                allRecognitionResult.DoctypeId = field.DoctypeId;
                allRecognitionResult.ProfileId = _currentProfile.Id;
                allRecognitionResult.Exported = false;
                allRecognitionResult.FieldId = missingId;
                allRecognitionResult.OcrSource = OcrType.Text;
                allRecognitionResult.RecognitionDate = DateTime.Now;
                allRecognitionResult.RecognitionSource = RecognitionSource.NoResult;
                allRecognitionResult.Page = 1;
                allRecognitionResults.Add(allRecognitionResult);
            }
            return allRecognitionResults;
        }

        /// <summary>
        /// Returns the active field ids that no result with a positive FieldId covers. Except works
        /// as a set difference and also drops duplicates: active {3, 5, 5, 7} against result field
        /// ids {0, 5} gives {3, 7}. Results with a FieldId of 0 or below never count as covering a
        /// field.
        /// </summary>
        private static List<int> GetMissingResultIds(
            IEnumerable<CaptureThis.Common.Recognition.RecognitionResult> results,
            IEnumerable<int> activeFieldIds)
        {
            List<int> missingFieldIds = activeFieldIds.Except(from x in results
                                                               where x.FieldId > 0
                                                               select x.FieldId).ToList();
            return missingFieldIds;
        }
    }
    
}
