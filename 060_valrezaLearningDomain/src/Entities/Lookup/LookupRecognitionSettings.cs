using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.Lookup
{
    /// <summary>
    /// Einstellung für das Ausführen von Regelerkennungen.
    /// </summary>
    public class LookupRecognitionSettings
    {
        private string _executionArea;
        /// <summary>
        /// -1 means no row has been chosen for display in the client.
        /// </summary>
        private int _rowId = -1;
        /// <summary>
        /// Alternatives are checked by default.
        /// </summary>
        private bool _checkAlternatives = true;
        /// <summary>
        /// Both ignore lists start empty rather than null, but their setters accept null.
        /// </summary>
        private List<string> _tablesToIgnore = new List<string>();
        private List<int> _fieldIdsToIgnore = new List<int>();
        private bool _keepRuleProcessingData = false;

        /// <summary>
        /// Erstellt eine neue instanz dieser Settingklasse.
        /// </summary>
        /// <param name="reloadCache">Cachen?</param>
        public LookupRecognitionSettings(bool reloadCache)
        {
            ReloadCache = reloadCache;
        }

        /// <summary>
        /// The parameterless constructor reloads the cache, whereas CreateDefault does not.
        /// </summary>
        public LookupRecognitionSettings() : this(true) { }

        public bool ReloadCache
        {
            get;
            set;
        }

        public bool KeepRuleProcessingData
        {
            get => _keepRuleProcessingData;
            set => _keepRuleProcessingData = value;
        }

        /// <summary>
        /// Ausführungsbereich
        /// </summary>
        public string ExecutionArea
        {
            get { return _executionArea; }
            set { _executionArea = value; }
        }

        /// <summary>
        /// These defaults skip reloading the cache and skip the export customer-rule table by name.
        /// </summary>
        public static LookupRecognitionSettings CreateDefault()
        {
            var set = new LookupRecognitionSettings(reloadCache: false);

            // Guards against null only in principle; a freshly built instance always has a list
            // here.
            if (set.TablesToIgnore == null)
            {
                set.TablesToIgnore = new List<string>();
            }

            set.TablesToIgnore.Add("Kundenregeln Export");

            return set;
        }

        /// <summary>
        /// Im Client anzuzeigende RowId
        /// </summary>
        public int RowId
        {
            get { return _rowId; }
            set { _rowId = value; }
        }

        /// <summary>
        /// Soll der Fundwert des Felds, welches vom Regeltrefferfeld abgeleitet werden soll, aber noch nicht im Dokument vorhanden ist, angelegt werden sollen?
        /// </summary>
        public bool WriteToDocument { get; set; }

        /// <summary>
        /// Seitenzahl, auf der die Positionen stehen(bei mehrseitigen Artikellisten).
        /// </summary>
        public int PageForLineItems { get; set; }

        /// <summary>
        /// Id der Nachschlagetabelle, aus der die Regeln stammen.
        /// </summary>
        public int LookupTableId { get; set; }

        public bool CheckAlternatives
        {
            get { return _checkAlternatives; }
            set { _checkAlternatives = value; }
        }

        /// <summary>
        /// Tabllennamen die ignoriert werden sollen.
        /// </summary>
        public List<string> TablesToIgnore
        {
            get { return _tablesToIgnore; }
            set { _tablesToIgnore = value; }
        }

        /// <summary>
        /// Ids der Felder, die nicht aktualisiert werden sollen.
        /// </summary>
        public List<int> FieldIdsToIgnore
        {
            get { return _fieldIdsToIgnore; }
            set { _fieldIdsToIgnore = value; }
        }
    }
}
