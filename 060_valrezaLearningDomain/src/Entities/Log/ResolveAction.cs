/*
 * Holds fixed German resolve-action texts that tell users how to clear an issue, grouped by
 * comments into email documents, invoice documents and e-invoices; OCR_Empty serves both document
 * types. The prefix of each name, such as FF, BUT or RVAT, is the issue code that matches a
 * _Description in DocumentIssueConstants. Many names share exactly the same text, so the name
 * tells causes apart while the user sees one message. Editing one string changes only that entry,
 * not its look-alikes.
 */
namespace valreza.Learning.Domain.Entities.Log
{
    /// <summary>
    /// Klasse für Lösungsvorschläge
    /// </summary>
    public static class ResolveAction
    {
        // OCR_Empty wird für beide Dokumenttypen verwendet.
        public static string OCR_Empty = "Es wurden keine OCR-Ergebnisse gefunden. Bitte prüfen Sie das Dokument";

        // Für eMail Dokument
        public static string KON_MehrereAbsender = "Es wurden mehrere mögliche Absender erkannt. Bitte überprüfen Sie das Training der genannten Absender, eventuell wurden hier keine eindeutigen Schlüsselwörter zur Absenderklassifizierung verwendet.";
        /// <summary>
        /// For a sender that was not recognised; ABS_Stammdaten covers a recognised sender whose
        /// master data does not fit the document.
        /// </summary>
        public static string ABS_keinAbsender = "Bitte überprüfen Sie ob dieser Absender bereits trainiert ist. Eventuell wurden keine eindeutigen Schlüsselwörter zur Absenderklassifizierung verwendet.";
        public static string ABS_Stammdaten = "Bitte prüfen Sie ob die Stammdaten zu den Absenderinformationen auf dem Dokument passen.";
        public static string EMP_Stammdaten = "Bitte prüfen Sie ob die Stammdaten zu den Empfängerinformationen auf dem Dokument passen.";
        /// <summary>
        /// EMP_MehrereEmpfaenger and EMP_KeinEmpfaenger hold the same text, so several recipients
        /// and no recipient read alike to the user.
        /// </summary>
        public static string EMP_MehrereEmpfaenger = "Bitte überprüfen Sie das Training sowie die Stammdaten der Empfänger.";
        public static string EMP_KeinEmpfaenger = "Bitte überprüfen Sie das Training sowie die Stammdaten der Empfänger.";
        public static string EMP_Stammdaten_vollstaendig = "Bitte überprüfen Sie ob die Stammdaten des Empfängers vollständig sind.";
        public static string EMP_Empfaengerregion = "Bitte überprüfen Sie das Training, ob alle relevanten Informationen auf dem Dokument durch eine Region ausgewählt sind. Ggf. müssen Sie eine neue Region hinzufügen oder eine bestehende Region vergrößern.";
        /// <summary>
        /// Repeats EMP_Empfaengerregion word for word and adds a sentence on maintaining synonyms
        /// once all information is covered by regions.
        /// </summary>
        public static string EMP_Empfaengerregion_Und_Synonyme = "Bitte überprüfen Sie das Training, ob alle relevanten Informationen auf dem Dokument durch eine Region ausgewählt sind. Ggf. müssen Sie eine neue Region hinzufügen oder eine bestehende Region vergrößern. Sind alle Informationen durch Regionen erfasst, dann besteht die Möglichkeit, die Erkennung durch die Pflege von Synonymen zu verbessern.";
        /// <summary>
        /// BD_zu_alt and BD_zu_neu split BD_Description, a document date that differs too much, by
        /// direction. An old date leads to manual export or to widening the allowed date; a future
        /// one leads to waiting.
        /// </summary>
        public static string BD_zu_alt = "Sie können das Dokument manuell über die Erfassung exportieren oder erlaubtes Belegdatum anpassen";
        public static string BD_zu_neu = "Bitte prüfen Sie ob die Rechnungsstellung korrekt ist und warten sie ggf. mit der Verarbeitung";
        /// <summary>
        /// TU_kein_Wert_erkannt, TU_Feld_nicht_validiert, TU_Erkennungsquelle_NOK,
        /// TU_BookingTableAmountEmpty and TU_Absender_Feldertraining_pruefen all carry the same
        /// field training text.
        /// </summary>
        public static string TU_kein_Wert_erkannt = "Bitte überprüfen Sie das Training des Feldes für diesen Absender.";
        public static string EU_Regel_ueberpruefen = "Bitte überprüfen Sie die angegebene Wenn-Dann-Regel.";
        public static string TU_Feld_nicht_validiert = "Bitte überprüfen Sie das Training des Feldes für diesen Absender.";
        public static string TU_Erkennungsquelle_NOK = "Bitte überprüfen Sie das Training des Feldes für diesen Absender.";
        public static string TU_BookingTableAmountEmpty = "Bitte überprüfen Sie das Training des Feldes für diesen Absender.";
        public static string TU_Doctype_Classification = "Bitte überprüfen Sie im Training dieses Absenders die Klassifizierung des Dokumenttyps.";
        public static string TU_PosTable_GrossNet_NotMatch = "Bitte überprüfen Sie das Felder- und Tabellentraining für Brutto und Netto-Beträge für diesen Absender.";
        [System.Obsolete]
        public static string BUT_TableSourceNotFromTraining = "Bitte überprüfen Sie das Tabellentraining für diesen Absender.";

