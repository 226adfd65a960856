/*
 * Turns one captured DocumentContainer into JalretorTransactionContainer objects. Each container
 * holds header data, approval workflow steps and Kontierungen: one BuchungAufPersonenkonto plus
 * SachkontoBuchung entries that carry Kostenrechnungsdaten. Convert resolves fields through
 * IFieldService and gathers document values and profile settings through the private helpers. If
 * no accounting table exists, even after recognition is tried, it builds a single container from
 * the header totals. Otherwise it groups table rows into containers by invoice number plus
 * personal account, and within a container by account and tax code. Afterwards
 * SetAmountByKostenrechnungsdaten and CheckAmount set the booking directions and amounts and log
 * any imbalance, while WriteLog reports through the archive id and barcode kept from the current
 * Convert call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Completion.Converter;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Jalretor.WebServiceClients.Recognition;
using valreza.ImportExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Booking;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;

namespace valreza.Jalretor.WebServiceClients.TransactionExchange
{
    public class DocumentContainerConverter : DocumentContainerConverterBase
    {
        /// <summary>
        /// Resolved from the Ninject kernel when the instance is created; WriteLog uses it to store
        /// messages tied to a document.
        /// </summary>
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
        /// <summary>
        /// Shared by all instances and used by the static helpers, which cannot reach the
        /// per-document log service.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentContainerConverter));
        /// <summary>
        /// Per-call state: Convert overwrites both fields at its start, and _barcode again after
        /// ExportHelper.SetupBarcode. WriteLog reads them, so messages always refer to the document
        /// most recently passed to Convert.
        /// </summary>
        private string _archiveId;
        private string _barcode;

        /// <summary>
        /// Once a barcode is known, the message goes to the log service with the archive id, the
        /// barcode, the given log type, the current user name and a fixed source label. Without a
        /// barcode it falls back to the static logger at error level, whatever logtype was passed.
        /// </summary>
        private void WriteLog(string message, string logtype = "Info")
        {
            if (!string.IsNullOrEmpty(_barcode))
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Jalretor Export");
            else
                _log.ErrorFormat("{0}", message);
        }

        /// <summary>
        /// Builds the transaction containers for one document. Profile settings choose defaults,
        /// grouping and filters. The result is the dictionary's values, with one container per
        /// distinct key. Any exception raised inside the try block is logged and rethrown, so
        /// callers receive either a complete result or an exception.
        /// </summary>
        public ICollection<JalretorTransactionContainer> Convert(Learning.Domain.Entities.Profiles.Profile profile, DocumentContainer doc)
        {
            // Amount used for the personal account booking in the no-table branch when neither a
            // gross nor a net total can be read.
            int defaultAmount = 1;

            // The null check must come first, because the next lines dereference doc.Header and
            // doc.Barcode.
            if (doc == null) throw new ArgumentNullException(nameof(doc));

            _archiveId = doc.Header.DocumentId.ToString() ?? "";

            // This check runs before the try block, so the exception it throws is not logged by
            // the catch at the end of Convert.
            _barcode = doc.Barcode;
            if (String.IsNullOrWhiteSpace(_barcode))
            {
                throw new OperationCanceledException($"Es muss mindestens der Barcode gesetzt sein!");
            }

            // Keyed by the container key. The no-table branch uses the invoice number or "EXPORT_"
            // plus the barcode; the table branch uses the invoice number followed by the personal
            // account. Rows that produce the same key share one container.
            Dictionary<string, JalretorTransactionContainer> result = new Dictionary<string, JalretorTransactionContainer>();
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            // Fields used below with .Name and no null test (such as TaxRateKey, InvoiceNumber,
            // PostingGross, CostCentre, PostingAccount, SupplierRefId and DebitAndCreditSign) are
            // expected to resolve. The fields tested against null before use are optional.
            Field taxRate = fieldService.GetFieldByInternalName("TaxRateKey");
            Field accountingPeriod = fieldService.GetFieldByInternalName("AccountingPeriod");
            Field invoiceDateField = fieldService.GetFieldByInternalName("InvoiceDate");
            Field serviceDateField = fieldService.GetFieldByInternalName("ServiceDate");
            Field invoiceNoField = fieldService.GetFieldByInternalName("InvoiceNumber");
            Field currencyDocumentField = fieldService.GetFieldByInternalName("CurrencyUnit");
            Field postingGross = fieldService.GetFieldByInternalName("PostingGross");
            Field costCentre = fieldService.GetFieldByInternalName("CostCentre");
            Field postingAccount = fieldService.GetFieldByInternalName("PostingAccount");
            Field supplierRefId = fieldService.GetFieldByInternalName("SupplierRefId");
            Field personalAccount = fieldService.GetFieldByInternalName("PersonalAccount");
            Field vatIdOfSenderField = fieldService.GetFieldByInternalName("VatIdOfSender");
            Field creditOrDebitSignField = fieldService.GetFieldByInternalName("DebitAndCreditSign");
            Field costQuantity = fieldService.GetFieldByInternalName("Quantity");
            Field costUnit = fieldService.GetFieldByInternalName("Unit");
            Field postingText = fieldService.GetFieldByInternalName("PostingText");
            // The internal names of the three posting comment fields come from profile settings
            // and default to PostingComment1 to PostingComment3. A profile can therefore map any
            // field onto these booking comments.
            Field postingComment1 = fieldService.GetFieldByInternalName(profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.JALRETOR_INTERNALFIELDNAME_FOR_POSTINGCOMMENT1, "PostingComment1"));
            Field postingComment2 = fieldService.GetFieldByInternalName(profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.JALRETOR_INTERNALFIELDNAME_FOR_POSTINGCOMMENT2, "PostingComment2"));
            Field postingComment3 = fieldService.GetFieldByInternalName(profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.JALRETOR_INTERNALFIELDNAME_FOR_POSTINGCOMMENT3, "PostingComment3"));

            Field grossTotalField = fieldService.GetFieldByInternalName("Gross");
            Field netTotalField = fieldService.GetFieldByInternalName("NetTotal");
            Field skipRebField = fieldService.GetFieldByInternalName("SkipREB");

            Field projectField = fieldService.GetFieldByInternalName("Project");
            Field costTypeField = fieldService.GetFieldByInternalName("CostType");
            Field costObjectField = fieldService.GetFieldByInternalName("CostObject");

            //Optional Fields 
            Field workflowUserStep1 = fieldService.GetFieldByInternalName("JalretorWorkflowStep1User");
            // A Jalretor-specific field for steps 1 to 3 takes precedence over the generic workflow
            // field. Steps 4 and 5 only have the generic name.
            if (workflowUserStep1 == null)
            {
                workflowUserStep1 = fieldService.GetFieldByInternalName("WorkflowStep1User");
            }
            Field workflowUserStep2 = fieldService.GetFieldByInternalName("JalretorWorkflowStep2User");
            if (workflowUserStep2 == null)
            {
                workflowUserStep2 = fieldService.GetFieldByInternalName("WorkflowStep2User");
            }
            Field workflowUserStep3 = fieldService.GetFieldByInternalName("JalretorWorkflowStep3User");
            if (workflowUserStep3 == null)
            {
                workflowUserStep3 = fieldService.GetFieldByInternalName("WorkflowStep3User");
            }
            Field workflowUserStep4 = fieldService.GetFieldByInternalName("WorkflowStep4User");
            Field workflowUserStep5 = fieldService.GetFieldByInternalName("WorkflowStep5User");

            Field workflowStep1Comment = fieldService.GetFieldByInternalName("WorkflowStep1Comment");
            Field workflowStep2Comment = fieldService.GetFieldByInternalName("WorkflowStep2Comment");
            Field workflowStep3Comment = fieldService.GetFieldByInternalName("WorkflowStep3Comment");
            Field workflowStep4Comment = fieldService.GetFieldByInternalName("WorkflowStep4Comment");
            Field workflowStep5Comment = fieldService.GetFieldByInternalName("WorkflowStep5Comment");

            Field workflowStep1IsFinished = fieldService.GetFieldByInternalName("WorkflowStep1IsFinished");
            Field workflowStep2IsFinished = fieldService.GetFieldByInternalName("WorkflowStep2IsFinished");
            Field workflowStep3IsFinished = fieldService.GetFieldByInternalName("WorkflowStep3IsFinished");
            Field workflowStep4IsFinished = fieldService.GetFieldByInternalName("WorkflowStep4IsFinished");
            Field workflowStep5IsFinished = fieldService.GetFieldByInternalName("WorkflowStep5IsFinished");

            Field workflowStep1State = fieldService.GetFieldByInternalName("WorkflowStep1State");
            Field workflowStep2State = fieldService.GetFieldByInternalName("WorkflowStep2State");
            Field workflowStep3State = fieldService.GetFieldByInternalName("WorkflowStep3State");
            Field workflowStep4State = fieldService.GetFieldByInternalName("WorkflowStep4State");
            Field workflowStep5State = fieldService.GetFieldByInternalName("WorkflowStep5State");

            Field startApprovalWorkflowField = fieldService.GetFieldByInternalName("StartApprovalWorkflow");
            Field contactAtReceiverField = fieldService.GetFieldByInternalName("ContactAtReceiver");

            Field senderTypeField = fieldService.GetFieldByInternalName("SenderType");
            Field paymentType = fieldService.GetFieldByInternalName("PaymentType");
            Field invoiceType = fieldService.GetFieldByInternalName("InvoiceType");

            //Look at Profiles

            bool group_BookingLines = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Jalretor_Group_BookingLines, true);

            // group_BookingLines, read just above and true by default, decides further down
            // whether table rows with the same account and tax code share one SachkontoBuchung or
            // each get their own.
            try
            {
                // Replaces the barcode read before the try block. From here on, WriteLog, the
                // containers and GetInternalTransNo's fallback all use the value returned by
                // ExportHelper.SetupBarcode.
                _barcode = ExportHelper.SetupBarcode(doc, fieldService);

                // Throws OperationCanceledException when no client number can be found. The catch
                // below logs that exception and rethrows it, so conversion stops.
                GetClientInfos(doc, fieldService, out var companyId, out var externalClientNumber);
                var buchungsperiode = GetAccountingPeriod(profile, doc, serviceDateField, invoiceDateField, accountingPeriod);
                var eingangsdatum = GetIncomingDate(profile, doc);

                // Read with its sign. A negative total is one of the ways IsCreditNote detects a
                // credit note.
                var grossTotal = doc.GetFieldValueForExport<decimal?>(grossTotalField.Name);
                var amountsValid = AreAmountsValid(doc, grossTotalField);
                // Must run before the Math.Abs below: IsCreditNote needs the signed total, and a
                // gross of -50 is only recognised as a credit note while it is still negative.
                var isCreditNote = IsCreditNote(doc, grossTotal);

                // From here on grossTotal is unsigned. The direction is carried separately by
                // isCreditNote, so a gross of -50 is exported as 50 on the credit side.
                if (grossTotal.HasValue)
                {
                    grossTotal = Math.Abs(grossTotal.Value);
                }

                // The formal check runs if either of the two settings is true, and both default to
                // true. Only when both are explicitly false is the check turned off.
                var useFormalCheck = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.USEFORMALCHECK, true) || profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Task_FormalCheck, true);
                ValidityCheckHelper.IsFormalCheckSuccessful(doc, useFormalCheck, out var formalCheckText, out var isFormalCheckSuccessful);
                ValidityCheckHelper.IsOrderNoCheckSuccessful(doc, out var orderNoCheckText, out var isOrderNoCheckSuccessful);
                ValidityCheckHelper.IsDeliveryNoteCheckSuccessful(doc, out var isDeliveryNoteCheckText, out var isDeliveryNoteCheckSuccessful);

                // Step one takes the Jalretor or generic workflow user field first. If that is
                // blank, it falls back to the ContactAtReceiver value, when that field exists.
                var step1Username = (workflowUserStep1 != null) ? doc.GetFieldValueForExport<string>(workflowUserStep1.Name) : null;
                if (String.IsNullOrWhiteSpace(step1Username)) step1Username = (contactAtReceiverField != null) ? doc.GetFieldValueForExport<string>(contactAtReceiverField.Name) : null;
                var step2Username = (workflowUserStep2 != null) ? doc.GetFieldValueForExport<string>(workflowUserStep2.Name) : null;
                var step3Username = (workflowUserStep3 != null) ? doc.GetFieldValueForExport<string>(workflowUserStep3.Name) : null;
                var step4Username = (workflowUserStep4 != null) ? doc.GetFieldValueForExport<string>(workflowUserStep4.Name) : null;
                var step5Username = (workflowUserStep5 != null) ? doc.GetFieldValueForExport<string>(workflowUserStep5.Name) : null;

                var step1State = (workflowStep1State != null) ? doc.GetFieldValueForExport<string>(workflowStep1State.Name) : null;
                var step2State = (workflowStep2State != null) ? doc.GetFieldValueForExport<string>(workflowStep2State.Name) : null;
                var step3State = (workflowStep3State != null) ? doc.GetFieldValueForExport<string>(workflowStep3State.Name) : null;
                var step4State = (workflowStep4State != null) ? doc.GetFieldValueForExport<string>(workflowStep4State.Name) : null;
                var step5State = (workflowStep5State != null) ? doc.GetFieldValueForExport<string>(workflowStep5State.Name) : null;


                // Comments default to an empty string when the field does not exist, while users
                // and states default to null. FillTransactionContainerApprovalWorkflow copies the
                // comment as given and replaces blank users and unknown states from the profile.
                var step1Comment = (workflowStep1Comment != null) ? doc.GetFieldValueForExport<string>(workflowStep1Comment.Name) : "";
                var step2Comment = (workflowStep2Comment != null) ? doc.GetFieldValueForExport<string>(workflowStep2Comment.Name) : "";
                var step3Comment = (workflowStep3Comment != null) ? doc.GetFieldValueForExport<string>(workflowStep3Comment.Name) : "";
                var step4Comment = (workflowStep4Comment != null) ? doc.GetFieldValueForExport<string>(workflowStep4Comment.Name) : "";
                var step5Comment = (workflowStep5Comment != null) ? doc.GetFieldValueForExport<string>(workflowStep5Comment.Name) : "";

                // Null when the field does not exist. The value is passed on unchanged as
                // WorkflowSteps.InCirculation, so null differs from an explicit false.
                var startApprovalWorkflow = (startApprovalWorkflowField == null) ? null : doc.GetFieldValueForExport<bool?>(startApprovalWorkflowField.Name);

                // GetBelegArtKey also writes the chosen key back into the document's
                // TransactionType field, so this call changes the document as well as returning a
                // value.
                var belegArtKey = GetBelegArtKey(profile, doc, isCreditNote, externalClientNumber);
                var geschaefskennzeichen = GetGeschaefskennzeichen(profile, doc, isCreditNote);
                var archiveKey = GetArchiveKey(profile, doc);

                var senderType = GetSenderType(doc, senderTypeField);

                // Both sets contain the distinct non-blank texts from the header field and from
                // matching table columns. Values whose validity is marked wrong are left out.
                var deliveryNoteNumbers = GetDistinctTextForInternalName(doc, "DeliveryNoteNumber");
                var orderNumbers = GetDistinctTextForInternalName(doc, "OrderNo");

                var og = IoC_Kernel.Kernel.Instance.Get<ICreditDebitSignService>();
                // The DebitAndCreditSign key that marks a table row as a credit-note line for
                // incoming documents. Further down, a row whose sign key equals it becomes a Debit
                // record and every other row becomes Credit.
                var creditNoteCreditDebitSign = og.GetCreditDebitSignForCreditNote(CaptureThis.Common.Doctypes.DocumentInputType.Incoming, profile);

                bool enablePaymentConditions = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.ACCOUNTING_EnablePaymentConditions, false);
                // Tax rate keys in this list, read per client or globally, are exported with a
                // null tax code. The switch below nulls every tax code for the client.
                var taxRateKeysToNullInExport = profile.GetCustomSettingValuesForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_TAXRATEKEYS_TO_NULL_IN_EXPORT, externalClientNumber);
                var disableExportForTaxRateKeys = profile.GetCustomSettingValueForClientOrGlobal<bool>(ProfileCustomSettingConstants.ACCOUNTING_TAXRATEKEYS_DISABLE_EXPORT, false, externalClientNumber);

                // The existing AccountingTable is preferred. Only when the document has none is
                // booking recognition run, which may add one to the document.
                var accountingTable = GetAccountingTable(doc);
                if (accountingTable == null)
                {
                    WriteLog("TryToFillAccountingTable", "Debug");
                    accountingTable = TryToFillAccountingTable(profile, doc);
                }

                // The personal account comes from PersonalAccount when that field exists and has a
                // value, and otherwise from SupplierRefId.
                var tnCred = personalAccount != null ? doc.GetFieldValueForExport<string>(personalAccount.Name) : string.Empty;
                if (string.IsNullOrWhiteSpace(tnCred))
                {
                    tnCred = doc.GetFieldValueForExport<string>(supplierRefId.Name);
                }
                

                // SenderType.TrimSenderType is applied both to values from the document fields and
                // to the receiver key used for outgoing documents below.
                tnCred = SenderType.TrimSenderType(tnCred);

                string documentInputType = doc.GetResultInternalValue("DocumentInputType")?.ToString() ?? "";
                // For outgoing documents the personal account always comes from the key of
                // ReceiverOrganizationvalreZa3, replacing any value read above. If that key is
                // missing it stays empty and only an error is logged; the export still goes on.
                if (documentInputType.IsOutgoing()) {
                    // Hier muss der Key von ReceiverOrganizationvalreZa3 verwendet werden
                    var receiverOrganizationvalreZa3 = doc.GetResultInternalValue("ReceiverOrganizationvalreZa3") as IValueRow;
                    if (receiverOrganizationvalreZa3 != null) {
                        tnCred = SenderType.TrimSenderType(receiverOrganizationvalreZa3.Key, OrganizationvalreZaAddressType.ReceiverPrefixes);
                    } else {
                        tnCred = string.Empty;
                    } 
                    if (String.IsNullOrWhiteSpace(tnCred)) {
                        var outgoingError = "ReceiverOrganizationvalreZa3 is not set for Outgoing Document";
                        _log.Error(outgoingError);
                    }
                }
                else if (string.IsNullOrWhiteSpace(tnCred))
                {
                    // For incoming documents an empty personal account only produces a warning.
                    // Export goes on with an empty account on the personal booking.
                    var warntext = "Personal Account Creditor/Debitor is empty";
                    _log.Warn(warntext);
                }
                // The out flag vatIdIsNull is not used further in Convert; only the returned
                // string is stored on the containers.
                string vatIdOfSender = ExportHelper.GetSenderVatIdToExport(doc, profile, out var vatIdIsNull);
                string internalTransNo = GetInternalTransNo(profile, doc);
                string origin = GetOrigin(profile, doc);
                string paymentTypeValue = (paymentType != null) ? doc.GetFieldValueForExport<string>(paymentType.Name) : "";
                string invoiceTypeValue = (invoiceType != null) ? doc.GetFieldValueForExport<string>(invoiceType.Name) : "";
                
                // Treated as false when the SkipREB field does not exist.
                bool skipREB = (skipRebField != null) && doc.GetFieldValueForExport<bool>(skipRebField.Name);
                // Can be set per client or globally. When neither is set, the default comes from
                // DebugTools.IsValrezaPC().
                var allowDuplicateBarcode = profile.GetCustomSettingValueForClientOrGlobal<bool>(ProfileCustomSettingConstants.Jalretor_AllowDuplicateBarcode, DebugTools.IsValrezaPC(), externalClientNumber);

                // No accounting rows: a single container is built from header values, holding one
                // personal account booking and, if configured, one SachkontoBuchung without cost
                // records.
                if (accountingTable == null || accountingTable.Rows.Count == 0)
                {
                    var belegNr = doc.GetFieldValueForExport<string>(invoiceNoField.Name) ?? "";
                    // Example: with invoice number "R-100" the key is "R-100"; with a blank
                    // invoice number and barcode "B7" it is "EXPORT_B7".
                    var key = !String.IsNullOrWhiteSpace(belegNr) ? belegNr : "EXPORT_" + _barcode;

                    // Constructed with the document id and the barcode from
                    // ExportHelper.SetupBarcode, not the raw doc.Barcode.
                    result[key] = new JalretorTransactionContainer(doc.Header.DocumentId.ToString(), _barcode);

                    var jalretorTransactionContainer = result[key];
                    jalretorTransactionContainer.Belegnummer = belegNr;
                    jalretorTransactionContainer.Belegdatum = doc.GetFieldValueForExport<DateTime?>(invoiceDateField.Name);
                    jalretorTransactionContainer.ExternalClientNumber = externalClientNumber;
                    jalretorTransactionContainer.AllowDuplicateBarcode = allowDuplicateBarcode;
                    jalretorTransactionContainer.SkipREB = skipREB;
                    jalretorTransactionContainer.SenderType = senderType;
                    jalretorTransactionContainer.SenderVatId = vatIdOfSender;
                    jalretorTransactionContainer.Eingangsdatum = eingangsdatum;

                    // OI data comes first, then the shared header values, then the workflow steps.
                    // The workflow step deadlines read Eingangsdatum on the automated test server,
                    // so Eingangsdatum has to be set before this call.
                    FillOIData(profile, doc, jalretorTransactionContainer);
                    FillTransactionContainer(
                        jalretorTransactionContainer,
                        companyId,
                        _barcode,
                        buchungsperiode,
                        belegArtKey,
                        geschaefskennzeichen,
                        amountsValid,
                        isOrderNoCheckSuccessful,
                        orderNoCheckText,
                        isDeliveryNoteCheckSuccessful,
                        isDeliveryNoteCheckText,
                        isFormalCheckSuccessful,
                        formalCheckText,
                        deliveryNoteNumbers,
                        orderNumbers,
                        archiveKey,
                        internalTransNo,
                        origin,
                        paymentTypeValue,
                        invoiceTypeValue);
                   
                    // Hands over the users, states and comments of steps one to four together with
                    // the circulation flag. The profile decides how many of these steps are
                    // actually created.
                    FillTransactionContainerApprovalWorkflow(
                        jalretorTransactionContainer,
                        profile,
                        step1Username,
                        step2Username,
                        step3Username,
                        step4Username,
                        step1State,
                        step2State,
                        step3State,
                        step4State,
                        step1Comment,
                        step2Comment,
                        step3Comment,
                        step4Comment,
                        startApprovalWorkflow);

                    // Posting text from the header; null becomes an empty string.
                    var text = doc.GetFieldValueForExport<string>(postingText.Name) ?? string.Empty;

                    // Amount fallback: the unsigned gross, otherwise the unsigned net total,
                    // otherwise defaultAmount. Example: no gross and a net of -50 give 50; with
                    // neither value the amount is 1.
                    decimal? amount = grossTotal;
                    if (!grossTotal.HasValue)
                    {
                        amount = doc.GetFieldValueForExport<decimal?>(netTotalField.Name);
                        if (amount.HasValue)
                        {
                            amount = Math.Abs(amount.Value);
                        }

                        if (!amount.HasValue)
                        {
                            amount = defaultAmount;
                        }
                    }
                   
                    // The personal account booking is Debit for invoices and Credit for credit
                    // notes. SachkontoBuchung directions are set later by
                    // SetAmountByKostenrechnungsdaten.
                    var personAccountBooking = new BuchungAufPersonenkonto(tnCred, amount) { Buchungstext = text };
                    personAccountBooking.CreditOrDebit = isCreditNote ? CreditOrDebit.Credit : CreditOrDebit.Debit;

                    jalretorTransactionContainer.Kontierungen.Add(personAccountBooking);
                    // When false, the container has only the personal account booking, and a
                    // warning says so.
                    bool createEmptyBookingRow = profile.GetCustomSettingValueForClientOrGlobal<bool>(ProfileCustomSettingConstants.JALRETOR_CREATE_EMPTY_ACCOUNTING_BOOKING_ROW, false, externalClientNumber);
                    if (createEmptyBookingRow)
                    {
                        try
                        {
                            // The account is the header PostingAccount, or the per-client or
                            // global default account setting. If both are blank no
                            // SachkontoBuchung is added, yet the warning below is still logged.
                            var sachkontoNummer = doc.GetFieldValueForExport<string>(postingAccount.Name) ?? string.Empty;
                            if (string.IsNullOrWhiteSpace(sachkontoNummer))
                            {
                                sachkontoNummer = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.Jalretor_Default_Account, "", externalClientNumber);
                            }
                            if (!String.IsNullOrWhiteSpace(sachkontoNummer))
                            {
                                var taxRateKeyValue = doc.GetFieldValueForExport<ValueRow>(taxRate.Name);
                                // The tax code is null when tax codes are turned off for the
                                // client, when the key is on the exclusion list, or when the key
                                // does not parse as a number.
                                int? steuerCode = !disableExportForTaxRateKeys ? GetSteuerCode(taxRateKeyValue, taxRateKeysToNullInExport) : null;

                                // This booking gets no Kostenrechnungsdaten, so
                                // SetAmountByKostenrechnungsdaten later gives it an amount of zero
                                // and Debit. CheckAmount then finds a ledger total of zero and
                                // warns instead of changing the personal booking.
                                var sachkontoBuchung = new SachkontoBuchung(sachkontoNummer, steuerCode) { Buchungstext = text };
                                sachkontoBuchung.Amount = amount;

                                jalretorTransactionContainer.Kontierungen.Add(sachkontoBuchung);
                            }
                        }
                        catch (Exception e)
                        {
                            // An exception while building the optional row is only logged. The
                            // personal account booking added above stays in the container.
                            WriteLog(e.Message, "Error");
                        }
                        WriteLog($"Export als leere Buchungszeile", "Warning");
                    }
                    else
                    {
                        // Warns that the container carries only the personal account booking.
                        WriteLog($"Export ohne Buchungszeile", "Warning");
                    }

                }

                
                // Each accounting row adds one Kostenrechnungsdaten record to a SachkontoBuchung
                // in the container that matches the row's key. The container and its personal
                // booking are created the first time a key appears.
                if (accountingTable != null && accountingTable.Rows.Count > 0)
                {
                    foreach (LineItemDataRow dataRow in accountingTable.Rows)
                    {
                        // Despite its name, this holds the row's SupplierRefId, and the document's
                        // personal account when that is blank. It is used as the personal account
                        // and as part of the container key.
                        var invoiceNumber = dataRow.GetCellValue4Export<string>(supplierRefId.Name);
                        if (String.IsNullOrWhiteSpace(invoiceNumber))
                        {
                            invoiceNumber = tnCred;
                        }
                        if (invoiceNumber != null)
                        {
                            // Every "K" and "D" in the value is removed, wherever it appears.
                            // Example: "K70001" becomes "70001".
                            invoiceNumber = invoiceNumber.Replace("K", "").Replace("D", "");
                        }
                        // The row's invoice number wins; a blank one falls back to the header
                        // invoice number, and then to an empty string.
                        var belegNr = dataRow.GetCellValue4Export<string>(invoiceNoField.Name) ?? string.Empty;
                        if (string.IsNullOrWhiteSpace(belegNr))
                        {
                            belegNr = doc.GetFieldValueForExport<string>(invoiceNoField.Name) ?? string.Empty;
                        }
                        
                        // Example: invoice "R100" and account "70001" give key "R10070001". Every
                        // row with the same pair is collected into one container.
                        var key = belegNr + invoiceNumber;
                        JalretorTransactionContainer jalretorTransactionContainer;
                        // Header values, workflow, currency, payment condition and the personal
                        // booking are set only here. They come from the first row seen for this
                        // key, and later rows only add SachkontoBuchung data.
                        if (!result.ContainsKey(key))
                        {
                            result[key] = new JalretorTransactionContainer(doc.Header.DocumentId.ToString(), _barcode);

                            jalretorTransactionContainer = result[key];
                            jalretorTransactionContainer.Belegnummer = belegNr;
                            // The row's invoice date is used first and the header invoice date if
                            // the row has none.
                            jalretorTransactionContainer.Belegdatum = dataRow.GetCellValue4Export<DateTime?>(invoiceDateField.Name);
                            if (!jalretorTransactionContainer.Belegdatum.HasValue)
                                jalretorTransactionContainer.Belegdatum = doc.GetFieldValueForExport<DateTime?>(invoiceDateField.Name);
                            jalretorTransactionContainer.ExternalClientNumber = externalClientNumber;
                            jalretorTransactionContainer.AllowDuplicateBarcode = allowDuplicateBarcode;
                            jalretorTransactionContainer.SkipREB = skipREB;
                            jalretorTransactionContainer.SenderType = senderType;
                            jalretorTransactionContainer.SenderVatId = vatIdOfSender;
                            jalretorTransactionContainer.Eingangsdatum = eingangsdatum;

                            FillOIData(profile, doc, jalretorTransactionContainer);
                            FillTransactionContainer(
                                jalretorTransactionContainer,
                                companyId,
                                _barcode,
                                buchungsperiode,
                                belegArtKey,
                                geschaefskennzeichen,
                                amountsValid,
                                isOrderNoCheckSuccessful,
                                orderNoCheckText,
                                isDeliveryNoteCheckSuccessful,
                                isDeliveryNoteCheckText,
                                isFormalCheckSuccessful,
                                formalCheckText,
                                deliveryNoteNumbers,
                                orderNumbers,
                                archiveKey,
                                internalTransNo,
                                origin,
                                paymentTypeValue,
                                invoiceTypeValue);
                            
                            FillTransactionContainerApprovalWorkflow(
                                jalretorTransactionContainer,
                                profile,
                                step1Username,
                                step2Username,
                                step3Username,
                                step4Username,
                                step1State,
                                step2State,
                                step3State,
                                step4State,
                                step1Comment,
                                step2Comment,
                                step3Comment,
                                step4Comment,
                                startApprovalWorkflow);

                            // Read from the first row for this key. A missing currency is logged
                            // as an error, and the container keeps an empty string.
                            var currency = dataRow.GetCellValue4Export<string>(currencyDocumentField.Name);
                            jalretorTransactionContainer.Currency = currency ?? string.Empty;
                            if (string.IsNullOrWhiteSpace(jalretorTransactionContainer.Currency))
                            {
                                _log.ErrorFormat("Für das Dokument {0} wurde kein Währungskennzeichen gesetzt!", _barcode);
                            }

                            // Payment conditions are copied from header fields only when the
                            // profile turns them on. Otherwise the container keeps whatever
                            // PaymentCondition it was created with.
                            if (enablePaymentConditions)
                            {
                                SetPaymentCondition(doc, jalretorTransactionContainer, fieldService);
                            }
                            else
                            {
                                _log.Info("Es werden keine Zahlungskonditionen übertragen (Im Profil deaktiviert)");
                            }

                            // Text from the first row for this key. Unlike the no-table branch,
                            // null is not replaced by an empty string here.
                            var text = dataRow.GetCellValue4Export<string>(postingText.Name);
                            // Starts with the unsigned header gross, which may be null.
                            // CheckAmount later replaces it with the total of the SachkontoBuchung
                            // amounts when that total is non-zero and differs.
                            var personalAccountBooking = new BuchungAufPersonenkonto(invoiceNumber, grossTotal) { Buchungstext = text };

                            personalAccountBooking.CreditOrDebit = isCreditNote ? CreditOrDebit.Credit : CreditOrDebit.Debit;
                            // The personal booking takes its comments from the document fields;
                            // the SachkontoBuchung below takes them from the row's cells.
                            if (postingComment1 != null)
                            {
                                var value = doc.GetFieldValueForExport<string>(postingComment1.Name);
                                personalAccountBooking.Comment1 = value;
                            }
                            if (postingComment2 != null)
                            {
                                var value = doc.GetFieldValueForExport<string>(postingComment2.Name);
                                personalAccountBooking.Comment2 = value;
                            }
                            if (postingComment3 != null)
                            {
                                var value = doc.GetFieldValueForExport<string>(postingComment3.Name);
                                personalAccountBooking.Comment3 = value;
                            }

                            jalretorTransactionContainer.Kontierungen.Add(personalAccountBooking);
                        }
                        else
                        {
                            // A later row with an existing key only adds its account data; its own
                            // date, currency and text are not used for the header.
                            jalretorTransactionContainer = result[key];
                        }

                        // The row's PostingAccount, otherwise the per-client or global default
                        // account. If both are blank, a warning is logged and the row is posted to
                        // an empty account name.
                        string sachkontoNummer = dataRow.GetCellValue4Export<string>(postingAccount.Name);
                        if (String.IsNullOrWhiteSpace(sachkontoNummer))
                        {
                            sachkontoNummer = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.Jalretor_Default_Account, "", externalClientNumber);
                        }
                        if (String.IsNullOrWhiteSpace(sachkontoNummer))
                        {
                            _log.WarnFormat("Es ist kein Default Sachkonto im Profil {0} für die CustomSettings {1} hinterlegt.", profile.Name, ProfileCustomSettingConstants.Jalretor_Default_Account);
                            sachkontoNummer = "";
                        }

                        // Rows whose account is on the global or client-specific exclusion list
                        // are skipped. If such a row was the first for its key, the container and
                        // its personal booking created above remain in the result.
                        if (DoNotExportAccount(profile, sachkontoNummer, externalClientNumber))
                        {
                            continue;
                        }

                        // The tax rate key is read per row, so rows on one account with different
                        // keys end up in separate SachkontoBuchung entries.
                        var taxRateKeyValue = dataRow.GetCellValue4Export<ValueRow>(taxRate.Name);
                                                
                        //ExportParameterAus Profil (NULL)
                        int? steuerCode = !disableExportForTaxRateKeys ? GetSteuerCode(taxRateKeyValue, taxRateKeysToNullInExport) : null;

                        // Looks for an existing SachkontoBuchung in this container with the same
                        // account and tax code. Only SachkontoBuchung entries can match, because
                        // of the type test and the cast.
                        SachkontoBuchung sachkonto = jalretorTransactionContainer.Kontierungen.FirstOrDefault(
                            x => x.Konto == sachkontoNummer && x.SteuerCode == steuerCode && x is SachkontoBuchung) as SachkontoBuchung;
                        // A new booking is made when none matches or grouping is turned off. With
                        // grouping, text and comments come from the first row on that account and
                        // tax code, and later rows only add cost records.
                        if (sachkonto == null || !group_BookingLines)
                        {
                            sachkonto = new SachkontoBuchung(sachkontoNummer, steuerCode);

                            var text = dataRow.GetCellValue4Export<string>(postingText.Name);
                            sachkonto.Buchungstext = text;
                            if (postingComment1 != null)
                            {
                                var value = dataRow.GetCellValue4Export<string>(postingComment1.Name);
                                sachkonto.Comment1 = value;
                            }
                            if (postingComment2 != null)
                            {
                                var value = dataRow.GetCellValue4Export<string>(postingComment2.Name);
                                sachkonto.Comment2 = value;
                            }
                            if (postingComment3 != null)
                            {
                                var value = dataRow.GetCellValue4Export<string>(postingComment3.Name);
                                sachkonto.Comment3 = value;
                            }
                            jalretorTransactionContainer.Kontierungen.Add(sachkonto);
                        }

                        // The sign of the row amount is dropped; the direction comes from the
                        // DebitAndCreditSign cell below.
                        var amount = dataRow.GetCellValue4Export<decimal>(postingGross.Name);
                        amount = Math.Abs(amount);

                        // Cost centre is always read. Project, cost type and cost object are read
                        // only when their fields exist and stay null otherwise.
                        var kostenstelle = dataRow.GetCellValue4Export<string>(costCentre.Name);
                        var projekt = projectField != null ? dataRow.GetCellValue4Export<string>(projectField.Name) : null;
                        var kostenart = costTypeField != null ? dataRow.GetCellValue4Export<string>(costTypeField.Name) : null;
                        var kostenobjekt = costObjectField != null ? dataRow.GetCellValue4Export<string>(costObjectField.Name) : null;

                        var rechnungsdaten = new Kostenrechnungsdaten(kostenstelle, amount, steuerCode, kostenobjekt, projekt, kostenart);

                        // Debit only when the row's sign key equals the credit-note sign from
                        // ICreditDebitSignService; a missing sign or any other key gives Credit.
                        var deFi = dataRow.GetCellValue4Export<ValueRow>(creditOrDebitSignField.Name);
                        rechnungsdaten.CreditOrDebit = (deFi != null && deFi.Key == creditNoteCreditDebitSign) ? CreditOrDebit.Debit : CreditOrDebit.Credit;

                        // Quantity and unit are optional and stay unset when their fields do not
                        // exist.
                        if (costQuantity != null)
                        {
                            var value = dataRow.GetCellValue4Export<decimal?>(costQuantity.Name);
                            rechnungsdaten.Quantity = value;
                        }
                        if (costUnit != null)
                        {
                            var value = dataRow.GetCellValue4Export<string>(costUnit.Name);
                            rechnungsdaten.QuantityUnit = value;
                        }

                        // The record is attached to the new or the reused booking. The booking's
                        // own Amount and direction are worked out only after all rows are done.
                        sachkonto.Kostenrechnungsdaten.Add(rechnungsdaten);
                    }
                }

                // Order matters: SetAmountByKostenrechnungsdaten sets the SachkontoBuchung amounts
                // and directions, and CheckAmount sums exactly those values to adjust the personal
                // booking and test the balance.
                SetAmountByKostenrechnungsdaten(result);
                CheckAmount(result, profile);

            }
            catch (Exception e)
            {
                // Logged here and rethrown unchanged, so the caller still sees the original
                // exception, including OperationCanceledException from GetClientInfos.
                _log.Error(e);
                throw;
            }

            // One element per distinct key. The no-table branch always gives one element; the
            // table branch gives one per invoice number and account pair.
            return result.Values;
        }

        /// <summary>
        /// Uses the document's creation time unless the profile asks for the current time, which
        /// then includes the time of day.
        /// </summary>
        private static DateTime? GetIncomingDate(Learning.Domain.Entities.Profiles.Profile profile, DocumentContainer doc)
        {
            DateTime? eingangsdatum = doc.PropCreationTime;
            bool useCurrentDateForIncomingDate = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.JALRETOR_UseCurrentDateForIncomingDate, false);
            if (useCurrentDateForIncomingDate)
            {
                eingangsdatum = DateTime.Now;
            }
            return eingangsdatum;
        }

        /// <summary>
        /// A blank sender type defaults to "K" and logs a warning. The field must exist, because
        /// its Name is read without a test.
        /// </summary>
        private static string GetSenderType(DocumentContainer doc, Field senderTypeField)
        {
            var senderType = doc.GetFieldValueForExport<string>(senderTypeField.Name);
            if (string.IsNullOrWhiteSpace(senderType))
            {
                senderType = "K";
                _log.WarnFormat("Sendertype not set. Use Default: {0}", senderType);
            }

            return senderType;
        }

        /// <summary>
        /// The first source that decides wins: the document type from IDoctypeService, then the
        /// text "Gutschrift" in the doctype field, then a negative gross total. Exceptions during
        /// the lookup are logged as warnings and the method carries on with what it has.
        /// </summary>
        private static bool IsCreditNote(DocumentContainer doc, decimal? grossTotal)
        {
            bool? isCreditNote = null;
            try
            {
                var doctypeId = doc.GetDoctypeId();
                if (doctypeId > 0)
                {
                    var doctypeService = IoC_Kernel.Kernel.Instance.TryGet<IDoctypeService>();
                    if (doctypeService != null)
                    {
                        var dt = doctypeService.GetDoctype(doctypeId);
                        if (dt != null && dt.StandardDoctype.IsCreditNote())
                        {
                            isCreditNote = true;
                        }
                        else
                        {
                            isCreditNote = false;
                        }
                    }
                }
                // Reached only when the doctype id is not positive or no IDoctypeService is bound.
                // A known doctype that is not a credit note already set false, so the text is not
                // checked then.
                if (!isCreditNote.HasValue)
                {
                    var doctypeField = doc.GetDoctypeField();
                    if (doctypeField != null && !String.IsNullOrWhiteSpace(doctypeField.Text))
                    {
                        if (doctypeField.Text == "Gutschrift")
                        {
                            isCreditNote = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Warn(e);
            }
            // A negative gross overrides both false and undecided. Example: doctype says invoice,
            // gross -20, so the result is true and a warning notes the contradiction. A zero or
            // positive gross gives false.
            if (isCreditNote == false || isCreditNote == null)
            {
                if (grossTotal.HasValue && grossTotal.Value < 0)
                {
                    if (isCreditNote == false)
                    {
                        _log.WarnFormat(
                            "Über den Betrag scheint der Beleg eine Gutschrift zu sein. Es war allerdings über den Dokumenttyp auf Rechnung gesetzt!");
                    }
                    isCreditNote = true;
                }
                else
                {
                    isCreditNote = false;
                }
            }
            return isCreditNote.Value;
        }


        /// <summary>
        /// Each of the ten settings OIDataAdditionalField1 to OIDataAdditionalField10 may name a
        /// document field. Its text is copied to the property with the same number. A failure on
        /// one index is logged and does not stop the others.
        /// </summary>
        private void FillOIData(Learning.Domain.Entities.Profiles.Profile profile, DocumentContainer container, JalretorTransactionContainer transactionContainer)
        {
            for (var i = 1; i <= 10; i++)
            {
                try
                {
                    var additionalDataFieldInternalName = "OIDataAdditionalField" + i;
                    var fieldInternalName = profile.GetCustomSettingValue<string>(additionalDataFieldInternalName, "");
                    if (!string.IsNullOrWhiteSpace(fieldInternalName))
                    {
                        var value = container.GetTextOfFieldByInternalName(fieldInternalName);
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            _log.Info("Set Value " + value +" of "+ fieldInternalName + " to "+ additionalDataFieldInternalName);
                            SetOIDataAdditionalField(transactionContainer, additionalDataFieldInternalName, value);
                        }
                        else
                        {   
                            _log.Warn("No Value of " + fieldInternalName + " for "+ additionalDataFieldInternalName);
                        }
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }
            }

        }

        /// <summary>
        /// Maps the setting name onto the matching container property; null becomes an empty
        /// string. Any name outside the ten known ones throws NotSupportedException, and FillOIData
        /// only passes names with numbers 1 to 10.
        /// </summary>
        public void SetOIDataAdditionalField(JalretorTransactionContainer transactionContainer,string additionalDataName, object value)
        {
            var valueString = value?.ToString() ?? "";
            switch (additionalDataName)
            {
                case "OIDataAdditionalField1":
                    transactionContainer.OIDataAdditionalField1 = valueString;
                    break;
                case "OIDataAdditionalField2":
                    transactionContainer.OIDataAdditionalField2 = valueString;
                    break;
                case "OIDataAdditionalField3":
                    transactionContainer.OIDataAdditionalField3 = valueString;
                    break;
                case "OIDataAdditionalField4":
                    transactionContainer.OIDataAdditionalField4 = valueString;
                    break;
                case "OIDataAdditionalField5":
                    transactionContainer.OIDataAdditionalField5 = valueString;
                    break;
                case "OIDataAdditionalField6":
                    transactionContainer.OIDataAdditionalField6 = valueString;
                    break;
                case "OIDataAdditionalField7":
                    transactionContainer.OIDataAdditionalField7 = valueString;
                    break;
                case "OIDataAdditionalField8":
                    transactionContainer.OIDataAdditionalField8 = valueString;
                    break;
                case "OIDataAdditionalField9":
                    transactionContainer.OIDataAdditionalField9 = valueString;
                    break;
                case "OIDataAdditionalField10":
                    transactionContainer.OIDataAdditionalField10 = valueString;
                    break;
                default:
                    throw new NotSupportedException(additionalDataName);
            }
        }

        /// <summary>
        /// True only if the gross field's validity IsSafe and its source is
        /// UserVerifiedAndCorrected. Any other source, including a safe recognised value, gives
        /// false and a warning.
        /// </summary>
        private static bool AreAmountsValid(DocumentContainer doc, Field grossTotalField)
        {
            var validity = doc.GetValidityContainer(grossTotalField.Name);
            var validity2 = validity.IsSafe() && validity.Source == ValiditySource.UserVerifiedAndCorrected;
            if (!validity2)
                _log.WarnFormat("AreAmountsValid=false: {0} is not valid!", grossTotalField);
            return validity2;
        }

        /// <summary>
        /// Fills up to four workflow steps. Each step takes its user from the document, then from a
        /// per-step profile setting, then from the previous step's user if that option is on. Each
        /// deadline is the reference date plus a configured number of days, and the state comes
        /// from the document or else from a profile default.
        /// </summary>
        private void FillTransactionContainerApprovalWorkflow(
            JalretorTransactionContainer transactionContainer,
            Learning.Domain.Entities.Profiles.Profile profile,
            string workflowUserStep1,
            string workflowUserStep2,
            string workflowUserStep3,
            string workflowUserStep4,
            string workflowStep1State,
            string workflowStep2State,
            string workflowStep3State,
            string workflowStep4State,
            string workflowStep1Comment,
            string workflowStep2Comment,
            string workflowStep3Comment,
            string workflowStep4Comment,
            bool? inCirculation)
        {
            // Set before any steps, so it is stored even when the profile sets zero steps.
            transactionContainer.WorkflowSteps.InCirculation = inCirculation;

            // (Zweck Testautomatisierung): anf_PR-12124
            DateTime heute = DateTime.Today;
            // On the automated test server the reference date is the container's Eingangsdatum, or
            // a fixed date if none is set. Deadlines are then reproducible rather than based on
            // today.
            if (DebugCTTools.IsAutomatedTestServer())
            {
                if (transactionContainer.Eingangsdatum.HasValue)
                {
                    heute = transactionContainer.Eingangsdatum.Value;
                }
                else
                {
                    // 1.1.2018
                    heute = new DateTime(2018, 1, 1);
                }
                _log.WarnFormat($"Auf dem Testserver wird das Referenzdatum {heute} verwendet");
            }
            // (Zweck Testautomatisierung): anfende_PR-12124
            var defaultStepCount = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_StepsToUse, 3);
            // The step count defaults to 3 and filling from the previous user defaults to true,
            // per client or global. A count of 0 or less creates no steps, and any count above 4
            // still creates only four.
            var fillEmptyStepsByPreviousUser = profile.GetCustomSettingValueForClientOrGlobal<bool>(ProfileCustomSettingConstants.Approval_Workflow_FillEmptyStepsByPreviousUser, true, transactionContainer.ExternalClientNumber);

            // Each step is nested in the previous one's condition, so steps are always created as
            // a prefix: 1, then 1 and 2, and so on.
            if (defaultStepCount >= 1)
            {
                var step1 = transactionContainer.WorkflowSteps.GetOrCreate(1);
                step1.User = workflowUserStep1;
                if (String.IsNullOrWhiteSpace(step1.User))
                {
                    step1.User = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_User_For_1stCheck, "", transactionContainer.ExternalClientNumber);
                    if (fillEmptyStepsByPreviousUser)
                    {
                        if (String.IsNullOrWhiteSpace(step1.User))
                            step1.User = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_User_For_1stCheck, "", transactionContainer.ExternalClientNumber);
                    }
                }
                // Example: with a reference date D and the default of 1 day, step one is due on
                // D+1. Steps two to four default to 2, 3 and 4 days, each counted from D and not
                // from the previous step.
                step1.Deadline = heute.AddDays(profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Days_For_1stCheck, 1, transactionContainer.ExternalClientNumber));
                // A state the document text cannot map stays Unkown and is replaced by the
                // profile's default state for this step, which may itself be Unkown.
                step1.State = WorkflowStepStateHelper.GetState(workflowStep1State);
                if (step1.State == WorkflowStepState.Unkown)
                {
                    step1.State = WorkflowStepStateHelper.GetState(profile, ProfileCustomSettingConstants.Jalretor_Approval_Workflow_DefaultState_For_1stCheck, WorkflowStepState.Unkown);
                }
                step1.Comment = workflowStep1Comment;
                // Set last, after user, deadline, state and comment, for each created step.
                step1.IsInitialized = true;

                if (defaultStepCount >= 2)
                {
                    var step2 = transactionContainer.WorkflowSteps.GetOrCreate(2);
                    step2.User = workflowUserStep2;
                    if (String.IsNullOrWhiteSpace(step2.User))
                    {
                        step2.User = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_User_For_2ndCheck, "", transactionContainer.ExternalClientNumber);
                        // Example: step two has no user in the document or profile while step one
                        // holds "anna"; with the option on, step two also gets "anna".
                        if (fillEmptyStepsByPreviousUser)
                        {
                            if (String.IsNullOrWhiteSpace(step2.User))
                                step2.User = step1.User;
                        }
                    }
                    step2.Deadline = heute.AddDays(profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Days_For_2ndCheck, 2, transactionContainer.ExternalClientNumber));
                    step2.State = WorkflowStepStateHelper.GetState(workflowStep2State);
                    if (step2.State == WorkflowStepState.Unkown)
                    {
                        step2.State = WorkflowStepStateHelper.GetState(profile, ProfileCustomSettingConstants.Jalretor_Approval_Workflow_DefaultState_For_2ndCheck, WorkflowStepState.Unkown);
                    }
                    step2.Comment = workflowStep2Comment;
                    step2.IsInitialized = true;

                    if (defaultStepCount >= 3)
                    {
                        var step3 = transactionContainer.WorkflowSteps.GetOrCreate(3);
                        step3.User = workflowUserStep3;
                        if (String.IsNullOrWhiteSpace(step3.User))
                        {
                            step3.User = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_User_For_3rdCheck, "", transactionContainer.ExternalClientNumber);
                            if (fillEmptyStepsByPreviousUser)
                            {
                                if (String.IsNullOrWhiteSpace(step3.User))
                                    step3.User = step2.User;
                            }
                        }
                        step3.Deadline = heute.AddDays(profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Days_For_3rdCheck, 3, transactionContainer.ExternalClientNumber));
                        step3.State = WorkflowStepStateHelper.GetState(workflowStep3State);
                        if (step3.State == WorkflowStepState.Unkown)
                        {
                            step3.State = WorkflowStepStateHelper.GetState(profile, ProfileCustomSettingConstants.Jalretor_Approval_Workflow_DefaultState_For_3rdCheck, WorkflowStepState.Unkown);
                        }
                        step3.Comment = workflowStep3Comment;
                        step3.IsInitialized = true;

                        // Step four is the deepest step this method creates.
                        if (defaultStepCount >= 4)
                        {
                            var step4 = transactionContainer.WorkflowSteps.GetOrCreate(4);
                            step4.User = workflowUserStep4;
                            if (String.IsNullOrWhiteSpace(step4.User))
                            {
                                step4.User = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_User_For_4thCheck, "", transactionContainer.ExternalClientNumber);
                                if (fillEmptyStepsByPreviousUser)
                                {
                                    if (String.IsNullOrWhiteSpace(step4.User))
                                        step4.User = step3.User;
                                }
                            }
                            step4.Deadline = heute.AddDays(profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Days_For_4thCheck, 4, transactionContainer.ExternalClientNumber));
                            step4.State = WorkflowStepStateHelper.GetState(workflowStep4State);
                            if (step4.State == WorkflowStepState.Unkown)
                            {
                                step4.State = WorkflowStepStateHelper.GetState(profile, ProfileCustomSettingConstants.Jalretor_Approval_Workflow_DefaultState_For_4thCheck, WorkflowStepState.Unkown);
                            }
                            step4.Comment = workflowStep4Comment;
                            step4.IsInitialized = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With the barcode option, the result is doc.Barcode, or the SetupBarcode value when that
        /// is blank, with each configured string removed. Without it, the result is the document's
        /// InternalInvoiceNumber value.
        /// </summary>
        private string GetInternalTransNo(Learning.Domain.Entities.Profiles.Profile profile, DocumentContainer doc)
        {
            string internalTransNo;
            bool useBarcodeAsInternalTransNoPdk = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Jalretor_UseBarcodeAsInternalTransNo, false);

            if (useBarcodeAsInternalTransNoPdk)
            {
                internalTransNo = !string.IsNullOrWhiteSpace(doc.Barcode) ? doc.Barcode : _barcode;
                var stringsToRemove = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Jalretor_InternalTransNo_NonAllowedStrings, "");
                if (!string.IsNullOrWhiteSpace(stringsToRemove))
                {
                    // The setting is split on space, comma and semicolon, and each part is
                    // trimmed. Example: setting "AB-" and barcode "AB-123" give "123".
                    var removeStrings = stringsToRemove.Split(new char[] { ' ', ',', ';' }).Select(x => x.Trim()).ToList();
                    foreach (var removeString in removeStrings)
                    {
                        internalTransNo = internalTransNo.Replace(removeString, "");
                    }
                }
            }
            else
            {
                // The barcode option is off, so the internal number comes from the document value
                // and no strings are removed.
                internalTransNo = doc.GetValueByInternalName<string>("InternalInvoiceNumber");

            }

            return internalTransNo;
        }

        /// <summary>
        /// A field named by the profile takes precedence. When that setting or the field's value is
        /// blank, the fixed origin text from the profile is returned, which may be empty.
        /// </summary>
        private string GetOrigin(Learning.Domain.Entities.Profiles.Profile profile, DocumentContainer doc)
        {
            string fieldValue;
            var fieldInternalName = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Jalretor_InternalNameForOriginValue, string.Empty);
            if (!string.IsNullOrWhiteSpace(fieldInternalName))
            {
                fieldValue = doc.GetValueByInternalName<string>(fieldInternalName);
            }
            else
            {
                fieldValue = null;
            }

            if (string.IsNullOrWhiteSpace(fieldValue))
            {
                var originFromSettings = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Jalretor_ValueForOrigin, string.Empty);
                fieldValue = originFromSettings;
            }
            return fieldValue;
        }

        /// <summary>
        /// Returns an empty string when archive keys are turned off. Otherwise it returns the raw
        /// doc.Barcode when that option is set, or the ExternalArchiveKey field text when the field
        /// exists.
        /// </summary>
        private string GetArchiveKey(Learning.Domain.Entities.Profiles.Profile profile, DocumentContainer doc)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));

            var archiveKey = string.Empty;
            if (profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Jalretor_Write_ArchiveKey, true))
            {
                if (profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Jalretor_Write_Barcode_To_ArchiveKey, false))
                {
                    archiveKey = doc.Barcode;
                }
                else
                {
                    var archiveKeyField = doc.GetResultByInternalName("ExternalArchiveKey");
                    if(archiveKeyField != null)
                        archiveKey = archiveKeyField.Text;
                }
            }

            return archiveKey;
        }

        /// <summary>
        /// Collects non-blank texts from the header field and from every line item table column
        /// with that internal name or name. The HashSet drops exact duplicates. On an exception the
        /// values gathered so far are returned.
        /// </summary>
        private ICollection<string> GetDistinctTextForInternalName(DocumentContainer doc, string internalNameOfField, bool noWrongValues = true)
        {
            var result = new HashSet<string>();
            try
            {
                //Fix
                var field = doc.GetResultByInternalName(internalNameOfField);
                if (field != null)
                {
                    if (!String.IsNullOrWhiteSpace(field.Text))
                    {
                        if (!noWrongValues || !field.Validity.IsWrong())
                        {
                            result.Add(field.Text);
                        }
                    }
                }

                //Table
                foreach (var table in doc.LineItemData.Values)
                {
                    var column = table.GetColumnByInternalNameOrName(internalNameOfField);
                    if (column != null)
                    {
                        foreach (var cell in column.LinkedDataCells)
                        {
                            if (!String.IsNullOrWhiteSpace(cell.Text))
                            {
                                if (!noWrongValues || !cell.Validity.IsWrong())
                                {
                                    result.Add(cell.Text);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }

            return result;
        }

        /// <summary>
        /// The AccountingBusinessKey field wins over the profile setting. isCreditNote does not
        /// change the result.
        /// </summary>
        private static string GetGeschaefskennzeichen(Learning.Domain.Entities.Profiles.Profile profile, DocumentContainer doc, bool isCreditNote)
        {
            var geschaefskennzeichen = "";
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var accountingBusinessKeyField = fieldService.GetFieldByInternalName("AccountingBusinessKey");
            geschaefskennzeichen = accountingBusinessKeyField != null ? doc.GetFieldValueForExport<string>(accountingBusinessKeyField.Name) : null;
            if (string.IsNullOrWhiteSpace(geschaefskennzeichen))
            {
                geschaefskennzeichen = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Jalretor_Geschaeftskennzeichen, "");
            }
            // Cut to at most four characters; for example "ABCDE" becomes "ABCD".
            if (geschaefskennzeichen.Length > 4) geschaefskennzeichen = geschaefskennzeichen.Substring(0, 4);

            return geschaefskennzeichen;
        }

        /// <summary>
        /// The profile value is picked by invoice or credit note, per client or global, with "ERA"
        /// or "EGA" as the fallback for GetCustomSettingAndCreateIfNotSet. A non-blank
        /// TransactionType document value overrides the profile value.
        /// </summary>
        private static string GetBelegArtKey(Learning.Domain.Entities.Profiles.Profile profile, DocumentContainer doc, bool isCreditNote, string externalClientNumber)
        {
            var belegArtKey = "";
            string belegArtFromProfile;
            if (isCreditNote)
            {
                belegArtFromProfile = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.JALRETOR_BELEGART_GUTSCHRIFT, "", externalClientNumber);
                if (string.IsNullOrWhiteSpace(belegArtFromProfile))
                {
                    belegArtFromProfile = profile.GetCustomSettingAndCreateIfNotSet<string>(ProfileCustomSettingConstants.JALRETOR_BELEGART_GUTSCHRIFT, "EGA");
                }
            }
            else
            {
                belegArtFromProfile = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.JALRETOR_BELEGART_RECHNUNG, "", externalClientNumber);
                if (string.IsNullOrWhiteSpace(belegArtFromProfile))
                {
                    belegArtFromProfile = profile.GetCustomSettingAndCreateIfNotSet<string>(ProfileCustomSettingConstants.JALRETOR_BELEGART_RECHNUNG, "ERA");
                }
            }
            // When the TransactionType field is defined, the document field is fetched or created.
            // A blank value there is replaced by the profile value, and a difference between the
            // two is logged.
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var transactionTypeField = fieldService.GetFieldByInternalName("TransactionType");
            if (transactionTypeField != null)
            {
                DocumentField field = doc.GetOrCreateDocumentField(transactionTypeField);
                if (field != null)
                {
                    belegArtKey = field.GetFieldValueForExport<string>() ?? "";
                    if (!String.IsNullOrWhiteSpace(belegArtKey))
                    {
                        _log.InfoFormat($"Set TransactionType by Field to {belegArtKey} (Source: {field.RecognitionSource} )");
                    }
                    else
                    {
                        _log.InfoFormat("Set TransactionType by Profile to " + belegArtFromProfile + " (DocumentField is empty)");
                        belegArtKey = belegArtFromProfile;
                    }
                    if (belegArtKey != belegArtFromProfile)
                    {
                        _log.InfoFormat("TransactionType by Profile and Doctype is not equal " + belegArtFromProfile+ " vs "+ belegArtKey);
                    }
                    // Writes the chosen key into the document's field, so the document shows the
                    // value that was exported.
                    field.Set(belegArtKey);
                }
            }
            // Reached when the TransactionType field is not defined, or when both it and the
            // profile value are blank.
            if (string.IsNullOrWhiteSpace(belegArtKey))
            {
                _log.InfoFormat("Set TransactionType by Profile to " + belegArtFromProfile);
                belegArtKey = belegArtFromProfile;
            }
            return belegArtKey;
        }

        /// <summary>
        /// Runs booking recognition on a converted copy of the document and merges the results
        /// back. It then searches for the AccountingTable again. Any exception is logged and gives
        /// null, which sends Convert into its no-table branch.
        /// </summary>
        private static LineItemDataTable TryToFillAccountingTable(Learning.Domain.Entities.Profiles.Profile profile, DocumentContainer doc)
        {
            try
            {
                var converter = new RecognitionDocumentConverter();
                var document = converter.Convert(doc);

                document.Mode = ManagerMode.MaskRecognition;

                var bookingRecognitionService = IoC_Kernel.Kernel.Instance.Get<IBookingTableRecognitionService>();
                bookingRecognitionService.Recognize(document, profile);
                
                var postProcessingService = new BookingPostProcessing();
                postProcessingService.Initialize(document);
                postProcessingService.Process(document, profile);

                // Copies the recognised document back into doc. Without this step the lookup below
                // would not see the new table.
                converter.Convert(doc, document);

                var accountingTable = GetAccountingTable(doc);
                return accountingTable;
            }
            catch (Exception e)
            {
                _log.Error(e);
                return null;
            }
        }

        /// <summary>
        /// Copies the values that every container of the document shares. The geschaefskennzeichen
        /// becomes Ref, and belegArt becomes BelegArt.
        /// </summary>
        private static void FillTransactionContainer(JalretorTransactionContainer transactionContainer,
                                              int companyId,
                                              string barcode,
                                              DateTime? buchungsperiode,
                                              string belegArt,
                                              string geschaefskennzeichen,
                                              bool amountsValid,
                                              bool isOrderNoCheckSuccessful,
                                              string orderNoCheckText,
                                              bool isDeliveryNoteCheckSuccessful,
                                              string isDeliveryNoteCheckText,
                                              bool isFormalCheckSuccessful,
                                              string formalCheckText,
                                              IEnumerable<string> deliveryNoteNumbers,
                                              IEnumerable<string> orderNumbers,
                                              string archiveKey,
                                              string internalTransNo,
                                              string origin,
                                              string paymentType,
                                              string invoiceType)
        {
            transactionContainer.CompanyId = companyId;
            transactionContainer.Barcode = barcode;
            transactionContainer.ArchiveKey = archiveKey;

            transactionContainer.FormalCheckSuccessful = isFormalCheckSuccessful;
            transactionContainer.FormalCheckText = formalCheckText;
            transactionContainer.AmountsValid = amountsValid;
            transactionContainer.OrderNoCheckSuccessful = isOrderNoCheckSuccessful;
            transactionContainer.OrderNoCheckText = orderNoCheckText;
            transactionContainer.DeliveryCheckSuccessful = isDeliveryNoteCheckSuccessful;
            transactionContainer.DeliveryCheckText = isDeliveryNoteCheckText;

            transactionContainer.InternalTransNo = internalTransNo;

            transactionContainer.Buchungsperiode = buchungsperiode;
            transactionContainer.BelegArt = belegArt;
            transactionContainer.Ref = geschaefskennzeichen;
            transactionContainer.Origin = origin;
            transactionContainer.PaymentType = paymentType;
            transactionContainer.InvoiceType = invoiceType;

            // AddRange appends, so each container is filled once, right after it is created in
            // Convert.
            transactionContainer.DeliveryNoteNumbers.AddRange(deliveryNoteNumbers);
            transactionContainer.OrderNumbers.AddRange(orderNumbers);
        }

        /// <summary>
        /// Returns the table whose internal name is AccountingTable. If several match, the last one
        /// enumerated wins; if none match, the result is null.
        /// </summary>
        private static LineItemDataTable GetAccountingTable(DocumentContainer doc)
        {
            LineItemDataTable dataTable = null;

            foreach (var dt in doc.LineItemData.Values)
            {
                if (dt.InternalName == "AccountingTable")
                {
                    dataTable = dt;
                }
            }

            return dataTable;
        }

        /// <summary>
        /// The client number comes from the client record when the header has a client id, and from
        /// the ExternalClientNumber field otherwise. Leading zeros are removed and the rest is
        /// parsed as companyId.
        /// </summary>
        private static void GetClientInfos(DocumentContainer doc, IFieldService fieldService, out int companyId, out string externalClientNumber)
        {
            if (doc.Header.ClientId > 0)
            {
                var externalClientNumberField = fieldService.GetFieldByInternalName("ExternalClientNumber");

                var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                var client = clientService.Get(doc.Header.ClientId);
                externalClientNumber = client.ExternalNumber;
            }
            else
            {
                var externalClientNumberField = fieldService.GetFieldByInternalName("ExternalClientNumber");
                externalClientNumber = doc.GetFieldValueForExport<string>(externalClientNumberField.Name);
            }

            if (!string.IsNullOrWhiteSpace(externalClientNumber))
            {
                // Example: "00042" gives companyId 42. int.Parse throws for text that is not a
                // plain number, including an all-zero value, which is empty after trimming.
                var mandantNoWithoutNull = externalClientNumber.TrimStart('0');
                companyId = int.Parse(mandantNoWithoutNull);
            }
            else
            {
                throw new OperationCanceledException("MandantNo wurde nicht gesetzt!");
            }
        }

        /// <summary>
        /// The AccountingPeriod field wins. When it is empty, the ServiceDate is tried if the
        /// profile allows it, and the InvoiceDate after that. The result is null if none has a
        /// value.
        /// </summary>
        private static DateTime? GetAccountingPeriod(Learning.Domain.Entities.Profiles.Profile profile, DocumentContainer doc, Field serviceDateField, Field invoiceDateField, Field accountingPeriod)
        {
            DateTime? buchungsperiode = accountingPeriod != null ? doc.GetFieldValueForExport<DateTime?>(accountingPeriod.Name) : null;
            if (!buchungsperiode.HasValue)
            {
                var useServiceDateIfAccountingPeriodIsNull = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.ACCOUNTING_USE_SERVICEDATE_4_BOOKINGPERIOD, false);
                if (useServiceDateIfAccountingPeriodIsNull)
                {
                    buchungsperiode = serviceDateField != null ? doc.GetFieldValueForExport<DateTime?>(serviceDateField.Name) : null;
                }
                if (!buchungsperiode.HasValue)
                {
                    buchungsperiode = invoiceDateField != null ? doc.GetFieldValueForExport<DateTime?>(invoiceDateField.Name) : null;
                }
            }
            return buchungsperiode;
        }

        /// <summary>
        /// Checks the global exclusion list and a list whose setting name ends in "_" plus the
        /// untrimmed client number. Example: client "00042" reads the setting with suffix "_00042".
        /// </summary>
        private bool DoNotExportAccount(Learning.Domain.Entities.Profiles.Profile profile, string sachkontoNummer, string mandantNo)
        {
            var accountsNotToExport = profile.GetCustomSettingValues(ProfileCustomSettingConstants.Jalretor_POSTINGACCOUNTS_NOT_TO_EXPORT);
            var accountsNotToExportForClient = profile.GetCustomSettingValues(ProfileCustomSettingConstants.Jalretor_POSTINGACCOUNTS_NOT_TO_EXPORT + "_" + mandantNo);
            var notToExport = accountsNotToExport.Contains(sachkontoNummer) ||
                accountsNotToExportForClient.Contains(sachkontoNummer);
            return notToExport;
        }

        /// <summary>
        /// Nothing is set unless the PaymentValueDate field is defined; the other payment fields
        /// are then read by CreatePaymentCondition.
        /// </summary>
        private void SetPaymentCondition(DocumentContainer doc, JalretorTransactionContainer transactionContainer, IFieldService fieldService)
        {
            var valuDateField = fieldService.GetFieldByInternalName("PaymentValueDate");
            if (valuDateField != null)
            {

                var paymentConditionKeyField = fieldService.GetFieldByInternalName("PaymentConditionDocument");

                var payment1PercentField = fieldService.GetFieldByInternalName("PaymentCDiscount1Percent");
                var payment1ToDateField = fieldService.GetFieldByInternalName("PaymentCDiscount1ToDate");

                var payment2PercentField = fieldService.GetFieldByInternalName("PaymentCDiscount2Percent");
                var payment2ToDateField = fieldService.GetFieldByInternalName("PaymentCDiscount2ToDate");

                var payment3PercentField = fieldService.GetFieldByInternalName("PaymentCDiscount3Percent");
                var payment3ToDateField = fieldService.GetFieldByInternalName("PaymentCDiscount3ToDate");

                var paymentDueDateField = fieldService.GetFieldByInternalName("PaymentDueDate");


                var paymentCondition = CreatePaymentCondition(doc, paymentConditionKeyField, valuDateField, payment1PercentField, payment1ToDateField, payment2PercentField, payment2ToDateField, payment3PercentField, payment3ToDateField, paymentDueDateField);
                transactionContainer.PaymentCondition = paymentCondition;
            }
        }

        /// <summary>
        /// Copies value date, due date and up to three cash discount percentages and deadlines. Key
        /// is set only when non-blank, so a blank key leaves the PaymentCondition default.
        /// </summary>
        private PaymentCondition CreatePaymentCondition(DocumentContainer doc, Field paymentKeyField, Field paymentValueDateField,Field payment1PercentField, Field payment1ToDateField, Field payment2PercentField, Field payment2ToDateField, Field payment3PercentField, Field payment3ToDateField, Field paymentDueDateField)
        {
            var paymentCondition = new PaymentCondition();

            var key = doc.GetFieldValueForExport<string>(paymentKeyField.Name);
            if (!String.IsNullOrWhiteSpace(key))
            {
                paymentCondition.Key = key;
            }

            paymentCondition.Valuedate = doc.GetFieldValueForExport<DateTime?>(paymentValueDateField.Name);
            paymentCondition.DueDate = doc.GetFieldValueForExport<DateTime?>(paymentDueDateField.Name);
            paymentCondition.CDiscount1Deadline = doc.GetFieldValueForExport<DateTime?>(payment1ToDateField.Name);
            paymentCondition.CDiscount1Percent = doc.GetFieldValueForExport<decimal?>(payment1PercentField.Name);
            paymentCondition.CDiscount2Deadline = doc.GetFieldValueForExport<DateTime?>(payment2ToDateField.Name);
            paymentCondition.CDiscount2Percent = doc.GetFieldValueForExport<decimal?>(payment2PercentField.Name);
            paymentCondition.CDiscount3Deadline = doc.GetFieldValueForExport<DateTime?>(payment3ToDateField.Name);
            paymentCondition.CDiscount3Percent = doc.GetFieldValueForExport<decimal?>(payment3PercentField.Name);

            return paymentCondition;
        }

        /// <summary>
        /// Null for a missing key or an excluded key. Otherwise the key after RemoveNonNumberChars
        /// is parsed as an int, and text that still does not parse also gives null.
        /// </summary>
        private static int? GetSteuerCode(ValueRow taxRateKey, string[] taxRateKeysNotToExport)
        {
            int? steuercode = null;

            if (taxRateKey != null && !taxRateKeysNotToExport.Contains(taxRateKey.Key))
            {
                if (int.TryParse(taxRateKey.Key.RemoveNonNumberChars(), out var i))
                {
                    steuercode = i;
                }
            }
            return steuercode;
        }

        /// <summary>
        /// Runs after all rows are processed and overwrites every SachkontoBuchung's Amount and
        /// direction from its Kostenrechnungsdaten. Personal account bookings are left untouched
        /// here.
        /// </summary>
        private static void SetAmountByKostenrechnungsdaten(Dictionary<string, JalretorTransactionContainer> jalretorTransactionContainers)
        {
            foreach (var jalretorTransactionContainer in jalretorTransactionContainers.Values)
            {
                foreach (var temp in jalretorTransactionContainer.Kontierungen)
                {
                    if (temp is SachkontoBuchung sachkontoBuchung)
                    {
                        var amountSachkontoBuchung = GetAmount(sachkontoBuchung);

                        // A positive net sum becomes Credit and a zero or negative one becomes
                        // Debit. The stored amount is always unsigned. For example, records of
                        // Credit 100 and Debit 30 give +70, so the posting is Credit 70.
                        sachkontoBuchung.CreditOrDebit = (amountSachkontoBuchung.HasValue && amountSachkontoBuchung.Value > 0) ? CreditOrDebit.Credit : CreditOrDebit.Debit;
                        sachkontoBuchung.Amount = amountSachkontoBuchung.HasValue ? Math.Abs(amountSachkontoBuchung.Value) : 0.0M;
                    }
                }
            }
        }

        /// <summary>
        /// Credit records add and Debit records subtract; any other direction throws.
        /// </summary>
        private static decimal? GetAmount(SachkontoBuchung sachkontoBuchung)
        {
            // Starts at zero, so a booking with no cost records sums to zero;
            // SetAmountByKostenrechnungsdaten then stores it as Debit 0.
            decimal? amount = 0.0M;
            foreach (var rechnungsdaten in sachkontoBuchung.Kostenrechnungsdaten)
            {
                switch (rechnungsdaten.CreditOrDebit)
                {
                    case CreditOrDebit.Credit:
                        amount += rechnungsdaten.Amount;
                        break;
                    case CreditOrDebit.Debit:
                        amount -= rechnungsdaten.Amount;
                        break;
                    default:
                        throw new NotSupportedException();
                }
            }
            return amount;
        }

        /// <summary>
        /// Per container: the SachkontoBuchung totals replace the personal booking's amount where
        /// needed, then Credit and Debit totals over all bookings are compared. An imbalance is
        /// logged as a read error; nothing is thrown.
        /// </summary>
        private void CheckAmount(Dictionary<string, JalretorTransactionContainer> jalretorTransactionContainers, Learning.Domain.Entities.Profiles.Profile profile)
        {
            foreach (var jalretorTransactionContainer in jalretorTransactionContainers.Values)
            {
                try
                {
                    // Taken before any adjustment, so the error message can show the container
                    // amount before and after.
                    var containerAmount = jalretorTransactionContainer.AmountOfPerAccount;
                    decimal? amount = 0.0M;
                    // Signed sum over SachkontoBuchung entries only: Credit adds, Debit subtracts.
                    // Example: Credit 100 and Credit 19 give 119.
                    foreach (var a in jalretorTransactionContainer.Kontierungen)
                    {
                        if (a is SachkontoBuchung)
                        {
                            if (a.CreditOrDebit == CreditOrDebit.Credit)
                            {
                                amount += a.Amount;
                            }
                            else if (a.CreditOrDebit == CreditOrDebit.Debit)
                            {
                                amount -= a.Amount;
                            }
                        }
                        
                    }

                    // Made unsigned, because the personal booking stores an unsigned amount and
                    // its direction separately.
                    if (amount.HasValue)
                        amount = Math.Abs(amount.Value);

                    // Only the first BuchungAufPersonenkonto in the container is compared and
                    // possibly changed; the break statements end the loop after it.
                    foreach (var a in jalretorTransactionContainer.Kontierungen)
                    {
                        if (a is BuchungAufPersonenkonto k)
                        {
                            if (k.Amount != amount)
                            {
                                // A ledger total of zero leaves a non-null personal amount
                                // unchanged and only warns. A non-zero total, or a null personal
                                // amount, is copied over. Example: gross 120 against ledger 119
                                // sets the personal amount to 119.
                                if (amount == 0.0M && k.Amount != null)
                                {
                                    WriteLog($"Buchungstabelle ist leer! Dokument hat aber einen Betrag: {k.Amount}", "Warning");
                                    break;
                                }
                                if (amount != 0.0M || k.Amount == null)
                                {
                                    WriteLog($"Amount wird geändert! Von {k.Amount} auf {amount}", "Debug");
                                    k.Amount = amount;
                                }
                            }
                            break;
                        }
                    }

                    // Read after the possible change, so the log shows both values.
                    var containerAmount2 = jalretorTransactionContainer.AmountOfPerAccount;

                    decimal? creditAmount = 0.0M;
                    decimal? debitAmount = 0.0M;
                    // Totals over every booking, personal one included. For an invoice, Debit 119
                    // on the personal account against Credit 100 and Credit 19 in the ledger
                    // balances.
                    foreach (var a in jalretorTransactionContainer.Kontierungen)
                    {
                        if (a.CreditOrDebit == CreditOrDebit.Credit)
                        {
                            creditAmount += a.Amount;
                        }
                        else if (a.CreditOrDebit == CreditOrDebit.Debit)
                        {
                            debitAmount += a.Amount;
                        }
                    }

                    // Unbalanced when either total is null, which happens if any booking amount is
                    // null, or when the totals differ beyond the 0.00999 tolerance passed to
                    // IsSimilar.
                    if (!creditAmount.HasValue || !debitAmount.HasValue || !creditAmount.Value.IsSimilar(debitAmount.Value, 0.00999M))
                    {
                        WriteLog($"Lesefehler: Soll != Haben | {creditAmount} != {debitAmount} | Gesamtbetrag: {containerAmount}->{containerAmount2}", "Error");
                    }
                }
                catch (Exception ex)
                {
                    // An exception while checking one container is logged, and the loop goes on
                    // with the next container.
                    _log.Error(ex);
                }
            }
        }
    }
}
