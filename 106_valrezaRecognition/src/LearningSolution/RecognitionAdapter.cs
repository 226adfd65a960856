/*
 * Runs recognition for one document container by handling each of its files on a separate working
 * copy of a shared RecognitionDocument. It then merges those copies and runs a final address and
 * completion phase on the merged result. Image-like files go through OCR, full-text,
 * training-rule, freeform and address steps, while classified XML files are read by
 * XmlRecognitionManager and have their tax, net and VAT head data regrouped into three rate slots.
 * The RecognitionManager passed in carries per-file state such as DocumentFile, OriginalFileName
 * and OcrResults, and client and supplier are passed by ref, so a value found for one file is what
 * the next file starts with. Per-file failures are logged and collected in Exceptions, while a
 * StatisticServiceQueueAbortedException stops the whole run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Addresses;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.ElectronicDataInterchange.SchemaMapper;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Recognition;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Reports;
using valreza.Learning.Core.Services.SupplierFinder;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.ImproveAndNormalize;
using valreza.Recognition.XmlRecognition;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Ninject;

namespace valreza.Recognition.LearningSolution
{
    /// <summary>
    /// Apart from Exceptions and the log service, all state a run needs arrives as a parameter or
    /// is fetched from IoC_Kernel.Kernel.Instance, so a caller must read Exceptions before starting
    /// the next RecognizeDocumentFiles on the same instance.
    /// </summary>
    public class RecognitionAdapter
    {
        private const bool FOR_EXPORT = true;
        private const bool NOT_FOR_EXPORT = false;
        private const bool FOR_COMPLETION = true;
        private const bool NOT_FOR_COMPLETION = false;

        private static readonly ILog Log = LogManager.GetLogger(typeof(RecognitionAdapter));

        /// <summary>
        /// Returns the merged document. Files are handled in list order, and each usable file gets
        /// its own working copy. Those copies are folded back into the returned document only after
        /// the loop, followed once by MethodenBloecke4bUndC. A file that fails is skipped after
        /// logging, so the result can come from a subset of the files, and callers find the
        /// failures in Exceptions. The ref updates to client and supplier stay local to this call
        /// and are not returned.
        /// </summary>
        public RecognitionDocument RecognizeDocumentFiles(IList<DocumentContainerFile> documentContainerFiles,
            string archiveId, string barcode, Client client, Profile profile, Supplier supplier,
            bool recognizeWithClientFunctions, bool withSupplier, DocumentContainer documentContainer,
            bool writeTimeLog, RecognitionSettings recognitionSettings, IFieldService fieldService,
            RecognitionManager recognitionManager, ITranslationService translationService)
        {
            // Exceptions reports only the failures of this call, so earlier entries are dropped
            // first.
            Exceptions.Clear();
            // Working copies to merge into recognitionDocument after the loop: recognizable files
            // are added before their processing starts, XML files only after it succeeds.
            var addToList = new List<RecognitionDocument>();

            var recognitionDocument = recognitionManager.NewCreateNewRecognitioDocument(archiveId, client, profile, String.Empty,
                recognitionManager.StatisticServiceQueueDocument, recognitionManager.Mode);

            // recognitionDocument is the aggregate: it is marked final and has no file type of its
            // own, while each working copy gets the real type of its file below.
            recognitionDocument.IsFinal = true;
            recognitionDocument.FileType = FileType.Unknown;

            recognitionDocument.DocumentContainer = documentContainer;
            // These three calls set up the manager for the aggregate before any file is read;
            // MethodenBlock1 takes client by ref and may replace it, and that client is what the
            // first file starts with.
            recognitionManager.NewInitializeRecognitionmanager(profile, null, client, recognitionDocument);
            recognitionManager.MethodenBlock1(recognitionDocument, ref client, profile, supplier);
            recognitionManager.InitializeTranslation();
            RecognitionDocument workingRecognitionDocument = null;
            // Filled by ProcessXmlFile with readable renderings of XML files, which are written
            // into documentContainer.DocumentFiles after the loop.
            var humanReadableRepresentationDocumentContainerFiles = new List<DocumentContainerFile>();
            foreach (var documentContainerFile in documentContainerFiles) //Iteration für mehrere Files eines Dokuments
            {
                var stopWatch = Stopwatch.StartNew();
                try
                {
                    var fileType = documentContainerFile.GetFileType();

                    // Text, HTML and report XML files are other views of the same document and are
                    // never recognized; continue skips the rest of the body, including the timing
                    // log at its end.
                    switch (fileType)
                    {
                        case FileType.Txt:
                        case FileType.Html:
                        case FileType.ReportXml:
                            Log.Debug($"DocumentContainerFile-Format: {documentContainerFile} is an alternative representation. Not used for recognition.");
                            continue;
                    }

                    // Cii and Ubl files are passed over silently, without any log entry.
                    if (fileType == FileType.Cii || fileType == FileType.Ubl)
                    {
                        continue;
                    }
                    // A file must be exactly one of recognizable or classified XML; a file that is
                    // neither, or both, is logged as an error and skipped.
                    var recognizableFile = documentContainerFile.IsRecognizableFile(); //FileType.Pdf, FileType.ScanPhone, FileType.Tif,...
                    var xmlFile = documentContainerFile.IsClassifiedXml(); //FileType.CIT
                    if (!recognizableFile && !xmlFile)
                    {
                        Log.ErrorFormatOrConsole("Unsupported DocumentContainerFile-Format: {0} (!IsRecognizableFile && !IsClassifiedXml)",
                            documentContainerFile);
                        continue;
                    }
                    else if (recognizableFile && xmlFile)
                    {
                        Log.ErrorFormatOrConsole("Unsupported DocumentContainerFile-Format: {0} (IsRecognizableFile && IsClassifiedXml)",
                            documentContainerFile);
                        continue;
                    }

                    // Recognizable attachments are skipped, but an XML file flagged as attachment
                    // still goes through the XML path.
                    if(documentContainerFile.IsAttachment && recognizableFile)
                    {
                        Log.Debug("Document is an HumanReadable - Attachment. Not used for recognition.");
                        continue;
                    }

                    Log.InfoFormatOrConsole("Process DocumentContainerFile: {0}", documentContainerFile);

                    // Each file works on its own copy, seeded with the aggregate's final results,
                    // so values known before this file are available to its recognition; IsFinal
                    // false marks the copy as intermediate until it is merged.
                    workingRecognitionDocument = recognitionDocument.CreateCopy();
                    workingRecognitionDocument.ImportFinalResults(recognitionDocument, profile); //workingRecognitionDocument=Var für Iteration
                    workingRecognitionDocument.IsFinal = false;
                    workingRecognitionDocument.FileType = fileType;

                    // Per-file inputs are stored on the shared manager and overwritten for each
                    // file, so anything reading them later sees only the last processed file.
                    recognitionManager.DocumentFile = documentContainerFile.FileContent;
                    recognitionManager.OriginalFileName = documentContainerFile.OriginHint;

                    // This container is used by the XML path; the recognizable path builds its own
                    // inside MethodenBloecke2.
                    var recognitionContainer = recognitionManager.GetRecognitionContainer(workingRecognitionDocument, client,
                        profile, supplier);

                    if (recognizableFile)
                    {
                        // Added before processing, so the copy is still merged after the loop even
                        // if a later step for this file throws.
                        addToList.Add(workingRecognitionDocument);
                        MethodenBloecke2(documentContainerFile, profile, recognizeWithClientFunctions, withSupplier,
                            documentContainer, workingRecognitionDocument, ref client, ref supplier, writeTimeLog, recognitionSettings,
                            recognitionManager); //Information gathering
                        // Must follow MethodenBloecke2, because CreateOcr there is what fills
                        // recognitionManager.OcrResults.
                        InitPageCount(documentContainerFile, recognitionManager);
                    }
                    if (xmlFile)
                    {
                        // The XML path builds a new freeform recognition and XML manager for each
                        // file; ProcessXmlFile may replace workingRecognitionDocument through ref
                        // and adds any readable renderings to the list.
                        var recognition = new XmlFreeformRecognition();
                        var xmlRecognitionManager = new XmlRecognitionManager(fieldService, recognition,
                            profile,translationService);
                        xmlRecognitionManager.ProcessXmlFile(recognitionContainer, documentContainerFile, ref workingRecognitionDocument, ref humanReadableRepresentationDocumentContainerFiles);
                        // Added only after ProcessXmlFile returns, so the list holds the possibly
                        // replaced document and a failing XML file contributes nothing.
                        addToList.Add(workingRecognitionDocument);
                    }

                    // Rebuilt because the XML path may have replaced the working document, and
                    // MethodenBloecke2 may have changed client or supplier by ref.
                    recognitionContainer = recognitionManager.GetRecognitionContainer(workingRecognitionDocument, client,
                        profile, supplier);
                    // All database work of this file's address and training phase shares one unit
                    // of work, which is committed only when every step inside has succeeded.
                    using (var uow = recognitionManager.GetNewUnitOfWork())
                    {
                        var performanceLogger = IoC_Kernel.Kernel.Instance.Get<IPerformanceLogger>();
                        var stopwatch = new Stopwatch();
                        stopwatch.Start();
                        // First address pass, with final false; it may replace supplier and client
                        // and set the document's ClientId.
                        MethodenBlock4a(profile, recognizeWithClientFunctions, withSupplier, documentContainer, workingRecognitionDocument,
                            ref client, ref supplier, writeTimeLog, recognitionSettings, uow, recognitionContainer, performanceLogger, recognitionManager, false);
                        stopwatch.Stop();

                        if (DebugTools.IsDeveloperPC())
                        {
                            Log.Debug($"MethodenBlock4a: {documentContainerFile} {HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopwatch.Elapsed)}");
                        }

                        // Only a warning: a document without a recognized client is still
                        // processed further.
                        if (workingRecognitionDocument.ClientId <= 0) //Check if Client is Recognized
                        {
                            Log.Warn("ClientId für RecognitionDocument wurde nicht erkannt!");
                        }

                        // For a recognizable file whose training has not run yet, training rules
                        // are applied again after the first address pass, and address recognition
                        // is repeated with final true only if a supplier was found.
                        if (!workingRecognitionDocument.TrainingAlreadyExecuted)
                        {
                            if (recognizableFile)
                            {
                                MethodenBlock2b(documentContainerFile, profile, recognizeWithClientFunctions, withSupplier,
                                    documentContainer, workingRecognitionDocument, ref client, ref supplier, writeTimeLog,
                                    recognitionSettings, uow, recognitionContainer, performanceLogger,
                                    recognitionManager);

                                if (recognitionContainer.Supplier != null)
                                {
                                    MethodenBlock4a(profile, recognizeWithClientFunctions, withSupplier, documentContainer, workingRecognitionDocument,
                                        ref client, ref supplier, writeTimeLog, recognitionSettings, uow, recognitionContainer, performanceLogger, recognitionManager, true);
                                }
                            }
                        }
                        // XML head data is regrouped into the tax-rate slots before the commit.
                        if(xmlFile)
                        {
                            SetHeadDataAmountValues(profile, workingRecognitionDocument);
                        }
                        uow.Commit();
                    }

                    // These run outside the unit of work and in this order;
                    // UpdateFormalCheckResults comes last, so the container's formal-check values
                    // overwrite whatever recognition produced.
                    SyncCompanyOu3AndClient(profile, workingRecognitionDocument, fieldService);

                    InitDocumentPagesNew(documentContainerFile, workingRecognitionDocument);

                    UpdateFormalCheckResults(workingRecognitionDocument); //Updates DataObject.Results with Results from documentContainer/FormalCheck
                }
                catch (StatisticServiceQueueAbortedException cancelEx)
                {
                    // An abort of the statistics queue is logged and rethrown, which ends the
                    // whole call: no later file is processed and nothing is merged.
                    Log.Info($"Skip Training: {cancelEx.Message} on {documentContainerFile}", cancelEx);
                    throw;
                }
                catch (Exception exc)
                {
                    // Any other failure is logged, written to the log service with the archive id
                    // and barcode, and recorded in Exceptions; the loop then goes on with the next
                    // file.
                    Log.Error($"Error {exc.Message} on {documentContainerFile} Details: {exc.StackTrace}", exc);
                    _logService.Insert(archiveId, exc.Message, barcode, "Error", EnvironmentTools.UserName, LogServiceStationNames.GetStationNameByManagerMode(recognitionManager.Mode));

                    Exceptions.Add(exc);
                }
                // Logged for every file not skipped with continue, including files that failed.
                Log.DebugFormatOrConsole("Process: {0} in {1}", documentContainerFile, HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopWatch.Elapsed));
            }

            // A rendering replaces the content of the container file with the same FileName, or is
            // appended when no name matches, so a rendering already in the container is refreshed
            // rather than added again.
            foreach (var humanReadableRepresentationDocumentContainerFile in humanReadableRepresentationDocumentContainerFiles)
            {
                var existingFile = documentContainer.DocumentFiles.FirstOrDefault(x =>
                    x.FileName == humanReadableRepresentationDocumentContainerFile.FileName);
                if (existingFile != null)
                {
                    existingFile.FileContent = humanReadableRepresentationDocumentContainerFile.FileContent;
                }
                else
                {
                    documentContainer.DocumentFiles.Add(humanReadableRepresentationDocumentContainerFile);
                }

                Log.Debug("VALREZA HumanReadableEdiFileRepresentation Filenmame:"+humanReadableRepresentationDocumentContainerFile.FileName + ", " +
                          $"RowId:{humanReadableRepresentationDocumentContainerFile.RowId} " +
                          "dem DocumentFiles hinzugefügt");
            }

            // Working copies are merged in the order they were added, which follows the order of
            // documentContainerFiles.
            foreach (var workingRecognitionDocumentToAdd in addToList) //Warum wird das hier gemacht und nicht nachdem importResult gemacht wird?
            {
                recognitionDocument.ImportResultsAndTables(workingRecognitionDocumentToAdd, profile);
            }

            // Set again before the final phase, which works on the merged aggregate.
            recognitionDocument.IsFinal = true; //Final

            // The final receiver, sender and completion steps run once on the aggregate, even when
            // every file was skipped or failed.
            MethodenBloecke4bUndC(profile, recognizeWithClientFunctions, withSupplier, documentContainer, recognitionDocument,
                ref client, ref supplier, writeTimeLog, recognitionSettings, recognitionManager, documentContainerFiles);
          return recognitionDocument;
        }

        /// <summary>
        /// Rebuilds the nine TaxRate, VAT and Net head fields of an XML document from its per-line
        /// results, writing each line into every slot whose configured rate or alternative equals
        /// the line's rate. If the three result lists differ in length, the method logs an error
        /// and leaves head data unchanged.
        /// </summary>
        private void SetHeadDataAmountValues(Profile profile, RecognitionDocument workingRecognitionDocument)
        {
            // A field the field service does not know comes back null; its removal and its results
            // are then skipped.
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var taxRate1Field = fieldService.GetFieldByInternalName("TaxRate1");
            var taxRate2Field = fieldService.GetFieldByInternalName("TaxRate2");
            var taxRate3Field = fieldService.GetFieldByInternalName("TaxRate3");
            var vat1Field = fieldService.GetFieldByInternalName("VAT");
            var vat2Field = fieldService.GetFieldByInternalName("VAT2");
            var vat3Field = fieldService.GetFieldByInternalName("VAT3");
            var netTotal1Field = fieldService.GetFieldByInternalName("Net");
            var netTotal2Field = fieldService.GetFieldByInternalName("Net2");
            var netTotal3Field = fieldService.GetFieldByInternalName("Net3");

            var taxRateService = IoC_Kernel.Kernel.Instance.Get<ITaxRateService>();
            // Slot rates come from the profile and the document's client.
            var taxRateContainer = taxRateService.GetTaxRateContainer(profile, workingRecognitionDocument.ClientId);

            // ToList takes snapshots of the per-line results before RemoveDataForField below
            // clears TaxRate1, Net and VAT, which are also slot 1's own fields. The same index in
            // each list is treated as the same tax line.
            var taxRateResults = workingRecognitionDocument.XmlDefaultMappingData.HeadData.GetAllRecognitionResultsByName("TaxRate1").ToList();
            var netAmountResults = workingRecognitionDocument.XmlDefaultMappingData.HeadData.GetAllRecognitionResultsByName("Net").ToList();
            var vatAmountResults = workingRecognitionDocument.XmlDefaultMappingData.HeadData.GetAllRecognitionResultsByName("VAT").ToList();
            // Example: two rates, two VAT amounts and one net amount are a mismatch, so the method
            // returns before removing anything.
            if (taxRateResults.Count != vatAmountResults.Count || taxRateResults.Count != netAmountResults.Count)
            {
                Log.Error($"Die Anzahl der ausgelesenen Steuersätze, Steuerbeträge und Nettobeträge und Steuern passt nicht überein. Es gibt {taxRateResults.Count} Steuersätze, " +
                          $"{vatAmountResults.Count} Steuerbeträge und {netAmountResults.Count} Nettobeträge");
                return;
            }

            // All nine slot fields are cleared before any of them is filled, so a slot that no
            // line matches ends up empty.
            if (taxRate1Field != null)
            {
                workingRecognitionDocument.XmlDefaultMappingData.HeadData.RemoveDataForField(taxRate1Field);
            }
            if (taxRate2Field != null)
            {
                workingRecognitionDocument.XmlDefaultMappingData.HeadData.RemoveDataForField(taxRate2Field);
            }
            if (taxRate3Field != null)
            {
                workingRecognitionDocument.XmlDefaultMappingData.HeadData.RemoveDataForField(taxRate3Field);
            }
            if (vat1Field != null)
            {
                workingRecognitionDocument.XmlDefaultMappingData.HeadData.RemoveDataForField(vat1Field);
            }
            if (vat2Field != null)
            {
                workingRecognitionDocument.XmlDefaultMappingData.HeadData.RemoveDataForField(vat2Field);
            }
            if (vat3Field != null)
            {
                workingRecognitionDocument.XmlDefaultMappingData.HeadData.RemoveDataForField(vat3Field);
            }
            if (netTotal1Field != null)
            {
                workingRecognitionDocument.XmlDefaultMappingData.HeadData.RemoveDataForField(netTotal1Field);
            }
            if (netTotal2Field != null)
            {
                workingRecognitionDocument.XmlDefaultMappingData.HeadData.RemoveDataForField(netTotal2Field);
            }
            if (netTotal3Field != null)
            {
                workingRecognitionDocument.XmlDefaultMappingData.HeadData.RemoveDataForField(netTotal3Field);
            }

            for (var i = 0; i < taxRateResults.Count; i++)
            {
                CreateResultsByTaxRate(workingRecognitionDocument.XmlDefaultMappingData.HeadData, i, taxRateContainer.TaxRate1, taxRateContainer.TaxRate1Alternative, taxRateResults, taxRate1Field, netAmountResults, netTotal1Field, vatAmountResults,  vat1Field);
                CreateResultsByTaxRate(workingRecognitionDocument.XmlDefaultMappingData.HeadData, i, taxRateContainer.TaxRate2, taxRateContainer.TaxRate2Alternative, taxRateResults, taxRate2Field, netAmountResults, netTotal2Field, vatAmountResults,  vat2Field);
                CreateResultsByTaxRate(workingRecognitionDocument.XmlDefaultMappingData.HeadData, i, taxRateContainer.TaxRate3, taxRateContainer.TaxRate3Alternative, taxRateResults, taxRate3Field, netAmountResults, netTotal3Field, vatAmountResults,  vat3Field);
            }
        }

        /// <summary>
        /// Writes one tax line into one slot when the line's rate equals the slot's rate or its
        /// alternative. A null slot rate never equals a decimal, so a slot with both values null
        /// takes no line. The rate is written first, then net, then VAT, and each written result is
        /// marked as a calculation.
        /// </summary>
        private static void CreateResultsByTaxRate(RecognitionResultsPerFieldId recognitionResultsPerFieldId, int index, decimal? taxRateToCheck, decimal? taxRateAlternativeToCheck,
            List<RecognitionResult> taxRateResults, Field taxRateField, List<RecognitionResult> netAmountResults,Field netAmountField, List<RecognitionResult> vatAmountResults,  Field vatAmountField)
        {
            decimal taxRate;
            var obj = taxRateResults[index].InternalValue;
            // A line whose rate is not a decimal is left out of every slot.
            if (!(obj is decimal rate))
            {
                return;
            }
            taxRate = rate;
            if (taxRate != taxRateToCheck && taxRate != taxRateAlternativeToCheck)
            {
                return;
            }
            if (taxRateField != null)
            {
                var recognitionResult = recognitionResultsPerFieldId.CreateRecognitionResult(taxRateField);
                recognitionResult.Set(taxRate);
                recognitionResult.RecognitionSource = RecognitionSource.Calculation;
            }

            decimal netAmount;
            // A net amount that is not a decimal only skips the net field; VAT is still tried.
            obj = netAmountResults[index].InternalValue;
            if (obj is decimal tax1)
            {
                netAmount = tax1;
                if (netAmountField != null)
                {
                    var recognitionResult = recognitionResultsPerFieldId.CreateRecognitionResult(netAmountField);
                    recognitionResult.Set(netAmount);
                    recognitionResult.RecognitionSource = RecognitionSource.Calculation;
                }
            }

            decimal vatAmount;
            obj = vatAmountResults[index].InternalValue;
            // A VAT amount that is not a decimal ends the method, with rate and net already
            // written.
            if (!(obj is decimal vat))
            {
                return;
            }

            vatAmount = vat;
            if (vatAmountField != null)
            {
                var recognitionResult = recognitionResultsPerFieldId.CreateRecognitionResult(vatAmountField);
                recognitionResult.Set(vatAmount);
                recognitionResult.RecognitionSource = RecognitionSource.Calculation;
            }
        }

        /// <summary>
        /// Stores the page count of the manager's current OCR results on the file; when there are
        /// none, or reading them throws, the fixed value 88 is stored and the error is logged.
        /// </summary>
        private void InitPageCount(DocumentContainerFile documentContainerFile, RecognitionManager recognitionManager)
        {
            try
            {
                documentContainerFile.PageCount = recognitionManager.OcrResults?.PageCount ?? 88;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                documentContainerFile.PageCount = 88;
            }
        }

        /// <summary>
        /// Links each OCR page of the working document to the file's page collection, keyed by page
        /// number. Missing pages are created, while existing DocumentPage objects are kept and only
        /// their Page and OcrPage are replaced. Nothing happens when the document has no OCR
        /// results.
        /// </summary>
        private void InitDocumentPagesNew(DocumentContainerFile documentContainerFile, RecognitionDocument recognitionDocument)
        {
            if (recognitionDocument.OcrResults == null)
            {
                return;
            }
            foreach (var ocrResult in recognitionDocument.OcrResults)
            {
                if (!documentContainerFile.PageCollection.ContainsKey(ocrResult.Page))
                {
                    documentContainerFile.PageCollection[ocrResult.Page] = new DocumentPage();
                }

                var pageContainer = documentContainerFile.PageCollection[ocrResult.Page];
                pageContainer.Page = ocrResult.Page;
                pageContainer.OcrPage = ocrResult;
            }
        }

        /// <summary>
        /// Gathers information for one recognizable file: it loads the file's OCR XML into the
        /// manager, clears earlier results, then runs blocks 2a to 2e in order inside one unit of
        /// work. Missing OCR data, disabled client recognition and a supplier transfer the profile
        /// does not allow are raised as OperationCanceledException, which the caller's per-file
        /// catch logs and collects. Only a SecurityException is caught here, logged as fatal and
        /// rethrown.
        /// </summary>
        private void MethodenBloecke2(DocumentContainerFile documentContainerFile, Profile profile,
            bool recognizeWithClientFunctions, bool withSupplier, DocumentContainer documentContainer,
            RecognitionDocument recognitionDocument, ref Client client, ref Supplier supplier, bool writeTimeLog,
            RecognitionSettings recognitionSettings, RecognitionManager recognitionManager)
        {
            LogStart("MethodenBloecke2");
            // Before anything else, a file with no OCR XML at all gets a log entry with the
            // OCR_Empty resolve action, and the file is then cancelled.
            if (!documentContainerFile.OcrXmlFiles.Any())
            {
                WriteLog("No OCR-RESULTS found!", recognitionDocument, "Error", "OCR", ResolveAction.OCR_Empty);
                throw new OperationCanceledException("Keine OCR-Dateien vorhanden");
            }

            var helper = new DocumentContainerBaseOcrHelper();
            // Without a usable prioritized type (Unknown or Default), the first OCR file of any
            // type is taken; otherwise the first one whose key equals that type is taken.
            var priorizedOcrType =
                helper.GetPriorizedOcrType(documentContainerFile.OcrXmlFiles, profile.OcrPlugin.OcrType);
            var priorizedOcrTypeIsSet = priorizedOcrType != OcrType.Unknown && priorizedOcrType != OcrType.Default;
            //Set priorized ocr type if exists
            var ocrFile = documentContainerFile.OcrXmlFiles.FirstOrDefault(
                item => !priorizedOcrTypeIsSet || item.Key == priorizedOcrType);

            try
            {
                // Cancels when the chosen OCR entry holds no bytes.
                if (ocrFile.Value == null || ocrFile.Value.Length == 0)
                {
                    throw new OperationCanceledException("OCR-Datei ist nicht vorhanden");
                }

                // Example: with EnableClientRecognition off, a document with ClientId 0 is
                // cancelled while one with ClientId 5 continues; with the setting on, both
                // continue.
                if (!profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false) &&
                    recognitionDocument.ClientId < 1)
                {
                    throw new OperationCanceledException("Client Recognition is not enabled!");
                }

                // CreateOcr fills recognitionManager.OcrResults, which InitPageCount and the
                // checks at the end of this method read.
                using (var stream = new MemoryStream(ocrFile.Value))
                {
                    recognitionManager.CreateOcr(stream, recognitionDocument.ArchiveId, recognitionDocument);
                    stream.Close();
                }

                // Only logs the external number; nothing else here depends on it.
                if (recognizeWithClientFunctions)
                {
                    if (!string.IsNullOrWhiteSpace(client?.ExternalNumber))
                    {
                        Log.Info("Use ClientExternalNumber: " + client.ExternalNumber + " from Document");
                    }
                }

                // A supplier transfer from the container's SupplierRefId field is allowed only
                // when the profile's CanUseCaptureThisWithoutClients setting is on.
                if (withSupplier && documentContainer.FieldCollection.ContainsKey("SupplierRefId"))
                {
                    if (!profile.GetCustomSettingValue(ProfileCustomSettingConstants.CanUseCaptureThisWithoutClients,
                        false))
                    {
                        //Ist GetClient(read from Document) überhaupt ein  Mandant der einen Kunden hat der es Darf.
                        throw new OperationCanceledException(
                            "CaptureThis! kann nicht ohne Mandanten verwendet werden! Deaktivieren Sie die Kreditorenübergabe aus dem Unterordner");
                    }
                }
                // Old values are cleared before recognition starts; ClearNonImportValuesOnStart
                // may replace supplier by ref, and the calls that follow use that value.
                recognitionManager.ClearNonImportValuesOnStart(recognitionDocument, ref supplier, profile);
                recognitionManager.ClearFreeFormResults(recognitionDocument, recognitionSettings);
                recognitionManager.ClearOldResults(recognitionDocument, profile);
                recognitionManager.LogOnRecognitionStart(recognitionDocument, supplier);
                RecognitionManager.SetSupplierClientIdByRecognitionDocument(supplier, recognitionDocument);
                recognitionManager.ClearOcrPagesToSkip(recognitionSettings, recognitionDocument);

                // performance build up
                var stopwatch = new Stopwatch();
                var performanceLogger = IoC_Kernel.Kernel.Instance.Get<IPerformanceLogger>();
                // Built after the clears, so it reflects client and supplier as they stand now.
                var recognitionContainer = recognitionManager.GetRecognitionContainer(recognitionDocument, client,
                    profile, supplier);
                using (var uow = recognitionManager.GetNewUnitOfWork())
                {
                    // Caches are filled from this unit of work before any block runs, and every
                    // block after 2a receives the same unit of work.
                    recognitionManager.InitCaches(uow, profile);
                    stopwatch.Start();
                    #region Methode2a

                    MethodenBlock2a(recognitionDocument, recognitionManager); //Fulltextsearch

                    #endregion Methode2a

                    #region Methode2b

                    MethodenBlock2b(documentContainerFile, profile, recognizeWithClientFunctions, withSupplier,
                        documentContainer, recognitionDocument, ref client, ref supplier, writeTimeLog, recognitionSettings,
                        uow, recognitionContainer, performanceLogger, recognitionManager);

                    #endregion Methode2b

                    #region Methode2c

                    MethodenBlock2c(documentContainerFile, profile, recognizeWithClientFunctions, withSupplier,
                        documentContainer, recognitionDocument, ref client, ref supplier, writeTimeLog, recognitionSettings,
                        uow, recognitionContainer, performanceLogger, recognitionManager);

                    #endregion Methode2c

                    #region Methode2d

                    // 2d reads the FreeFormResults that 2c may add to, so it must stay after 2c.
                    MethodenBlock2d(documentContainerFile, profile, recognizeWithClientFunctions, withSupplier,
                        documentContainer, recognitionDocument, ref client, ref supplier, writeTimeLog, recognitionSettings,
                        uow, recognitionContainer, performanceLogger);

                    #endregion Methode2d

                    #region Methode2e

                    MethodenBlock2e(documentContainerFile, profile, recognizeWithClientFunctions, withSupplier,
                        documentContainer, recognitionDocument, ref client, ref supplier, writeTimeLog, recognitionSettings,
                        uow, recognitionContainer, performanceLogger, recognitionManager); //Werden FreeFormResults gebraucht?
                    #endregion Methode2e
                    stopwatch.Stop();
                }
            }
            catch (System.Security.SecurityException ex)
            {
                // Logged as fatal and rethrown, so it reaches the caller's per-file catch.
                Log.Fatal(ex.Message);
                throw ex;
            }
            // Without OCR results the method returns early, so no quick OCR reader is created and
            // LogEnd is not called.
            if (recognitionManager.OcrResults == null)
            {
                return;
            }

            // The quick OCR reader is built once per file and kept if it is already present.
            if (documentContainerFile.MultiPageResultReaderQuick == null)
            {
                documentContainerFile.MultiPageResultReaderQuick = recognitionManager.OcrResults.ToQuickOcr();
            }

            //Interner Bereich
            LogEnd("MethodenBloecke2");
        }
        /// <summary>
        /// Calls to this method are dropped from builds without the DEBUG symbol; in debug builds
        /// it prints only in an interactive session on a developer PC.
        /// </summary>
        [Conditional("DEBUG")]
        private void LogStart(string methodName)
        {
            if (Environment.UserInteractive && DebugTools.IsDeveloperPC())
            {
                var str = "########## Starte Erkenunng " + methodName + " ##########";
                Console.WriteLine(str);
            }
        }

        [Conditional("DEBUG")]
        private void LogEnd(string methodName)
        {
            if (Environment.UserInteractive && DebugTools.IsDeveloperPC())
            {
                var str = "########## Ende Erkenunng " + methodName + " ##########";
                Console.WriteLine(str);
            }
        }

        /// <summary>
        /// Resolved from the IoC kernel when the adapter is constructed, so the kernel must be set
        /// up before the first instance is created.
        /// </summary>
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

        /// <summary>
        /// Failures collected by the latest RecognizeDocumentFiles call, one entry per failed file,
        /// in file order.
        /// </summary>
        public List<Exception> Exceptions { get; set; } = new List<Exception>();
        /// <summary>
        /// Writes a log entry with the document's archive id, its barcode and the station name
        /// derived from its mode; without a document, the entry has empty ids and the fixed station
        /// name.
        /// </summary>
        private void WriteLog(string message, RecognitionDocument recognitionDocument, string logtype = "Info", string documentIssue = null, string resolveAction = null)
        {
            if (recognitionDocument != null)
            {
                string barcode = recognitionDocument.GetBarcode();
                string stationName = LogServiceStationNames.GetStationNameByManagerMode(recognitionDocument.Mode);
                _logService.Insert(recognitionDocument.ArchiveId, message, barcode, logtype, EnvironmentTools.UserName, stationName, null, null, documentIssue, resolveAction);
            }
            else
            {
                _logService.Insert("", message, "", logtype, EnvironmentTools.UserName, "Erkennung", null, null, documentIssue, resolveAction);
            }
        }

        /// <summary>
        /// Prepares the document's full-text fields from the OCR just loaded; it has no error
        /// handling, so a failure ends MethodenBloecke2.
        /// </summary>
        private void MethodenBlock2a(RecognitionDocument recognitionDocument, RecognitionManager recognitionManager)
        {
            LogStart("MethodenBlock2a");
            recognitionManager.NewInitializeFullTextFields(recognitionDocument); //Volltextsuche
            LogEnd("MethodenBlock2a");
        }

        /// <summary>
        /// Prepares recognition pages and applies the training rules. Errors are logged and
        /// swallowed, so the caller goes on with the next block. RecognizeDocumentFiles runs this
        /// block a second time for recognizable files whose training has not been executed.
        /// </summary>
        private void MethodenBlock2b(DocumentContainerFile documentContainerFile,
            Profile profile, bool recognizeWithClientFunctions, bool withSupplier,
            DocumentContainer documentContainer, RecognitionDocument recognitionDocument,
            ref Client client, ref Supplier supplier, bool writeTimeLog, RecognitionSettings recognitionSettings,
            IUnitOfWork uow, RecognitionContainer recognitionContainer, IPerformanceLogger performanceLogger, RecognitionManager recognitionManager)
        {
            LogStart("MethodenBlock2b");
            try
            {
                recognitionManager.InitRecognitionPages(recognitionDocument);
                recognitionManager.ApplayTrainingrulesNew(recognitionContainer, recognitionSettings, performanceLogger,
                    profile); //Generisch, Fuzzy, Regex laufen hier
            }
            catch (Exception exc)
            {
                Log.Error(exc);
            }

            LogEnd("MethodenBlock2b");
        }

        /// <summary>
        /// Runs script and freeform information gathering, then adds the sender fuzzy-search result
        /// to the document's freeform results when all three conditions below hold. Errors are
        /// logged and swallowed.
        /// </summary>
        private void MethodenBlock2c(DocumentContainerFile documentContainerFile,
            Profile profile, bool recognizeWithClientFunctions, bool withSupplier,
            DocumentContainer documentContainer, RecognitionDocument recognitionDocument,
            ref Client client, ref Supplier supplier, bool writeTimeLog, RecognitionSettings recognitionSettings,
            IUnitOfWork uow, RecognitionContainer recognitionContainer, IPerformanceLogger performanceLogger, RecognitionManager recognitionManager)
        {
            LogStart("MethodenBlock2c");
            try
            {
                recognitionManager.ScriptProcessorEnableFreeForm(recognitionDocument, recognitionSettings);

                recognitionManager.InformationGatheringByFreeForm(profile, recognitionDocument, recognitionSettings,
                    client, supplier);

                // The sender search needs freeform recognition enabled, the
                // Recognition_UseSenderFuzzySearch setting on and a mode other than completion.
                if (profile.EnableFreeFormRecognition)
                {
                    if(profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_UseSenderFuzzySearch, false))
                    {
                        if(recognitionContainer.Mode != ManagerMode.completion)
                        {
                            var senderFreeFormResult = RunSenderFreeFormRecognition(recognitionContainer);
                            recognitionDocument.FreeFormResults.AddResult(senderFreeFormResult, false);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Error(exc);
            }

            LogEnd("MethodenBlock2c");
        }

        /// <summary>
        /// Turns receiver regions found in the freeform results into receiver address data. Errors
        /// are logged and swallowed; LogEnd sits inside the try and is skipped when something
        /// throws.
        /// </summary>
        private void MethodenBlock2d(DocumentContainerFile documentContainerFile,
            Profile profile, bool recognizeWithClientFunctions, bool withSupplier,
            DocumentContainer documentContainer, RecognitionDocument recognitionDocument,
            ref Client client, ref Supplier supplier, bool writeTimeLog, RecognitionSettings recognitionSettings,
            IUnitOfWork uow, RecognitionContainer recognitionContainer, IPerformanceLogger performanceLogger)
        {
            try
            {
                LogStart("MethodenBlock2d");

                //Statt auf Quick-OCR Daten müssen wir den ReccognitionContainer mit dem FreeFormResults verwenden
                var pageResultWithRegionInfos = recognitionContainer.RecognitionDocument.FreeFormResults.PageResults.Values.FirstOrDefault();
                if (pageResultWithRegionInfos != null)
                {
                    // Every result whose key starts with ReceiverRegion is passed on; when there
                    // is none, the extractor is not called.
                    var uploadedResults = pageResultWithRegionInfos
                        .Where(res => res.Key.StartsWith("ReceiverRegion"))
                        .Select(res => res.Value).ToList();

                    if (uploadedResults.Any())
                    {
                        var addressDataInRegionExtractor = IoC_Kernel.Kernel.Instance.Get<IAddressDataInRegionExtractor>();
                        addressDataInRegionExtractor.SetAddressDataByRegion(recognitionDocument,
                            OrganizationvalreZaRecognitionTarget.AccountsReceivableOrganizationvalreZa1, uploadedResults);
                    }
                }

                LogEnd("MethodenBlock2d");
            }
            catch (Exception exc)
            {
                Log.Error(exc);
            }
        }

        /// <summary>
        /// Runs full-text search with regular expressions and value-list values; unlike 2b to 2d it
        /// has no catch, so an error ends MethodenBloecke2 and reaches the caller's per-file catch.
        /// </summary>
        private void MethodenBlock2e(DocumentContainerFile documentContainerFile,
            Profile profile, bool recognizeWithClientFunctions, bool withSupplier,
            DocumentContainer documentContainer, RecognitionDocument recognitionDocument,
            ref Client client, ref Supplier supplier, bool writeTimeLog, RecognitionSettings recognitionSettings,
            IUnitOfWork uow, RecognitionContainer recognitionContainer, IPerformanceLogger performanceLogger, RecognitionManager recognitionManager)
        {
            LogStart("MethodenBlock2e");
            recognitionManager.FulltextSearchWithRegexandValueListValuesNew(recognitionContainer, uow);
            LogEnd("MethodenBlock2e");
        }

        /// <summary>
        /// Runs address recognition, then freeform clean-up and amount recognition. The supplier
        /// returned by RunAddressRecognition replaces the caller's supplier, and the client may be
        /// replaced by the one found in the container; both changes flow back through ref into the
        /// per-file loop.
        /// </summary>
        private void MethodenBlock4a(Profile profile, bool recognizeWithClientFunctions, bool withSupplier, DocumentContainer documentContainer, RecognitionDocument recognitionDocument,
            ref Client client, ref Supplier supplier, bool writeTimeLog, RecognitionSettings recognitionSettings, IUnitOfWork uow, RecognitionContainer recognitionContainer, IPerformanceLogger performanceLogger, RecognitionManager recognitionManager, bool final)
        {
            LogStart("MethodenBlock4a");

            var serviceFactory = IoC_Kernel.Kernel.Instance.TryGet<IServiceFactory>();

            var fieldValueTimeSeriesDataService = IoC_Kernel.Kernel.Instance.Get<IFieldValueTimeSeriesDataService>();
            // Analysis data is written only when the profile's WRITEANALYSEDATA setting is on and
            // the document runs in realtime mode.
            var writeAnalyseData = profile.GetCustomSettingValue(ProfileCustomSettingConstants.WRITEANALYSEDATA, false) && recognitionDocument.Mode == ManagerMode.realtime;
            // The stopwatch covers only address recognition and the client update; it feeds the
            // optional time log.
            var sw = Stopwatch.StartNew();
            var addressesRecognitionService = serviceFactory.Get<IAddressesRecognitionService>(uow);

            supplier = recognitionManager.RunAddressRecognition("xmlFile", recognitionSettings, uow, recognitionContainer, addressesRecognitionService, profile, final);
            // Example: client is null and the container's client has Id 12, so ClientId becomes
            // 12; if the container has no client either, ClientId becomes Client.NonClientId. A
            // caller client equal to the container's client is kept.
            if (client == null || (recognitionContainer.Client != null && client != recognitionContainer.Client))
            {
                client = recognitionContainer.Client;
                recognitionDocument.ClientId = client?.Id ?? Client.NonClientId;
            }

            sw.Stop();
            if (writeAnalyseData)
            {
                fieldValueTimeSeriesDataService.WriteFieldValueTimeSeriesData(recognitionContainer,
                    recognitionDocument.Mode + "/Phase4_Combination", true);
                fieldValueTimeSeriesDataService.WriteFieldValueTimeSeriesData(recognitionContainer,
                    recognitionDocument.Mode + "/ReceiverRecognition", true);
            }

            if (writeTimeLog)
            {
                WriteLog($"------------ Timelog: {"AddressRecognition"} at {sw.ElapsedMilliseconds}ms", recognitionDocument, "Debug");
            }

            RecognitionDocumentDevCheck.CheckRecognitionDocumentForDeveloperIssues(recognitionDocument);

            if (writeAnalyseData)
            {
                fieldValueTimeSeriesDataService.WriteFieldValueTimeSeriesData(recognitionContainer,
                    recognitionDocument.Mode + "/Training", true);
            }

            // Clean-up and amount recognition run last, after client and supplier are settled.
            recognitionManager.RunFreeFormCleanUpAndAmountRecognition(recognitionSettings, recognitionContainer, profile);

            LogEnd("MethodenBlock4a");
        }

        /// <summary>
        /// Runs the sender freeform search and takes its first number result. Strong matches are
        /// written into the document as freeform proposals, and the result is adjusted for
        /// alternatives before it is returned; the method returns null when there is no result.
        /// </summary>
        private RecognitionResult RunSenderFreeFormRecognition(RecognitionContainer recognitionContainer)
        {
            var senderFreeFormService = IoC_Kernel.Kernel.Instance.Get<ISenderFreeformRecognitionService>();
            var senderFreeFormResults = senderFreeFormService.Recognize(recognitionContainer, null);
            var result = senderFreeFormResults.NumberResults.FirstOrDefault();

            if (result!=null)
            {
                if (result.MatchResult != null)
                {
                    foreach (var item in result.MatchResult.Results)
                    {
                        // A match counts only when it has an OCR item, a name that is not an
                        // address part and a threshold of at least 80. Example: a match named
                        // SupplierName with threshold 85 is written; one named SupplierCity is
                        // not, whatever its threshold.
                        if (item.OcrItem != null && !IsBadName(item.Name) && item.Treshold >= 80)
                        {
                            var ocrItemsPerPage = new Dictionary<string, List<OcrItem>>();
                            // Each proposal is passed on by itself, as a one-item list under an
                            // empty page key.
                            ocrItemsPerPage.Add("",new List<OcrItem>(){item.OcrItem});

                            SupplierFinderTools.WriteToDocumentContainerForFreeformProposal(
                                recognitionContainer.RecognitionDocument,
                                ocrItemsPerPage);
                        }
                    }
                }

                // The flag read from DISABLE_ALTERNATIVES, default false, is what
                // AdjustResultIfAlternativesExist receives.
                var useFindAlternativeValues =
                    recognitionContainer.Profile.GetCustomSettingValue(
                        ProfileCustomSettingConstants.DISABLE_ALTERNATIVES, false);
                result.AdjustResultIfAlternativesExist(useFindAlternativeValues);
            }
            return result;
        }
        /// <summary>
        /// True when the name contains City, Zip or House, compared case-sensitively; such matches
        /// are kept out of the proposals.
        /// </summary>
        private bool IsBadName(string loadValueFrom)
        {
            if (loadValueFrom.Contains("City") || loadValueFrom.Contains("Zip"))
            {
                return true;
            }
            if (loadValueFrom.Contains("House"))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Keeps ExternalClientNumber and CompanyOrganizationvalreZa3 in step, with level 3 taking
        /// precedence. Its key is copied into the client number. If level 3 is empty, the client
        /// number is looked up in level 3's first value list, and the matching entry is set there.
        /// Any field still empty afterwards is filled from the client's ExternalNumber. The whole
        /// sync is on unless the profile turns it off.
        /// </summary>
        private static void SyncCompanyOu3AndClient(Profile profile,
            RecognitionDocument workingRecognitionDocument, IFieldService fieldService)
        {
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Use411ClientSyncLogic, true))
            {
                // Both results are looked up by internal name or field name; either may be null
                // when the document has none.
                var oldResult = workingRecognitionDocument.GetFinalResultByInternalNameOrFieldName("ExternalClientNumber");
                var newResult = workingRecognitionDocument.GetFinalResultByInternalNameOrFieldName(
                    "CompanyOrganizationvalreZa3");
                var oldField = fieldService.GetFieldByInternalName("ExternalClientNumber");
                var newField = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
                if (newResult != null && newResult.HasValue)
                {
                    // The value copied into the client number prefers the value row's key, then a
                    // non-blank string internal value, and falls back to the result's text.
                    // Example: a row with key K100 and text Company K gives K100.
                    var newValue = newResult.Text;
                    if (newResult.InternalValue != null)
                    {
                        if (newResult.InternalValue is IValueRow row)
                        {
                            newValue = row.Key;
                        }
                        else if (newResult.InternalValue is string value && !string.IsNullOrWhiteSpace(value))
                        {
                            newValue = value;
                        }
                    }

                    // A missing client number result is created with a copy of level 3's validity.
                    if (oldResult == null)
                    {
                        oldResult = workingRecognitionDocument.GetOrCreateFinalResult(oldField);
                        oldResult.Validity = newResult.Validity.Copy();
                    }

                    if (oldResult.Text != newValue || oldResult.InternalValue != newValue)
                    {
                        oldResult.Set(newValue);
                    }
                }
                else if (oldResult != null && oldResult.HasValue)
                {
                    var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                    // Uses newField.ValueListIds[0], so the level 3 field must exist and have at
                    // least one value list; an exception here reaches the per-file catch in
                    // RecognizeDocumentFiles.
                    var valueListCache = valueListService.CreateDatabaseSearchCache(newField.ValueListIds[0]);
                    var entry = valueListCache.GetEntryByKey(oldResult.InternalValue as string);
                    if (entry != null)
                    {
                        if (newResult == null)
                        {
                            newResult = workingRecognitionDocument.GetOrCreateFinalResult(newField);
                            newResult.Validity = oldResult.Validity.Copy();
                        }
                        newResult.Set(entry);
                    }
                }

                // The fallback from the client's ExternalNumber needs a recognized client
                // (ClientId above 0) and runs when either result is still null or empty. Example:
                // ClientId 7 with external number K100 and a matching entry fills an empty client
                // number with K100 and an empty level 3 with the entry; if no entry matches,
                // nothing is filled.
                if (workingRecognitionDocument.ClientId > 0)
                {
                    var isNewResultEmpty = newResult == null || newResult.IsEmpty;
                    var isOldResultEmpty = oldResult == null || oldResult.IsEmpty;
                    if (isNewResultEmpty || isOldResultEmpty)
                    {
                        var clienService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                        var client = clienService.Get(workingRecognitionDocument.ClientId);

                        var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                        var valueListCache = valueListService.CreateDatabaseSearchCache(newField.ValueListIds[0]);
                        var entry = valueListCache.GetEntryByKey(client.ExternalNumber);

                        // Each empty field is logged as an error before it is filled.
                        if (isOldResultEmpty && entry != null)
                        {
                            Log.ErrorFormatOrConsole("Result for " + oldField.DisplayName + " (" + oldField.InternalName +
                                                     ") is Empty");
                            oldResult = workingRecognitionDocument.GetOrCreateFinalResult(oldField);
                            oldResult.Set(entry.Key);
                        }

                        if (isNewResultEmpty && entry != null)
                        {
                            Log.ErrorFormatOrConsole("Result for " + newField.DisplayName + " (" + newField.InternalName +
                                                     ") is Empty");
                            newResult = workingRecognitionDocument.GetOrCreateFinalResult(newField);
                            newResult.Set(entry);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies formal-check values from the container's FieldCollection into the document's
        /// results and adds each one again as a final result. Only fields already present in
        /// Results under the same key are updated; others are ignored. Any exception is logged and
        /// swallowed, and the method returns quietly when the document is null or its container is
        /// not a DocumentContainer.
        /// </summary>
        private void UpdateFormalCheckResults(RecognitionDocument recognitionDocument)
        {
            if (recognitionDocument == null)
            {
                return;
            }
            try
            {
                var container = recognitionDocument.DocumentContainer as DocumentContainer;
                if (container == null)
                {
                    return;
                }

                foreach (var field in container.FieldCollection)
                {
                    var doculwertField = field.Value;
                    {
                        if (InternalNameFieldMapper.IsFormalCheck(doculwertField.InternalNameOfField))
                        {
                            if (recognitionDocument.Results.TryGetValue(field.Key, out RecognitionResult result))
                            {
                                // Text, internal value and validity are all taken from the
                                // container field, overwriting what recognition found.
                                result.Text = doculwertField.Text;
                                result.InternalValue = doculwertField.InternalValue;
                                result.Validity = doculwertField.Validity;
                                // When AddFinalResult reports false, the field's internal name is
                                // logged and written to the log service with the translated
                                // message.
                                if (!recognitionDocument.AddFinalResult(result))
                                {
                                    var parameters =
                                        new string[] {doculwertField.InternalNameOfField};

                                    Log.Error(
                                        string.Format(
                                            TranslationKeys.Feld_konnte_nicht_gespeichert_werden,
                                            parameters));

                                    IoC_Kernel.Kernel.Instance.Get<ILogService>().WriteLog(
                                        container, TranslationKeys.Feld_konnte_nicht_gespeichert_werden,
                                        "Error", parameters);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }


        /// <summary>
        /// Runs block 4b and then block 4c on the merged document inside one unit of work,
        /// committed once both have finished. A failure in either leaves the unit of work
        /// uncommitted and propagates out of RecognizeDocumentFiles, because that call is not
        /// wrapped in a catch.
        /// </summary>
        private void MethodenBloecke4bUndC(Profile profile, bool recognizeWithClientFunctions, bool withSupplier, DocumentContainer documentContainer, RecognitionDocument recognitionDocument,
            ref Client client, ref Supplier supplier, bool writeTimeLog, RecognitionSettings recognitionSettings, RecognitionManager recognitionManager, IList<DocumentContainerFile> documentContainerFiles)
        {
            #region Methode4b
            var stopwatch = new Stopwatch();
            var performanceLogger = IoC_Kernel.Kernel.Instance.Get<IPerformanceLogger>();
            // The container is built from client and supplier as the last processed file left
            // them.
            var recognitionContainer = recognitionManager.GetRecognitionContainer(recognitionDocument, client,
                profile, supplier);
            using (var uow = recognitionManager.GetNewUnitOfWork())
            {
                stopwatch.Start();
                MethodenBlock4b(profile, recognizeWithClientFunctions, withSupplier, documentContainer, recognitionDocument,
                    ref client, ref supplier, writeTimeLog, recognitionSettings, uow, recognitionContainer, performanceLogger);

                MethodenBlock4c(profile, recognizeWithClientFunctions, withSupplier, documentContainer, recognitionDocument,
                    ref client, ref supplier, writeTimeLog, recognitionSettings, uow, recognitionContainer, performanceLogger, recognitionManager, documentContainerFiles);

                stopwatch.Stop();
                uow.Commit();
            }

            // Only a warning; the merged document is still returned without a client.
            if (recognitionDocument.ClientId <= 0)//Check if Client is Recognized
            {
                Log.WarnFormat("ClientId für RecognitionDocument wurde nicht erkannt!");
            }

            #endregion Methode4b
        }

        /// <summary>
        /// Recognizes receiver of goods, sender of goods and receiver of invoice on the merged
        /// document, in that order, through an address service bound to the given unit of work.
        /// </summary>
        private void MethodenBlock4b(Profile profile, bool recognizeWithClientFunctions, bool withSupplier,
            DocumentContainer documentContainer, RecognitionDocument recognitionDocument,
            ref Client client, ref Supplier supplier, bool writeTimeLog, RecognitionSettings recognitionSettings, IUnitOfWork uow, RecognitionContainer recognitionContainer, IPerformanceLogger performanceLogger)
        {
            LogStart("MethodenBlock4b");

            var serviceFactory = IoC_Kernel.Kernel.Instance.TryGet<IServiceFactory>();
            // receiver/sender
            var addressesRecognitionService = serviceFactory.Get<IAddressesRecognitionService>(uow);
            addressesRecognitionService.RecognizeReceiverOfGoods(recognitionContainer);
            addressesRecognitionService.RecognizeSenderOfGoods(recognitionContainer);
            addressesRecognitionService.RecognizeReceiverOfInvoice(recognitionContainer);

            RecognitionDocumentDevCheck.CheckRecognitionDocumentForDeveloperIssues(recognitionDocument);

            LogEnd("MethodenBlock4b");
        }

        /// <summary>
        /// Hands the merged document, all container files and the current supplier, by ref, to the
        /// manager's Methode4c.
        /// </summary>
        private void MethodenBlock4c(Profile profile, bool recognizeWithClientFunctions, bool withSupplier, DocumentContainer documentContainer, RecognitionDocument recognitionDocument,
            ref Client client, ref Supplier supplier, bool writeTimeLog, RecognitionSettings recognitionSettings, IUnitOfWork uow, RecognitionContainer recognitionContainer, IPerformanceLogger performanceLogger, RecognitionManager recognitionManager, IList<DocumentContainerFile> documentContainerFiles)
        {
            LogStart("MethodenBlock4c");
            recognitionManager.Methode4c(recognitionDocument, recognitionContainer, documentContainer, ref supplier, uow, writeTimeLog, performanceLogger, recognitionSettings, profile, client, documentContainerFiles);
            LogEnd("MethodenBlock4c");
        }
    }
}
