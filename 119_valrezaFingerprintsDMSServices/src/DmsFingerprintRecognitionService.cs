/*
 * Runs a DMS fingerprint analyzer over a document's OCR results and turns the overall best match
 * into a final DMS recognition result. The single public entry point validates its inputs, calls
 * the analyzer, and looks the matched id up in the supplied DMS fingerprint list. It then builds a
 * valid result for the field whose internal name is "DMS". Whatever happens in between, the
 * per-page best matches are afterwards written onto the document's pages. A separate reset method
 * clears those page assignments again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.Fingerprints;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Fingerprints.DMS.Services
{
    /// <summary>
    /// Service zum Ausführen der DMS-Fingerprint-Erkennung.
    /// </summary>
    public class DmsFingerprintRecognitionService : ServiceBase, IDmsFingerprintRecognitionService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DmsFingerprintRecognitionService));

        /// <summary>
        /// Führt die DMS-Fingerprint-Erkennung aus.
        /// </summary>
        /// <param name="ocrResults">OCR-Ergebnisse.</param>
        /// <param name="analyzer">Analyzer-Service.</param>
        /// <param name="config">Konfiguration.</param>
        /// <param name="fingerprints">Liste der Fingerprints.</param>
        /// <param name="dmsFingerprints">Liste der DMS-Fingerprints.</param>
        /// <param name="document">Recognition-Dokument.</param>
        /// <param name="forceRecognition">Erkennung erzwingen.</param>
        /// <param name="container">Recognition-Container.</param>
        /// <returns>DMS-Fingerprint-Dokumentergebnisse.</returns>
        public IFingerprintDocumentResults RunDmsFingerprintRecognition(MultiPageResultReader ocrResults, ISimpleDmsFingerprintAnalyzerService analyzer, VectorFingerprintConfiguration config, List<Fingerprint> fingerprints, List<DmsFingerprint> dmsFingerprints, RecognitionDocument document, bool forceRecognition, RecognitionContainer container)
        {
            // Stays null when the analyzer is missing or throws, so the method then returns null
            // and the finally block does nothing.
            IFingerprintDocumentResults dmsDocumentResult = null;
            try
            {
                if (analyzer != null)
                {
                    // The configuration is only checked when an analyzer is supplied, and the
                    // ArgumentException is raised before any analysis runs.
                    if (config == null)
                    {
                        throw new ArgumentException("Auf dem Profil muss noch eine Konfiguration für Vektor-Fingerprints angelegt werden.\nProfil -> Erweiterte Profileinstellungen");
                    }

                    dmsDocumentResult = analyzer.Recognize(ocrResults, dmsFingerprints, config, container);
                    // Only the best match across all pages produces a final result; per-page
                    // matches are handled separately in SetDmsOnPages.
                    if (dmsDocumentResult != null && dmsDocumentResult.BestMatchingFingerprintResultForAllPages != null)
                    {
                        IFingerprintPageResult pageResult = dmsDocumentResult.BestMatchingFingerprintResultForAllPages;
                        DmsFingerprintResult fpResult = pageResult.BestMatchingFingerprintResult as DmsFingerprintResult;
                        if (fpResult != null)
                        {
                            // The match carries only an id, so the entity is resolved from the
                            // supplied list; an id not in the list produces no final result.
                            var fp = dmsFingerprints.FirstOrDefault(c => c.Id == fpResult.DmsFingerprintId);
                            if (fp != null)
                            {
                                RecognitionResult newResult = new RecognitionResult(RecognitionSource.DmsFingerprint);
                                newResult.Text = fp.DmsName;
                                newResult.InternalValue = fp.DmsName;
                                newResult.Page = fpResult.Page;
                                newResult.ClientId = container.ClientId;
                                // The field service comes from the global kernel rather than
                                // through this service; without a field whose internal name is
                                // "DMS", no result is added.
                                var dmsField = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("DMS");
                                if (dmsField != null)
                                {
                                    newResult.FieldName = dmsField.Name;
                                    newResult.FieldId = dmsField.Id;
                                    newResult.RecognitionSource = RecognitionSource.DmsFingerprint;
                                    newResult.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.DmsFingerprint, MatchingValidity.None, null);
                                    newResult.DmsFingerprintResult = fpResult;
                                    // The result goes into the container's recognition document,
                                    // marked valid with the DMS fingerprint as both recognition
                                    // and validity source.
                                    container.RecognitionDocument.AddFinalResult(newResult);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs even when recognition throws, so pages still receive whatever the analyzer
                // returned before the exception propagates.
                SetDmsOnPages(dmsDocumentResult, document, dmsFingerprints);
            }

            return dmsDocumentResult;
        }

        /// <summary>
        /// Setzt DMS-Fingerprints auf Seiten.
        /// </summary>
        /// <param name="dmsDocumentResult">DMS-Dokumentergebnisse.</param>
        /// <param name="document">Recognition-Dokument.</param>
        /// <param name="fingerprints">Liste der Fingerprints.</param>
        private void SetDmsOnPages(IFingerprintDocumentResults dmsDocumentResult, RecognitionDocument document, List<DmsFingerprint> fingerprints)
        {
            // Null when no analyzer was given or recognition failed before returning; pages are
            // then left as they were.
            if (dmsDocumentResult == null)
            {
                return;
            }

            foreach (var page in document.Pages)
            {
                // Each page is looked up in the results by its key; pages whose result is null or
                // is not a DmsFingerprintResult keep their current values.
                IFingerprintPageResult pageResult = dmsDocumentResult.PageResults[page.Key];
                if (pageResult != null)
                {
                    DmsFingerprintResult dmsResult = pageResult.BestMatchingFingerprintResult as DmsFingerprintResult;
                    if (dmsResult != null)
                    {
                        DmsFingerprint dmsFingerprint = fingerprints.FirstOrDefault(c => c.Id == dmsResult.DmsFingerprintId);
                        // Assigned before the null check, so an unknown id clears any previously
                        // set fingerprint object on the page.
                        page.Value.DmsFingerprint = dmsFingerprint;
                        if (dmsFingerprint != null)
                        {
                            // Recognized and completed ids start out equal here; for example, a
                            // match on id 7 sets both to 7.
                            page.Value.RecognizedDmsFingerprintId = dmsFingerprint.Id;
                            page.Value.CompletedDmsFingerprintId = dmsFingerprint.Id;
                            if (_log != null)
                                _log.DebugFormat("DMS Fingerprint gefunden {0} Seite {1}",
                                                dmsFingerprint.DmsName,
                                                page.Key);
                        }
                        else
                        {
                            // Zero serves as the "no DMS fingerprint" id, the same value
                            // ResetDmsFingerprints writes.
                            page.Value.RecognizedDmsFingerprintId = 0;
                            page.Value.CompletedDmsFingerprintId = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Setzt die DMS-Fingerprints auf Dokumentenebene zurück.
        /// </summary>
        /// <param name="document">Recognition-Dokument.</param>
        public void ResetDmsFingerprints(RecognitionDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            foreach (var page in document.Pages.Values)
            {
                // Clears each page's stored fingerprint result and both ids, so a following
                // RunDmsFingerprintRecognition starts from an empty page state.
                page.IFingerprintPageResult = null;
                page.RecognizedDmsFingerprintId = 0;
                page.CompletedDmsFingerprintId = 0;
            }
        }
    }
}
