/*
 * Sends a captured document to an incoming-invoice web service in two steps. First it builds an
 * invoice record from document fields and profile settings and sends it. If that call succeeds, it
 * raises the stored next document number in the default profile and sends one booking per
 * accounting-table row in a second call on the same proxy. Export is the entry point and stores
 * the document in _document, which SetRechnungsImport, CreateBookingRows, GetBookingPeriod and
 * GetFieldValue read, so those must run only after Export has set it. Service failures go to
 * DefaultResultHandler, which throws OperationCanceledException, and missing client number, tax
 * key or account throw too. Under debug conditions each request object is also written as XML into
 * the log directory.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Ninject;
using ILog = valreza.AF.Common.Logging.ILog;
using LogManager = valreza.AF.Common.Logging.LogManager;
using valreza.Jalmevik.KVASys.WSS;

namespace valreza.Jalmevik.WebServiceClients;

#pragma warning disable 1591

public class JalmevikClient : ExportBase
{
    private static readonly ILog _log = LogManager.GetLogger(typeof(JalmevikClient));
    private readonly string _archiveId;
    private readonly string _barcode;
    /// <summary>
    /// Stays null until Export assigns it; every helper that reads document fields depends on this.
    /// </summary>
    private DocumentContainer _document = null;
    /// <summary>
    /// Replaced by the default profile after a successful invoice call, so later reads in the same
    /// export use that profile rather than the one passed to the constructor.
    /// </summary>
    private Profile _profile;
    /// <summary>
    /// Every date sent to the service uses this pattern, e.g. 5 March 2024 becomes "05.03.2024".
    /// </summary>
    private string _defaultDateFormatForkVASy = "dd.MM.yyyy";

    /// <summary>
    /// All three arguments are required; a null for any of them throws ArgumentNullException.
    /// </summary>
    public JalmevikClient(Profile profile, string archiveId, string barcode)
    {
        _profile = profile ?? throw new ArgumentNullException(nameof(profile));
        _archiveId = archiveId ?? throw new ArgumentNullException(nameof(archiveId));
        _barcode = barcode ?? throw new ArgumentNullException(nameof(barcode));
    }

    /// <summary>
    /// A null, empty or whitespace url selects the parameterless proxy constructor instead of
    /// passing an address.
    /// </summary>
    private static WsIncomingInvoice CreateService(string url)
    {
        var service = !string.IsNullOrWhiteSpace(url)
            ? new WsIncomingInvoice(url)
            : new WsIncomingInvoice(); // default to  Web Reference url
        return service;
    }

    /// <summary>
    /// Returns the service result only when the invoice was accepted; every failure path ends in an
    /// exception, either from the handler or from the checks in the helpers.
    /// </summary>
    public EingangRechngResult Export(string url, DocumentContainer document)
    {
        _document = document;

        Setup(document, "JALMEVIK Export an kVASy ERP (WebService)");

        var msg = $"Export '{document.Barcode}' to '{url}'";
        _log.Info(msg);
        WriteLog(msg, "Debug");

        // Builds the request before the proxy exists, so missing client number or an unparsable
        // gross amount aborts without any network call.
        Rechnungsimport rechnungsimport = SetRechnungsImport();

        // The request is dumped before sending, so it is on disk even if the service call then
        // fails.
        var createLogXmlFile = CreateLogXmlFile();
        if (createLogXmlFile)
            WriteObjectToLogPath(document, rechnungsimport);

        // The same proxy instance is passed to ExportBuchung and disposed only after both calls
        // have finished.
        using (var incomingInvoice = CreateService(url))
        {
            WriteLog("Starte Export der Rechnung " + rechnungsimport.belegNr + "...", "Debug");
            var eingangRechngResult = incomingInvoice.setEingangRechnung(rechnungsimport);

            var result = eingangRechngResult.resultRec;
            // Only the exact string "J" counts as success.
            if (result.erfolgJN == "J")
            {
                // Rechnungs Beleg Nr. berechnen
                var currentBelegNrAsString = rechnungsimport.belegNr;
                WriteLog(
                    $"Export der Rechnung {currentBelegNrAsString} erfolgreich - Starte Buchungsexport...", "Success");
                // The sent number is incremented and stored as the next one, e.g. "242000" becomes
                // 242001. A non-numeric number throws here, after the invoice was already accepted
                // and before any bookings are sent.
                if (int.TryParse(currentBelegNrAsString, out var currentBelegNr))
                {
                    // Nächste Beleg Nr in kVASy berechen
                    currentBelegNr += 1;

                    // Nächste Beleng Nr im Profile speichern
                    var profileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                    // Reloads the default profile through the IoC kernel and overwrites _profile
                    // with it, so the booking settings and the XML-dump flag read afterwards come
                    // from that profile.
                    _profile = profileService.GetDefaultProfile();
                    // The new number is stored twice, per client keyed by betriebNr and as the
                    // global value, and both are saved in one Update.
                    _profile.SetCustomSettingValueForClient(ProfileCustomSettingConstants.JALMEVIK_KVASY_NAECHSTE_BELEGNUMMER,
                        currentBelegNr, rechnungsimport.betriebNr);
                    _profile.SetCustomSettingValue(ProfileCustomSettingConstants.JALMEVIK_KVASY_NAECHSTE_BELEGNUMMER,
                        currentBelegNr);
                    profileService.Update(_profile);
                    WriteLog(
                        $"[{nameof(ProfileCustomSettingConstants.JALMEVIK_KVASY_NAECHSTE_BELEGNUMMER)}] von {currentBelegNrAsString} auf {currentBelegNr} gesetzt",
                        "Debug");
                }
                else
                {
                    var msgErrorParse = $"Belegnummer {currentBelegNrAsString} kann nicht als Zahl umgewandelt werden";
                    WriteLog(msgErrorParse, "Error");
                    throw new OperationCanceledException(msgErrorParse);
                }

                // Runs after the profile is saved, so a booking failure leaves the number already
                // advanced.
                ExportBuchung(document, eingangRechngResult, incomingInvoice);
            }
            else
            {
                // Here erfolgJN is not "J", so the handler logs the texts and throws; Export does
                // not return in this branch.
                HandleDefaultResult(result);
            }

            return eingangRechngResult;
        }
    }

    private void HandleDefaultResult(DefaultResult defaultResult)
    {
        DefaultResultHandler.HandleDefaultResult(defaultResult, WriteLog);
    }

    /// <summary>
    /// Writes any object as XML into the log directory, with a file name made of barcode, timestamp
    /// and typeof(T).Name; for a List&lt;ImportBuchung&gt; that name is "List`1". Every exception
    /// is caught and logged, so a failed dump never stops the export.
    /// </summary>
    private void WriteObjectToLogPath<T>(DocumentContainer document, T objectToSerialize)
    {
        try
        {
            Type objectType = typeof(T);
            XmlSerializer serializer = new XmlSerializer(objectType);
            string dateString = DateTime.Now.ToStringByDefaultLogFormat();
            string filename =
                $"{document.Barcode}_{dateString}.kVASy-{objectType.Name}-xml.log";
            string logDirectory = LogHelper.GetLogDirectory();
            string path =
                Path.Combine(logDirectory, filename);
            WriteLog($"Create Dummy Export File: {path}", "Debug");
            using (StreamWriter file = new StreamWriter(path))
            {
                serializer.Serialize(file, objectToSerialize);
            }

            WriteLog($"Created Dummy Export File: {path}", "Debug");
        }
        catch (Exception e)
        {
            WriteLog(e.ToString(), "Error");
        }
    }

    /// <summary>
    /// Assembles the invoice request from _document fields and _profile settings; empty date fields
    /// yield null strings rather than errors.
    /// </summary>
    private Rechnungsimport SetRechnungsImport()
    {
        var documentNumber = GetDocumentNumber(_document);
        if (string.IsNullOrWhiteSpace(documentNumber))
            WriteLog("DokumentNr ist leer", "Warning");

        var externalClientNumber = GetClientExternalNumber(_document);
        // Missing client number is the one header value that aborts here; an empty document number
        // only warns.
        if (string.IsNullOrWhiteSpace(externalClientNumber))
            throw new OperationCanceledException("MandantNo/ExternalClientNumber/OE3 not set");

        // The supplier reference falls back to the PersonalAccount field when SupplierRefId is
        // empty.
        var senderRefId = GetFieldValue("SupplierRefId");
        if (string.IsNullOrWhiteSpace(senderRefId))
            senderRefId = GetFieldValue("PersonalAccount");

        senderRefId = senderRefId.TrimNonNumberChars();

        var senderType = GetFieldValue("SenderType");

        WriteLog(
            $"Export {_document.Barcode} M{externalClientNumber} Absendertyp: {senderType} Personenkonto: {senderRefId}",
            "Info");

        // The financial-year date comes from AccountingPeriod and falls back to the document date
        // when that is missing.
        var documentDateAsString = GetDocumentDate(_document)?.ToString(_defaultDateFormatForkVASy);
        var financialYear = GetInternalValueForFieldByRowOrDocument<DateTime?>(_document, "AccountingPeriod")
            ?.ToString(_defaultDateFormatForkVASy);
        if (string.IsNullOrWhiteSpace(financialYear))
            financialYear = documentDateAsString;
        var valutadatum = GetInternalValueForFieldByRowOrDocument<DateTime?>(_document, "PaymentValueDate")
            ?.ToString(_defaultDateFormatForkVASy);
        var doctype = GetDoctypeNameForExport(_document);

        Rechnungsimport rechnungsimport = new Rechnungsimport();
        // The receipt date is the container's creation time, not a recognised field.
        rechnungsimport.eingangsdatum = _document.PropCreationTime.ToString(_defaultDateFormatForkVASy);

        if (string.IsNullOrWhiteSpace(externalClientNumber))
            WriteLog($"Firma/Mandant/BetriebNr ist leer", "Error");
        rechnungsimport.betriebNr = externalClientNumber;

        if (string.IsNullOrWhiteSpace(senderRefId))
            WriteLog($"Personenkonto/Absender/Kunde/Kreditor ist leer", "Error");
        rechnungsimport.kundenNrKreditor = senderRefId;
        rechnungsimport.belegNr = "XXXXXXXXXXXXXXXX";
        // The number comes from the client-specific or global profile setting, with the literal as
        // default when neither exists; Export increments exactly this value after success.
        var currentInvoiceNumber = _profile.GetCustomSettingValueByArgumentOrForClientOrGlobal(
            ProfileCustomSettingConstants.JALMEVIK_KVASY_NAECHSTE_BELEGNUMMER, "242000", externalClientNumber);
        rechnungsimport.belegNr = currentInvoiceNumber;
        rechnungsimport.rechnungNr = documentNumber;
        rechnungsimport.rechnungNrLang = documentNumber;
        rechnungsimport.rechnungDatum = documentDateAsString;
        rechnungsimport.datumWirtschaftsjahr = financialYear;
        rechnungsimport.waehrungKz = GetFieldValue("CurrencyUnit");
        // An empty or non-numeric Gross field makes decimal.Parse throw FormatException, parsed
        // with the current culture.
        rechnungsimport.betragBrutto = decimal.Parse(GetFieldValue("Gross"));
        rechnungsimport.buchungstext1 = GetFieldValue("PostingText");
        rechnungsimport.buchungstext2 = GetFieldValue("PostingText2");

        // The order reference is sent only together with a TransactionType; an order number
        // without it is dropped with a warning.
        var orderNo = GetFieldValue("OrderNo");
        if (!string.IsNullOrWhiteSpace(orderNo))
        {
            var transactionType = GetFieldValue("TransactionType");
            if (string.IsNullOrWhiteSpace(transactionType))
                WriteLog($"Bestellnummer {orderNo} angegeben aber keine Belegart", "Warning");
            else
            {
                rechnungsimport.bestellungBelegart = transactionType;
                rechnungsimport.bestellungBelegNr = orderNo;
            }
        }

        rechnungsimport.zahlungstext1 = "";
        rechnungsimport.zahlungstext2 = "";
        rechnungsimport.zahlungstext3 = "";

        // When GetRechnungArtNr yields empty, eingangsrechngArtNr is left unassigned on the
        // request.
        var rechnungArtNr = GetRechnungArtNr(doctype);
        if (!string.IsNullOrWhiteSpace(rechnungArtNr))
            rechnungsimport.eingangsrechngArtNr = rechnungArtNr;

        rechnungsimport.zahlwegMandatsreferenz = "";
        rechnungsimport.bic = "";
        rechnungsimport.bankleitzahl = "";
        rechnungsimport.kontoNr = "";
        rechnungsimport.iban = "";
        rechnungsimport.kontoinhaber1 = "";
        rechnungsimport.kontoinhaber2 = "";
        rechnungsimport.valutadatum = valutadatum;
        rechnungsimport.zahlungsbedingungNr = GetFieldValue("PaymentConditionDocument");
        rechnungsimport.esrKodierzeile = "";
        rechnungsimport.rappenrundungJN = "";
        return rechnungsimport;
    }

    /// <summary>
    /// Rechnungsbuch o.ä.
    /// </summary>
    private string GetRechnungArtNr(string dokumenttyp)
    {
        // Precedence: the profile setting first, where "-", "NULL", "LEER" or "EMPTY"
        // (case-insensitive) force an empty result; otherwise the SubDoctype field; otherwise the
        // given document type name.
        var rechnungsArtNrFromProfile =
            _profile.GetCustomSettingValue(ProfileCustomSettingConstants.JALMEVIK_KVASY_FIXED_RECHNUNG_ART_NR, "");
        if (rechnungsArtNrFromProfile == "-" || string.Equals(rechnungsArtNrFromProfile, "NULL", StringComparison.CurrentCultureIgnoreCase) || string.Equals(rechnungsArtNrFromProfile, "LEER", StringComparison.CurrentCultureIgnoreCase) || string.Equals(rechnungsArtNrFromProfile, "EMPTY", StringComparison.CurrentCultureIgnoreCase))
            return "";

        if (!string.IsNullOrWhiteSpace(rechnungsArtNrFromProfile))
            _log.Info("Use RechnungArtNr " + rechnungsArtNrFromProfile + " from Profile");
        else
        {
            rechnungsArtNrFromProfile =
                GetInternalValueForFieldByRowOrDocument<string>(_document, "SubDoctype");
            if (string.IsNullOrWhiteSpace(rechnungsArtNrFromProfile))
            {
                rechnungsArtNrFromProfile = dokumenttyp;
                if (string.IsNullOrWhiteSpace(dokumenttyp))
                    _log.Info("Use RechnungArtNr " + rechnungsArtNrFromProfile + " from DocType");
            }
            else
                _log.Info("Use RechnungArtNr " + rechnungsArtNrFromProfile + " from SubDoctype");
        }

        return rechnungsArtNrFromProfile;
    }

    /// <summary>
    /// Sends the bookings for an accepted invoice; with no rows it returns without calling the
    /// service.
    /// </summary>
    private void ExportBuchung(DocumentContainer document, EingangRechngResult eingangRechngResult,
        WsIncomingInvoice incomingInvoice)
    {
        var importBuchungs = CreateBookingRows(document, eingangRechngResult);
        if (!importBuchungs.Any())
            return;
        string buchungsperiode = GetBookingPeriod();
        // Booking circle and booking key default to empty strings when the profile has no setting.
        string buchungskreis =
            _profile.GetCustomSettingValue(ProfileCustomSettingConstants.JALMEVIK_KVASY_BUCHUNGSKREIS, "");
        string buchungsschluessel =
            _profile.GetCustomSettingValue(ProfileCustomSettingConstants.JALMEVIK_KVASY_BUCHUNGSSCHLUESSEL, "");
        WriteLog(
            $"Übertrage {importBuchungs.Count} Zeilen für Periode '{buchungsperiode}' an Buchungskreis '{buchungskreis}' mit dem Buchungsschluessel: '{buchungsschluessel}'",
            "Info");
        var createLogXmlFile = CreateLogXmlFile();
        if (createLogXmlFile)
            WriteObjectToLogPath(document, importBuchungs);
        // Cost-centre checking is always passed as "N".
        var kostenstellenPruefung = "N";
        DefaultResult defaultResult = incomingInvoice.setBuchungenEingangRechng(importBuchungs.ToArray(), buchungsperiode,
            buchungskreis, buchungsschluessel, kostenstellenPruefung);
        if (defaultResult.erfolgJN == "J")
        {
            WriteLog($"Export der {importBuchungs.Count} Buchungszeilen erfolgreich",
                "Success");
        }
        else
        {
            // In this branch erfolgJN is not "J", so the handler throws after logging.
            HandleDefaultResult(defaultResult);
        }
    }

    /// <summary>
    /// Builds one booking per AccountingTable row. Header values are copied from rechnungImpRec in
    /// the service's response, not from the local request. PaymentDueDate, NetTotal, Quantity and
    /// Unit are read without a row, so every booking gets the same document-level value.
    /// </summary>
    private List<ImportBuchung> CreateBookingRows(DocumentContainer document,
        EingangRechngResult eingangRechngResult)
    {
        var lineItemDataTable = document.GetTable("AccountingTable");
        if (lineItemDataTable == null || lineItemDataTable.Rows.Count <= 0)
        {
            WriteLog("Keine Buchungszeilen für Export vorhanden. Rechnung wird nicht gebucht", "Warning");
            return new List<ImportBuchung>();
        }

        Rechnungsimport rechnungsimport = eingangRechngResult.rechnungImpRec;
        var importBuchungs = new List<ImportBuchung>();
        for (int i = 0; i < lineItemDataTable.Rows.Count; i++)
        {
            WriteLog($"Starte Export Zeile #{(i + 1)}", "Debug");
            LineItemDataRow lineItemDataRow = lineItemDataTable.Rows[i];
            ImportBuchung importBuchung = new ImportBuchung
            {
                betriebNr = rechnungsimport.betriebNr,
                geschaeftsbereich = "1",
                belegNr = rechnungsimport.belegNr,
                kundenNrKreditor = rechnungsimport.kundenNrKreditor,
                eingangsrechnungsartNr = rechnungsimport.eingangsrechngArtNr,
                faelligkeit = GetInternalValueForFieldByRowOrDocument<DateTime?>(_document, "PaymentDueDate")
                    ?.ToString(_defaultDateFormatForkVASy),
                valutadatum = rechnungsimport.valutadatum,
                rechnungNr = rechnungsimport.rechnungNr,
                rechnungsdatum = rechnungsimport.rechnungDatum,
                betragBruttoEingangsrechng = rechnungsimport.betragBrutto,
                betragNettoBruttobuchung = GetInternalValueForFieldByRowOrDocument<decimal?>(_document, "NetTotal")
            };

            var betragBruttoBuchung =
                GetInternalValueForFieldByRowOrDocument<decimal?>(_document, "PostingGross", lineItemDataRow);
            var betragNettoNettobuchung =
                GetInternalValueForFieldByRowOrDocument<decimal?>(_document, "PostingNet", lineItemDataRow);
            decimal? steuerbetrag =
                GetInternalValueForFieldByRowOrDocument<decimal?>(_document, "PostingVat", lineItemDataRow);
            importBuchung.betragBruttoBuchung = betragBruttoBuchung;
            importBuchung.betragNettoNettobuchung = betragNettoNettobuchung;
            // When no PostingVat is found, tax becomes gross minus net, e.g. 119.00 − 100.00 =
            // 19.00; if either amount is missing it stays null.
            importBuchung.steuerbetrag = steuerbetrag;
            // Fallback: Steuerbetrag berechnen
            if (!importBuchung.steuerbetrag.HasValue)
                importBuchung.steuerbetrag =
                    betragBruttoBuchung.HasValue && betragNettoNettobuchung.HasValue
                        ? betragBruttoBuchung.Value - betragNettoNettobuchung.Value
                        : null;
            importBuchung.buchungstext1 =
                GetInternalValueForFieldByRowOrDocument<string>(_document, "PostingText", lineItemDataRow);
            importBuchung.buchungstext2 =
                GetInternalValueForFieldByRowOrDocument<string>(_document, "PostingText2", lineItemDataRow);
            importBuchung.bemerkung =
                GetInternalValueForFieldByRowOrDocument<string>(_document, "Comment", lineItemDataRow);
            importBuchung.steuerkennzeichen =
                GetInternalValueForFieldByRowOrDocument<string>(_document, "TaxRateKey", lineItemDataRow);
            // Tax key and account are required per row; one missing value aborts the whole list
            // before anything is sent.
            if (string.IsNullOrWhiteSpace(importBuchung.steuerkennzeichen))
                throw new OperationCanceledException("Das Steuerkennzeichen/Steuerschlüssel ist pflicht");
            importBuchung.fibuKontoNr =
                GetInternalValueForFieldByRowOrDocument<string>(_document, "PostingAccount", lineItemDataRow);
            if (string.IsNullOrWhiteSpace(importBuchung.fibuKontoNr))
                throw new OperationCanceledException("Das Sachkonto ist pflicht");
            importBuchung.kostenstelle =
                GetInternalValueForFieldByRowOrDocument<string>(_document, "CostCentre", lineItemDataRow);
            importBuchung.kostentraeger =
                GetInternalValueForFieldByRowOrDocument<string>(_document, "CostObject", lineItemDataRow);
            importBuchung.waehrungKz =
                GetInternalValueForFieldByRowOrDocument<string>(_document, "CurrencyUnit", lineItemDataRow);
            importBuchung.menge =
                GetInternalValueForFieldByRowOrDocument<decimal?>(_document, "Quantity");
            importBuchung.mengeEinh =
                GetInternalValueForFieldByRowOrDocument<string>(_document, "Unit");
            importBuchung.auftragNr =
                GetInternalValueForFieldByRowOrDocument<string>(_document, "JobNumber", lineItemDataRow);
            // Rows are numbered from 1 in table order.
            importBuchung.zaehlerBruttobuchung = i + 1;
            importBuchungs.Add(importBuchung);
        }

        return importBuchungs;
    }

    /// <summary>
    /// The date comes from AccountingPeriod, then InvoiceDate, then today; any exception during
    /// lookup also falls back to today. The result is year, dot, month, dash, month, e.g. 15 March
    /// 2024 gives "2024.03-03".
    /// </summary>
    private string GetBookingPeriod()
    {
        DateTime? dateAccountingPeriod;
        try
        {
            dateAccountingPeriod =
                GetInternalValueForFieldByRowOrDocument<DateTime?>(_document, "AccountingPeriod");
            if (dateAccountingPeriod == null)
            {
                dateAccountingPeriod =
                    GetInternalValueForFieldByRowOrDocument<DateTime?>(_document, "InvoiceDate");
                if (dateAccountingPeriod == null)
                    dateAccountingPeriod = DateTime.Today;
            }
        }
        catch (Exception)
        {
            dateAccountingPeriod = DateTime.Today;
        }

        string buchungsperiode = dateAccountingPeriod.Value.Year.ToString("0000") + "."
                                                                                  + dateAccountingPeriod.Value.Month
                                                                                      .ToString("00") + "-" +
                                                                                  dateAccountingPeriod.Value.Month
                                                                                      .ToString("00");
        return buchungsperiode;
    }

    /// <summary>
    /// A field missing from the document gives "" rather than null.
    /// </summary>
    private string GetFieldValue(string internalFieldName)
    {
        var field = _document.GetFieldByInternalName(internalFieldName);
        return field == null ? "" : field.Text;
    }

    /// <summary>
    /// Builds a one-off export field descriptor of type T. When a row is given, it names that row's
    /// table; TryFieldAfterTable is always set. ExportFieldHelper returns the raw value, and
    /// GenericParser converts it to T.
    /// </summary>
    private static T GetInternalValueForFieldByRowOrDocument<T>(DocumentContainer document,
        string fieldNameOrInternalName, LineItemDataRow lineItemDataRow = null)
    {
        var exportField = new CSVImportExportField();
        exportField.FieldType = typeof(T);
        if (lineItemDataRow != null)
            exportField.TableName = lineItemDataRow.DataTable.TableName;
        exportField.SourceFieldname = fieldNameOrInternalName;
        exportField.DestinationFieldname = fieldNameOrInternalName;
        exportField.TryFieldAfterTable = true;
        object resultObject =
            ExportFieldHelper.GetCellOrFieldValue(document, lineItemDataRow, exportField, fieldNameOrInternalName, true);
        return GenericParser.InternalValueParser<T>(resultObject);
    }

    /// <summary>
    /// Overwrite XML File export setting, if Debug mode
    /// </summary>
    private bool CreateLogXmlFile()
    {
        // Any one of the three conditions is enough. The profile flag is read from _profile, which
        // after a successful invoice call is the default profile.
        return DebugTools.IsValrezaPC()
               || Environment.GetCommandLineArgs().ArgumentExists("DEBUG")
               || _profile.GetCustomSettingValue(ProfileCustomSettingConstants.JALMEVIK_KVASY_WRITE_XML_FILE_TO_LOG, false);
    }
}

#pragma warning restore 1591
