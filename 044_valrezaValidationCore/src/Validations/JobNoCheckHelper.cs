/*
 * Cross-checks an invoice's job number against job data from the validation repository and records
 * an OK or NOK result for each part of the check. CheckJobNo drives the flow. It confirms the
 * number is on the document, then looks the number up and requires a unique hit. If no job is
 * found that way, it falls back to matching the whole input row. It then runs the sender,
 * service-period, amount and lock checks against the found JobData. Each step writes its own
 * status entry in the shared ERPCheckStatusValidationContainer and may replace the job number
 * field's validity or message, so the order of the calls decides which message the field shows
 * last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.Validation.FactualCheck;
using valreza.Translation;
using valreza.Validation.IRepositories;
using Ninject;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Provides the job-number check as one public entry point, plus static tolerance and row-match
    /// default helpers that need no instance.
    /// </summary>
    public class JobNoCheckHelper : ERPCheckHelperBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(JobNoCheckHelper));

        /// <summary>
        /// Returns true straight away when the repository cannot check job data or the document
        /// type is out of scope. Otherwise it returns the overall result from SetOverallResult
        /// after the sub-checks have written their statuses. When a job is found, jobNo ends up
        /// holding the job's ValueRow.
        /// </summary>
        public bool CheckJobNo(ValidationInputContainer container, ValidationInputField<IValueRow> jobNo, ValidationInputField<string> senderNumber, ValidationInputField<string> senderNumber2, ValidationInputField<string> checkStatus, ValidationInputField<Decimal?> totalPriceNet, ValidationInputField<string> currency, ERPCheckStatusValidationContainer checkStatusContainer, ValidationConfigContainer config, ValidationInputRow validationInputRow = null)
        {
            // Display name of the checked field, formatted into every message this class builds.
            var fieldToCheckName = FieldToCheckDisplayName("JobNumber", TranslationKeys.Auftragsnummer);
            var validationRepository = Kernel.Instance.Get<IValidationRepository>();
            
            if (!validationRepository.CanCheckJobData)
            {
                // If the repository cannot be used at the moment, we consider the check as passed.
                return true;
            }

            var containerDocType = container.Doctype.Value;
            // Only invoices and debit notes are checked, unless the repository reports the
            // distributor product flag; that flag turns the check on for any document type.
            var canCheck = InternalNameDoctypeMapper.IsInvoiceOrDebitNote(containerDocType);

            if (validationRepository.IsPostDistributorProduct)
            {
                canCheck = true;
            }

            if (!canCheck)
            {
                return true;
            }

            // Runs before the lookup so the on-document status is always recorded. It reads
            // jobNo.Value directly, so jobNo must not be null at this point.
            var isNumberOnDocumentStatusOk = CheckNumberOnDocument(jobNo, checkStatus, checkStatusContainer, fieldToCheckName);
            var value = jobNo?.Value;
            var jobNoValue = value?.Key;

            JobData jobData;
            // A key containing ';' is read as a MultipleKey. Only its part stored under
            // TranslationKeys.Auftragsnummer is kept as the number to look up.
            if (jobNoValue != null && jobNoValue.Contains(";"))
            {
                MultipleKey multiple = new MultipleKey();
                multiple.ReadFromString(jobNoValue);
                jobNoValue = multiple.GetKeyValue(TranslationKeys.Auftragsnummer);
            }
            jobData = null;
            // The direct lookup is skipped when the number is blank or the on-document check
            // failed. Both cases leave jobData null and lead to the row-match fallback.
            if (!string.IsNullOrWhiteSpace(jobNoValue) && isNumberOnDocumentStatusOk)
            {
                jobData = GetJobDataIfUnique(jobNo, checkStatus, checkStatusContainer, validationRepository, jobNoValue, fieldToCheckName, config);
            }
            else
            {
                jobData = null;
            }

            // jobData is null when the number was missing, not found, ambiguous, or the profile
            // turned off direct selection. Any of these hands over to matching by the whole input
            // row.
            if (jobData == null)
            {
                if (!CheckRowMatch(container, checkStatus, checkStatusContainer, config, validationInputRow, out jobData))
                {
                    return SetOverallResult(checkStatus, checkStatusContainer);
                }
                // A second null check keeps the sub-checks below from ever running without
                // JobData. If nothing is found, the sender, date, amount and lock checks are all
                // skipped.
                if (jobData == null)
                {
                    return SetOverallResult(checkStatus, checkStatusContainer);
                }
            }

            // The order matters. CheckSender and CheckDate may downgrade jobNo.Validity.
            // CheckAmount always replaces jobNo's message and only raises validity on success.
            // CheckLock replaces the message only for a locked invoice. So the field normally ends
            // with the amount message.
            CheckSender(container, jobNo, senderNumber, senderNumber2, checkStatusContainer, jobData,  jobNoValue, config);
          
            CheckDate(container, jobNo, checkStatusContainer, jobData);

            CheckAmount(jobNo, totalPriceNet, currency, checkStatusContainer, config, jobData);

            CheckLock(container, jobNo, checkStatusContainer, jobData, fieldToCheckName);

            // The document's job number is replaced by the reference system's ValueRow, so later
            // steps see the repository's row rather than the recognized text.
            if (jobData.ValueRow != null && jobNo != null)
            {
                jobNo.Value = jobData.ValueRow;
                jobNo.CalculatedValue = jobData.ValueRow; // Similar to the supplier ref id  logic.
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("ValueRow is not set!");
            }

            var result = SetOverallResult(checkStatus, checkStatusContainer);

            return result;
        }

        /// <summary>
        /// Looks the job up from the input row and records the row-match status. It returns false
        /// only when no job is found. In both cases it also sets checkStatus to match.
        /// </summary>
        private bool CheckRowMatch(ValidationInputContainer container, ValidationInputField<string> checkStatus, ERPCheckStatusValidationContainer checkStatusContainer, ValidationConfigContainer config, ValidationInputRow validationInputRow, out JobData jobData)
        {
            jobData = new Recognition4JobPositionDataByValidationInputRow().GetJobDataByValidationInputRow(validationInputRow, out var valueContainer, container, config.Profile);
            var matchedValue = valueContainer?.GetText();
            // A blank or "N/A" match text falls back to the row's display text, and to "N/A" when
            // there is no row. This keeps the formatted message from having an empty placeholder.
            if (string.IsNullOrWhiteSpace(matchedValue) || matchedValue == "N/A") matchedValue = validationInputRow?.RowDisplayText ?? "N/A";

            // A failed row match marks both the row-match entry and the overall checkStatus as
            // NOK. CheckJobNo then returns without running any further checks.
            if (jobData == null)
            {
                // Set the DB check for the rowmatch to NOK.
                checkStatusContainer.RowmatchStatus.Value = "NOK";
                checkStatusContainer.RowmatchStatus.Validity = ValidityContainer.WrongByDatabase;
                var message = String.Format(TranslationService.Translate(TranslationKeys.RowMatchStatusNOK, TranslationKeys.RowMatchStatusNOK), matchedValue);
                checkStatusContainer.RowmatchStatus.Validity.Message = message;

                // Additionally set the overall result to NOK.
                checkStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatus.Value = "NOK";
                return false;
            }

            // Set the DB check for the rowmatch to OK.
            checkStatusContainer.RowmatchStatus.Value = "OK";
            // On success checkStatus is set to OK here. Later sub-checks do not write checkStatus,
            // so this value stands when SetOverallResult is called.
            checkStatusContainer.RowmatchStatus.Validity = ValidityContainer.SafeByDatabase;
            var messageOk = String.Format(TranslationService.Translate(TranslationKeys.RowMatchStatusOK, TranslationKeys.RowMatchStatusOK), matchedValue);
            checkStatusContainer.RowmatchStatus.Validity.Message = messageOk;
            checkStatus.Validity = ValidityContainer.SafeByDatabase;
            checkStatus.Value = "OK";

            return true;
        }

        /// <summary>
        /// Records whether a job number was recognized at all. A null value or a whitespace-only
        /// key both count as missing.
        /// </summary>
        private bool CheckNumberOnDocument(ValidationInputField<IValueRow> jobNo, ValidationInputField<string> checkStatus, ERPCheckStatusValidationContainer checkStatusContainer, string fieldToCheckName)
        {
            // Missing number: the field, the on-document entry and the overall checkStatus all
            // become NOK, and the caller skips the direct lookup.
            if (jobNo.Value == null || String.IsNullOrWhiteSpace(jobNo.Value.Key))
            {
                jobNo.Validity = ValidityContainer.WrongByDatabase;
                var resultString = TranslationService.Translate(TranslationKeys.NumberOnDocumentStatusNOK, TranslationKeys.NumberOnDocumentStatusNOK);
                var message = String.Format(resultString, fieldToCheckName);
                jobNo.Validity.Message = message;

                checkStatusContainer.NumberOnDocumentStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatusContainer.NumberOnDocumentStatus.Validity.Message = message;
                checkStatusContainer.NumberOnDocumentStatus.Value = "NOK";

                checkStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatus.Value = "NOK";
                return false;
            }
            else
            {
                // The OK branch leaves checkStatus untouched, so an earlier NOK on it is not
                // cleared here.
                jobNo.Validity = ValidityContainer.SafeByDatabase;
                var resultString = TranslationService.Translate(TranslationKeys.NumberOnDocumentStatusOK, TranslationKeys.NumberOnDocumentStatusOK);
                var message = String.Format(resultString, fieldToCheckName);
                jobNo.Validity.Message = message;

                checkStatusContainer.NumberOnDocumentStatus.Validity = ValidityContainer.SafeByDatabase;
                checkStatusContainer.NumberOnDocumentStatus.Validity.Message = message;
                checkStatusContainer.NumberOnDocumentStatus.Value = "OK";

                return true;
            }
        }

        /// <summary>
        /// Records the lock status of the found job. It writes nothing for other document types, so
        /// LockedStatus keeps whatever it held before.
        /// </summary>
        private void CheckLock(ValidationInputContainer container, ValidationInputField<IValueRow> jobNo, ERPCheckStatusValidationContainer checkStatusContainer, JobData jobData, string fieldToCheckName)
        {
            // Compared with == true, so a non-true result from IsInvoice counts as not an invoice.
            if (InternalNameDoctypeMapper.IsInvoice(container.Doctype.Value) == true)
            {
                // A locked job only affects the LockedStatus entry and jobNo's message.
                // jobNo.Validity and checkStatus stay as they were, so a lock alone does not fail
                // the overall check.
                if (jobData.IsLocked)
                {
                    var resultString = TranslationService.Translate(TranslationKeys.LockedStatusNOK, TranslationKeys.LockedStatusNOK);
                    var message = String.Format(resultString, fieldToCheckName, jobData.JobNumber);
                    jobNo.Validity.Message = message;

                    checkStatusContainer.LockedStatus.Validity = ValidityContainer.WrongByDatabase;
                    checkStatusContainer.LockedStatus.Validity.Message = message;
                    checkStatusContainer.LockedStatus.Value = "NOK";

                    // No global result setting as the entry is about a lock of the jobno.
                }
                else
                {
                    var resultString = TranslationService.Translate(TranslationKeys.LockedStatusOK, TranslationKeys.LockedStatusOK);
                    var message = String.Format(resultString, fieldToCheckName, jobData.JobNumber);

                    checkStatusContainer.LockedStatus.Validity = ValidityContainer.SafeByDatabase;
                    checkStatusContainer.LockedStatus.Validity.Message = message;
                    checkStatusContainer.LockedStatus.Value = "OK";
                }
            }
        }

        /// <summary>
        /// Checks the job's service period against the document's performance dates, but only for
        /// the exact document type string compared below.
        /// </summary>
        private void CheckDate(ValidationInputContainer container, ValidationInputField<IValueRow> jobNo, ERPCheckStatusValidationContainer checkStatusContainer, JobData jobData)
        {
            if ("Auftragsbestätigung" == container.Doctype.Value)
            {
                var checkDateIsInRange = new CheckDateIsInRange();
                // Both branches read PerformanceDate.Value and PerformanceDateEnd.Value to build
                // the message, so both dates must be set whenever this document type is checked.
                if (checkDateIsInRange.CheckDate(jobData.LeistungVon, jobData.LeistungBis, container.PerformanceDate, container.PerformanceDateEnd))
                {
                    var message = new ServicePeriodStatusFormatter(TranslationService).CreateMessage(jobData.LeistungVon, jobData.LeistungBis, container.PerformanceDate.Value, container.PerformanceDateEnd.Value, true);
                    checkStatusContainer.ServicePeriodStatus.Validity = ValidityContainer.SafeByDatabase;
                    checkStatusContainer.ServicePeriodStatus.Validity.Message = message;
                    checkStatusContainer.ServicePeriodStatus.Value = "OK";
                }
                else
                {
                    // An out-of-range period marks the job number only as unsafe, not wrong, while
                    // the service-period entry itself is NOK.
                    jobNo.Validity = ValidityContainer.UnsafeByDatabase;

                    var message = new ServicePeriodStatusFormatter(TranslationService).CreateMessage(jobData.LeistungVon, jobData.LeistungBis, container.PerformanceDate.Value, container.PerformanceDateEnd.Value, false);

                    checkStatusContainer.ServicePeriodStatus.Validity = ValidityContainer.WrongByDatabase;
                    checkStatusContainer.ServicePeriodStatus.Validity.Message = message;
                    checkStatusContainer.ServicePeriodStatus.Value = "NOK";
                }
            }
        }

        /// <summary>
        /// Looks up the job number and records whether it maps to exactly one job. The found job is
        /// returned only when the profile allows direct selection by job number.
        /// </summary>
        private JobData GetJobDataIfUnique(ValidationInputField<IValueRow> jobNo, ValidationInputField<string> checkStatus, ERPCheckStatusValidationContainer checkStatusContainer, IValidationRepository validationRepository, string jobNoValue, string fieldToCheckName, ValidationConfigContainer config)
        {
            JobData resultJobData = null;
            // The first query uses the number exactly as given.
            List<JobData> jobDataSetByJobNumber = validationRepository.GetListByJobNoFromValueColumn(jobNoValue);

            // If nothing is found, retry with the normalized job number.
            if (jobDataSetByJobNumber == null || jobDataSetByJobNumber.Count == 0)
            {
                var normalized = SimpleTextNormalizer.Normalize(jobNoValue);
                // The normalized form is queried only when normalization changed the text and left
                // something non-blank. This avoids repeating the same query or sending an empty
                // one.
                if (!normalized.Equals(jobNoValue, StringComparison.Ordinal) && !string.IsNullOrWhiteSpace(normalized))
                {
                    jobDataSetByJobNumber = validationRepository.GetListByJobNoFromValueColumn(normalized);
                }
            }

            // Treated as not found: no list, an empty list, or rows that all lack a ValueRow or
            // are all dummy rows. The All checks only run on a non-empty list, because the earlier
            // conditions short-circuit.
            if (jobDataSetByJobNumber == null || jobDataSetByJobNumber.Count == 0 || jobDataSetByJobNumber.All(x => x.ValueRow == null) || jobDataSetByJobNumber.All(x => x.ValueRow?.IsDummy == true))
            {
                jobNo.Validity = ValidityContainer.WrongByDatabase;
                var resultString = TranslationService.Translate(TranslationKeys.NumberInReferenceSystemUniqueStatusNOK, TranslationKeys.NumberInReferenceSystemUniqueStatusNOK);
                var message = String.Format(resultString, fieldToCheckName, jobNoValue);
                jobNo.Validity.Message = message;

                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Value = "NOK";
                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Validity.Message = message;

                checkStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatus.Value = "NOK";
            }
            else if (jobDataSetByJobNumber.Count == 1)
            {
                // Exactly one hit is the only case that yields a result. A single row with a null
                // or dummy ValueRow never gets here, because the check above catches it first.
                jobNo.Validity = ValidityContainer.SafeByDatabase;
                var resultString = TranslationService.Translate(TranslationKeys.NumberInReferenceSystemUniqueStatusOK, TranslationKeys.NumberInReferenceSystemUniqueStatusOK);
                var message = String.Format(resultString, fieldToCheckName, jobNoValue);
                jobNo.Validity.Message = message;

                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Value = "OK";
                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Validity = ValidityContainer.SafeByDatabase;
                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Validity.Message = message;

                resultJobData = jobDataSetByJobNumber.FirstOrDefault();
            }
            else if (jobDataSetByJobNumber.Count > 1)
            {
                // Two or more hits are ambiguous. They get the same NOK messages as not found, and
                // resultJobData stays null.
                jobNo.Validity = ValidityContainer.WrongByDatabase;
                var resultString = TranslationService.Translate(TranslationKeys.NumberInReferenceSystemUniqueStatusNOK, TranslationKeys.NumberInReferenceSystemUniqueStatusNOK);
                var message = String.Format(resultString, fieldToCheckName, jobNoValue);
                jobNo.Validity.Message = message;

                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Value = "NOK";
                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Validity.Message = message;

                checkStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatus.Value = "NOK";
            }
            // The uniqueness status above is recorded in every case. When
            // UseJobNoForUniqueSelection is false (it defaults to true), even a unique hit returns
            // null, and the caller falls back to the row match.
            var jobCheckUseDirectJobNo = (bool)config.Profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.UseJobNoForUniqueSelection, true);
            if (!jobCheckUseDirectJobNo)
                return null;

            return resultJobData;
        }

        /// <summary>
        /// Compares the document's net total with the job's net total within the configured
        /// tolerance. It records OK or NOK and always replaces jobNo's message.
        /// </summary>
        private void CheckAmount(ValidationInputField<IValueRow> jobNo, ValidationInputField<Decimal?> totalPriceNet, ValidationInputField<string> currency, ERPCheckStatusValidationContainer checkStatusContainer, ValidationConfigContainer config, JobData jobData)
        {
            var successfulAmountCheck = false;


            // A missing or zero net total never passes. successfulAmountCheck stays false, so the
            // NOK branch runs.
            if (totalPriceNet.Value.HasValue && Math.Abs(totalPriceNet.Value.Value) > 0)
            {
                var diffAmount = GetDifference(totalPriceNet.Value, jobData.TotalAmountNet);
                var toleranceAmount = GetAllowedTolerance(config, jobData.TotalAmountNet);

                // Passes when the absolute difference is within the absolute tolerance. For
                // example, with a tolerance of 10, a difference of -8 passes because 8 ≤ 10, and a
                // difference of 12 fails. A null difference or tolerance fails.
                successfulAmountCheck = diffAmount.HasValue && toleranceAmount.HasValue && Math.Abs(diffAmount.Value) <= Math.Abs(toleranceAmount.Value);

                // only fail the amount check if both currencies are set

                var isCurrencyCodeEqual = CurrencyCodeChecker.IsEqual(currency.Value, jobData.CurrencyCode);
                // Only an explicit false from CurrencyCodeChecker cancels a match that the amounts
                // allowed.
                if (isCurrencyCodeEqual == false)
                {
                    successfulAmountCheck = false;
                }
            }

            // On success the net total field and the job number are both raised to safe. On
            // failure jobNo.Validity is left as the earlier checks set it, and only its message
            // changes.
            if (successfulAmountCheck)
            {
                totalPriceNet.Validity = ValidityContainer.SafeByDatabase;
                jobNo.Validity = ValidityContainer.SafeByDatabase;

                checkStatusContainer.AmountStatus.Value = "OK";
                checkStatusContainer.AmountStatus.Validity = ValidityContainer.SafeByDatabase;

                var resultString = TranslationService.Translate(TranslationKeys.FIELD_OK, TranslationKeys.FIELD_OK);
                var message = String.Format(resultString, totalPriceNet.DisplayName, totalPriceNet.Value.ToStringByDefaultFormat() + " " + currency.Value, totalPriceNet.DisplayName, jobData.TotalAmountNetWithCurrencyCode);

                checkStatusContainer.AmountStatus.Validity.Message = message;

                jobNo.Validity.Message = message;
            }
            else
            {
                // Message arguments are the field name, the document amount with its currency, the
                // field name again, and the job's amount text with its currency code.
                checkStatusContainer.AmountStatus.Value = "NOK";
                checkStatusContainer.AmountStatus.Validity = ValidityContainer.WrongByDatabase;

                var resultString = TranslationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK);
                var message = String.Format(resultString, totalPriceNet.DisplayName, totalPriceNet.Value.ToStringByDefaultFormat() + " " + currency.Value, totalPriceNet.DisplayName, jobData.TotalAmountNetWithCurrencyCode);
                checkStatusContainer.AmountStatus.Validity.Message = message;

                jobNo.Validity.Message = message;
            }
        }

        /// <summary>
        /// Compares the document's sender numbers with the job's two sender numbers. It marks
        /// SenderStatus, and it may downgrade jobNo.
        /// </summary>
        private void CheckSender(ValidationInputContainer validationInputContainer, ValidationInputField<IValueRow> jobNo, ValidationInputField<string> senderNumber, ValidationInputField<string> senderNumber2, ERPCheckStatusValidationContainer checkStatusContainer, JobData jobData, string jobNoValue, ValidationConfigContainer validationConfigContainer)
        {
            var senderNumberDisplayName = senderNumber.DisplayName;

            // An empty sender number first records NOK. The comparison below still runs and
            // rewrites SenderStatus, so a match through senderNumber2 can still end with OK.
            if (String.IsNullOrEmpty(senderNumber.Value))
            {

                jobNo.Validity = ValidityContainer.UnsafeByDatabase;

                var resultString = TranslationService.Translate(TranslationKeys.NumberOnDocumentStatusNOK, TranslationKeys.NumberOnDocumentStatusNOK);
                var message = String.Format(resultString, senderNumber.DisplayName);
                jobNo.Validity.Message = message;

                checkStatusContainer.SenderStatus.Value = "NOK";
                checkStatusContainer.SenderStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatusContainer.SenderStatus.Validity.Message = message;
            }

            // Both numbers are trimmed by SenderType.TrimSenderType before comparing. A null
            // senderNumber2 field or value becomes "" and can never match.
            var trimSenderNumber = SenderType.TrimSenderType(senderNumber.Value);
            var trimSenderNumber2 = senderNumber2 != null && senderNumber2.Value != null ? SenderType.TrimSenderType(senderNumber2.Value) : "";

            // Each document number is compared only with its own counterpart: the first with
            // jobData.SenderNumber, the second with jobData.SenderNumber2. The comparison is exact
            // and ordinal, and blank values never match.
            var senderNumberCheck = !string.IsNullOrWhiteSpace(trimSenderNumber) &&
                                           jobData.SenderNumber == trimSenderNumber;

            var senderNumber2Check = !string.IsNullOrWhiteSpace(trimSenderNumber2) &&
                                                    jobData.SenderNumber2 == trimSenderNumber2;

            // A match on either number is enough.
            var completeCheck = senderNumberCheck || senderNumber2Check;

            if (!completeCheck)
            {
                // With no direct match, the profile setting can allow a sender from the same
                // sender group. Its default comes from DebugTools.IsCurrentPc. The group check
                // uses the untrimmed first sender number.
                var allowSenderGroupMember = validationConfigContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheck_JobDataCheckSender_AllowSenderGroupMember, DebugTools.IsCurrentPc(DebugTools.CompanyPc.AKG));
                if (allowSenderGroupMember)
                {
                    completeCheck = SenderNoEqualityCheck.CheckIfSenderIsInSameSenderGroup(senderNumber.Value, jobData.SenderNumber, jobData.SenderNumber2, validationConfigContainer.Profile, validationInputContainer.ClientId);
                }
            }

            if (completeCheck)
            {
                senderNumber.Validity = ValidityContainer.SafeByDatabase;

                var resultString = TranslationService.Translate(TranslationKeys.SenderStatusOK, TranslationKeys.SenderStatusOK);

                // The message shows the pair that matched. A match that came only from the group
                // check shows the second pair.
                var message = senderNumberCheck
                 ? string.Format(resultString, senderNumberDisplayName, trimSenderNumber, jobData.SenderNumber)
                 : string.Format(resultString, senderNumberDisplayName, trimSenderNumber2, jobData.SenderNumber2);

                jobNo.Validity.Message = message;

                checkStatusContainer.SenderStatus.Value = "OK";
                checkStatusContainer.SenderStatus.Validity = ValidityContainer.SafeByDatabase;
                checkStatusContainer.SenderStatus.Validity.Message = message;
            }
            else
            {
                jobNo.Validity = ValidityContainer.UnsafeByDatabase;

                var resultString = TranslationService.Translate(TranslationKeys.SenderStatusNOK, TranslationKeys.SenderStatusNOK);

                // The NOK message shows the first pair when the job has a non-blank first sender
                // number, and otherwise the second pair.
                var message = !string.IsNullOrWhiteSpace(jobData.SenderNumber) ? string.Format(resultString, senderNumberDisplayName, trimSenderNumber, jobData.SenderNumber) : string.Format(resultString, senderNumberDisplayName, trimSenderNumber2, jobData.SenderNumber2);

                jobNo.Validity.Message = message;

                checkStatusContainer.SenderStatus.Value = "NOK";
                checkStatusContainer.SenderStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatusContainer.SenderStatus.Validity.Message = message;
            }
        }

        /// <summary>
        /// Works out the absolute amount a document may differ from the job's net amount. Any
        /// failure, including the guard below, gives 0, which allows no difference at all.
        /// </summary>
        public static decimal? GetAllowedTolerance(ValidationConfigContainer config, decimal? orderData)
        {
            try
            {
                // The configured percentage is turned into a fraction before CalculateProduct
                // combines it with the job amount under the profile's rounding settings. For
                // example, 2 becomes 0.02.
                var multipleValues = new List<decimal?>
                {
                    config.JobCheckAmountToleranceInPercent / 100.0m,
                    orderData,
                };

                // only if tolerance is NOT zero and orderData is NOT zero we will have an allowed tolerance otherwise it will be zero.
                var toleranceAmount = multipleValues.CalculateProduct(config.RoundProduct, config.RoundProductDecimals);
                // A null product is turned into 0, so the caller always gets a number.
                if (toleranceAmount == null || toleranceAmount == 0)
                {
                    toleranceAmount = 0.0M;
                }
                // A tolerance that reaches the job amount itself is rejected. For example, 150 on
                // a job of 100 throws, the catch below swallows it, and the method returns 0. A
                // null orderData never trips this check, because the lifted >= gives false.
                if (orderData != 0 && toleranceAmount >= orderData)
                {
                    throw new OperationCanceledException("Fehler in der Toleranzberechnung!");
                }
                return toleranceAmount;
            }
            catch (Exception)
            {
            }

            // Reached only through the catch; this is the zero tolerance.
            return 0.0M;

        }

        /// <summary>
        /// Default row-match rules for jobs. Entries are separated by ';' and fields within one
        /// entry are joined by '&amp;'. The rules are listed in order from most specific to least
        /// specific.
        /// </summary>
        public static string GET_ROWMATCH_JOBS_DEFAULT()
        {
            string RowmatchJobsDef = ("JobNumber&SupplierRefId;JobNumber&SenderNumber2;MainJobNumber1&SenderNumber2;MainJobNumber2&SenderNumber2;MainJobNumber3&SenderNumber2;MainJobNumber1;MainJobNumber2;MainJobNumber3");
            return RowmatchJobsDef;
        }

        /// <summary>
        /// Default row-match rules when matching by job reference. The last two entries are
        /// expressions over Ref. and Doc. fields that also compare service dates.
        /// </summary>
        public static string GET_ROWMATCH_JOBS_BY_REFERENCE_DEFAULT()
        {
            string RowmatchJobsDef = ("JobNumber&SupplierRefId;JobNumber&SenderNumber2;"
                + "MainJobNumber1&JobReference1;MainJobNumber1&JobReference2;MainJobNumber1&JobReference3;"
                + "MainJobNumber2&JobReference1;MainJobNumber2&JobReference2;MainJobNumber2&JobReference3;"
                + "MainJobNumber3&JobReference1;MainJobNumber3&JobReference2;MainJobNumber3&JobReference3;"
                + "JobReference1&SupplierRefId;JobReference2&SupplierRefId;JobReference3&SupplierRefId;"
                + "JobReference1&SenderNumber2;JobReference2&SenderNumber2;JobReference3&SenderNumber2;"
                + "MainJobNumber1&SenderNumber2;MainJobNumber2&SenderNumber2;MainJobNumber3&SenderNumber2;"
                + "JobReference1;JobReference2;JobReference3;"
                + "MainJobNumber1;MainJobNumber2;MainJobNumber3;"
                + "Ref.JobReference1 = Doc.JobReference1 & Doc.SenderNumber2 = Ref.SenderNumber2 & Ref.ServiceDate <= Doc.ServiceDate & Ref.ServiceDateEnd >= Doc.ServiceDateEnd;"
                + "Ref.JobReference1 = Doc.JobReference1 & Doc.SenderNumber2 = Ref.SenderNumber2 & Ref.ServiceDate <= Doc.ServiceDate & Ref.ServiceDateEnd >= Doc.ServiceDate");
            // Newlines are replaced by spaces and doubled spaces are reduced, so the rule text is
            // returned as one line.
            return RowmatchJobsDef.Replace(Environment.NewLine, " ").ReplaceDoubleSpaceWithSingleSpaceCharacters();
        }

        public static string GET_ROWMATCH_JOBPOSITIONS_DEFAULT()
        {
            // The literal holds a "\r\n" break followed by indentation. Where Environment.NewLine
            // is "\r\n", the break turns into a space and the extension reduces the run of spaces.
            var rowMatchJobPositionsDef = ("JobNumber&Servicecode&JobPositionNumber;\r\n                                      JobNumber&Servicecode").Replace(Environment.NewLine, " ").ReplaceDoubleSpaceWithSingleSpaceCharacters();
            return rowMatchJobPositionsDef;
        }

        /// <summary>
        /// The field order in this list is the priority order for matching by reference. The array
        /// initializer builds a new array on each call, so callers may change the returned copy.
        /// </summary>
        public static string[] GET_ROWMATCH_JOBS_BY_REFERENCE_DEFAULT_PRIO()
        {
            string[] rowmatchJobs = { "JobReference1", "JobReference2", "JobReference3", "MainJobNumber1", "MainJobNumber2", "MainJobNumber3" };
            return rowmatchJobs;
        }
    }
}
