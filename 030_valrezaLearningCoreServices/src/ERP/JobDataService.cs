/*
 * Finds the job number for an invoice document, then fills a booking table with that job's
 * positions and checks the table against the invoice totals. FillJobNoByJobReference sets the
 * header JobNumber, and each invoice line's JobNumber, through GetJobNo. GetJobNo first tries
 * direct row matching and then matches on a configurable list of reference fields, writing an OK
 * or NOK status when it takes that second route. FillPositionsByJobNoFromERP reads the distinct
 * JobNumber values on the invoice lines, or falls back to the header. For each job number,
 * CreateTable loads the positions from an InternalRepository and appends one row per position
 * through CreateRows and CreateRow. The table's net and gross sums are then compared with the
 * header NetTotal and Gross, and CreateAutoDiffRow may add a difference row; both public methods
 * log exceptions and do not rethrow them.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services.Validation;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Validation.FactualCheck;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Translation.Service;
using valreza.Validation.Core;
using valreza.Validation.Core.Validations;
using Ninject;

namespace valreza.Learning.Core.Services.ERP
{
    /// <summary>
    /// Neither public method returns anything or takes settings as parameters. Each reloads
    /// profile, fields and services from the document's ProfileId and ClientId. Its whole effect is
    /// the results, cells, rows and log entries it writes into the RecognitionDocument.
    /// </summary>
    public class JobDataService : ERPServiceBase, IJobDataService
    {
        #region Logging

        /// <summary>
        /// Technical logger for exceptions and warnings only. Messages meant for the user go
        /// through ILogService.WriteLog, which attaches them to the document being processed.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(JobDataService));

        #endregion

        #region FillJobNoByJobReference

        /// <summary>
        /// Works in three stages: guards that leave early, a header-level search, then a pass over
        /// the invoice line items. Header values and line cells that already hold a real, non-dummy
        /// job row are never overwritten.
        /// </summary>
        public void FillJobNoByJobReference(RecognitionDocument currentDocument)
        {
            // Any exception is logged and swallowed, including one from a service lookup. The
            // document keeps whatever was written before the failure, so callers cannot tell a
            // failed run from one that found nothing.
            try
            {
                IProfileService profileService = ServiceFactory.Get<IProfileService>();
                Profile profile = profileService.GetById(currentDocument.ProfileId);
                ILogService logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
                List<Field> relevantFieldsForProfile = profileService.GetRelevantFieldsForProfile(profile);
                // Only the presence of a SupplierRefId result matters to this method. Its text is
                // never read here, unlike in FillPositionsByJobNoFromERP.
                Field supplierRefIdField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "SupplierRefId");
                RecognitionResult supplierRefIdResult = currentDocument.GetFinalResult(supplierRefIdField);
                if (supplierRefIdResult == null)
                {
                    //can not do something without SupplierRefId result!
                    return;
                }

                Field jobNumberField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "JobNumber");

                // The field must be a value list because the job found is stored as an IValueRow.
                // With any other field type the method stops before doing any search or timing.
                if (jobNumberField == null || !jobNumberField.IsValueList)
                {
                    //can not do something if field is not value list!
                    return;
                }

                RecognitionResult jobNumberResult = currentDocument.GetFinalResult(jobNumberField);

                // A missing result, a value that is not an IValueRow and a dummy row all count as
                // not found and fall through to the search. Only a real row produced by
                // recognition ends the method here, and in that case the line items are not
                // processed either.
                if (jobNumberResult?.InternalValue is IValueRow jobNumberValueRow && !jobNumberValueRow.IsDummy)
                {
                    //do nothing if JobNumber is found by recognition
                    return;
                }

                // The stopwatch starts after the guards. Early returns therefore write neither the
                // start log nor the duration log.
                var sw = Stopwatch.StartNew();
                int clientId = currentDocument.ClientId;

                IClientService clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                // A ClientId of zero or less means no client. GetJobNo then matches with
                // Client.NonClientId and passes a null external number to the setting lookups.
                Client client = clientId > 0 ? clientService.Get(clientId) : null;
                logService.WriteLog(currentDocument, "Run JobDataSearch");
                // One RowMatching instance is shared by the header call and every per-line call.
                // GetJobNo reads its MatchedValueContainer after matching, so the status text
                // always describes the most recent match made on this instance.
                var rowMatching = new valreza.Validation.Core.RowMatching();

                // The header search passes no row, so matching works on the whole document. The
                // result also serves as the fallback for lines that find nothing of their own.
                IValueRow jobNoRow = GetJobNo(currentDocument, rowMatching, client, profile, jobNumberField, logService);

                if (jobNoRow != null)
                {
                    logService.WriteLog(currentDocument, string.Format("Found {0} for {1}", jobNoRow, jobNumberField.DisplayName));
                    // The result is created if recognition produced none. ClearLocation and the
                    // Function source mark the value as computed rather than read from a position
                    // on the page.
                    jobNumberResult = currentDocument.GetOrCreateFinalResult(jobNumberField);
                    jobNumberResult.ClearLocation();
                    jobNumberResult.RecognitionSource = RecognitionSource.Function;
                    jobNumberResult.Set(jobNoRow);
                }

                // Line items are processed even when the header search failed. In that case a line
                // without its own match stays empty, because its fallback is null.
                var relevantTables = profileService.GetRelevantTablesForProfile(profile);
                var table = relevantTables.FirstOrDefault(x => x.InternalName == "Invoice Line Items");

                if (table != null)
                {
                    var dataTable = currentDocument.GetFinalTable(table.Id);

                    const string jobNumberInnerName = "JobNumber";
                    // With no line-item table, or an empty one, only the header result and the
                    // timing logs are written.
                    if (dataTable != null && dataTable.Rows.Any())
                    {
                        var jobNumberColumn = dataTable.GetColumnByInternalNameOrName(jobNumberInnerName);

                        foreach (var row in dataTable.Rows)
                        {
                            try
                            {
                                // Lines whose JobNumber cell already holds a real, non-dummy row
                                // keep it. A missing cell, an empty cell or a dummy row leads to a
                                // new search for that line.
                                var rowCell = row.GetCellByColumn(jobNumberColumn);
                                if (rowCell?.InternalValue is IValueRow valueRow && !valueRow.IsDummy)
                                {
                                    continue;
                                }

                                // Passing the row lets matching use that line's data. Each call
                                // that reaches GetJobNo's reference fallback rewrites the header
                                // FactualCheck status and text fields, so after the loop they hold
                                // the outcome of the last such call.
                                IValueRow rowJobNoRow = GetJobNo(currentDocument, rowMatching, client, profile, jobNumberField, logService, row);
                                if (rowJobNoRow == null)
                                {
                                    rowJobNoRow = jobNoRow;
                                }

                                if (rowJobNoRow != null)
                                {
                                    logService.WriteLog(currentDocument, string.Format("Found {0} for {1}",
                                        rowJobNoRow,
                                        jobNumberField.DisplayName));
                                    var jobNumberCell = row.GetOrCreateCell(jobNumberColumn);

                                    jobNumberCell.ClearLocation();
                                    jobNumberCell.RecognitionSource = RecognitionSource.Function;
                                    jobNumberCell.Set(rowJobNoRow);
                                }
                            }
                            catch (Exception e)
                            {
                                // The per-line try keeps one failing line from stopping the
                                // others. The error is logged and the loop moves on to the next
                                // row.
                                _log.Error(e);
                            }
                        }
                    }
                }

                sw.Stop();
                // The duration goes to the document log and to the debug output, both formatted as
                // readable time.
                logService.WriteLog(currentDocument, "Finished JobDataSearch in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed));
                DebugCTTools.WriteLine4Debug("FillJobNoByJobReference in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed), true);
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// Pairs a line's JobNumber value row with its JobNumberCheckStatus row. The job number
        /// text itself is read from the job row's Auftragsnummer data.
        /// </summary>
        private class JobNumberResult
        {
            public IValueRow JobNumberValue { get; set; }
            public IValueRow JobNumberStatusValue { get; set; }

            /// <summary>
            /// Only the job row decides emptiness; the status row may be null in a non-empty
            /// result.
            /// </summary>
            public bool IsEmpty => JobNumberValue == null;

            /// <summary>
            /// Yields an empty string when there is no job row. It can also be blank when the row
            /// lacks Auftragsnummer data, which the caller skips later.
            /// </summary>
            public string JobNumber => JobNumberValue != null ? JobNumberValue.TryGetRowData<string>("Auftragsnummer") : string.Empty;

            public override string ToString()
            {
                return $"JobNumber: {JobNumber}";
            }
        }
        /// <summary>
        /// Returns the JobNumber value-list row, or null when both passes fail. The OK or NOK
        /// status and text fields are written only on the reference path: a direct match returns
        /// without touching them.
        /// </summary>
        private static IValueRow GetJobNo(RecognitionDocument currentDocument, RowMatching rowMatching, Client client, Profile profile, Field jobNumberField, ILogService logService, ISimpleRecognitionRowResult row = null)
        {
            // Without a client, matching runs under Client.NonClientId, and the settings below get
            // no client external number.
            int id = client?.Id ?? Client.NonClientId;

            // The direct match mode comes from the client's setting or the global one, with a
            // helper default. It is then used to match the JobNumber field itself.
            string jobNoRowMatchMode = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ROWMATCH_JOBS, JobNoCheckHelper.GET_ROWMATCH_JOBS_DEFAULT(), client?.ExternalNumber);
            var jobRow = rowMatching.GetValueRow(currentDocument, id, jobNoRowMatchMode, "JobNumber", profile, row);

            // The reference pass runs only when the direct match found nothing.
            if (jobRow == null)
            {
                string rowMatchModeJobsByRefereceAsString = profile.GetCustomSettingValueForClientOrGlobal(
                                    ProfileCustomSettingConstants.ROWMATCH_JOBS_BY_REFERENCE,
                                    JobNoCheckHelper.GET_ROWMATCH_JOBS_BY_REFERENCE_DEFAULT(),
                                    client?.ExternalNumber);
                IValueRow jobValueRow = null;

                // The profile setting can replace this default order, and the first name that
                // yields a resolvable job wins. For example, if JobReference1 matches a row with
                // no Auftragsnummer, that name is skipped. If JobReference2 then matches a row
                // whose Auftragsnummer resolves, that job is returned and the loop stops.
                var orderOfInternalNames = new[] { "JobReference1", "JobReference2", "JobReference3", "MainJobNumber1", "MainJobNumber2", "MainJobNumber3" };
                var configuredOrder = profile.GetCustomSettingValuesForClientOrGlobal(ProfileCustomSettingConstants.ROWMATCH_JOBS_BY_REFERENCE_ORDER_OF_INTERNALNAMES, client?.ExternalNumber, orderOfInternalNames);

                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

                foreach (var internalName in configuredOrder)
                {
                    // Every reference name uses the same by-reference match mode. The row, when
                    // given, restricts matching to that line.
                    jobValueRow = rowMatching.GetValueRow(currentDocument, id, rowMatchModeJobsByRefereceAsString, internalName, profile, row);
                    if (jobValueRow != null)
                    {
                        // The matched reference row is not the result. Only its Auftragsnummer is
                        // used to look up the actual JobNumber value-list row, and a blank value
                        // moves on to the next name.
                        var jobNoFromValueRow = jobValueRow.TryGetRowData<string>("Auftragsnummer");
                        if (!string.IsNullOrWhiteSpace(jobNoFromValueRow))
                        {
                            var valueService = IoC_Kernel.Kernel.Instance.Get<IValueService>();
                            // The lookup uses the JobNumber field and the match id. A value that
                            // is not an IValueRow is treated as not found, because of the as cast.
                            var projectNoValueRow = valueService.GetInternalValue(jobNumberField, jobNoFromValueRow, id) as IValueRow;

                            if (projectNoValueRow == null)
                            {
                                _log.ErrorFormat("Can not find JobNumber row for {0}", jobNoFromValueRow);
                                // An unresolvable job number is logged and the next reference name
                                // is tried, rather than ending the search.
                                continue;
                            }

                            logService.WriteLog(currentDocument, $"Found {jobNoFromValueRow} by {internalName}: {jobValueRow.KeyAndDisplayValue}", "Info");
                            // The status and text fields are looked up through the field service,
                            // not among the profile's relevant fields. When they do not exist, the
                            // job is still returned without any status being written.
                            Field factualCheckJobNoCheckField = fieldService.GetFieldByInternalName("FactualCheckJobNumberCheckRowmatchStatus");

                            if (factualCheckJobNoCheckField != null)
                            {
                                var jobNoCheckResult = currentDocument.GetOrCreateFinalResult(factualCheckJobNoCheckField);
                                jobNoCheckResult.Set("OK");
                                jobNoCheckResult.RecognitionSource = RecognitionSource.Validation;
                            }

                            Field factualCheckJobNoCheckRowMatchText = fieldService.GetFieldByInternalName("FactualCheckJobNumberCheckRowmatchText");

                            if (factualCheckJobNoCheckRowMatchText != null)
                            {
                                var result = currentDocument.GetOrCreateFinalResult(factualCheckJobNoCheckRowMatchText);

                                // The text shows what the last match read, or "N/A" when the
                                // container is missing or blank.
                                var textContainer = rowMatching.MatchedValueContainer?.GetText();
                                if (string.IsNullOrWhiteSpace(textContainer)) textContainer = "N/A";
                                ITranslationService translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                                // The translation key doubles as its own default text, and the
                                // matched text fills the translated template's placeholder.
                                var txt = string.Format(translationService.Translate(TranslationKeys.RowMatchStatusOK, TranslationKeys.RowMatchStatusOK), textContainer);

                                result.Set(txt);
                            }

                            // Returns the resolved JobNumber row, not the reference row that led
                            // to it.
                            jobRow = projectNoValueRow;
                            break;
                        }
                    }
                }
                // Reached when no reference name produced a resolvable job, including when the
                // configured order is empty.
                if (jobRow == null)
                {
                    Field factualCheckJobNoCheckField = fieldService.GetFieldByInternalName("FactualCheckJobNumberCheckRowmatchStatus");

                    if (factualCheckJobNoCheckField != null)
                    {
                        var jobNoCheckResult = currentDocument.GetOrCreateFinalResult(factualCheckJobNoCheckField);
                        jobNoCheckResult.Set("NOK");
                        jobNoCheckResult.RecognitionSource = RecognitionSource.Validation;
                    }

                    Field factualCheckJobNoCheckRowMatchText = fieldService.GetFieldByInternalName("FactualCheckJobNumberCheckRowmatchText");

                    if (factualCheckJobNoCheckRowMatchText != null)
                    {
                        var result = currentDocument.GetOrCreateFinalResult(factualCheckJobNoCheckRowMatchText);

                        // After a failed search the container may still come from a reference
                        // match whose job number did not resolve, so the NOK text can show that
                        // matched text. Otherwise it shows "N/A".
                        var textContainer = rowMatching.MatchedValueContainer?.GetText();
                        if (string.IsNullOrWhiteSpace(textContainer)) textContainer = "N/A";
                        ITranslationService translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                        var txt = string.Format(translationService.Translate(TranslationKeys.RowMatchStatusNOK, TranslationKeys.RowMatchStatusNOK), textContainer);

                        result.Set(txt);
                    }
                }
            }

            // Null tells the caller to use its own fallback. For a line, that fallback is the
            // header job.
            return jobRow;
        }
        #endregion

        #region FillPositionsByJobNoFromERP

        /// <summary>
        /// Builds the CommoditiesManagementDelivered table from the positions of each job number
        /// found on the document. It then checks the table's sums against the header totals. Every
        /// early exit leaves the document as it was, apart from log entries.
        /// </summary>
        public void FillPositionsByJobNoFromERP(RecognitionDocument currentDocument)
        {
            try
            {

                #region init values
                IProfileService profileService = ServiceFactory.Get<IProfileService>();
                Profile profile = profileService.GetById(currentDocument.ProfileId);
                List<Field> relevantFieldsForProfile = profileService.GetRelevantFieldsForProfile(profile);
                Field supplierRefIdField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "SupplierRefId");
                RecognitionResult supplierRefIdResult = currentDocument.GetFinalResult(supplierRefIdField);
                if (supplierRefIdResult == null)
                {
                    //can not do something without SupplierRefId result!
                    return;
                }
                string supplierRefIdStr = supplierRefIdResult.Text;
                // The SupplierRefId text is needed for the address mapping lookup. After trimming,
                // it is also the first sender number compared against each position.
                if (string.IsNullOrWhiteSpace(supplierRefIdStr))
                {
                    //can not do something without SupplierRefId result!
                    return;
                }

                var relevantTables = profileService.GetRelevantTablesForProfile(profile);
                var table = relevantTables.FirstOrDefault(x => x.InternalName == "CommoditiesManagementDelivered");
                // The invoice line items only supply the job numbers, while the positions are
                // written into the CommoditiesManagementDelivered table. Both tables must be
                // relevant to the profile, or nothing happens.
                var invoiceTable = relevantTables.FirstOrDefault(x => x.InternalName == "Invoice Line Items");

                if (table != null && invoiceTable != null)
                {
                    Field jobNumberField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "JobNumber");

                    // The same value-list requirement as in FillJobNoByJobReference. Job numbers
                    // are read back as IValueRow values.
                    if (jobNumberField == null || !jobNumberField.IsValueList)
                    {
                        //can not do something if field is not value list!
                        return;
                    }

                    Field jobNumberStatus = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "JobNumberCheckStatus");

                    // Without the status field there is nothing to hand to CreateTable as the job
                    // check status, so the method stops.
                    if (jobNumberStatus == null)
                    {
                        //can not do something if field is not found!
                        return;
                    }

                    ILogService logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
                    IAddressService addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
                    // The address mapping is looked up by the SupplierRefId text, for the Customer
                    // address type. Its ExternalNumber2 becomes the second sender number, or an
                    // empty string when it is null.
                    var addressMapping = addressService.GetAddressMappingsByClientAndType(supplierRefIdStr, currentDocument.ClientId, currentDocument.ProfileId, AddressType.Customer);
                    string senderNo2 = addressMapping.ExternalNumber2 ?? string.Empty;

                    // Trim strips any run of K and D characters from both ends, never from the
                    // middle. For example, "K1234D" becomes "1234", "KD77" becomes "77" and "1K2"
                    // is unchanged. Both sender numbers are trimmed the same way before they are
                    // compared with position sender numbers.
                    supplierRefIdStr = supplierRefIdStr.Trim(new[]{'K','D'});
                    senderNo2 = senderNo2.Trim(new[]{'K','D'});

                    // The recognition source is derived from profile settings for this client.
                    // Every row and cell created below carries it, except the difference row.
                    RecognitionSource recognitionSource = GetRecognitionSourceForTableFromERP(profile, currentDocument.ClientId.ToString());
                    bool jobNosFound = false;
                    var erpDataTable = currentDocument.GetFinalTable(invoiceTable.Id);
                    List<JobNumberResult> jobNumResults = new List<JobNumberResult>();
                    bool hasRows;

                    // Job numbers are collected from the invoice line table, one JobNumberResult
                    // per distinct number.
                    if (erpDataTable != null && erpDataTable.Rows.Any())
                    {
                        var jobNumberValueColumn = erpDataTable.GetColumnByInternalNameOrName("JobNumber");
                        var jobNumberStatusColumn = erpDataTable.GetColumnByInternalNameOrName("JobNumberCheckStatus");

                        jobNumResults.Clear();

                        foreach (var row in erpDataTable.Rows)
                        {
                            var cell = row.GetCellByColumn(jobNumberValueColumn);

                            if (cell != null)
                            {
                                var value = cell.InternalValue as IValueRow;
                                // A line counts only when its JobNumber cell holds a non-dummy
                                // IValueRow with a non-blank key.
                                if (value != null && !string.IsNullOrWhiteSpace(value.Key) && !value.IsDummy)
                                {
                                    JobNumberResult jobNumberResult = new JobNumberResult();
                                    jobNumberResult.JobNumberValue = value;

                                    var statusCell = row.GetCellByColumn(jobNumberStatusColumn);

                                    if (statusCell != null)
                                    {
                                        jobNumberResult.JobNumberStatusValue = statusCell.InternalValue as IValueRow;
                                    }

                                    // Duplicates are detected by the Auftragsnummer text. For
                                    // example, lines with jobs 100, 100 and 200 give two entries.
                                    // Entries with a blank job number are never treated as
                                    // duplicates; they are skipped later.
                                    if (!jobNumberResult.IsEmpty && !jobNumResults.Any(x => !string.IsNullOrWhiteSpace(jobNumberResult.JobNumber) && x.JobNumber == jobNumberResult.JobNumber))
                                    {
                                        jobNosFound = true;
                                        jobNumResults.Add(jobNumberResult);
                                    }
                                }
                            }
                        }

                        // When no line yields a job, the header JobNumber and its status are used,
                        // but only if both results exist.
                        if (!jobNumResults.Any())
                        {
                            var jobNosRecognition = currentDocument.GetFinalResult(jobNumberField);
                            if (jobNosRecognition != null)
                            {
                                var status = currentDocument.GetFinalResult(jobNumberStatus);
                                if (status != null)
                                {
                                    IValueRow statusValue = status.InternalValue as IValueRow;
                                    JobNumberResult jobNumberResult = new JobNumberResult();
                                    jobNumberResult.JobNumberValue = jobNosRecognition.InternalValue as IValueRow;
                                    jobNumberResult.JobNumberStatusValue = statusValue;
                                    if (!jobNumberResult.IsEmpty)
                                    {
                                        jobNumResults.Add(jobNumberResult);
                                    }
                                }
                            }
                        }
                    }

                    // jobNosFound is set only by the line scan, not by the header fallback above.
                    // When the lines yield nothing, the else branch therefore reads the header
                    // results again on its own.
                    hasRows = false;
                    if (jobNosFound)
                    {

                        // jobNosFound implies at least one entry, so hasRows starts true here. The
                        // checks below then run even if every CreateTable call returns false, and
                        // an empty table is reported by the row-count check.
                        hasRows = jobNumResults.Any();

                        foreach (var jobNumberResult in jobNumResults)
                        {
                            var jobNo = jobNumberResult.JobNumber;
                            if (string.IsNullOrWhiteSpace(jobNo))
                            {
                                continue;
                            }

                            var jobCheckStatusValue = jobNumberResult.JobNumberStatusValue;
                            // Each distinct job number gets its own repository lookup and its own
                            // rows, all appended to the same target table. The line's own check
                            // status is passed along with it.
                            var createDataLines = CreateTable(currentDocument, profile, jobNo, table, recognitionSource, relevantFieldsForProfile, supplierRefIdStr, senderNo2, jobCheckStatusValue);

                            if (!createDataLines)
                            {
                                _log.ErrorFormat("Keine Daten für {0} vorhanden", jobNumberResult);
                            }

                            // The OR keeps hasRows true once any job number produced rows.
                            hasRows |= createDataLines;
                        }
                    }
                    else
                    {
                        //no job numbers found by recognition
                        if (jobNumberStatus != null)
                        {
                            // The header status is required here. Without it, hasRows stays false
                            // and no checks follow.
                            var status = currentDocument.GetFinalResult(jobNumberStatus);
                            if (status != null)
                            {
                                IValueRow statusValue = status.InternalValue as IValueRow;

                                string refNoFromDeliveryNote = null;
                                // A missing or dummy header job gives an empty job number, and
                                // CreateTable returns false for that without querying anything.
                                IValueRow jobNumberRow = currentDocument.GetFinalResult(jobNumberField)?.InternalValue as IValueRow;
                                if (jobNumberRow != null && !jobNumberRow.IsDummy)
                                {
                                    refNoFromDeliveryNote = jobNumberRow.TryGetRowData<string>("Auftragsnummer");
                                }
                                else
                                {
                                    refNoFromDeliveryNote = string.Empty;
                                }

                                hasRows = CreateTable(currentDocument,
                                                       profile,
                                                       refNoFromDeliveryNote,
                                                       table,
                                                       recognitionSource,
                                                       relevantFieldsForProfile,
                                                       supplierRefIdStr,
                                                       senderNo2,
                                                       statusValue);
                            }
                        }
                    }

                    if (hasRows)
                    {
                        // Sums are taken over the whole target table, including rows that were
                        // there before this run.
                        var dataTable = GetOrCreateTable(currentDocument, table);

                        if (!dataTable.Rows.Any())
                        {
                            logService.WriteLog(currentDocument, TranslationKeys.Keine_Zeilen_im_Referenzsystem, "Error", null, "ERP", DocumentIssueConstants.ERP_ResolveAction);
                            return;
                        }

                        // A missing TotalPrice column and a net sum of exactly zero are both
                        // reported as a missing net column, and the method stops. Gross is checked
                        // the same way below.
                        Field totalPriceField = table.GetColumnByInternalName("TotalPrice");
                        decimal? sumTotalPrice = totalPriceField != null ? dataTable.GetSumForColumn(totalPriceField.Id) : (decimal?)null;

                        if (sumTotalPrice == null || sumTotalPrice == 0)
                        {
                            logService.WriteLog(currentDocument, TranslationKeys.Keine_Spalte_Netto_im_Referenzsystem, "Error", null, "ERP", DocumentIssueConstants.ERP_ResolveAction);
                            return;
                        }

                        Field totalPriceGrossField = table.GetColumnByInternalName("TotalPriceGross");
                        decimal? sumTotalPriceGross = totalPriceGrossField != null ? dataTable.GetSumForColumn(totalPriceGrossField.Id) : (decimal?)null;

                        if (sumTotalPriceGross == null || sumTotalPriceGross == 0)
                        {
                            logService.WriteLog(currentDocument, TranslationKeys.Keine_Spalte_Brutto_im_Referenzsystem, "Error", null, "ERP", DocumentIssueConstants.ERP_ResolveAction);
                            return;
                        }

                        //Compare NetTotal & GrossTotal with Sum of the table
                        var netResult = GetFinalResult(currentDocument, "NetTotal");
                        // Both header totals must exist for the comparison. When either is
                        // missing, no difference row is created.
                        var grossResult = GetFinalResult(currentDocument, "Gross");
                        if (netResult != null && grossResult != null)
                        {
                            decimal? netTotal = netResult.GetDecimal();
                            decimal? grossTotal = grossResult.GetDecimal();

                            //CompareResult will be double Checked
                            const decimal derivationFromIsSimilar = 0.99M;
                            // The 0.99 tolerance is only a first gate. CreateAutoDiffRow repeats
                            // the comparison with the profile's own tolerance, so a difference row
                            // is created only when both checks report a mismatch.
                            if (!netTotal.IsSimilar(sumTotalPrice, tolerance: derivationFromIsSimilar) ||
                                !grossTotal.IsSimilar(sumTotalPriceGross, tolerance: derivationFromIsSimilar))
                            {
                                //Create a diffrence line
                                CreateAutoDiffRow(currentDocument, profile, dataTable, logService, totalPriceField, totalPriceGrossField, netTotal, grossTotal);
                            }
                        }
                        else
                        {
                            // Only breaks into an attached debugger, once. Nothing is logged to
                            // the document.
                            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Brutto oder Netto leer!?");
                        }
                    }
                }

                #endregion
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }
        }

        /// <summary>
        /// Loads the positions of one job number and appends them as rows. Returns false for a
        /// blank job number, when there are no positions, or when neither the filtered nor the
        /// unfiltered pass adds a row.
        /// </summary>
        private bool CreateTable(RecognitionDocument currentDocument, Profile profile,
            string jobNumber, LineItemTable table,
            RecognitionSource recognitionSource, List<Field> relevantFieldsForProfile,
            string senderNo1, string senderNo2, IValueRow jobCheckStatusValue)
        {
            var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
            // A new repository is created and initialized for each call, so
            // FillPositionsByJobNoFromERP builds one per job number.
            InternalRepository factualCheckInternalRepository = new InternalRepository();
            factualCheckInternalRepository.Initialize(profile, currentDocument.ClientId);
            List<JobPositionData> data = null;

            if (!string.IsNullOrWhiteSpace(jobNumber))
            {
                data = factualCheckInternalRepository.GetJobPositionDataByJobNumber(jobNumber);

                if (data != null && data.Any())
                {
                    // The count of positions found is logged to the document. An empty result is
                    // logged as an ERP error with a resolve action.
                    logService.WriteLog(currentDocument, string.Format(TranslationKeys.p0_Positionen_Auftragsnummer_p1, data.Count, jobNumber));
                }
                else
                {
                    logService.WriteLog(currentDocument, string.Format(TranslationKeys.Keine_Positionen_Auftragsnummer_p0, jobNumber), "Error", null, "ERP", DocumentIssueConstants.ERP_ResolveAction);

                }

                // The job's value rows are recorded under JobNumber before the positions are
                // checked, so they are kept even when the job has no positions.
                var jobList = factualCheckInternalRepository.GetListByJobNoFromValueColumn(jobNumber);

                if (jobList.Any())
                {
                    foreach (var jobData in jobList)
                    {
                        currentDocument.ValueRowsByInternalNameOfField.Add("JobNumber", jobData.ValueRow);
                    }
                }
            }
            else
            {
                //can not fill table if no number is passed
                return false;
            }

            // Returning here leaves the target table untouched; it is not even created.
            if (data == null || !data.Any())
            {
                _log.WarnFormat("Keine Positionsübernahme möglich! Keine Auftragsdaten vorhanden!");
                return false;
            }

            foreach (var jobPositionData in data)
            {
                // Each position's value row is recorded under JobPositionData before any rows are
                // built.
                currentDocument.ValueRowsByInternalNameOfField.Add("JobPositionData", jobPositionData.ValueRow);
            }

            var erpDataTable = GetOrCreateTable(currentDocument, table);

            erpDataTable.RecognitionSource = recognitionSource;

            // hasRows becomes false only if both passes add nothing.
            bool hasRows = true;

            // A column that the table lacks resolves to null, and CreateRow then skips that cell.
            const string jobNumberInnerName = "JobNumber";
            const string jobPositionNumberInnerName = "JobPositionId";
            const string descriptionInnerName = "Description";
            const string totalPriceNetInnerName = "TotalPrice";
            const string totalPriceGrossInnerName = "TotalPriceGross";
            const string taxRateInnerName = "TaxRate";
            const string currencyInnerName = "CurrencyUnit";
            const string taxRateKeyInnerName = "TaxRateKey";
            const string postingAcountInnerName = "PostingAccount";
            const string postingTextInnerName = "PostingText";
            const string costCentreInnerName = "CostCentre";
            const string costObjectInnerName = "CostObject";
            const string projectInnerName = "Project";
            const string servicecodeInnerName = "Servicecode";
            const string servicedescriptionInnerName = "Servicedescription";

            //HeaderValueList
            Field jobNumberCheckStatusField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "JobNumberCheckStatus");
            // These header fields are taken from the profile's relevant fields and may be null.
            // Only the JobNumberCheckStatus field and the three workflow user fields are passed on
            // by CreateRows.
            Field orderChecksStatusField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "OrderCheckStatus");
            Field deliveryChecksStatusField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "DeliveryCheckStatus");
            Field customerContact1 = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "WorkflowStep1User");
            Field customerContact2 = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "WorkflowStep2User");
            Field customerContact3 = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "WorkflowStep3User");

            //End of HeaderValueList

            var createDataLines = CreateRows(currentDocument, profile,
                                              recognitionSource, senderNo1, senderNo2, jobCheckStatusValue,
                                              data, filterSender: true, erpDataTable,
                                              erpDataTable.GetColumnByInternalNameOrName(jobNumberInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(jobPositionNumberInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(descriptionInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(totalPriceNetInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(totalPriceGrossInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(taxRateInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(currencyInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(taxRateKeyInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(postingAcountInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(postingTextInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(costCentreInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(costObjectInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(projectInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(servicecodeInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(servicedescriptionInnerName),
                                              jobNumberCheckStatusField,
                                              orderChecksStatusField,
                                              deliveryChecksStatusField,
                                              customerContact1,
                                              customerContact2,
                                              customerContact3);

            // The retry drops the sender filter. The first pass added no rows, so it cannot
            // duplicate any.
            if (!createDataLines)
            {
                createDataLines = CreateRows(currentDocument, profile,
                                              recognitionSource, senderNo1, senderNo2, jobCheckStatusValue,
                                              data, filterSender: false, erpDataTable,
                                              erpDataTable.GetColumnByInternalNameOrName(jobNumberInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(jobPositionNumberInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(descriptionInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(totalPriceNetInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(totalPriceGrossInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(taxRateInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(currencyInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(taxRateKeyInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(postingAcountInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(postingTextInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(costCentreInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(costObjectInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(projectInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(servicecodeInnerName),
                                              erpDataTable.GetColumnByInternalNameOrName(servicedescriptionInnerName),
                                              jobNumberCheckStatusField,
                                              orderChecksStatusField,
                                              deliveryChecksStatusField,
                                              customerContact1,
                                              customerContact2,
                                              customerContact3);

                if (!createDataLines)
                {
                    hasRows = false;
                }
            }

            return hasRows;
        }

        /// <summary>
        /// Appends one row per position that passes the optional sender filter. Returns true once
        /// any row was added.
        /// </summary>
        private bool CreateRows(RecognitionDocument currentDocument, Profile profile, RecognitionSource recognitionSource, string senderNo1, string senderNo2, IValueRow jobCheckStatusValue, List<JobPositionData> data, bool filterSender,
            LineItemDataTable erpDataTable, LineItemDataColumn jobNumberColumn, LineItemDataColumn jobPositionIdColumn, LineItemDataColumn descriptionColumn, LineItemDataColumn totalPriceNetColumn,
            LineItemDataColumn totalPriceGrossColumn,
            LineItemDataColumn taxRateColumn,
            LineItemDataColumn currencyColumn, LineItemDataColumn taxRateKeyColumn, LineItemDataColumn postingAcountColumn, LineItemDataColumn postingTextColumn, LineItemDataColumn costCentreColumn, LineItemDataColumn costObjectColumn, LineItemDataColumn projectColumn, LineItemDataColumn servicecodeColumn, LineItemDataColumn servicedescriptionColumn, Field jobNumberCheckStatusField, Field orderCheckStatusField, Field deliveryCheckStatusField, Field ansprechpartner1, Field ansprechpartner2, Field ansprechpartner3)
        {
            bool hasRows = false;
            foreach (var jobPositionData in data)
            {
                if (filterSender)
                {
                    // In the filtered pass, positions with neither sender number are skipped
                    // outright.
                    if (string.IsNullOrWhiteSpace(jobPositionData.SenderNumber) && string.IsNullOrWhiteSpace(jobPositionData.SenderNumber2))
                    {
                        continue;
                    }

                    // A position is kept when either sender number matches. For example, with
                    // senderNo1 "1234", a position with SenderNumber "1234" and SenderNumber2
                    // "999" is kept. A position with "555" and "999" is skipped when senderNo2 is
                    // "888".
                    if (jobPositionData.SenderNumber != senderNo1 && jobPositionData.SenderNumber2 != senderNo2)
                    {
                        _log.WarnFormat("Falscher Absender! {0} vs {1}", jobPositionData.SenderNumber, senderNo1);
                        continue;
                    }
                }

                // Every position that is not skipped produces a row, with the same check status
                // value on each.
                CreateRow(currentDocument, erpDataTable,
                          recognitionSource,
                          jobNumberColumn, jobPositionIdColumn, jobPositionData,
                          descriptionColumn, totalPriceNetColumn, totalPriceGrossColumn,
                          taxRateColumn, profile,
                          currencyColumn, taxRateKeyColumn, postingAcountColumn, postingTextColumn,
                          costCentreColumn, costObjectColumn, projectColumn, servicecodeColumn,
                          servicedescriptionColumn, jobNumberCheckStatusField, jobCheckStatusValue, ansprechpartner1, ansprechpartner2, ansprechpartner3);

                hasRows = true;
            }
            return hasRows;
        }
        /// <summary>
        /// Fills one new row from a position. Each column parameter that is null simply skips its
        /// cell, which lets CreateAutoDiffRow leave out columns it does not fill.
        /// </summary>
        protected LineItemDataRow CreateRow(RecognitionDocument currentDocument, LineItemDataTable erpDataTable, RecognitionSource recognitionSource,
            LineItemDataColumn jobNumberColumn, LineItemDataColumn jobPositionIdColumn, JobPositionData jobPositionData,
            LineItemDataColumn descriptionColumn, LineItemDataColumn totalPriceNetColumn, LineItemDataColumn totalPriceGrossColumn,
            LineItemDataColumn taxRateColumn,Profile profile,
            LineItemDataColumn currencyColumn = null, LineItemDataColumn taxRateKeyColumn = null, LineItemDataColumn postingAcountColumn = null, LineItemDataColumn postingTextColumn = null, LineItemDataColumn costCentreColumn = null, LineItemDataColumn costObjectColumn = null, LineItemDataColumn projectColumn = null, LineItemDataColumn serivceCodeColumn = null, LineItemDataColumn serviceDescriptionColumn = null, Field jobNumberCheckStatusField = null, IValueRow jobCheckStatusValue = null, Field ansprechpartner1Field = null, Field ansprechpartner2Field = null, Field ansprechpartner3Field = null)
        {
            var row = erpDataTable.CreateNewRow();

            if (jobNumberColumn != null) row.AddDataCell(jobNumberColumn.ColumnName, jobPositionData.JobNumber);
            if (jobPositionIdColumn != null) row.AddDataCell(jobPositionIdColumn.ColumnName, jobPositionData.JobPositionId);
            if (descriptionColumn != null) row.AddDataCell(descriptionColumn.ColumnName, jobPositionData.Servicedescription);
            // The posting text joins service code and description with a space. For example, "S10"
            // and "Repair" give "S10 Repair".
            if (postingTextColumn != null) row.AddDataCell(postingTextColumn.ColumnName, jobPositionData.Servicecode + " "+ jobPositionData.Servicedescription);
            // Net and gross cells get both the formatted text and the numeric value. The other
            // cells get only the raw value.
            if (totalPriceNetColumn != null) row.AddDataCell(totalPriceNetColumn.ColumnName, jobPositionData.TotalPriceNet.ToStringByDefaultFormat(), jobPositionData.TotalPriceNet);
            if (totalPriceGrossColumn != null) row.AddDataCell(totalPriceGrossColumn.ColumnName, jobPositionData.TotalAmountGross.ToStringByDefaultFormat(), jobPositionData.TotalAmountGross);

            // FixGrossNet runs once net and gross are set and before the remaining cells, and it
            // gets the tax rate column. This method never writes the tax rate cell directly.
            FixGrossNet(currentDocument, row, totalPriceNetColumn, totalPriceGrossColumn, taxRateColumn, profile);

            if (currencyColumn != null)
            {
                var code = jobPositionData.CurrencyCode;
                // When the position has no currency code, the header result of the currency
                // column's field is used. If there is none, the cell gets an empty or null code.
                if (string.IsNullOrWhiteSpace(code))
                {
                    RecognitionResult result = currentDocument.GetFinalResult(currencyColumn.FieldId);
                    if (result != null)
                    {
                        code = result.InternalValue?.ToString() ?? "";
                    }
                }

                row.AddDataCell(currencyColumn.ColumnName, code, null);
            }
            if (taxRateKeyColumn != null) row.AddDataCell(taxRateKeyColumn.ColumnName, jobPositionData.TaxRateKey);
            if (postingAcountColumn != null) row.AddDataCell(postingAcountColumn.ColumnName, jobPositionData.PostingAccount);
            if (costCentreColumn != null) row.AddDataCell(costCentreColumn.ColumnName, jobPositionData.CostCentre);
            if (costObjectColumn != null) row.AddDataCell(costObjectColumn.ColumnName, jobPositionData.CostObject);
            if (projectColumn != null) row.AddDataCell(projectColumn.ColumnName, jobPositionData.Project);
            if (serivceCodeColumn != null) row.AddDataCell(serivceCodeColumn.ColumnName, jobPositionData.Servicecode);
            if (serviceDescriptionColumn != null) row.AddDataCell(serviceDescriptionColumn.ColumnName, jobPositionData.Servicedescription);

            // Extra values are copied from the position's value row. Internal-name mapping is used
            // unless the profile setting turns it off; the default is on.
            WriteValueRowValuesToLineItemDataRow(erpDataTable, jobPositionData.ValueRow, row, currentDocument.ClientId, fillRowsByInternalNameOfField: profile.GetCustomSettingValue(ProfileCustomSettingConstants.ERP_FILL_TABLE_ROWS_BY_INTERNAL_NAME_MAPPING, true));

            // The job check status goes to the row or the field through SetRowOrFieldValue, with
            // the same recognition source.
            SetRowOrFieldValue(currentDocument, jobCheckStatusValue, jobNumberCheckStatusField, row, recognitionSource);
            row.RecognitionSource = recognitionSource;

            // Linked cells get the row's recognition source too, so the whole row is marked
            // consistently.
            foreach (var rowLinkedDataCell in row.LinkedDataCells)
            {
                rowLinkedDataCell.RecognitionSource = recognitionSource;
            }

            return row;
        }
        /// <summary>
        /// Recomputes the table sums and compares them with the header totals. When both differ
        /// beyond the profile's tolerance, it may append a row holding the difference; otherwise it
        /// returns null.
        /// </summary>
        private LineItemDataRow CreateAutoDiffRow(RecognitionDocument currentDocument, Profile profile, LineItemDataTable erpDataTable, ILogService logService, Field netTotalColumn,
            Field grossTotalColumn, decimal? netTotal, decimal? grossTotal)
        {
            decimal sumTotalPrice = erpDataTable.GetSumForColumn(netTotalColumn.Id);

            // Unlike the caller's check, these sums come from the Field ids passed in. Zero is
            // again read as a missing column, logged, and ends the method.
            if (sumTotalPrice == 0)
            {
                //No net amount column
                logService.WriteLog(currentDocument, TranslationKeys.Keine_Spalte_Netto_in_ERP_Tabelle, "Error", null, "ERP", DocumentIssueConstants.ERP_ResolveAction);
                return null;
            }

            decimal sumTotalAmount = erpDataTable.GetSumForColumn(grossTotalColumn.Id);

            if (sumTotalAmount == 0)
            {
                //No gross amount column
                logService.WriteLog(currentDocument, TranslationKeys.Keine_Spalte_Brutto_in_ERP_Tabelle, "Error", null, "ERP", DocumentIssueConstants.ERP_ResolveAction);
                return null;
            }

            if (netTotal != null && grossTotal != null)
            {
                //Check Net difference
                decimal totalPriceDifferenceTolerance = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ERP_CREATE_AUTOMATIC_DIFFERENCE_ROW_FROM_VALUE, 0.04M);

                //CompareResult will be double Checked
                if (!netTotal.IsSimilar(sumTotalPrice, tolerance: totalPriceDifferenceTolerance) ||
                    !grossTotal.IsSimilar(sumTotalAmount, tolerance: totalPriceDifferenceTolerance)
                    )
                {
                    //Create a new row as diffrence of GrossSum - SumTotalAmount
                    decimal? diffNet = netTotal - sumTotalPrice;
                    // Differences are the header total minus the table sum. For example, a net of
                    // 120.00 against a sum of 118.50 gives 1.50, and a gross of 142.80 against
                    // 141.02 gives 1.78.
                    decimal? diffGross = grossTotal - sumTotalAmount;

                    // Both differences must be non-zero. An exact net match with a differing gross
                    // logs nothing and adds no row.
                    if (diffNet != 0 && diffGross != 0)
                    {
                        // The two differences are passed as formatted parameters of the translated
                        // log message.
                        logService.WriteLog(currentDocument, TranslationKeys.Buchungstabelle_unvollstaendig_Differenz, "Error", new[] { diffNet.ToStringByDefaultFormat(), diffGross.ToStringByDefaultFormat() }, "ERP", DocumentIssueConstants.ERP_ResolveAction);

                        // When the profile turns automatic difference rows off, the problem is
                        // still logged, but no row is added and null is returned.
                        if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.ERP_CREATE_AUTOMATIC_DIFFERENCE_ROW, defaultValue: true))
                        {
                            //Generate new row from diffrences
                            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                            var taxRateService = IoC_Kernel.Kernel.Instance.Get<ITaxRateService>();
                            IList<decimal?> taxRates = taxRateService.GetTaxRates(profile, currentDocument.ClientId);
                            // The tax rate is derived from the net and gross differences against
                            // the profile's and client's tax rates. When no rate results,
                            // TaxRateKey stays unset on the difference row.
                            var calculatedTaxRate = TaxRateCalculator.TryCalcTaxRate(diffNet, vatTotal: null, grossTotal: diffGross, taxRates: taxRates);

                            var jobNoColumn = erpDataTable.GetColumnByInternalNameOrName("JobNumber");
                            var jobPositioNoColumn = erpDataTable.GetColumnByInternalNameOrName("JobPositionNumber");
                            var descriptionColumn = erpDataTable.GetColumnByInternalNameOrName("Description");
                            var quantityColumn = erpDataTable.GetColumnByInternalNameOrName("Quantity");
                            var totalPriceColumn = erpDataTable.GetColumnByInternalNameOrName("TotalPrice");
                            var totalAmountColumn = erpDataTable.GetColumnByInternalNameOrName("TotalPriceGross");
                            var taxRateColumn = erpDataTable.GetColumnByInternalNameOrName("TaxRate");
                            var currencyColumn = erpDataTable.GetColumnByInternalNameOrName("CurrencyUnit");
                            var taxRateKeyColumn = erpDataTable.GetColumnByInternalNameOrName("TaxRateKey");
                            var postingAccountColumn = erpDataTable.GetColumnByInternalNameOrName("PostingAccount");
                            var postingTextColumn = erpDataTable.GetColumnByInternalNameOrName("PostingText");
                            var costCenterColumn = erpDataTable.GetColumnByInternalNameOrName("CostCentre");
                            var costObjectColumn = erpDataTable.GetColumnByInternalNameOrName("CostObject");
                            var projectColumn = erpDataTable.GetColumnByInternalNameOrName("Project");
                            //Artikelnummer
                            var articleNo1Column = erpDataTable.GetColumnByInternalNameOrName("ArticleNo");
                            var articleNo2Column = erpDataTable.GetColumnByInternalNameOrName("ArticleNo2");
                            var articleNo3Column = erpDataTable.GetColumnByInternalNameOrName("ArticleNo3");
                            //Zeilentyp
                            var recognitionSource = RecognitionSource.Validation;
                            var lineCategoryColumn = erpDataTable.GetColumnByInternalNameOrName("LineCategory");
                            IValueRow lineCategoryValueRow = null;
                            Field lineCategoryField = null;

                            // The difference row starts with only the net and gross differences.
                            // The tax key, currency and description are added below, and the job
                            // number and position fields are never set.
                            JobPositionData diffrow = new JobPositionData
                            {
                                TotalPriceNet = diffNet,
                                TotalAmountGross = diffGross
                            };

                            IValueListService valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();

                            if (calculatedTaxRate.HasValue)
                            {
                                //Set calculated taxrate
                                Field taxRateKeyField = fieldService.GetFieldByInternalName("TaxRateKey");
                                diffrow.TaxRateKey = valueListService.GetDefaultTaxRateKey(profile, calculatedTaxRate.Value, taxRateKeyField, currentDocument.ClientId).Key;
                            }

                            //Get Currency Code from the currency field
                            try
                            {
                                // The currency comes from the header CurrencyUnit result's key,
                                // and a result is created if none exists. Any failure is logged,
                                // and CreateRow then falls back to reading the currency column's
                                // field.
                                var currencyColumnField = fieldService.GetFieldByInternalName("CurrencyUnit");
                                var result = currentDocument.GetOrCreateFinalResult(currencyColumnField);
                                if (result.InternalValue is IValueRow valueRowCurrency)
                                    diffrow.CurrencyCode = valueRowCurrency.Key;
                            }
                            catch (Exception e)
                            {
                                _log.Error(e);
                            }

                            diffrow.Servicedescription = "Differenzzeile";

                            lineCategoryField = fieldService.GetFieldByInternalName("LineCategory");
                            var vlDatabaseSearchCache =
                                valueListService.CreateDatabaseSearchCache(lineCategoryField.ValueLists);
                            // The line category row is looked up by the key "DifferenceRow" in the
                            // LineCategory field's value lists, for the current client.
                            lineCategoryValueRow = vlDatabaseSearchCache.GetEntryByKey("DifferenceRow", currentDocument.ClientId);
                            // The service code, service description and status arguments are left
                            // out, so CreateRow skips those cells. The row carries the Validation
                            // source.
                            var row = CreateRow(currentDocument, erpDataTable,
                                                 recognitionSource,
                                                 jobNoColumn, jobPositioNoColumn, diffrow,
                                                 descriptionColumn, totalPriceColumn, totalAmountColumn,
                                                 taxRateColumn, profile,
                                                 currencyColumn, taxRateKeyColumn, postingAccountColumn,
                                                 postingTextColumn,
                                                 costCenterColumn, costObjectColumn, projectColumn);

                            //Add ValueRow to row for LineCategory
                            if (lineCategoryColumn != null)
                            {
                                // The line category cell is marked Manual, unlike the rest of the
                                // row, which carries Validation.
                                var cell = row.GetOrCreateCell(lineCategoryColumn);
                                cell.Set(lineCategoryValueRow);
                                cell.RecognitionSource = RecognitionSource.Manual;
                            }

                            return row;
                        }
                    }
                }
            }

            // Reached when the totals match within tolerance, when either header total is null, or
            // when a difference is zero.
            return null;
        }
        #endregion
    }
}
