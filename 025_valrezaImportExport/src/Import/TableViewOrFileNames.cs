/*
 * Holds the fixed set of table, view or file names used by the import, as string constants and
 * static string fields, and builds from them the list of names the import handles by default.
 * GetImportTableNames is the only member with logic, and it reads the static fields at the moment
 * it is called. Several names exist twice, once with umlauts and once in ASCII spelling.
 */
using System;
using System.Collections.Generic;

namespace valreza.ImportExport.Import {
    public static class TableViewOrFileNames {

        /// <summary>
        /// Constants are compiled into calling code as literals, so a changed value reaches other
        /// assemblies only after they are rebuilt; organisation levels 2 to 7 are in the import
        /// list, the supplier names below are not.
        /// </summary>
        public const string FIRMAORGANISATIONSEBENE2 = "FIRMAORGANISATIONSEBENE2";
        public const string FIRMAORGANISATIONSEBENE3 = "FIRMAORGANISATIONSEBENE3";
        public const string FIRMAORGANISATIONSEBENE4 = "FIRMAORGANISATIONSEBENE4";
        public const string FIRMAORGANISATIONSEBENE5 = "FIRMAORGANISATIONSEBENE5";
        public const string FIRMAORGANISATIONSEBENE6 = "FIRMAORGANISATIONSEBENE6";
        public const string FIRMAORGANISATIONSEBENE7 = "FIRMAORGANISATIONSEBENE7";
        public const string SUPPLIER_WORKFLOW_STEP_USERS = "SUPPLIER_WORKFLOW_STEP_USERS";
        public const string SUPPLIER_POSTING_ACCOUNTS = "SUPPLIER_POSTING_ACCOUNTS";
        public const string SUPPLIER_TAX_CODES = "SUPPLIER_TAX_CODES";
        public const string SUPPLIER_PAYMENT_CONDITIONS = "SUPPLIER_PAYMENT_CONDITIONS";
        public const string SUPPLIER_PAYMENT_TYPE = "SUPPLIER_PAYMENT_TYPE";
        public const string SUPPLIER_SUB_DOCTYPES = "SUPPLIER_SUB_DOCTYPES";
        public const string SUPPLIER_COSTCENTERS1 = "SUPPLIER_COSTCENTERS1";
        public const string SUPPLIER_COSTCENTERS2 = "SUPPLIER_COSTCENTERS2";
        public const string SUPPLIER_COSTOBJECTS = "SUPPLIER_COSTOBJECTS";
        public const string SUPPLIER_PROJECTS = "SUPPLIER_PROJECTS";

