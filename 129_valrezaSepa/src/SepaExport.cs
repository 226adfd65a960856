/*
 * Builds a one-payment SEPA credit transfer document (pain.001) from a captured document's
 * recognized fields. Export stores the container in instance fields and resolves the archive id,
 * barcode and client number. It cancels if any of these is empty, then fills the group header, one
 * payment block and one transaction. The debtor account comes from document fields and the
 * creditor from the client's first stored address. Field text is read through ReadAndFormatValue,
 * which logs and swallows errors for optional reads, so a missing value becomes an empty string
 * rather than an exception. Because state lives in fields, one instance should run one Export at a
 * time.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Sepa.SepaDocument;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using Ninject;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace valreza.Sepa
{
    public class SepaExport
    {
        /// <summary>
        /// Shared by all instances; it receives exceptions caught in GetClientExternalNumber and
        /// ReadAndFormatValue.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SepaExport));
        /// <summary>
        /// Resolved from the IoC kernel when the instance is constructed; WriteLog sends archive
        /// log entries here.
        /// </summary>
        private readonly ILogService _logService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILogService>();
        /// <summary>
        /// Assigned at the start of each Export; every helper reads the document through this
        /// field, so none works before Export sets it.
        /// </summary>
        private DocumentContainer _document;
        private Profile _profile;
        /// <summary>
        /// Barcode and archive id are attached to each WriteLog entry.
        /// </summary>
        private string _barcode;
        private string _archiveId;
        /// <summary>
        /// Filled as a side effect of ReadAndFormatValue when the field being read is OrderNo.
        /// </summary>
        private string _absender2 = "";
        private Learning.Domain.Entities.Addresses.Clients.Client _client;



        /// <summary>
        /// Returns the built document without serializing or saving it. Throws
        /// ArgumentNullException for a null container, ArgumentException without a field
        /// collection, and OperationCanceledException when barcode, client number or
        /// ExternalArchiveKey is empty.
        /// </summary>
        public SepaDocument.SepaDocument Export(DocumentContainer documentContainer, SepaConfig cfg, Profile profile)
        {
            if (documentContainer == null) throw new ArgumentNullException(nameof(documentContainer));

            // Assigned before any helper runs, because GetClientExternalNumber and the value
            // readers use _document.
            _profile = profile;
            _document = documentContainer;

            if (_document == null) { throw new ArgumentException("Parameter documentContainer is no DocumentContainer"); }
            if (_document.FieldCollection == null) { throw new ArgumentException("document.FieldCollection is null"); }

            // Ids and names below use this header document id, while GrpHdr.MsgId uses the
            // container's ArchiveId instead.
            _archiveId = _document.Header.DocumentId.ToString() ?? "";
            // The Barcode field's text wins; the container's own Barcode is used only when that
            // lookup yields null.
            _barcode = _document.GetTextOfFieldByInternalName("Barcode") ??
                       _document.Barcode;
            string strClientExternalNumber = GetClientExternalNumber();

            // Whitespace-only barcode or client number counts as empty, but ExternalArchiveKey is
            // only checked for null or empty.
            if (string.IsNullOrWhiteSpace(_barcode))
            {
                throw new OperationCanceledException("Barcode nicht befüllt!");
            }
            if (string.IsNullOrWhiteSpace(strClientExternalNumber))
            {
                throw new OperationCanceledException("Mandant nicht befüllt!");
            }
            if (string.IsNullOrEmpty(documentContainer.ExternalArchiveKey))
            {
                throw new OperationCanceledException("ExternalArchiveKey nicht befüllt!");
            }

            string xmlFilePath = "";

            {
                // This entry is written because _archiveId is already set; WriteLog drops messages
                // while it is empty.
                WriteLog(string.Format("Write for '{0}' to '{1}'", strClientExternalNumber, xmlFilePath), "Info");
            }

            if (DebugTools.IsDeveloperPC())
            {
                ExplorerController.OpenAndRememberExplorer(xmlFilePath);
            }







            // PAIN001-Dokument für die Bank erstellen

            // XML-Dokument
            SepaDocument.SepaDocument sepaDoc = new SepaDocument.SepaDocument();

            // Sammelüberweisung: <CstmrCdtTrfInitn> --------------------------------------------------------
            SepaDocument.CustomerCreditTransferInitiationV03 sepaDebitCreditFile = sepaDoc.CstmrCdtTrfInitn;

            // The "Gross" text has commas turned into dots before Convert.ToDecimal, which uses
            // the invariant culture, then is rounded to cents. Under a de-DE culture, "12,50"
            // becomes "12.50", and the dot is then read as the decimal separator. A missing field
            // yields "", which makes Convert throw FormatException.
            decimal amount = Math.Round(Convert.ToDecimal(GetValueByInternaleFieldName("Gross", true), CultureInfo.InvariantCulture), 2);

            // Sammelüberweisung: <GrpHdr>

            // Nachrichten-Identifizierung // Pflichtfeld!
            sepaDebitCreditFile.GrpHdr.MsgId = documentContainer.ArchiveId;

            // Erstellungsdatum und -zeit  // Pflichtfeld!
            sepaDebitCreditFile.GrpHdr.CreDtTm = DateTime.Now;

            // Anzahl der Transaktionen         // Pflichtfeld!
            sepaDebitCreditFile.GrpHdr.NbOfTxs = $"1";

            // Kontrollsumme
            sepaDebitCreditFile.GrpHdr.CtrlSum = amount;
            // XmlSerializer writes an optional value-type element only when its matching Specified
            // flag is true, so without this CtrlSum would be left out.
            sepaDebitCreditFile.GrpHdr.CtrlSumSpecified = true;

            // Auftraggeber zum Auftrag
            sepaDebitCreditFile.GrpHdr.InitgPty.Nm = _archiveId.SafeSubstring(70);     // Pflichtfeld!


            // Sammelüberweisung: <PmtInf>
            // Zahlungsinformation

            var pmtInf = new PaymentInstructionInformationSct()
            {
                // Zahlungsinformations-Identifizierung   // Pflichtfeld!
                PmtInfId = _archiveId,

                // Zahlungsart              // Pflichtfeld!
                PmtMtd = PaymentMethodSctCode.TRF,

                // Stapelbuchungsschalter
                BtchBookg = true,
                BtchBookgSpecified = true,

                // Buchungsanzahl 	        // Pflichtfeld!
                NbOfTxs = 1,

                // Steuerungssumme
                CtrlSum = amount  // Pflichtfeld! (erforderlich)
            };

            // Zahlungsartinformation
            PaymentTypeInformationSct1 pmtTpInf = pmtInf.PmtTpInf;

            // Instruction Priority
            pmtTpInf.InstrPrty = Priority2Code.NORM;
            // As with CtrlSum, InstrPrty is serialized only with this flag set.
            pmtTpInf.InstrPrtySpecified = true;

            // Serviceniveau
            pmtTpInf.SvcLvl.Cd = ServiceLevelSepaCode.SEPA;

            // Kategorie von Zahlungen
            // Kategorie-Code
            pmtTpInf.CtgyPurp.Cd = "CASH";

            // Geforderte Ausführungsdaten
            pmtInf.ReqdExctnDt = DateTime.Parse(GetValueByInternaleFieldName("ServiceDate"), System.Globalization.CultureInfo.CreateSpecificCulture("de-DE"));

            // Zahlungspflichtiger wie in (dieser) Datei angegeben
            pmtInf.Dbtr.Nm = _archiveId.SafeSubstring(70);

            // Kontoinformationen Zahlungspflichtiger
            pmtInf.DbtrAcct.Id.IBAN = _document.GetResultByFieldName("SenderIbanFromDatabase")?.InternalValue?.ToString() ?? "";  // Pflichtfeld! (erforderlich)
            // The debtor IBAN falls back to an empty string when the field or its value is
            // missing, whereas the BIC below stays null.
            pmtInf.DbtrAcct.Ccy = "EUR";

            // Bankname und BIC/SWIFT des Zahlungspflichtigen (optional)
            pmtInf.DbtrAgt.FinInstnId.BIC = _document.GetResultByFieldName("SenderBankCodeFromDatabase")?.InternalValue?.ToString(); // optional

            // Ultimativer Zahlungspflichtiger
            pmtInf.UltmtDbtr = null;

            // Kostentragung mit folgendem Code
            // CRED = Zahlung des gesamten Zahlungsbetrags zu Lasten des Zahlungspflichtigen
            // DEBT = Zahlung des gesamten Zahlungsbetrags zu Lasten des Auftraggebers
            // SHAR = Aufteilung der Kosten (Zahlungspflichtiger/Auftraggeber)
            // SLEV = gemäß Dienstebene
            pmtInf.ChrgBr = ChargeBearerTypeSepaCode.SLEV; // Pflichfeld wenn Kostentragung vorgegeben.






            // CreditTransferTransactionInformationSct START ------------------------------------------------------
            // Sammelüberweisung: <PmtInf><CdtTrfTxInf>
            CreditTransferTransactionInformationSct cdtTrfTxInf = new CreditTransferTransactionInformationSct();

            // Zahlungsidentifizierung
            // Ende-zu-Ende-Auftragsreferenz  // Pflichtfeld!
            cdtTrfTxInf.PmtId.EndToEndId = $"{_archiveId}-1";


            // Zahlungsartinformation
            cdtTrfTxInf.PmtTpInf = null;


            // Betrag
            cdtTrfTxInf.Amt.InstdAmt.Ccy = ActiveOrHistoricCurrencyCodeEur.EUR;  // Pflichtfeld!
            // The instructed amount is the gross, so 12.50 is written as 12.50. The header and
            // payment CtrlSum hold the same value, so the control sums match the sum of the
            // transactions.
            cdtTrfTxInf.Amt.InstdAmt.Value = amount;


            // Bearbeitungsgebühren
            cdtTrfTxInf.ChrgBr = null;
            // With ChrgBr null and the flag false, the transaction writes no charge bearer,
            // leaving only the SLEV on the payment block.
            cdtTrfTxInf.ChrgBrSpecified = false;

            //  Falls vorhanden, letzter, wirtschaftlicher Leistungsurheber
            cdtTrfTxInf.UltmtDbtr.Nm = GetValueByInternaleFieldName("ReceiverName").SafeSubstring(70);       // Pflichtfeld!


            // Beginn Empfänger   ----------------------------------------------------------------------

            IClientService gds = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IClientService>();
            // The client number is parsed as an int, so a non-numeric value throws FormatException
            // here even after the blank check passed. Only the first address is used, for agent,
            // name, IBAN and ultimate creditor; with no addresses, the BIC and IBAN become null.
            List<Address> addresses = gds.GetAddressesForClient(int.Parse(strClientExternalNumber));
            cdtTrfTxInf.CdtrAgt.FinInstnId.BIC = (addresses.FirstOrDefault()?.BankCode);


            // Empfänger                         // Pflichfeld!
            SepaDocument.PartyIdentificationSepa2 Cdtr = cdtTrfTxInf.Cdtr;
            Cdtr.Nm = (addresses.FirstOrDefault()?.Name).SafeSubstring(70);

            // Kontoinformationen des Empfängers           // Pflichtfeld! (erforderlich)
            cdtTrfTxInf.CdtrAcct.Id.IBAN = (addresses.FirstOrDefault()?.Iban1);


            //Ultimativer Empfänger
            cdtTrfTxInf.UltmtCdtr.Nm = (addresses.FirstOrDefault()?.Name).SafeSubstring(70);


            // Verwendungszweck
            cdtTrfTxInf.RmtInf.Item = GetValueByInternaleFieldName("IntendedUse").SafeSubstring(140);
            // The transaction joins the payment block, and the block joins the file below, giving
            // one PmtInf with one CdtTrfTxInf to match both transaction counts of 1.
            pmtInf.CdtTrfTxInf.Add(cdtTrfTxInf);

            // Ende Empfänger ---------------------------------------------------------------
            // CreditTransferTransactionInformationSct END------------------------------------------------------

            sepaDebitCreditFile.PmtInf.Add(pmtInf);

            return sepaDoc;
        }

        /// <summary>
        /// Prefers the ExternalNumber of the client found by the header's ClientId. If the service
        /// cannot be resolved or the number is blank, it falls back to the text of the
        /// ExternalClientNumber field. Any exception is logged, and the value found so far is
        /// returned, which may be empty or null.
        /// </summary>
        private string GetClientExternalNumber()
        {
            string xName = "";
            try
            {
                // TryGet returns null instead of throwing when the service is not registered,
                // which leads straight to the field fallback.
                IClientService clientService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.TryGet<IClientService>();
                if (clientService != null)
                {
                    _client = clientService.Get(_document.Header.ClientId);
                    xName = _client.ExternalNumber;
                }
                if (string.IsNullOrWhiteSpace(xName))
                {
                    var docfield = _document.GetResultByInternalName(@"ExternalClientNumber");
                    xName = docfield?.Text;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return xName;
        }

        /// <summary>
        /// Reads the field's text as an optional value, so read errors are logged and an empty
        /// string comes back, as it does for a field without an internal value. With replaceComma,
        /// "12,50" comes back as "12.50".
        /// </summary>
        private string GetValueByInternaleFieldName(string internaleFieldName, bool replaceComma = false)
        {
            return ReadAndFormatValue<string>(internaleFieldName, false, null, null, null, replaceComma);
        }


        // Protokollmeldung in das Archivsystem
        protected void WriteLog(string message, string logtype = "Info")
        {
            // Entries require an archive id, so anything logged before Export sets _archiveId is
            // dropped.
            if (!string.IsNullOrEmpty(_archiveId))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Oracle XML Export");
            }
        }

        /// <summary>
        /// Returns the field's value as a string shaped by T: string takes the text, while DateTime
        /// and decimal format the typed internal value. The result stays empty when the field is
        /// missing, has no internal value, or holds another type. Failures go to both logs and are
        /// rethrown only when isMandatory is true.
        /// </summary>
        private string ReadAndFormatValue<T>(string internalNameOfField, bool isMandatory = true, string format = null, IFormatProvider formatProvider = null, string fieldname = null, bool replaceComma = false)
        {
            var fieldToRead = "";

            try
            {
                // Workaround: ist als normale Rechnung ausgeben, aber andere Freigabestufen
                DocumentField documentField = _document.GetFieldByInternalName(internalNameOfField);
                // When fieldname names a result whose Validity.State is above zero, that result
                // replaces the field found by internal name, and it is read even without an
                // internal value.
                if (fieldname != null)
                {
                    var auftragsbestaetigung = _document.GetResultByFieldName(fieldname);
                    if (auftragsbestaetigung != null && auftragsbestaetigung.Validity != null && auftragsbestaetigung.Validity.State > 0)
                    {
                        documentField = auftragsbestaetigung;
                    }
                }

                // Workaround: Absender2 muss aus einem anderem Wert geholt werden
                if (documentField != null && (documentField.InternalValue != null || fieldname != null))
                {
                    // Reading OrderNo also captures the Absender2 entry into _absender2: from the
                    // field's own row data, or, if that is empty, from the Bestellnummer cell of
                    // the first invoice line item row.
                    if (documentField.InternalNameOfField != null && documentField.InternalNameOfField.Equals("OrderNo"))
                    {
                        // The cast throws if the value is not an IValueRow; the catch below logs
                        // it and rethrows only for mandatory reads.
                        var orderNoIValueRow = (IValueRow)documentField.InternalValue;
                        if (orderNoIValueRow != null && orderNoIValueRow.RowData.Count > 0)
                        {
                            foreach (var data in orderNoIValueRow.RowData)
                            {
                                if (data.Key.Equals("Absender2"))
                                {
                                    _absender2 = data.Value.ToString();
                                }
                            }
                        }
                        else
                        {
                            // Without an Invoice Line Items table, Value is null, the
                            // null-conditional chain leaves orderNoCell null, and nothing is
                            // captured.
                            var lineItems = GetInvoiceLineItemsRow().Value;
                            var row = lineItems?.Rows.FirstOrDefault();
                            var orderNoCell = (IValueRow)row?.LinkedDataCells.FirstOrDefault(x => x.ColumnName == "Bestellnummer")?.InternalValue;
                            if (orderNoCell != null)
                            {
                                foreach (var data in orderNoCell.RowData
                                    .Where(data => data.Key.Equals("Absender2")))
                                {
                                    _absender2 = data.Value.ToString();
                                    break;
                                }
                            }
                        }

                    }

                    var t = typeof(T);

                    if (t == typeof(string))
                    {
                        // String reads use Text rather than InternalValue.
                        fieldToRead = replaceComma ? documentField.Text.Replace(",", ".") : documentField.Text;
                    }
                    else if (t == typeof(DateTime))
                    {
                        // The as-cast yields null for a non-DateTime value, so the result stays
                        // empty instead of throwing.
                        var dt = (documentField.InternalValue as DateTime?);
                        if (dt.HasValue)
                            fieldToRead = dt.Value.ToString(format);

                    }
                    else if (t == typeof(decimal))
                    {
                        var decimalValue = (documentField.InternalValue as decimal?);
                        if (decimalValue.HasValue)
                        {
                            // Format and provider are applied in whatever combination is given;
                            // for example, 1234.5 with "N2" and a de-DE provider gives "1.234,50",
                            // while neither uses the current culture.
                            if ((format != null) && (formatProvider != null))
                            {
                                fieldToRead = decimalValue.Value.ToString(format, formatProvider);
                            }
                            else if (format != null)
                            {
                                fieldToRead = decimalValue.Value.ToString(format);
                            }
                            else if (formatProvider != null)
                            {
                                fieldToRead = decimalValue.Value.ToString(formatProvider);
                            }
                            else
                            {
                                fieldToRead = decimalValue.Value.ToString();
                            }
                        }
                    }
                    else
                    {
                        // The catch turns this into an empty result unless the read is mandatory.
                        throw new NotSupportedException(t.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                WriteLog(ex.ToString(), "Error");
                if (isMandatory)
                {
                    throw;
                }
            }

            return fieldToRead;
        }

        /// <summary>
        /// Returns the first line item table named Invoice Line Items; if there is none, the
        /// default pair, whose Value is null, comes back.
        /// </summary>
        private KeyValuePair<int, LineItemDataTable> GetInvoiceLineItemsRow()
        {
            var lineItems = _document
                .LineItemData
                .FirstOrDefault(x => x.Value.TableName == @"Invoice Line Items");

            return lineItems;
        }
    }

}
