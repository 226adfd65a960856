/*
 * Collects the German texts that document issue messages are built from: a short description per
 * issue code, fixed resolve actions, and composite format templates whose {n} placeholders take
 * field names, statuses, counts or separators. Three compile-time constants mirror log entry types
 * and the ERP issue class. Members sharing a code prefix belong to the same issue.
 * DocumentIssueByFieldHelper returns ERP_ResolveAction when field.IsERP() holds and
 * AE_ResolveAction_2 in every other case.
 */
using valreza.Translation;

namespace valreza.Learning.Domain.Entities.Log
{
    public static class DocumentIssueConstants
    {
        // log types and issue class as the CI conditions (136) name them
        public const string Error = LogEntryType.Error;
        /// <summary>
        /// Error, Success and ERP are const, so their sources must be compile-time constants too.
        /// C# copies const values into each assembly that reads them, so a changed value in
        /// LogEntryType or DocumentIssueClass reaches such an assembly only after it is rebuilt.
        /// </summary>
        public const string Success = LogEntryType.Success;
        public const string ERP = DocumentIssueClass.ERP;

        /// <summary>
        /// Generic text for when no specific hint can be found for an issue; it sends the user to
        /// the protocol in the document details instead of naming a cause.
        /// </summary>
        public static string IssueActionDummy = "Es konnten keine Hinweise ermittelt werden. Bitte prüfen Sie das Protokoll in den Dokumentdetails auf Fehlermeldungen.";

        /// <summary>
        /// Unlike the const members above, these texts are static fields, read at run time rather
        /// than copied into callers. Each name starts with an issue code, and a _Description states
        /// what failed.
        /// </summary>
        public static string ABS_Description = "Absender konnte nicht eindeutig erkannt werden";
        public static string KON_Description = "Es bestehen Konflikte im Absendertraining";
        public static string EMP_Description = "Empfänger konnte nicht eindeutig erkannt werden";
        public static string WABS_Description = "Warenabsender konnte nicht eindeutig erkannt werden";
        public static string WEMP_Description = "Warenempfänger konnte nicht eindeutig erkannt werden";
        public static string DUP_Description = "Dokument nicht eindeutig";
        public static string BNOK_Description = "Beträge stimmen rechnerisch nicht überein";
        public static string PF_Description = "Nicht alle Pflichtfelder erkannt";
        public static string AE_Description_NOK = "Es konnte keine passende Regel für den automatischen Export angewendet werden";
        public static string AE_Description_OK = "Es konnte eine passende Regel für den automatischen Export angewendet werden";
        /// <summary>
        /// AE_ResolveAction_1 asks for export rules to be created or adjusted, whereas
        /// AE_ResolveAction_2 points to sender training and export settings.
        /// </summary>
        public static string AE_ResolveAction_1 = "Bitte legen Sie eine passende Regeln für den automatischen Export an oder passen sie die bestehenden Regeln an.";
        public static string AE_ResolveAction_2 = "Bitte prüfen Sie das Training des Absenders und die Einstellungen für den automatischen Export";
        public static string BUT_Description = "Die Buchungstabelle ist fehlerhaft.";
        public static string BUT_ResolveAction_PositionDataHasWrongSource = "Die Erkennung der Buchungstabelle erfolgt nicht über das Training oder Bewegungsdaten. Bitte prüfen Sie das Positionsdatentraining für diesen Absender.";
        public static string BUS_Description = "Die Buchungssätze konnten nicht generiert werden.";
        public static string KU_Description = "Die Konfiguration ist unvollständig";
        public static string KU_ResolveAction_2 = "Bitte prüfen Sie im Wenn-Dann-Regelbereich 'Datenauswahl' das eine für dieses Dokument passende Wenn-Dann-Regel vorhanden ist.";
        public static string EU_Description = "Die Erkennung ist unvollständig";
        public static string FieldInTableMissing_Description = "Die Tabelle enthält keine Spalte oder Zelle für dieses Feld";
        public static string P14USID_Description = "Umsatzsteuer-Id und Steuernummer konnten nicht geprüft werden";
        public static string P14RD_Description = "Belegdatum konnte nicht geprüft werden";
        public static string P14RN_Description = "Rechnungsnummer konnte nicht geprüft werden";
        public static string P14GB_Description = "Gesamtbetrag konnte nicht geprüft werden";
        public static string P14SB_Description = "Steuerbetrag konnte nicht geprüft werden";
        public static string P14SS_Description = "Steuersatz konnte nicht geprüft werden";
        public static string P14LE_Description = "Name und Anschrift des Leistungsempfängers konnte nicht geprüft werden";
        public static string P14LU_Description = "Name und Anschrift des leistenden Unternehmen konnte nicht geprüft werden";
        public static string P14LD_Description = "Leistungsdatum konnte nicht geprüft werden";
        public static string IBAN_Description = "IBAN aus Datenbank und von Dokument stimmen nicht überein";
        public static string RVAT_Description = "Umsatzsteuer-Id aus Datenbank und von Dokument stimmen nicht überein";
        public static string ERP_Description = "ERP Abgleich war nicht erfolgreich";
        public static string ERP_ResolveAction = "Bitte prüfen sie die zugehörigen Bewegungsdaten";
        public static string BD_Description = "Belegdatum weicht zu stark ab";
        public static string FF_Description = "Beim Export des Dokuments an das Zielsystem ist ein Fehler aufgetreten.";
        public static string F_Description = "Eine formale Prüfung war nicht erfolgreich.";
        public static string TU_Description = "Das Training ist unvollständig";
        /// <summary>
        /// In these field templates {0} is the field, {1} a validation status or recognition
        /// source, and {2} the status it was compared with. Formatting one with string.Format and
        /// fewer arguments than its highest index throws FormatException; the last template, for
        /// example, needs three.
        /// </summary>
        public static string Feld_p0_nicht_erkannt = "Das Feld {0} wurde nicht erkannt";
        public static string Feld_p0_keinValidierungsstatus = "Für das Feld {0} konnte kein Validierungsstatus ermittelt werden.";
        public static string Feld_p0_Validierungsstatus_p1_nicht_ausreichend = "Für das Feld {0} ist der Validierungsstatus {1} nicht ausreichend.";
        public static string Feld_p0_Erkennungsquelle_p1_nicht_ausreichend = "Für das Feld {0} ist die Erkennungsquelle {1} nicht ausreichend.";
        public static string Feld_p0_Validierungsstatus_p1_ungleich_p2 = "Für das Feld {0} ist der Validierungsstatus {1} nicht gleich {2}";

