/*
 * Builds a composite report from recognition results and time-log entries for the date range in
 * ReportSettings. CreateReport tests each flag of the reportType bit mask and, in a fixed order,
 * adds one sub-report per matching flag to a GlobalReport. The quota builders fetch final
 * recognition results from the result service and fold each one into FieldQuotaResult counters
 * through UpdateQuotaResult. The time builders fetch ErfassungGestartet and ErfassungAbgeschlossen
 * log entries, group them by user and then by archive id, and sum the span from each start to its
 * closing entry. The three injected services are set once and read by every builder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.TimeLog;
using valreza.Learning.Core.Services.Reports.StandardReport;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.TimeLog;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.Services.Reports
{
    public class ReportGenerator : IReportGenerator
    {
        /// <summary>
        /// Assigned only in the constructor and never null after it, so the private builders call
        /// these services without their own checks.
        /// </summary>
        private readonly IResultService _resultService;
        private readonly IFieldService _fieldService;
        private readonly ITimeLogService _timeLogService;
        /// <summary>
        /// Static, so one logger is shared by all instances.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ReportGenerator));

        public ReportGenerator(IResultService resultService, IFieldService fieldService, ITimeLogService timeLogService)
        {
            if (resultService == null) throw new ArgumentNullException("resultService");
            if (fieldService == null) throw new ArgumentNullException("fieldService");
            if (timeLogService == null) throw new ArgumentNullException("timeLogService");

            _resultService = resultService;
            _fieldService = fieldService;
            _timeLogService = timeLogService;
        }

        /// <summary>
        /// Each test (reportType &amp; X) == X passes only when every bit of X is set. For example,
        /// FieldQuotas | SupplierQuotas yields two sub-reports, FieldQuotas first and
        /// SupplierQuotas second. A mask that matches no flag returns a GlobalReport with an empty
        /// Reports list.
        /// </summary>
        public IReport CreateReport(ReportSettings settings, ReportType reportType)
        {
            if (settings == null) throw new ArgumentNullException("settings");

            _log.InfoFormat("Create Report for {0} as {1}", settings, reportType);

            var globalReport = new GlobalReport();

            // FieldQuotas and FieldDetails both lead to the same FieldQuotas report, and setting
            // both still adds it only once.
            if ((reportType & ReportType.FieldQuotas) == ReportType.FieldQuotas || (reportType & ReportType.FieldDetails) == ReportType.FieldDetails)
            {
                globalReport.Reports.Add(CreateFieldQuotaReport(settings));
            }
            if ((reportType & ReportType.DoctypeQuotas) == ReportType.DoctypeQuotas)
            {
                globalReport.Reports.Add(CreateDoctypeQuotaReport(settings));
            }
            if ((reportType & ReportType.ValbeNorompletionTime) == ReportType.ValbeNorompletionTime)
            {
                globalReport.Reports.Add(CreateValbeNorompletionTime(settings));
            }
            if ((reportType & ReportType.GlobalTrainingTime) == ReportType.GlobalTrainingTime)
            {
                globalReport.Reports.Add(CreateGlobalTrainingTime(settings));
            }
            if ((reportType & ReportType.SupplierQuotas) == ReportType.SupplierQuotas)
            {
                globalReport.Reports.Add(CreateSupplierQuotaReport(settings));
            }
            return globalReport;
        }

        /// <summary>
        /// Produces one FieldQuotaResult per field id. Results with a field id of zero or below,
        /// results of doctype fields, and results where both Text and CompletionText are empty are
        /// skipped.
        /// </summary>
        private FieldQuotas CreateFieldQuotaReport(ReportSettings settings)
        {
            if (settings == null) throw new ArgumentNullException("settings");

            var report = new FieldQuotas {FieldQuotaResults = new Dictionary<int, FieldQuotaResult>()};

            // Doctype field ids are left out here because CreateDoctypeQuotaReport counts those
            // fields. Contains on this List scans it once for every result.
            var doctypeFieldDefinitions = _fieldService.GetDoctypeFields().Select(c => c.Id).ToList();

            // Create FieldQuota Results everybody wants them!
            List<RecognitionResult> finalResults = _resultService.GetFinalResults(settings.From, settings.To, "", -1);

            foreach (RecognitionResult recognitionResult in finalResults)
            {
                // A result with empty Text but non-empty CompletionText passes this filter and is
                // counted as NotRecognized by UpdateQuotaResult.
                if (recognitionResult.FieldId > 0 && !doctypeFieldDefinitions.Contains(recognitionResult.FieldId))
                {
                    // Zeitlabels werden nicht betrachtet / nur für QMG nötig
                    if (String.IsNullOrEmpty(recognitionResult.CompletionText) && String.IsNullOrEmpty(recognitionResult.Text)) continue;
                    // Falls feld noch kein vorhanden ist einen neuen Eintrag erzeugen
                    if (!report.FieldQuotaResults.ContainsKey(recognitionResult.FieldId))
                    {
                        // The first result for a field creates its entry with the field's id and
                        // name, and later results reuse that entry.
                        var fieldResult = new FieldQuotaResult{FieldId = recognitionResult.FieldId, FieldName = recognitionResult.FieldName};
                        UpdateQuotaResult(fieldResult, recognitionResult);
                        report.FieldQuotaResults.Add(fieldResult.FieldId, fieldResult);
                    }
                    // ansonsten wird der bestehende Eintrag aktualisiert
                    else
                    {
                        // FieldQuotaResult is a class, so UpdateQuotaResult changes the object
                        // already stored in the dictionary.
                        var existedFieldResult = report.FieldQuotaResults[recognitionResult.FieldId];
                        UpdateQuotaResult(existedFieldResult, recognitionResult);
                        report.FieldQuotaResults[existedFieldResult.FieldId] = existedFieldResult;
                    }
                }
                else
                {
                    // RecogonitionResult für nicht verwendete Modelle
                }
            }
            return report;
        }

        /// <summary>
        /// Count always rises by one. Non-empty Text adds to Recognized and then to the
        /// alternative, equality and validity counters, while empty Text adds only to
        /// NotRecognized. Example: Text "x", AlternativeCount 2, not equal to the completion,
        /// Validity Invalid gives Count+1, Recognized+1, RecognizedWithAlternatives+1 and Unsafe+1.
        /// </summary>
        private void UpdateQuotaResult(FieldQuotaResult result, RecognitionResult recognitionResult)
        {
            result.Count++;
                  
            if (!String.IsNullOrEmpty(recognitionResult.Text))
            {
                result.Recognized++;

                // A negative AlternativeCount matches neither branch, so neither alternatives
                // counter changes.
                if (recognitionResult.AlternativeCount == 0)
                {
                    result.RecognizedWithoutAlternatives++;
                }
                else if (recognitionResult.AlternativeCount > 0)
                {
                    result.RecognizedWithAlternatives++;
                }
                if (recognitionResult.RecognitionEqualsCompletion)
                {
                    result.RecognitionEqual++;
                }

                // Validity states other than safe or Invalid add to neither Safe nor Unsafe, which
                // is why Validate allows Safe + Unsafe to be below Recognized.
                if (recognitionResult.Validity.IsSafe())
                {
                    result.Safe++;
                }
                else if (recognitionResult.Validity.State == ValidityState.Invalid)
                {
                    result.Unsafe++;
                }

            }
            else
                result.NotRecognized++;


            // Validate only calls Debug.Assert, so the invariants are checked in debug builds
            // only.
            result.Validate();
        }

        /// <summary>
        /// Pairs each ErfassungGestartet with the next ErfassungAbgeschlossen within one user's
        /// entries for one archive id. It adds every closed span to a per-archive total, to the
        /// overall TimeSpan and to count.
        /// </summary>
        private ValbeNorompletionTime CreateValbeNorompletionTime(ReportSettings settings)
        {
            var result = new ValbeNorompletionTime();

            // Get TimeLog Entries
            var modes = new List<TimeLogActionType> {TimeLogActionType.ErfassungGestartet, TimeLogActionType.ErfassungAbgeschlossen};
            List<TimeLogEntry> timeLogEntries = _timeLogService.GetTimeLogEntries(settings.From, settings.To, modes);
            // Sorting before GroupBy keeps each group in timestamp order, because LINQ grouping
            // preserves source order; the pairing loop below depends on that order.
            IEnumerable<IGrouping<int, TimeLogEntry>> completionEntryGrouped = timeLogEntries.OrderBy(c=>c.TimeStamp).GroupBy(c => c.UserId);

            foreach (IGrouping<int, TimeLogEntry> logbookm in completionEntryGrouped)
            {
                IEnumerable<IGrouping<string, TimeLogEntry>> logbookEnteriesByArchiveId = logbookm.GroupBy(c => c.ArchiveId);
                foreach (IGrouping<string, TimeLogEntry> logEntriesByArchiveId in logbookEnteriesByArchiveId)
                {
                    // DateTime.MinValue means no entry of that kind has been seen since the last
                    // closed span.
                    DateTime startTime = DateTime.MinValue;
                    DateTime endTime = DateTime.MinValue;

                    foreach (TimeLogEntry logEntry in logEntriesByArchiveId)
                    {
                        if (logEntry.ActionType == TimeLogActionType.ErfassungGestartet)
                        {
                            startTime = logEntry.TimeStamp;
                        }
                        else if (logEntry.ActionType == TimeLogActionType.ErfassungAbgeschlossen)
                        {
                            endTime = logEntry.TimeStamp;
                        }

                        // A second start before any closing entry replaces the first start.
                        // Example: start 10:00, close 10:03 adds 3 minutes, makes count 1 and
                        // resets both markers.
                        if (startTime != DateTime.MinValue && endTime != DateTime.MinValue)
                        {
                            TimeSpan tempTimeSpan = endTime.Subtract(startTime);
                                // hier macht eine TimeSpan mehr sinn als Millisekunden
                            TimeSpan existingTimeSpan;
                            // When the archive id is not in the dictionary yet, TryGetValue leaves
                            // existingTimeSpan at zero. Spans for the same archive id, including
                            // spans from different users, therefore add up under one key.
                            result.DocumentMilliSeconds.TryGetValue(logEntry.ArchiveId, out existingTimeSpan);
                            result.DocumentMilliSeconds[logEntry.ArchiveId] = existingTimeSpan.Add(tempTimeSpan);
                            result.TimeSpan = result.TimeSpan.Add(tempTimeSpan);
                            result.count++;

                            startTime = DateTime.MinValue;
                            endTime = DateTime.MinValue;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Fetches final results once per doctype field, joins them, and folds them all into the
        /// report's single FieldQuotaResult. With no doctype fields every counter stays 0 and every
        /// quota reads 0.
        /// </summary>
        private DoctypeQuotas CreateDoctypeQuotaReport(ReportSettings settings)
        {
            var doctypeQualityReport = new DoctypeQuotas();

            // Get all Results that valid for a Doctype
            var doctypeFieldDefinitions = _fieldService.GetDoctypeFields();

            var finalRecognitionResults = new List<RecognitionResult>();

            // FinalResults for each Doctype Field
            foreach (Field doctypeFieldDefinition in doctypeFieldDefinitions)
            {
                finalRecognitionResults.AddRange(_resultService.GetFinalResults(settings.From, settings.To, "", doctypeFieldDefinition.Id));
            }

            UpdateQuotaResult(doctypeQualityReport.FieldQuotaResult, finalRecognitionResults);
            return doctypeQualityReport;
        }

        /// <summary>
        /// Fetches the final results for the range with the "SupplierRefId" argument and folds all
        /// of them into one FieldQuotaResult, without a per-field breakdown.
        /// </summary>
        private SupplierQuotas CreateSupplierQuotaReport(ReportSettings settings)
        {
            var supplierQualityReport = new SupplierQuotas();

            // FinalResults Supplier Quotas
            List<RecognitionResult> finalResults = _resultService.GetFinalResults(settings.From, settings.To, "SupplierRefId", -1);

            UpdateQuotaResult(supplierQualityReport.FieldQuotaResult, finalResults);
            return supplierQualityReport;
        }

        /// <summary>
        /// Applies the single-result overload to each result in turn, all into the same counter
        /// object.
        /// </summary>
        private void UpdateQuotaResult(FieldQuotaResult fieldQuotaResult, IEnumerable<RecognitionResult> results)
        {
            foreach (RecognitionResult recognitionResult in results)
            {
                UpdateQuotaResult(fieldQuotaResult, recognitionResult);
            }
        }

        /// <summary>
        /// Completion and CompletionOk entries are loaded with the training, test-document, export
        /// and import entries; only a Completion and CompletionOk pair closes a span.
        /// </summary>
        private GlobalTrainingTime CreateGlobalTrainingTime(ReportSettings settings)
        {
            var result = new GlobalTrainingTime();

            // Get all Training TimeLog Entries
            var modes = new List<TimeLogActionType>();
            modes.Add(TimeLogActionType.RegelTrainiert);
            modes.Add(TimeLogActionType.CountETestDocuments);
            modes.Add(TimeLogActionType.Station_Export);
            modes.Add(TimeLogActionType.Station_Input);
            modes.Add(TimeLogActionType.ErfassungGestartet);
            modes.Add(TimeLogActionType.ErfassungAbgeschlossen);
            List<TimeLogEntry> completionEntry = _timeLogService.GetTimeLogEntries(settings.From, settings.To, modes);

            // Same ordering and grouping as in CreateValbeNorompletionTime, so pairing works in
            // chronological order within each user and archive id.
            IEnumerable<IGrouping<int, TimeLogEntry>> completionEntryGrouped = completionEntry.OrderBy(c=>c.TimeStamp).GroupBy(c => c.UserId);

            foreach (IGrouping<int, TimeLogEntry> logbookm in completionEntryGrouped)
            {
                IEnumerable<IGrouping<string, TimeLogEntry>> logbookEnteriesByArchiveId = logbookm.GroupBy(c => c.ArchiveId);
                foreach (IGrouping<string, TimeLogEntry> logEntriesByArchiveId in logbookEnteriesByArchiveId)
                {
                    DateTime startTime = DateTime.MinValue;
                    DateTime endTime = DateTime.MinValue;

                    foreach (TimeLogEntry logEntry in logEntriesByArchiveId)
                    {
                        if (logEntry.ActionType == TimeLogActionType.ErfassungGestartet)
                        {
                            startTime = logEntry.TimeStamp;
                        }
                        if (logEntry.ActionType == TimeLogActionType.ErfassungAbgeschlossen)
                        {
                            endTime = logEntry.TimeStamp;
                        }

                        if (startTime != DateTime.MinValue && endTime != DateTime.MinValue)
                        {
                            // Only the overall total and count are updated here; unlike
                            // CreateValbeNorompletionTime, nothing is recorded per archive id.
                            result.TimeSpan = result.TimeSpan.Add(endTime.Subtract(startTime));
                            result.count++;

                            startTime = DateTime.MinValue;
                            endTime = DateTime.MinValue;
                        }
                    }
                }
            }
            return result;
        }
    }
}
