/*
 * Loads stored recognition results for training documents into LearningFile objects and refreshes
 * their per-document statistics, reporting progress and start and completion events along the way.
 * The container-level Recognize walks the files in index order and calls RefreshFile for each one.
 * RefreshFile picks a path based on whether the container has a DMS statistic result, and both
 * paths reach the LearningFile-level Recognize. That method fetches the stored RecognitionDocument
 * by archive id, or builds a page-only placeholder, then FillLearningFilePages copies page
 * fingerprints and sender proposals into the file. The _stopRecognition flag is shared by these
 * calls: StopRecognition sets it, RefreshFile clears it on entry, and the container loop checks it
 * after each file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using valreza.AF.Common;
using valreza.AF.Common.Comparer;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Training;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using Ninject;
using valreza.Translation.Service;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Workflow;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Training;
using valreza.Translation;
using valreza.Learning.Domain.Entities;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.AF.Common.Exceptionhandling.Exceptions;


namespace valreza.Recognition.LearningSolution
{
    /// <summary>
    /// Instance state is only the stop flag, the two events and the two auto-properties. Every
    /// service is resolved from Kernel.Instance at the point of use instead of being held in a
    /// field.
    /// </summary>
    public class ManagerForTraining
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ManagerForTraining));
        /// <summary>
        /// Set by StopRecognition, cleared at the start of each RefreshFile and in the finally
        /// block of the container Recognize. Because RefreshFile clears it on entry, a stop request
        /// only takes effect if it arrives while a file is being processed.
        /// </summary>
        private bool _stopRecognition;

        /// <summary>
        /// Raised by OnDocumentRecognized after a file's document has been loaded and its
        /// statistics refreshed. The event args carry a null result set and the learning file
        /// itself.
        /// </summary>
        public event DocumentRecognitionCompletedInternalEventHandler DocumentRecognitionCompletedInternal;

        /// <summary>
        /// Raised by OnDocumentStarted before the recognition document for a file is fetched.
        /// </summary>
        public event DocumentRecognitionStartedEventHandler DocumentRecognitionStarted;

        /// <summary>
        /// Only sets the flag. The container loop sees it after the current file finishes, so work
        /// already running for that file is not interrupted.
        /// </summary>
        public void StopRecognition()
        {
            _stopRecognition = true;
        }

        /// <summary>
        /// Loads the DMS recognition document for the file's archive id and attaches it to the
        /// file. It then fills pages and statistics, initializes the relevant fields and marks the
        /// file as finished. A null file or profile throws ArgumentNullException before any service
        /// is touched.
        /// </summary>
        public RecognitionDocument Recognize(LearningFile learningFile, Profile profile, List<int> fieldIds,
            Supplier supplier, int fingerprintId)
        {
            if (learningFile == null)
                throw new ArgumentNullException("learningFile");

            if (profile == null)
                throw new ArgumentNullException("profile");

            _log.DebugFormat("Führe Erkennung aus");


            // Timing covers everything from service resolution through field initialization and is
            // logged as one performance entry.
            Stopwatch sw = new Stopwatch();
            sw.Start();

            DebugCTTools.WriteLine4Debug("FillLearningFilePages & InitializeRelevantFields for " + learningFile.ArchiveId + " started", true);
            var performanceLogger = Kernel.Instance.Get<IPerformanceLogger>();
            var recognitionDocumentService = Kernel.Instance.Get<IRecognitionDocumentService>();

            // A null result means no stored recognition exists for this archive id from the DMS
            // source.
            RecognitionDocument document = recognitionDocumentService.GetByArchiveId(learningFile.ArchiveId, RecognitionSource.DMS);
            if (document == null)
            {
                _log.InfoFormatOrConsole("Kein RecognitionDocument für {0} in der Datenbank gefunden!", learningFile.ArchiveId);
                // The placeholder has page entries but no results, so the steps below still run
                // and produce statistics for an unrecognized document.
                document = CreateDummyRecognitionDocument(learningFile, profile);
            }
            // Assigned before the page fill so the file already carries the document its pages are
            // filled from.
            learningFile.RecognitionDocument = document;
            FillLearningFilePages(learningFile, document, true, profile, fingerprintId);

            IFileService fileService = Kernel.Instance.Get<IFileService>();
            // Runs after FillLearningFilePages, so it works on a file whose pages and statistic
            // data are already filled.
            fileService.InitializeRelevantFields(learningFile, profile);

            sw.Stop();
            performanceLogger.CreateEntry("Komplettes Dokument", "Recognize", 
                "FillLearningFilePages & InitializeRelevantFields", sw.ElapsedMilliseconds, false);
            DebugCTTools.WriteLine4Debug("FillLearningFilePages & InitializeRelevantFields for " + learningFile.ArchiveId + " in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed)); //for debugging

            // These states are reached only when every step above succeeded. An exception leaves
            // the previous states and propagates to the caller, which RefreshFile catches.
            learningFile.RecognitionState = CaptureThis.Common.Recognition.RecognitionState.Finished;
            learningFile.RecognitionRequestState = RecognitionRequestState.None;

            return document;
        }

        /// <summary>
        /// Builds an empty document with the file's client and archive id and one RecognitionPage
        /// per page the multi-page service reports. When the service returns null, a single page 1
        /// is created instead. An empty but non-null reader yields a document with no pages.
        /// </summary>
        private static RecognitionDocument CreateDummyRecognitionDocument(LearningFile learningFile, Profile profile)
        {
            RecognitionDocument document = new RecognitionDocument();
            document.ClientId = learningFile.ClientId;
            document.ArchiveId = learningFile.ArchiveId;
            document.Pages = new Dictionary<int, RecognitionPage>();
            var multiPageService = Kernel.Instance.Get<IMultiPageService>();
            MultiPageResultReader multiPage = multiPageService.GetMultiPage(learningFile, profile);
            if (multiPage != null)
            {
                foreach (SinglePageResultReader singlePage in multiPage)
                {
                    var page = new RecognitionPage() { Page = singlePage.Page };
                    // Dictionary.Add throws ArgumentException if two single pages report the same
                    // page number.
                    document.Pages.Add(page.Page, page);
                }
            }
            else
            {
                var page = new RecognitionPage() { Page = 1 };
                document.Pages.Add(page.Page, page);
            }
            return document;
        }

        /// <summary>
        /// Resolves the supplier only for a positive id. RefreshFile passes -1 when the container
        /// has no supplier, which leaves the supplier null.
        /// </summary>
        public RecognitionDocument Recognize(LearningFile learningFile, Profile profile, List<int> fieldIds, 
            int supplierId, int fingerprintId)
        {
            Supplier supplier = null;

            if (supplierId > 0)
            {
                var supplierService = Kernel.Instance.Get<ISupplierService>();
                supplier = supplierService.GetSupplier(supplierId, true);
            }

            RecognitionDocument result = Recognize(learningFile, profile, fieldIds, supplier, fingerprintId);
            return result;
        }

        /// <summary>
        /// Copies per-page fingerprint data into the learning file only when the file's supplier is
        /// the supplier currently in training. It then loads the profile's doctypes and lets the
        /// file service fill statistic data. Finally it passes sender proposals to the
        /// supplier-number and sender-group fields and drops learning-rule results that the
        /// document no longer supports. A null file or document throws.
        /// </summary>
        public void FillLearningFilePages(LearningFile learningFile, RecognitionDocument document, bool updateFields, Profile profile, int fingerprintId)
        {
            if (learningFile == null)
                throw new ArgumentNullException("learningFile");

            if (document == null)
                throw new ArgumentNullException("document");

            // Makes sure Pages exists so that missing page entries can be added in the loop below.
            if (learningFile.Pages == null)
                learningFile.Pages = new Dictionary<int, LearningFilePage>();

            // Runs first so that document.FreeformProposalsForSupplier is set before the field
            // loop at the end copies it.
            FillSenderFreeformProposals(document);

            var session = Kernel.Instance.Get<ITrainingSession>();

            // wenn der aktuelle Absender NICHT im Training gesetzt ist, werden keine Vorschläge ermittelt.
            if (session.CurrentSupplierInTraining != null
                && learningFile.Supplier != null
                && learningFile.Supplier.Id == session.CurrentSupplierInTraining.Id)
            {
                var fingerprintService = Kernel.Instance.Get<IFingerprintService>();
                // All variant fingerprints of the file's supplier, used to reject page
                // fingerprints that belong to another sender. When this list is empty, any
                // positive recognized id is accepted.
                List<IFingerprint> existingFingerprints = fingerprintService.GetVariantFingerprintsForSupplier(learningFile.Supplier.Id);

                if (!existingFingerprints.Any())
                {
                    _log.InfoFormat("Bisher noch kein Fingerprint für Absender '{0}' vorhanden!", session.CurrentSupplierInTraining.FullName);
                }

                foreach (KeyValuePair<int, RecognitionPage> kvp in document.Pages)
                {
                    int page = kvp.Key;
                    DebugCTTools.WriteLine4Debug(string.Format("FillLearningFilePages for {0} started", page), true);
                    LearningFilePage filePage = null;
                    var docPage = kvp.Value;
                    // Missing pages are created here. Existing entries are reused and only the
                    // properties assigned below are overwritten.
                    if (!learningFile.Pages.ContainsKey(page))
                    {
                        filePage = new LearningFilePage();
                        filePage.Page = page;
                        learningFile.Pages.Add(page, filePage);
                    }

                    filePage = learningFile.Pages[page];
                    filePage.DmsFingerprint = docPage.DmsFingerprint;
                    // 0 stands for "no variant fingerprint matched on this page" and is handled by
                    // the first branch below.
                    int fingerprintIdFromRecognition = docPage.FingerprintByVariantFingerprint != null ? docPage.FingerprintByVariantFingerprint.Id : 0;

                    // Example: with existing ids {5, 7}, a recognized 7 is stored and a recognized
                    // 9 is only warned about, leaving FingerprintId unchanged. With no existing
                    // fingerprints, a recognized 9 is stored.
                    if (fingerprintIdFromRecognition <= 0)
                    {   // für diese Seite wurde kein Fingerprint bei der Erkennung ausgewählt
                        _log.InfoFormat("Kein Fingerprint für Seite {0} erkannt!", docPage.Page);
                    }
                    else if (existingFingerprints.Any()
                        && existingFingerprints.All(x => x.Id != fingerprintIdFromRecognition))
                    {   // der ausgewählte Fingerprint ist scheinbar für einen anderen Absender hinterlegt!
                        _log.WarnFormat("Falscher Fingerprint erkannt ({0})! Wert darf nicht für das Training zur Verfügung stellt werden!", fingerprintIdFromRecognition);
                    }
                    else
                    {   // Fingerprint-ID setzen, wenn ein Fingerprint von der Recognition gefunden wurde und der Fingerprint zum Absender gehört.
                        filePage.FingerprintId = fingerprintIdFromRecognition;
                    }

                    // Der DoctypeFingerprint nur übernehmen wenn auch ein Fingerprint gefunden wurde!
                    if (filePage.DmsFingerprint != null || filePage.FingerprintId > 0)
                    {
                        // When neither fingerprint is present, the earlier DoctypeFingerprintId
                        // stays. When one is present but the page has no doctype fingerprint, the
                        // value is reset to 0.
                        filePage.DoctypeFingerprintId = docPage.DoctypeFingerprint != null ? docPage.DoctypeFingerprint.Id : 0;
                    }
                    DebugCTTools.WriteLine4Debug(string.Format("FillLearningFilePages for {0} finished", page), true);
                }
            }
            else if (session.CurrentSupplierInTraining != null && learningFile.Supplier != null)
            {
                // Only logged when both suppliers exist and differ. If either one is null, nothing
                // is logged and no page data is copied.
                _log.ErrorFormat("Absender des Dokuments passt nicht zum Absender im Training (SupplierIDs:{0} vs {1})", learningFile.Supplier.Id, session.CurrentSupplierInTraining.Id);
            }

            var fileService = Kernel.Instance.Get<IFileService>();
            var workflowSettings = Kernel.Instance.Get<LearningSettings>();

            var doctypes = new List<Doctype>();

            var doctypeService = Kernel.Instance.Get<IDoctypeService>();

            // Doctypes that cannot be found are logged and skipped, so the list can be shorter
            // than profile.DoctypeIds.
            foreach (int docTypeId in profile.DoctypeIds)
            {
                try
                {
                    var doctype = doctypeService.GetDoctype(docTypeId);
                    doctypes.Add(doctype);
                }
                catch (EntityNotFoundException ex)
                {
                    _log.Error(ex);
                }
            }

            // Receives the fingerprintId given by the caller, not the per-page ids set above.
            fileService.FillStatisticData(learningFile, profile, document, 
                workflowSettings.UseWorkflow, doctypes, fingerprintId);

            var clientService = Kernel.Instance.Get<IClientService>();
            // Either field lookup can return null. The null checks in the loop then skip that
            // match.
            var supplierNumberField = clientService.GetSupplierNumberField(profile.Id);

            var fieldService = Kernel.Instance.Get<IFieldService>();
            var senderGroupField = fieldService.GetFieldByInternalName("SenderGroup");

            // Only properties of the values are assigned, and the dictionary itself is never
            // changed, so enumerating its keys stays valid.
            foreach (var fieldId in learningFile.Fields.Keys)
            {
                var fieldValue = learningFile.Fields[fieldId];
                if (supplierNumberField != null && supplierNumberField.Id == fieldId)
                {
                    // The supplier-number field and the sender-group field both get the same list
                    // instance from the document.
                    fieldValue.FreeformProposalsForSupplier = document.FreeformProposalsForSupplier;
                }

                else if (senderGroupField != null && senderGroupField.Id == fieldId)
                {
                    fieldValue.FreeformProposalsForSupplier = document.FreeformProposalsForSupplier;
                }

                // A learning-rule result is kept only while the document still has a result for
                // the same field. Example: field 12 has an exported learning-rule result and no
                // document result with FieldId 12, so it is cleared. An empty Results collection
                // clears every such result.
                if (fieldValue.ExportedResult != null && fieldValue.ExportedResult.RecognitionType == RecognitionType.LearningRule)
                {
                    var res = document.Results.All(v => v.Value.FieldId != fieldId);
                    if (res)
                    {
                        fieldValue.ExportedResult = null;
                    }
                }
            }
        }

        /// <summary>
        /// Resets the proposals to an empty list. If the result service has a sender proposal for
        /// the archive id, it takes the OCR items of the page with the most items and trims
        /// trailing punctuation from each one. Any exception is logged and swallowed, leaving the
        /// list that was last assigned.
        /// </summary>
        private static void FillSenderFreeformProposals(RecognitionDocument document)
        {
            try
            {
                // The barcode is only used in the debug output.
                string barcode = document.GetBarcode();
                DebugCTTools.WriteLine4Debug("FillSenderFreeformProposals for " + barcode + " started" , true);

                document.FreeformProposalsForSupplier = new List<OcrItem>();

                var resultService = Kernel.Instance.Get<IResultService>();
                SenderFreeformProposal cadoBoxProposal = resultService.GetById(document.ArchiveId);

                if (cadoBoxProposal != null)
                {
                    // wir suchen nach der Seite mit den meisten OCR-Texten
                    var page = cadoBoxProposal.OcrItems
                        .GroupBy(x => x.Page)
                        .OrderByDescending(x => x.Count())
                        .FirstOrDefault();

                    // Null only when the proposal has no OCR items. On a tie in item count,
                    // OrderByDescending is stable, so the group whose page appears first in
                    // OcrItems wins.
                    if (page != null)
                    {
                        List<OcrItem> items = page.ToList();
                    
                        // The list holds the same OcrItem objects as the proposal, so the text
                        // normalization below also changes those objects.
                        document.FreeformProposalsForSupplier = items;

                        // am Zeilenende ein Leerzeichen mit bis zu zwei Sonderzeichen rausschneiden
                        foreach (var proposal in document.FreeformProposalsForSupplier)
                        {
                            // Removes a space followed by one or two non-alphanumeric characters
                            // at the end. Example: "Total :" becomes "Total", while "Invoice ..."
                            // stays unchanged because three dots do not fit {1,2}.
                            string normalized = System.Text.RegularExpressions
                                .Regex.Replace(proposal.Text, " [^A-Za-z0-9]{1,2}$", "");
                            if (normalized != proposal.Text)
                            {
                                _log.InfoFormat(
                                        "Normalized: {0} to {1}",
                                        proposal.Text,
                                        normalized);
                                proposal.Text = normalized;
                            }
                        }
                    }
                }

                DebugCTTools.WriteLine4Debug("FillSenderFreeformProposals for " + barcode + " finished" , true);
            }
            catch(Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Processes the container's files in index order and reports progress after each one. The
        /// file count is read once, so files added during the run are not processed. Exceptions
        /// from a single file are logged and the loop continues. A null container or profile throws
        /// before any progress is shown.
        /// </summary>
        public void Recognize(LearingFileContainer container, Profile profile, List<int> fieldIds, int fingerprintId)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            if (profile == null)
            {
                throw new ArgumentNullException("profile");
            }

            var translationService = Kernel.Instance.Get<ITranslationService>();
            var eventManager = Kernel.Instance.Get<IEventManager>();
            var sw = Stopwatch.StartNew();
            try
            {
                int processed = 0;
                eventManager.OnProgressStarts(translationService.Translate(TranslationKeys.Lade_erkannte_Daten) + "...", false, false);
                string fileText = translationService.Translate(TranslationKeys.File);
                int count = container.Files.Count;

                while (processed < count)
                {
                    try
                    {
                        var learningFile = container.Files[processed];

                        // True means a stop was requested while this file was processed. Returning
                        // skips the progress report, and the finally block still ends the progress
                        // display.
                        if (RefreshFile(learningFile, profile, fieldIds, container, fingerprintId))
                        {
                            return;
                        }
                        // Checked again in case the flag was set after RefreshFile returned.
                        if (_stopRecognition)
                        {
                            return;
                        }

                        string archiveId = learningFile.ArchiveId;
                        string originalfilename = Path.GetFileName(learningFile.Originalfilename);
                        string message;
                        // The original file name is preferred for the status text. The archive id
                        // is used when there is no name.
                        if (!string.IsNullOrWhiteSpace(originalfilename))
                        {
                            message = fileText + " : " + originalfilename;
                        }
                        else
                        {
                            message = fileText + " : " + archiveId;
                        }

                        // Decimal arithmetic avoids integer division. Example: processed 2 of
                        // count 8 gives (3 / 8) * 100 = 37.5 before rounding to a whole percent.
                        var percent = (int)((processed + 1M) / count * 100.0M).Round(0, RoundingMode.Normal);
                        string statusMessage = string.Format("{0}: {1:N0}% ({2}/{3})", message, percent, processed + 1, count);
                        DebugCTTools.WriteLine4Debug("RefreshFile(Values+Statistic):" + statusMessage); //for debugging

                        eventManager.OnReportProgress(statusMessage, percent);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                    // Incremented after the catch, so a file that throws is skipped and never
                    // retried.
                    processed++;
                }
                sw.Stop();
                // The zero guard prevents division by zero for an empty container. The result is a
                // whole-millisecond average per file.
                var elapsedms = count > 0 ? sw.ElapsedMilliseconds / count : 0;

                DebugCTTools.WriteLine4Debug(string.Format("RefreshFile(Values+Statistic): {0}ms per File", elapsedms)); //for debugging
                if (_log.IsInfoEnabled)
                {
                    string timeDuration = HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed.TotalSeconds);
                    _log.InfoFormatOrConsole(string.Format("Refresh {0} Files(Values+Statistic) in {1}", count, timeDuration));
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // Only setup failures reach this block, such as translation or starting the
                // progress display, since per-file exceptions are caught inside the loop. They are
                // logged and rethrown.
                throw;
            }
            finally
            {
                // Reset here so the next run does not start with a pending stop from this one.
                _stopRecognition = false;
                string statusMessage = translationService.Translate(TranslationKeys.Laden_der_Daten_abgeschlossen);
                eventManager.OnProgressEnds(statusMessage);
            }
        }

        /// <summary>
        /// Returns true only when a stop was requested while this file was processed. It returns
        /// false for a null container and for any error other than XmlException, which is logged.
        /// The stop flag is cleared on entry.
        /// </summary>
        public bool RefreshFile(LearningFile learningFile, Profile profile, List<int> fieldIds, LearingFileContainer learingFileContainer, int fingerprintId)
        {
            DebugCTTools.WriteLine4Debug(string.Format("Start {0}.RefreshFile: {1}", "ManagerForTraining", learningFile)); //for debugging
            _stopRecognition = false;
            try
            {
                // With no container, no events are raised and no document is loaded.
                if (learingFileContainer == null)
                {
                    return false;
                }

                // Pumps the Windows Forms message queue so pending UI input, such as a call to
                // StopRecognition, can be handled before the next load.
                Application.DoEvents();
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                OnDocumentStarted(learningFile.Filepath, learningFile);

                // A container with a DMS statistic result uses the DMS path with a null supplier.
                // Otherwise the container's supplier id is passed, or -1 when it has none.
                TrainControlMode mode = (learingFileContainer.DmsStatResult != null) ? TrainControlMode.DmsTraining : TrainControlMode.CadoBox;
                RecognitionDocument document = null;

                switch (mode)
                {
                    case TrainControlMode.DmsTraining:
                        document = Recognize(learningFile, profile, fieldIds, (Supplier)null, fingerprintId);
                        break;

                    case TrainControlMode.CadoBox:
                        int supplierId = -1;
                        if (learingFileContainer.Supplier != null)
                            supplierId = learingFileContainer.Supplier.Id;

                        document = Recognize(learningFile, profile, fieldIds, supplierId, fingerprintId);
                        break;

                    default:
                        {
                            throw new NotSupportedException(mode.ToString());
                        }
                }
                stopwatch.Stop();
                // The performance entry and the logger's archive id are recorded only on a
                // developer machine.
                if (DebugTools.IsDeveloperPC())
                {
                    var performanceLogger = Kernel.Instance.Get<IPerformanceLogger>();
                    performanceLogger.CreateEntry("Root",
                        "Komplettes Dokument",
                        "ArchiveId: " + learningFile.ArchiveId,
                         stopwatch.ElapsedMilliseconds, false);
                    performanceLogger.ArchiveId = learningFile.ArchiveId;

                    DebugCTTools.WriteLine4Debug(string.Format("End {0}.RefreshFile: {1} in {2}ms", "ManagerForTraining", learningFile.ArchiveId, stopwatch.ElapsedMilliseconds)); //for debugging
                }

                // Errors in the statistic refresh are logged inside that method, so they do not
                // prevent the completion event below.
                RefreshStatisticForDocument(learningFile, profile);

                OnDocumentRecognized(learningFile.Filepath, document.Pages.Count, stopwatch.ElapsedMilliseconds, learningFile);
            }
            catch (XmlException)
            {
                // An XmlException anywhere in the load removes the file from the container through
                // the file service. Execution then falls through to the stop check.
                var fileService = Kernel.Instance.Get<IFileService>();
                fileService.RemoveFile(learingFileContainer, learningFile, profile.Id);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }

            if (_stopRecognition)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// With a supplier, loads overview data for this single archive id, as a sender group when
        /// the supplier is flagged as one. Without a supplier, an empty container is used. The
        /// status strings are then set to "OK" or "NOK". Any exception, including a null overview
        /// container, is logged and the previous statuses stay.
        /// </summary>
        public void RefreshStatisticForDocument(LearningFile learningFile, Profile profile)
        {
            if (learningFile == null)
                throw new ArgumentNullException("learningFile");

            try
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();

                var statisticService = Kernel.Instance.Get<IStatisticService>();

                if (learningFile.Supplier != null)
                {
                    AddressType addressType = AddressType.Sender;
                    if (learningFile.Supplier.IsSenderGroup)
                        addressType = AddressType.SenderGroup;

                    var archiveIds = new List<string> { learningFile.ArchiveId };
                    StatisticOverviewDataContainer overviewData = statisticService.GetStatisticOverviewDataForLearningTool(
                        learningFile.Supplier, profile.Id, learningFile.ClientId, addressType, archiveIds);

                    learningFile.OverviewDatas = overviewData;

                }
                else
                { 
                    learningFile.OverviewDatas = new StatisticOverviewDataContainer();
                }

                bool docFields = learningFile.OverviewDatas.AllDocumentFieldsAreOK;
                bool ruleFields = learningFile.OverviewDatas.AllRuleFieldsAreOK;
                learningFile.DocumentFieldStatus = docFields ? "OK" : "NOK";
                learningFile.RuleFieldStatus = ruleFields ? "OK" : "NOK";

                sw.Stop();
                DebugCTTools.WriteLine4Debug("RefreshStatisticForDocument: " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed)); //for debugging
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

        }

        public DateTime CurrentReleaseDate { get; set; }

        /// <summary>
        /// Logs the page count and duration, then raises DocumentRecognitionCompletedInternal with
        /// a null result set. Nothing happens beyond logging when no handler is attached.
        /// </summary>
        private void OnDocumentRecognized(string image, int pageCount, long elapsedMilliseconds, LearningFile learningFile)
        {
            _log.InfoFormat(
                "Rec completed (internal) for Image:{0} with {1} Pages in {2}ms",
                image,
                pageCount,
                elapsedMilliseconds);

            if (DocumentRecognitionCompletedInternal != null)
            {
                DocumentRecognitionCompletedInternal(
                    this,
                    new DocumentRecognitionCompletedEventArgs(image, pageCount, elapsedMilliseconds, (RecognitionResultSetBase)null, learningFile));
            }
        }

        /// <summary>
        /// Logs the image path and raises DocumentRecognitionStarted, but only when a handler is
        /// attached.
        /// </summary>
        private void OnDocumentStarted(string image, LearningFile learningFile)
        {
            _log.InfoFormat("Rec started for Image:{0}", image);

            if (DocumentRecognitionStarted != null)
            {
                DocumentRecognitionStarted(
                    this,
                    new DocumentRecognitionStartedEventArgs(image, learningFile));
            }
        }

        public ManagerMode Mode { get; set; }
    }
}
