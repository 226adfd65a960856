using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace valreza.Learning.Domain.Entities.Log
{
    /// <summary>
    /// The codes of the document issue classes, as DocumentIssueMapper maps them. The document issue parser reads
    /// each constant with the summary above it.
    /// </summary>
    public static class DocumentIssueClass
    {
        /// <summary>
        /// Absender konnte nicht eindeutig erkannt werden
        /// </summary>
        public const string ABS = "ABS";

        /// <summary>
        /// Absender konnte nicht eindeutig erkannt werden
        /// </summary>
        public const string KON = "KON";

        /// <summary>
        /// Empfänger konnte nicht eindeutig erkannt werden
        /// </summary>
        public const string EMP = "EMP";

        /// <summary>
        /// Empfänger konnte nicht eindeutig erkannt werden
        /// </summary>
        public const string EMP2 = "EMP2";

        /// <summary>
        /// Empfänger konnte nicht eindeutig erkannt werden
        /// </summary>
        public const string EMP3 = "EMP3";

        /// <summary>
        /// Empfänger konnte nicht eindeutig erkannt werden
        /// </summary>
        public const string EMP4 = "EMP4";

        /// <summary>
        /// Empfänger konnte nicht eindeutig erkannt werden
        /// </summary>
        public const string EMP5 = "EMP5";

        /// <summary>
        /// Empfänger konnte nicht eindeutig erkannt werden
        /// </summary>
        public const string EMP6 = "EMP6";

        /// <summary>
        /// Empfänger konnte nicht eindeutig erkannt werden
        /// </summary>
        public const string EMP7 = "EMP7";

        /// <summary>
        /// Warenabsender konnte nicht eindeutig erkannt werden
        /// </summary>
        public const string WABS = "WABS";

        /// <summary>
        /// Warenempfänger konnte nicht eindeutig erkannt werden
        /// </summary>
        public const string WEMP = "WEMP";

        /// <summary>
        /// Dokument nicht eindeutig
        /// </summary>
        public const string DUP = "DUP";

        /// <summary>
        /// Beträge stimmen rechnerisch nicht überein
        /// </summary>
        public const string BNOK = "BNOK";

        /// <summary>
        /// Nicht alle Pflichtfelder erkannt
        /// </summary>
        public const string PF = "PF";

        /// <summary>
        /// Die Tabelle enthält keine Spalte oder Zelle für dieses Feld
        /// </summary>
        public const string SK = "SK";

        /// <summary>
        /// Die Tabelle enthält keine Spalte oder Zelle für dieses Feld
        /// </summary>
        public const string AN = "AN";

        /// <summary>
        /// Die Tabelle enthält keine Spalte oder Zelle für dieses Feld
        /// </summary>
        public const string KO = "KO";

        /// <summary>
        /// Die Tabelle enthält keine Spalte oder Zelle für dieses Feld
        /// </summary>
        public const string KT = "KT";

        /// <summary>
        /// Die Tabelle enthält keine Spalte oder Zelle für dieses Feld
        /// </summary>
        public const string PR = "PR";

        /// <summary>
        /// Die Tabelle enthält keine Spalte oder Zelle für dieses Feld
        /// </summary>
        public const string TAX = "TAX";

        /// <summary>
        /// Die Konfiguration ist unvollständig
        /// </summary>
        public const string KU = "KU";

        /// <summary>
        /// Das Training ist unvollständig
        /// </summary>
        public const string TU = "TU";

        /// <summary>
        /// Die Erkennung ist unvollständig
        /// </summary>
        public const string EU = "EU";

        /// <summary>
        /// Die Buchungstabelle ist fehlerhaft.
        /// </summary>
        public const string BUT = "BUT";

        /// <summary>
        /// Es konnte keine passende Regel für den automatischen Export angewendet werden
        /// </summary>
        public const string AE = "AE";

        /// <summary>
        /// Es konnte eine passende Regel für den automatischen Export angewendet werden
        /// </summary>
        public const string AE_OK = "AE_OK";

        /// <summary>
        /// Belegdatum weicht zu stark ab
        /// </summary>
        public const string BD = "BD";

        /// <summary>
        /// Beim Export des Dokuments an das Zielsystem ist ein Fehler aufgetreten.
        /// </summary>
        public const string FF = "FF";

        /// <summary>
        /// Beim Export des Dokuments an das Zielsystem ist ein Fehler aufgetreten.
        /// </summary>
        public const string EX = "EX";

        /// <summary>
        /// Beim Export des Dokuments an das Zielsystem ist ein Fehler aufgetreten.
        /// </summary>
        public const string EXP = "EXP";

        /// <summary>
        /// Eine formale Prüfung war nicht erfolgreich.
        /// </summary>
        public const string F = "F";

        /// <summary>
        /// IBAN aus Datenbank und von Dokument stimmen nicht überein
        /// </summary>
        public const string IBAN = "IBAN";

        /// <summary>
        /// Umsatzsteuer-Id aus Datenbank und von Dokument stimmen nicht überein
        /// </summary>
        public const string RVAT = "RVAT";

        /// <summary>
        /// ERP Abgleich war nicht erfolgreich
        /// </summary>
        public const string ERP = "ERP";

        /// <summary>
        /// Der Aufbau der E-Rechnung ist nicht Regelkonform
        /// </summary>
        public const string EDI = "EDI";

        public static List<string> GetAllInternalNames()
        {
            return typeof(DocumentIssueClass).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.IsLiteral).Select(f => (string)f.GetRawConstantValue()).ToList();
        }
    }
}