        // Für Rechnungsdokument
        public static string P14_Statistik = "Im Training wird die §14 Prüfung nicht ausgeführt. Bitte lassen Sie das Dokument einmal durch die Erkennungsstation laufen";
        /// <summary>
        /// P14_Statistik above says training does not run this check; this entry instead asks for
        /// manual completion and export.
        /// </summary>
        public static string P14_Export_manuell = "Bitte vervollständigen sie das Dokument über die Nacherfassung und exportieren es manuell.";
        public static string SKKTKOPR_NotInBookingTable = "Bitte prüfen Sie ob eine zugehörige Regel für dieses Feld existiert und ob diese korrekt ist.";
        /// <summary>
        /// The FF entries go with FF_Description, a failed export to the target system. They differ
        /// by cause: file deletion rights, an export interface that is not reachable or installed,
        /// exit codes, timeouts, barcodes, connection settings, incomplete data, or both of the
        /// last two.
        /// </summary>
        public static string FF_loeschen_Fehlerdatei = "Bitte prüfen sie den Datensatz im Zielsystem und die Berechtigungen zum löschen von Dateien.";
        public static string FF_XtCon_nicht_erreichbar_installiert = "Bitte prüfen Sie ob die Nornetix XtCon Schnittstelle installiert ist und ob entsprechende Zugriffsrechte vergeben sind.";
        public static string FF_exitcodes = "Bitte wenden Sie sich an ihren Nornetix Nscale Adminstrator oder Consultant";
        public static string FF_exit_timeout = "Bitte wenden Sie sich an ihren IT Adminstrator";
        public static string FF_Barcodes = "Bitte prüfen sie die Barcodekonfiguration.";
        public static string FF_Verbindung = "Bitte prüfen Sie ob die Verbindungseinstellungen zum Zielsystem korrekt sind.";
        public static string FF_Daten = "Bitte prüfen Sie ob die Dokumentdaten für das Zielsystem vollständig sind.";
        public static string FF_Daten_Verbindung = "Bitte prüfen Sie ob die Dokumentdaten vollständig und Verbindungseinstellungen für das Zielsystem korrekt sind.";
        public static string EX_Stapeldokument = "Bitte überprüfen Sie die Dokumentdaten für das Stapeldokument.";
        public static string EX_CheckDokumentAndLogs = "Bitte überprüfen Sie die Dokumentdaten und die Fehlerdetails.";
        /// <summary>
        /// BNOK_Tabellen_Training and the BUT table entries through BUT_NetVatToleranz_Training
        /// share one table training text. EU_Avistabelle_nichterkannt,
        /// TU_BUT_Absender_Tabellentraining_pruefen and the Obsolete BUT_TableSourceNotFromTraining
        /// share it as well.
        /// </summary>
        public static string BNOK_Tabellen_Training = "Bitte überprüfen Sie das Tabellentraining für diesen Absender.";
        public static string BUT_TabelleNull_KeineZeilen = "Bitte überprüfen Sie das Tabellentraining für diesen Absender.";
        public static string BUT_NoNets_Training = "Bitte überprüfen Sie das Tabellentraining für diesen Absender.";
        public static string BUT_NoGrossSums_Training = "Bitte überprüfen Sie das Tabellentraining für diesen Absender.";
        public static string BUT_GrossSums_Toleranz_Training = "Bitte überprüfen Sie das Tabellentraining für diesen Absender.";
        public static string BUT_NetVatToleranz_Training = "Bitte überprüfen Sie das Tabellentraining für diesen Absender.";
        /// <summary>
        /// Unlike the plain table training texts, this one adds the if-then rules of the area
        /// "Datenauswahl", which KU_ResolveAction_2 in DocumentIssueConstants also names.
        /// </summary>
        public static string BUT_Check_ExportRules_TablesTraining = "Bitte überprüfen Sie für diesen Absender das Tabellentraining sowie die Wenn-Dann-Regeln für 'Datenauswahl'";
        /// <summary>
        /// Suggests rules that fix the source of the booking table to header, position or ERP data.
        /// </summary>
        public static string BUT_ResolveAction_BookingTableNotCreated = "Legen Sie ggf Regeln an mit denen Sie die Quelle der Buchungstabelle auf Kopf-, Positions- oder ERP-Daten festlegen.";
        public static string BUT_Felder_Training = "Bitte überprüfen Sie das Feldertraining für diesen Absender.";
        /// <summary>
        /// RVAT and IBAN pair with RVAT_Description and IBAN_Description, a mismatch between
        /// database and document. RVAT points at the client's master data entry, IBAN at the
        /// sender's.
        /// </summary>
        public static string RVAT_Erkennung_Stammdaten = "Bitte prüfen Sie die Erkennung der UstId sowie ggf den Eintrag des Mandanten in den Stammdaten";
        public static string IBAN_Erkennung_Stammdaten = "Bitte prüfen Sie die Erkennung der Iban sowie ggf den Eintrag des Absenders in den Stammdaten";
        public static string DUP_Manuell_oder_Loeschen = "Bitte prüfen Sie den bestehenden Datensatz im Zielsystem und exportieren das Dokument ggfs. manuell oder löschen es.";
        public static string KU_Avistabelle_null = "Bitte prüfen Sie die Konfiguration der Avistabelle";
        public static string EU_Avistabelle_nichterkannt = "Bitte überprüfen Sie das Tabellentraining für diesen Absender.";
        /// <summary>
        /// KU_Feld_Dokumenttyp and KU_Feld_Doktyp below hold identical text, which fits
        /// KU_Feld_p0_in_Doktyp_p1_nichtdefiniert, a field not defined for a document type.
        /// </summary>
        public static string KU_Feld_Dokumenttyp = "Bitte prüfen Sie die Konfiguration für das Feld und den Dokumenttyp und fügen Sie ggf dem Dokumenttypen das Feld zu.";
        [System.Obsolete]
        public static string F_RegelnPruefen = "Bitte überprüfen Sie die Regeln zur formalen Prüfung und die zugehörigen Meldungen.";
        [System.Obsolete]
        public static string F_FeldPruefen = "Bitte überprüfen Sie die Regeln zur formalen Prüfung und die zugehörigen Meldungen.";
        public static string TU_Absender_Feldertraining_pruefen = "Bitte überprüfen Sie das Training des Feldes für diesen Absender.";
        public static string TU_BUT_Absender_Tabellentraining_pruefen = "Bitte überprüfen Sie das Tabellentraining für diesen Absender.";

        /// <summary>
        /// These pair with the SK_ and AN_ reverse search templates in DocumentIssueConstants and
        /// point to the if-then rules that assign posting accounts and activities.
        /// </summary>
        public static string SK_PostingAccountReverseSearch = "Bitte überprüfen Sie die Wenn-Dann-Regeln für die Zuweisung von Sachkonten.";
        public static string AN_ActivityReverseSearch = "Bitte überprüfen Sie die Wenn-Dann-Regeln für die Zuweisung von Aktivitäten.";
        public static string KU_Feld_Doktyp =  "Bitte prüfen Sie die Konfiguration für das Feld und den Dokumenttyp und fügen Sie ggf dem Dokumenttypen das Feld zu.";
        public static string Keine_Aktion_erforderlich = "Keine Aktion erforderlich";

        // eRechnung
        public static string eRechnung_Schema = "Bitte überprüfen Sie den Aufbau der Datei";
        /// <summary>
        /// eRechnung_Schema asks for a check of the file's structure and eRechnung_Logik for a
        /// check of its content; both fit ERechnung_Nicht_Regelkonform in DocumentIssueConstants.
        /// </summary>
        public static string eRechnung_Logik = "Bitte überprüfen Sie den Inhalt der Datei";
    }
}
