/*
 * Finds the result regions for one field on a recognized document. Results already stored on the
 * document are used first: the final result, then the field's results, then the training XML data,
 * then the default mapping XML data. Only when none of these yields anything does the learning
 * processor run once for each fingerprint tied to the document's sender. Those fingerprint ids are
 * cached on the container; to build them, sender recognition runs, supplier fingerprint ids are
 * gathered from its results, the page results and any conflict result, and each is mapped to a
 * fingerprint id. Trained results are deduplicated and each one is logged with its rule, source
 * file and supplier.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Addresses;
using valreza.CaptureThis.Common.Fuzzy;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Recognition;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.ImproveAndNormalize;
using Ninject;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    /// <summary>
    /// Instance members need the injected services for training and logging, while the static
    /// members work on the container alone or resolve services from the global kernel.
    /// </summary>
    public class FieldRegionRecognition : IFieldRegionRecognition
    {
        private readonly IFieldService _fieldService;
        private readonly IFileService _fileService;
        private readonly ILearningFieldService _learningFieldService;
        private readonly ILearningProcessor _learningProcessor;
        private readonly ILogService _logService;
        private readonly ISenderLearningRecognitionService _senderLearningRecognitionService;
        private readonly IFingerprintService _fingerprintService;

        /// <summary>
        /// Every dependency is required; a null argument throws ArgumentNullException before any
        /// field is assigned.
        /// </summary>
        public FieldRegionRecognition(ILogService logService, IFieldService fieldService, ILearningProcessor learningProcessor, ILearningFieldService learningFieldService, IFileService fileService, ISenderLearningRecognitionService senderLearningRecognitionService, IFingerprintService fingerprintService)
        {
            _logService = logService ?? throw new ArgumentNullException(nameof(logService));
            _fieldService = fieldService ?? throw new ArgumentNullException(nameof(fieldService));
            _learningProcessor = learningProcessor ?? throw new ArgumentNullException(nameof(learningProcessor));
            _learningFieldService = learningFieldService ?? throw new ArgumentNullException(nameof(learningFieldService));
            _fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
            _senderLearningRecognitionService = senderLearningRecognitionService ?? throw new ArgumentNullException(nameof(senderLearningRecognitionService));
            _fingerprintService = fingerprintService ?? throw new ArgumentNullException(nameof(fingerprintService));
        }

        /// <summary>
        ///     Sucht erst nach erkannten Ergebnissen auf dem Recognition-Dokument, ansonsten nach versuch des Trainings.
        ///     Das Setzt noch nicht den Sender (d.h. direkte Ergebnis aus dem Fingerprint-Sender, ohne AusgangsSender!!!!)
        /// </summary>
        /// <param name="recognitionContainer"></param>
        /// <param name="regionField">der entsetzung im Ergebnis xml-Block (AusgangsRechnungsnummerKontrolle e.g.)</param>
        /// <returns></returns>
        public List<RecognitionResult> GetRegionsForField(RecognitionContainer recognitionContainer, Field regionField)
        {
            // Results already on the recognition document take precedence, so training runs only
            // when this lookup returns an empty list.
            var results = GetRecognizedRegions(recognitionContainer, regionField);
            if (!results.Any())
            {
                results = GetTrainedRegionsForField(recognitionContainer, regionField);
            }

            return results;
        }

        /// <summary>
        ///     Sucht erst nach erkannten Ergebnissen auf dem Recognition-Dokument, ansonsten nach versuch des Trainings
        /// </summary>
        /// <param name="recognitionContainer"></param>
        /// <param name="regionFieldInternalName">der interner Schlüssel im Retourdokument</param>
        /// <returns></returns>
        public List<RecognitionResult> GetRegionsForField(RecognitionContainer recognitionContainer, string regionFieldInternalName)
        {
            // The field is resolved by internal name and passed on as is, so an unknown name
            // reaches the overload as whatever the field service returns.
            var field = _fieldService.GetFieldByInternalName(regionFieldInternalName); // AusgangsRechnungsnummerKontrolle e.g.

            return GetRegionsForField(recognitionContainer, field);
        }

        /// <summary>
        ///     ERkanntere Regionen
        /// </summary>
        /// <param name="container"></param>
        /// <param name="regionField"></param>
        /// <returns></returns>
        public static List<RecognitionResult> GetRecognizedRegions(RecognitionContainer container, Field regionField)
        {
            var results = new List<RecognitionResult>();
            if (regionField != null)
            {
                // A final result stands alone; the field's other document results are only
                // consulted when no final result exists.
                var finalResult = container.RecognitionDocument.GetFinalResult(regionField);
                if (finalResult != null)
                {
                    results.Add(finalResult);
                }
                else
                {
                    results.AddRange(container.RecognitionDocument.GetResults(regionField, false));
                }

                // The sources form a chain: each later source is read only while the list is still
                // empty, so results are never mixed across sources.
                if (!results.Any())
                {
                    results.AddRange(container.RecognitionDocument.XmlTrainingData.GetAllRecognitionResultsByFieldId(regionField.Id));
                }

                // Können auch von Konkreten Werten sein
                if (!results.Any())
                {
                    results.AddRange(container.RecognitionDocument.XmlDefaultMappingData.GetAllRecognitionResultsByFieldId(regionField.Id));
                }
            }

            // Es soll mind. ein Ergebnis vorhanden sein
            if (results.Any())
            {
                // Deduplication keeps the first of any results with equal text, region and page,
                // so the order of the chosen source is preserved.
                results = DistinctRegions(results);
            }

            // A null field gives an empty list, because every lookup sits inside the null check.
            return results;
        }

        /// <summary>
        ///     trainiert Region für Field. Setzt vorher den Absender
        /// </summary>
        public List<RecognitionResult> RecognizeRegionsForField(RecognitionContainer recognitionContainer, string regionFieldInternalName)
        {
            var field = _fieldService.GetFieldByInternalName(regionFieldInternalName); // AusgangsRechnungsnummerKontrolle e.g.
            // Unlike GetRegionsForField, this goes straight to training and skips results already
            // stored on the document.
            return GetTrainedRegionsForField(recognitionContainer, field);
        }

        /// <summary>
        ///     Rückgabe der trainierten Regionen die als Empfängerregion angesehen werden (Alle markiert mit RegionFieldEditAdd).
        ///     Führt einen Absenderabgleich aus (wenn moeglich)
        /// </summary>
        public List<RecognitionResult> GetTrainedRegionsForField(RecognitionContainer recognitionContainer, Field regionField)
        {
            // Training is only attempted for documents whose sender maps to at least one
            // fingerprint id; otherwise a debug entry is logged and an empty list is returned.
            var fingerprintIds = GetFingerprintsIdsForSender(recognitionContainer);
            if (!fingerprintIds.Any())
            {
                _logService.WriteLog(recognitionContainer, "Absender nicht durch Training erkannt - Mögliche trainierte Regionen werden nicht geladen", "Debug");
                return new List<RecognitionResult>();
            }

            foreach (var fingerprintId in fingerprintIds)
            {
                // An id of zero names no fingerprint, so it is skipped instead of being passed to
                // the processor.
                if (fingerprintId == 0)
                {
                    continue;
                }

                // Each fingerprint gets its own single-field pass with the default train control
                // mode. The results are then read from the recognition document, not from these
                // calls.
                _learningProcessor.ProcessSingleField(recognitionContainer.Profile, recognitionContainer.RecognitionDocument, recognitionContainer.MultiPageResultReader, recognitionContainer.Mode, TrainControlMode.Default, recognitionContainer.RecognitionDocument.ArchiveId, fingerprintId, regionField);
            }

            var results = recognitionContainer.RecognitionDocument.GetResults(regionField, false);
            if (!results.Any())
            {
                _logService.WriteLog(recognitionContainer, "Keine trainierte Empfängerregion vorhanden", "Debug");
                return results;
            }

            // Without a client, the document's conflict result from the fingerprint sender is
            // cleared. That result is one of the sources GetFingerprintIds reads whenever the ids
            // are not yet cached.
            if (recognitionContainer.Client == null)
            {
                _log.InfoFormatOrConsole("Skip Conflicts when Client/Company is null");
                recognitionContainer.RecognitionDocument.ConflictResultFromFingerprintSender = null;
            }

            results = DistinctRegions(results);

            // The loop only writes log entries; the deduplicated list is returned unchanged
            // whatever happens inside it.
            foreach (var receiverRegion in results)
            {
                try
                {
                    // Regions with empty or whitespace text are not logged.
                    if (string.IsNullOrWhiteSpace(receiverRegion.Text))
                    {
                        continue;
                    }

                    // Only regions whose recognition source counts as training have a learning
                    // field to look up, so all others are skipped.
                    if (receiverRegion.RecognitionSource.IsTraining() == false)
                    {
                        continue;
                    }

                    // The recognition source selects the field table type under which the learning
                    // field id is looked up.
                    var fieldtableType = receiverRegion.RecognitionSource.ConvertFromRecognitionSource();
                    var learningField = _learningFieldService.GetLearningField(receiverRegion.LearningFieldId, fieldtableType);
                    var file = _fileService.GetFile(learningField.FileId);

                    var builder = new StringBuilder();
                    builder.AppendLine(regionField.DisplayName);
                    builder.AppendFormat("Schlüsselwort: {0} #{1}", receiverRegion.Keyword, receiverRegion.LearningFieldId);
                    builder.AppendLine();
                    builder.AppendFormat("Wert: {0}", receiverRegion.Text);
                    builder.AppendLine();

                    if (receiverRegion.Page > 0)
                    {
                        builder.AppendFormat("Seite: {0}", receiverRegion.Page);
                        builder.AppendLine();

                        if (receiverRegion.Region != Rectangle.Empty)
                        {
                            builder.AppendFormat("Region: {0}", receiverRegion.Region);
                            builder.AppendLine();
                        }

                        if (receiverRegion.Line > 0)
                        {
                            builder.AppendFormat("Zeile: {0}", receiverRegion.Line);
                            builder.AppendLine();
                        }
                    }

                    if (file != null)
                    {
                        // The rule id is shown together with the original file name and archive id
                        // of the file it was trained on.
                        builder.AppendFormat("(Regel:{0} trainiert auf '{1}/{2}')", receiverRegion.LearningFieldId, file.Originalfilename, file.ArchiveId);
                    }

                    // The supplier name is only appended when the learning field carries a
                    // positive fingerprint id and that id resolves to a supplier.
                    if (learningField.FingerprintId > 0)
                    {
                        var supplier = GetSupplierForFingerprintId(learningField.FingerprintId);
                        if (supplier != null)
                        {
                            builder.AppendFormat("(Sender:{0})", supplier.FullName);
                        }
                    }

                    builder.AppendLine();
                    var log = builder.ToString();
                    // The same text goes to the class logger and to the container's log service at
                    // debug level.
                    _log.Info(log);

                    _logService.WriteLog(recognitionContainer, log, "Debug");
                }

                catch ( Exception ex )
                {
                    _log.Error(ex);
                    _logService.WriteLog(recognitionContainer, ex.ToString(), "Error");
                }
            }

            return results;
        }

        /// <summary>
        /// Resolves services from the global kernel, which lets this static helper work without the
        /// injected fingerprint service. It returns null when either the fingerprint id or the
        /// supplier id it maps to is not positive.
        /// </summary>
        private static Supplier GetSupplierForFingerprintId(int fingerprintId)
        {
            if (fingerprintId > 0)
            {
                var fp = Kernel.Instance.Get<IFingerprintService>();
                var supplierId = fp.GetSupplierIdByFingerprintId(fingerprintId);
                if (supplierId > 0)
                {
                    var ss = Kernel.Instance.Get<ISupplierService>();
                    var res = ss.GetSupplier(supplierId, true);
                    return res;
                }
            }

            return null;
        }

        /// <summary>
        ///     Entfernt Doubletten (gleicher Text, gleiche Region und gleiche Seite)
        /// </summary>
        /// <param name="receiverRegions"></param>
        /// <returns></returns>
        public static List<RecognitionResult> DistinctRegions(List<RecognitionResult> receiverRegions)
        {
            var distincted = new List<RecognitionResult>();

            foreach (var receiverRegion in receiverRegions)
            {
                // Each result is compared with all kept results, so the cost grows with the square
                // of the count. For A on page 1, A on page 1 and A on page 2, with the same text
                // and region, the first and third are kept.
                if (distincted.Any(x => x.Text == receiverRegion.Text && x.Region == receiverRegion.Region && x.Page == receiverRegion.Page))
                {
                    continue;
                }

                distincted.Add(receiverRegion);
            }

            // An info line is written only when at least one duplicate was dropped.
            if (distincted.Count < receiverRegions.Count)
            {
                _log.Info("Doubletten wurden gefiltert!");
            }

            return distincted;
        }

        /// <summary>
        ///     Prüfung für Absenderabgleich mehrmit mehrere Profile möglich
        /// </summary>
        /// <param name="recognitionContainer"></param>
        /// <returns></returns>
        private List<int> GetFingerprintsIdsForSender(RecognitionContainer recognitionContainer)
        {
            // A non-empty cached list is returned as is. An empty one counts as not computed, so
            // sender recognition runs again on every call until ids are found.
            if (recognitionContainer.FingerprintIdsForSender.Any())
            {
                return recognitionContainer.FingerprintIdsForSender;
            }

            // Sender recognition runs with conflicts ignored and with writing to the recognition
            // document switched off. The address result it returns is used only to gather ids.
            var settings = SenderRecognitionSettings.CreateDefault();
            settings.IgnoreConficts = true;
            settings.WriteToRecognitionDocument = false;
            var addressResultContainer = _senderLearningRecognitionService.Recognize(recognitionContainer, settings, null);
            var result = GetFingerprintIds(recognitionContainer, addressResultContainer);

            // The computed list is cached on the container even when empty, which the Any check
            // above treats as not cached.
            recognitionContainer.FingerprintIdsForSender = result;
            return result;
        }

        /// <summary>
        /// Gathers supplier fingerprint ids from three sources: the address number results, every
        /// result list on every page, and the fingerprint ids of the document's conflict result.
        /// Each distinct id is then mapped to a fingerprint id.
        /// </summary>
        private List<int> GetFingerprintIds(RecognitionContainer recognitionContainer, AddressResultContainer addressResultContainer)
        {
            var fingerprintIds = new List<int>();
            var supplierFingerprintIds = new List<int>();
            supplierFingerprintIds.AddRange(GetSupplierFingerprintIds(addressResultContainer.NumberResults));

            var document = recognitionContainer.RecognitionDocument;

            foreach (var page in document.Pages)
            {
                // Every field's result list on every page counts, not only the sender fields.
                var results = page.Value.Results.Values.ToList();
                foreach (var recognitionResults in results)
                {
                    var foundSupplierFingerprintIds = GetSupplierFingerprintIds(recognitionResults);
                    supplierFingerprintIds.AddRange(foundSupplierFingerprintIds);
                }
            }

            // A failure while reading the conflict result is only logged, so the ids already
            // gathered are still mapped.
            try
            {
                // Absender aus Doubletten-Resultat mit verarbeiten
                var doublettenResult = document.ConflictResultFromFingerprintSender;
                if (doublettenResult != null && doublettenResult.ConflictResult != null)
                {
                    supplierFingerprintIds.AddRange(doublettenResult.ConflictResult.FingerprintIds);
                }
            }
            catch ( Exception ex )
            {
                _log.Error(ex);
            }


            // jetzt die Ausgangsabsenderfingerabdruck ids (die von supplierfingerpint) in die des relevanten abdrucks umwandeln
            foreach (var supplierFingerprintId in supplierFingerprintIds.Distinct())
            {
                // Ids below 1 are skipped; when a debugger is attached, execution breaks once at
                // this point.
                if (supplierFingerprintId < 1)
                {
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
                    continue;
                }

                // An id with no positive mapping is logged as a warning and left out, so the
                // result can be shorter than the number of distinct supplier fingerprint ids.
                var fingerprintId = _fingerprintService.GetFingerprintIdForSupplierFingerprintId(supplierFingerprintId);
                if (fingerprintId > 0)
                {
                    if (!fingerprintIds.Contains(fingerprintId))
                        fingerprintIds.Add(fingerprintId);
                }
                else
                {
                    _log.WarnFormat("VariantFingerprintId zu SupplierFingerprintId {0} nicht gefunden!", supplierFingerprintId);
                }
            }

            // The caller receives a new list with each fingerprint id at most once, in the order
            // it was first mapped.
            return fingerprintIds.Distinct().ToList();
        }

        /// <summary>
        /// Collects each positive supplier fingerprint id once, in first-seen order, skipping
        /// results that have no supplier fingerprint result.
        /// </summary>
        private static List<int> GetSupplierFingerprintIds(List<RecognitionResult> recognitionResults)
        {
            var supplierFingerprintIds = new List<int>();
            foreach (var recognitionResult in recognitionResults)
            {
                if (recognitionResult.SupplierFingerprintResult != null)
                {
                    var supplierFingerprintId = recognitionResult.SupplierFingerprintResult.SupplierFingerprintId;
                    if (supplierFingerprintId > 0)
                    {
                        if (!supplierFingerprintIds.Contains(supplierFingerprintId))
                        {
                            // Nur hinzufügen wenn noch nicht da
                            supplierFingerprintIds.Add(supplierFingerprintId);
                        }
                    }
                }
            }

            return supplierFingerprintIds;
        }

        /// <summary>
        /// One static logger is shared by all instances and by the static helpers.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(FieldRegionRecognition));
    }

    /// <summary>
    /// Holds a fuzzy improvement configuration, arguments and matched supplier result sets as
    /// settable properties with no logic of its own.
    /// </summary>
    internal class FuzzyConfiguration : IFuzzyConfiguration
    {
        public FuzzyImprovementConfiguration FuzzyConfig { get; set; }
        public string[] Args { get; set; }
        public List<FuzzyMatchResultSet> MatchedSuppliers { get; set; }
    }
}