        /// <summary>
        /// {0} is the field name and {1} the document type, both shown in single quotes.
        /// </summary>
        public static string KU_Feld_p0_in_Doktyp_p1_nichtdefiniert = "Das Feld '{0}' ist für den Dokumenttypen '{1}' nicht definiert.";

        /// <summary>
        /// The only resolve action here that takes its value from TranslationKeys instead of a
        /// literal, so its text is whatever that member holds.
        /// </summary>
        public static string X_ResolveAction = TranslationKeys.Bitte_wenden_sie_sich_an_Ihren_CT_Administrator;

        /// <summary>
        /// FoundNone takes only the grouped account or activity as {0}. FoundMany adds {1}, placed
        /// directly between two sentences as a separator, and {2}, the number of candidates:
        /// ("4400", separator, 3) yields a message ending "Es wurden 3 Kandidaten gefunden."
        /// </summary>
        public static string SK_PostingAccountReverseSearch_FoundNone = "Für das gruppierte Sachkonto '{0}' konnte kein zu exportierendes Sachkonto ermittelt werden.";
        public static string SK_PostingAccountReverseSearch_FoundMany = "Für das gruppierte Sachkonto '{0}' konnte kein eindeutiges Sachkonto ermittelt werden.{1}Es wurden {2} Kandidaten gefunden.";
        
        public static string AN_ActivityReverseSearch_FoundNone = "Für die gruppierte Aktivität '{0}' konnte keine zu exportierende Aktivität ermittelt werden.";
        public static string AN_ActivityReverseSearch_FoundMany = "Für die gruppierte Aktivität '{0}' konnte keine eindeutige Aktivität ermittelt werden.{1}Es wurden {2} Kandidaten gefunden.";

        /// <summary>
        /// Argument order differs from Missing: here {0} is the separator, used twice, and {1} is
        /// the subject. The text ends with the separator right after "Mögliche Treffer:", and
        /// NotUnique_Details refers to further matches in the document details.
        /// </summary>
        public static string OrganizationvalreZaRecognition_NotUnique = "Für {1} konnte kein eindeutiger Treffer ermittelt werden.{0}Mögliche Treffer:{0}";
        public static string OrganizationvalreZaRecognition_NotUnique_Details = "Weitere Treffer können in den Dokumentdetails eingesehen werden.";
        public static string OrganizationvalreZaRecognition_Missing = "Für {0} konnte kein Treffer ermittelt werden.";
        /// <summary>
        /// {0} is the subject, as in OrganizationvalreZaRecognition_Missing. Unlike NotUnique,
        /// there is no separator argument.
        /// </summary>
        public static string OrganizationvalreZaRecognition_NoRegions = "Für {0} konnte keine Regionen ermittelt werden.";
        public static string ERechnung_Nicht_Regelkonform = "Der Aufbau der E-Rechnung ist nicht Regelkonform";
    }
}
