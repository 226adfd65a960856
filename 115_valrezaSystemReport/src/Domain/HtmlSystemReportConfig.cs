/*
 * Holds the switches that choose which sections a system report analyzes, plus a file name and a
 * flag for saving to the AppSettings. The System.ComponentModel attributes carry the metadata a
 * property grid reads: Browsable hides or shows a property, Category groups it, and DisplayName
 * and Description give its German caption and help text. Every analysis switch starts as true, so
 * a new instance asks for the full report until a caller clears flags.
 */
using System.ComponentModel;

namespace valreza.SystemReport.Domain
{
    public class HtmlSystemReportConfig
    {
        /// <summary>
        /// Browsable(false) keeps this out of the grid and ReadOnly(true) marks it as not editable
        /// there, so the file name has to be set from code. It stays null until assigned.
        /// </summary>
        [Browsable(false), ReadOnly(true), Description("sample hint"), Category("Category"), DisplayName("Int for Displaying")]
        public string FileName { get; set; }

        /// <summary>
        /// Hidden from the grid like FileName. It defaults to true, so saving to the AppSettings is
        /// on unless code turns it off.
        /// </summary>
        [Browsable(false), Description("Speichert den Report in den AppSettings"), DisplayName("SaveToAppSettings")]
        public bool SaveToAppSettings { get; set; } = true;

        /// <summary>
        /// The System category covers hardware and system layout, license status, database memory
        /// use and fragmentation, services and processes, and database and file versions.
        /// </summary>
        [Browsable(true), Description("Analysiert die Hardware und den Systemaufbau"), Category("System"), DisplayName("Systemdaten analysieren")]
        public bool AnalyzeSystem { get; set; } = true;
        [Browsable(true), Description("Analysiert den Lizenzstatus"), Category("System"), DisplayName("Lizenzstatus analysieren")]
        public bool AnalyzeLicense { get; set; } = true;
        [Browsable(true), Description("Analysiert die Datenbank auf Speicherverbrauch und Fragmentierung"), Category("System"), DisplayName("Datenbank analysieren")]
        public bool AnalyzeDatabase { get; set; } = true;
        [Browsable(true), Description("Analysiert die Dienste und Prozesse"), Category("System"), DisplayName("Dienste und Prozesse analysieren")]
        public bool AnalyzeProcessAndServices { get; set; } = true;
        [Browsable(true), Description("Analysiert die Version der Datenbank und der Dateien"), Category("System"), DisplayName("Versionen analysieren")]
        public bool AnalyzeVersions { get; set; } = true;

        /// <summary>
        /// Category Konfiguration also gathers the doc-type, profile and duplicate-check switches
        /// further down. A grid groups by the Category string, not by where a property is declared.
        /// </summary>
        [Browsable(true), Description("Analysiert die Aufgaben"), Category("Konfiguration"), DisplayName("Aufgaben analysieren")]
        public bool AnalyzeTasks { get; set; } = true;
        [Browsable(true), Description("Analysiert die Konfiguration für Stationen und Module"), Category("Konfiguration"), DisplayName("Stationen und Module analysieren")]
        public bool AnalyzeModules { get; set; } = true;
        [Browsable(true), Description("Analysiert die Benutzer und Benutzergruppen"), Category("Konfiguration"), DisplayName("Benutzer und Benutzergruppen analysieren")]
        public bool AnalyzeUsers { get; set; } = true;

        /// <summary>
        /// The if-then lookup rules sit in the Training category next to AnalyzeTrainingRules, even
        /// though they are declared among the configuration switches.
        /// </summary>
        [Browsable(true), Description("Analysiert das Training durch die Wenn-Dann-Regeln"), Category("Training"), DisplayName("Wenn-Dann-Regeln analysieren")]
        public bool AnalyzeLookupRules { get; set; } = true;
        [Browsable(true), Description("Analysiert die Konfiguration von Dokumenttypen, Feldern und Tabellen"), Category("Konfiguration"), DisplayName("Konfiguration von Dokumenttypen, Feldern und Tabellen")]
        public bool AnalyzeDoctypesFieldsAndTables { get; set; } = true;
        [Browsable(true), Description("Analysiert die Profilkonfiguration"), Category("Konfiguration"), DisplayName("Profilkonfiguration analysieren")]
        public bool AnalyzeProfile { get; set; } = true;

        [Browsable(true), Description("Analysiert die verwendeten Dokumente"), Category("Dokumente"), DisplayName("Dokumente analysieren")]
        public bool AnalyzeDocuments { get; set; } = true;
        [Browsable(true), Description("Analysiert das Training (Klassifizierung, Felder, Tabellen)"), Category("Training"), DisplayName("Training analysieren")]
        public bool AnalyzeTrainingRules { get; set; } = true;

        [Browsable(true), Description("Analysiert die Stammdaten"), Category("Stamm- & Bewegungsdaten"), DisplayName("Stammdaten analysieren")]
        public bool AnalyzeMasterdata { get; set; } = true;
        [Browsable(true), Description("Analysiert die Bewegungsdaten"), Category("Stamm- & Bewegungsdaten"), DisplayName("Bewegungsdaten analysieren")]
        public bool AnalyzeMovementdata { get; set; } = true;
        [Browsable(true), Description("Analysiert die Duplikatseinstellungen"), Category("Konfiguration"), DisplayName("Duplikatseinstellungen analysieren")]
        public bool AnalyzeDuplicateCheck { get; set; } = true;
    }
}