    /// <summary>
    /// Returns a new list on every call, so a caller may add or remove entries without affecting
    /// later calls. It holds 36 names; obsolete entries and the KONTIERUNGSMERKMALE, TAX_RATE_KEY,
    /// JOB_REFERENCE, MAIN_JOBNUMBER and SUPPLIER names are left out, while both spellings of
    /// Steuerschlüssel, Kostenträger and Aufträge are included.
    /// </summary>
    public static List<string> GetImportTableNames()
        { 
        List<string> list = new List<string>() { KUNDEN, KREDITOREN, LIEFERANTEN, DEBITOREN, FORMULARE, SACHKONTEN, STEUERSCHLÜSSEL, STEUERSCHLUESSEL, KOSTENARTEN, KOSTENSTELLEN, KOSTENSTELLEN1, KOSTENSTELLEN2, KOSTENTRAEGER, KOSTENTRÄGER, PROJEKTE, ABTEILUNGEN, ANSPRECHPARTNER, ARTIKEL, BESTELLUNGEN, BESTELLPOSITIONEN, LIEFERUNGEN, LIEFERPOSITIONEN, AUFTRÄGE, AUFTRAEGE, AUFTRAGSPOSITIONEN, AUFTRAGSREFERENZEN, AKTIVITAETEN, ZAHLUNGSKONDITIONEN, EXTERNEDOKUMENTE, HAUSHALTSNAHEDIENSTLEISTUNGEN, FIRMAORGANISATIONSEBENE2, FIRMAORGANISATIONSEBENE3, FIRMAORGANISATIONSEBENE4, FIRMAORGANISATIONSEBENE5, FIRMAORGANISATIONSEBENE6, FIRMAORGANISATIONSEBENE7 };            return list;
        }
        /// <summary>
        /// Any use of this field gives a compiler warning that points to the level-3 constant, and
        /// it is not in the import list.
        /// </summary>
        [Obsolete("use FIRMAORGANISATIONSEBENE3")]
        public static string MANDANTEN = "MANDANTEN";
        /// <summary>
        /// Unlike the constants above, these are static fields read at run time, so
        /// GetImportTableNames picks up whatever value each holds when it runs.
        /// </summary>
        public static string KREDITOREN = "KREDITOREN";
        public static string DEBITOREN = "DEBITOREN";
        [Obsolete("use FIRMAORGANISATIONSEBENE3")]
        public static string FIRMEN = "FIRMEN";
        public static string KUNDEN = "KUNDEN";
        public static string LIEFERANTEN = "LIEFERANTEN";
        public static string FORMULARE = "FORMULARE";
        public static string SACHKONTEN = "SACHKONTEN";
        /// <summary>
        /// The umlaut and ASCII spellings are separate entries, so the import list carries both
        /// forms of this name.
        /// </summary>
        public static string STEUERSCHLÜSSEL = "STEUERSCHLÜSSEL";
        public static string STEUERSCHLUESSEL = "STEUERSCHLUESSEL";
        public static string KOSTENARTEN = "KOSTENARTEN";
        public static string KOSTENSTELLEN = "KOSTENSTELLEN";
        public static string KOSTENSTELLEN1 = "KOSTENSTELLEN1";
        public static string KOSTENSTELLEN2 = "KOSTENSTELLEN2";
        public static string KOSTENTRAEGER = "KOSTENTRAEGER";
        public static string KOSTENTRÄGER = "KOSTENTRÄGER";
        public static string PROJEKTE = "PROJEKTE";
        public static string KONTIERUNGSMERKMALE1 = "KONTIERUNGSMERKMALE1";
        public static string KONTIERUNGSMERKMALE2 = "KONTIERUNGSMERKMALE2";
        public static string KONTIERUNGSMERKMALE3 = "KONTIERUNGSMERKMALE3";
        public static string ABTEILUNGEN = "ABTEILUNGEN";
        public static string ANSPRECHPARTNER = "ANSPRECHPARTNER";
        public static string DOCUWAREFILECABINETS = "DOCUWAREFILECABINETS";
        public static string ARTIKEL = "ARTIKEL";
        public static string BESTELLUNGEN = "BESTELLUNGEN";
        public static string BESTELLPOSITIONEN = "BESTELLPOSITIONEN";
        public static string LIEFERUNGEN = "LIEFERUNGEN";
        public static string LIEFERPOSITIONEN = "LIEFERPOSITIONEN";
        public static string AUFTRÄGE = "AUFTRÄGE";
        public static string AUFTRAEGE = "AUFTRAEGE";
        public static string AUFTRAGSPOSITIONEN = "AUFTRAGSPOSITIONEN";
        public static string AUFTRAGSREFERENZEN = "AUFTRAGSREFERENZEN";
        /// <summary>
        /// These five are marked obsolete without a message, so the warning names no replacement,
        /// and none of them is in the import list.
        /// </summary>
        [Obsolete]
        public static string BUCHUNGSKREISE = "BUCHUNGSKREISE";
        [Obsolete]
        public static string KREISE = "KREISE";
        [Obsolete]
        public static string OBJEKTE = "OBJEKTE";
        [Obsolete]
        public static string MIETEINHEITEN = "MIETEINHEITEN";
        [Obsolete]
        public static string MIETER = "MIETER";
        public static string AKTIVITAETEN = "AKTIVITAETEN";
        public static string ZAHLUNGSKONDITIONEN = "ZAHLUNGSKONDITIONEN";
        public static string BENUTZERDEFINIERT = "BENUTZERDEFINIERT";
        public static string EXTERNEDOKUMENTE = "EXTERNEDOKUMENTE";
        /// <summary>
        /// This value is in mixed case unlike the others, so a case-sensitive comparison matches it
        /// only in exactly this spelling.
        /// </summary>
        public static string HAUSHALTSNAHEDIENSTLEISTUNGEN = "HaushaltsnaheDienstleistungen";
        public static string STANDARDAKTIVITAETEN = "STANDARDAKTIVITAETEN";
        public static string AKTIVITAETSTITEL = "AKTIVITAETSTITEL";
        public static string TAX_RATE_KEY_1 = "TAX_RATE_KEY_1";
        public static string TAX_RATE_KEY_2 = "TAX_RATE_KEY_2";
        public static string TAX_RATE_KEY_3 = "TAX_RATE_KEY_3";
        public static string JOB_REFERENCE_1 = "JOB_REFERENCE_1";
        public static string JOB_REFERENCE_2 = "JOB_REFERENCE_2";
        public static string JOB_REFERENCE_3 = "JOB_REFERENCE_3";
        public static string MAIN_JOBNUMBER_1 = "MAIN_JOBNUMBER_1";
        public static string MAIN_JOBNUMBER_2 = "MAIN_JOBNUMBER_2";
        public static string MAIN_JOBNUMBER_3 = "MAIN_JOBNUMBER_3";
    }
}
