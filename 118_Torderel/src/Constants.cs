/*
 * Holds shared string constants: names for booking record fields, column names of the capture
 * table together with the subset treated as mandatory, and key names for settings of an external
 * DMS export process. Only names are defined here; the one piece of runtime state is the
 * MandatoryFields list built in the static initializer.
 */
using System.Collections.Generic;

namespace Torderel
{
    public static class Constants
    {
        public const string Mandant = "Mandant";
        public const string ArchiveId = "ArchiveId";
        public const string Konto = "Konto";
        public const string Gegenkonto = "Gegenkonto";
        public const string Währung = "Währung";
        public const string Umsatz = "Umsatz";
        public const string BU = "BU";
        public const string Datum = "Datum";
        /// <summary>
        /// The value contains a space ("Belegfeld 1") while the identifier does not, so any lookup
        /// by this value must include the space; the same holds for Belegfeld2, Kostfeld1 and
        /// Kostfeld2.
        /// </summary>
        public const string Belegfeld1 = "Belegfeld 1";
        public const string Belegfeld2 = "Belegfeld 2";
        public const string Kostfeld1 = "Kostfeld 1";
        public const string Kostfeld2 = "Kostfeld 2";
        public const string Buchungstext = "Buchungstext";
        public const string Beleglink = "Beleglink";
        public const string Beraternummer = "Beraternummer";
        /// <summary>
        /// This value is the compact "SollHaben", distinct from the capture table's "Soll und
        /// Haben" column name declared below, so the two must not be used interchangeably.
        /// </summary>
        public const string SollHaben = "SollHaben";
        public const string Jahr = "Jahr";
        public const string Monat = "Monat";
        public const string Typ = "Typ";
        /// <summary>
        /// Unlike every other name in this group, the value starts with two underscores.
        /// </summary>
        public const string UmsatzsteuerId = "__UmsatzsteuerId";

        #region constants for Captureserver 

        public const string TABLE_INVOICENOFIELD = "Rechnungsnummer2";
        public const string TABLE_INVOICEDATEFIELD = "Rechnungsdatum2";
        public const string TABLE_ACCOUNTFIELD = "Buchungskonto";
        public const string TABLE_TOTALPRICEFIELD = "TotalPrice";
        public const string TABLE_GROSSFIELD = "BruttoUmsatz";
        public const string TABLE_DEBITCREDITFIELD = "Soll und Haben";

        /// <summary>
        /// A public static field that is not readonly, so it can be reassigned or have entries
        /// added or removed at runtime, and the change is seen by every reader. Its order puts the
        /// account field before the date field, which differs from the order the constants are
        /// declared in.
        /// </summary>
        public static List<string> MandatoryFields = new List<string>(){
         TABLE_INVOICENOFIELD,
         TABLE_ACCOUNTFIELD,
         TABLE_INVOICEDATEFIELD,
         TABLE_TOTALPRICEFIELD,
         TABLE_GROSSFIELD,
         TABLE_DEBITCREDITFIELD};

        #endregion

        #region Ausgelagerte DMS-Export Konstanten
        /// <summary>
        /// "File"
        /// </summary>
        public const string DMS_PROCESS_FILENAME = "DMS_EXPORT_FILE";
        /// <summary>
        /// "executable"
        /// </summary>
        public const string DMS_PROCESS_NAME = "DMS_EXPORT_PROCESSNAME";
        /// <summary>
        /// "username"
        /// </summary>
        public const string DMS_PROCESS_USERNAME = "DMS_EXPORT_USERNAME";
        /// <summary>
        /// "password"
        /// </summary>
        public const string DMS_PROCESS_PASSWORD = "DMS_EXPORT_PASSWORD";
        /// <summary>
        /// "Starttime"
        /// </summary>
        public const string DMS_PROCESS_STARTTIME = "DMS_EXPORT_STARTTIME";
        /// <summary>
        /// "Endtime"
        /// </summary>
        public const string DMS_PROCESS_ENDTIME = "DMS_EXPORT_ENDTIME";

        #endregion
    }
}
