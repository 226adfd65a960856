/*
 * Holds the shared names and texts of the Nornetix module: document field names that other code
 * looks up or compares against, German log and message templates whose numbered placeholders are
 * filled by string formatting, explanatory texts for XtCon return codes, and a few static
 * defaults. The const entries are fixed at compile time, while the static string fields at the end
 * are plain fields that any code can reassign at runtime.
 */
namespace valreza.Nornetix
{
    public static class Constants
    {
        #region Fields
        /// <summary>
        /// Field names used as keys: PostProcessingNornetix fetches the invoice date and invoice
        /// number fields by these names, and NornetixExport compares each exported field name with
        /// _grossFieldName to decide the CIM_IN_CALC_VALIDE line.
        /// </summary>
        public const string _invoiceDateFieldName = "Rechnungsdatum";
        public const string _invoiceNoFieldName = "Rechnungsnummer";
        public const string _supplierFieldName = "SupplierRefId";
        public const string _grossFieldName = "Brutto";
        public const string _netFieldName = "Netto Gesamt";
        #endregion Fields

        /// <summary>
        /// {0} receives the field's internal name and {1} its value as text, as
        /// PostProcessingNornetix passes them when a search field holds a value.
        /// </summary>
        public const string FieldFound = "Feld {0} gefunden: Wert {1}";
        public const string NormalizationFailed = "Feld {0} Normalisierung fehlgeschlagen";
        public const string InvoiceDateSafe = "Rechnungsdatum sicher {0}";
        public const string InvoiceDateTooOld = "Rechnungsdatum liegt mehr als 30 Tage in der Vergangenheit {0}";
        public const string InvoiceDateWrongRecognitionSource = "Rechnungsdatum stammt aus der falschen Quelle";
        public const string InvoiceNumberWrongRecognitionSource = "Rechnungsnummer stammt aus der falschen Quelle";
        public const string WrongRecognitionSource = "{0} stammt aus der falschen Quelle";
        /// <summary>
        /// {0} takes a barcode, shown next to the duplicate message.
        /// </summary>
        public const string DuplicateFound = "Für diese Rechnungsnummer existiert bereits ein Eintrag. Barcode: {0}";
        public const string DuplicateCheckSuccess = "Rechnungsnummer ist eindeutig";
        public const string PoDoesNotExist = "Die AX Bestellnummer wurde nicht gefunden. Nummer:{0}";
        /// <summary>
        /// {0} takes the supplier and {1} the order number; PoAmountWrong below uses the same
        /// placeholder order.
        /// </summary>
        public const string SupplierWrong = "Der Kreditor ist für die Bestellnummer ungültig. Kreditor:{0} Bestellnummer: {1}";
        public const string NoSupplierForPo = "Für die Bestellnummer konnte kein Kreditor ermittelt werden. Nummer:{0}";
        public const string PoNoAmountForPo = "Für die Avanti Bestellnummer konnte kein Betrag ermittelt werden. Nummer:{0}";
        public const string PoAmountWrong = "Der Betrag ist für die Avanti Bestellnummer ungültig. Kreditor:{0} Bestellnummer: {1}";

        //Allgemeine Texte im System
        public const string Fehlerdatei_nicht_geloescht = "Die Nornetix Fehlerdatei '{0}' konnte nicht gelöscht werden."; //p0 Fehlerdatei 
        public const string XtCon_nicht_installiert = "Die Nornetix XtCon Schnittstelle ist in '{0}' nicht erreichbar und ggf nicht installiert"; //p0 XtConExe 
        public const string XtCon_mit_code_p0_beendet = "Die Nornetix XtCon Schnittstelle ist mit dem Code {0}"; //p0 ExitCode
        public const string XtCon_mit_code_p0_beendet_p1p2p3p4p5p6 = "Die Nornetix XtCon Schnittstelle ist mit dem Code {0} beendet worden {1} {2} {3} {4} {5} {6}";
        // p1 Fehlertext; p2 P5EXCHANGE_ID; p3 P5CALLID; p4 P5RESOURCE_ID; p5 Name des Moduls; p6 Name der Funktion 
        public const string Xtcon_nicht_rechtzeitig_in_p0_beendet = "Die Nornetix XtCon Schnittstelle wurde nicht rechtzeitig innerhalb von {0} Sekunden beendet"; //p0 Sekunden
        public const string Datei_p0_zu_nscale_exportiert = "Das Dokument {0} wurde zu nScale exportiert"; // p0 Dokumentname 

        //Nornetix XTCon RückgabeCode
        public const string XtConErrorCodeText_1 = "z.B. Keine Adminrechte! oder Xternal Connector Client nicht gestartet. Kein Windows Benutzer im Exportdienst hinterlegt?";
        /// <summary>
        /// Texts for XtCon return codes, paired with a code by the number after the underscore; the
        /// _Default text covers any code without its own entry.
        /// </summary>
        public const string XtConErrorCodeText_4 = "??? Timeout oder (Interaktive) Benutzermeldung im XtCon !?!?";
        public const string XtConErrorCodeText_5 = "Allgemeiner Auftragsfehler z.B. nicht unterstütztes Dateiformat, Feldformat oder Feldinhalt zu lang oder Pflichtfeld nicht befüllt oder Kein Speicherplatz auf dem Server System.";
        public const string XtConErrorCodeText_6 = "Resource nicht gefunden.";
        public const string XtConErrorCodeText_7 = "Fehler beim Speichern im lokalen Dateisystem.";
        public const string XtConErrorCodeText_8 = "Suche nach einer Resource war nicht eindeutig.";
        public const string XtConErrorCodeText_Default = "Unbekannter Fehlercode";
        public const string XtConManuell = "Datei wurde erfolgreich geschrieben. Der XtCon Aufruf muss manuell ausgeführt werden! : {0}";

        /// <summary>
        /// Both PO names hold the same text, and unlike the consts above they are writable static
        /// fields; NornetixExport compares PONumberFieldName with each field name to write the
        /// CIM_IN_ERP_VALIDE line.
        /// </summary>
        public static string PONumberSearchFieldName = "Bestellnummer";
        public static string PONumberFieldName = "Bestellnummer";

        public static string DefaultSt19 = "SNC19";
        public static string DefaultSt7 = "SNC07";
        public static string NORNETIX_FIELD_GROUPS = "NORNETIX_FIELD_GROUPS";
    }
}
