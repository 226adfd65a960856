using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.ImproveAndNormalize
{
    /// <summary>
    /// Eine SQL-Abfrage des Fuzzy-Abgleichs. Platzhalter {Feldname} werden mit den erkannten Werten gefüllt,
    /// {Feldname(Ä)} mit dem Wert in Umlaut-Schreibweise (ae/oe/ue/ss), {ARG} mit dem Argument.
    /// </summary>
    [Serializable]
    public class FuzzyImprovementQuery : IDisposable, ICloneable, IEquatable<FuzzyImprovementQuery>
    {
        private const string ArgPlaceholder = "ARG";
        [NonSerialized] private MatchCollection matches;
        private List<string> fieldNames = new List<string>();

        public string Query { get; set; }
        public string OriginalQuery { get; set; }
        public bool IsStoredProcedure { get; set; }
        public bool IsPreLoadQuery { get; set; }
        public bool Active { get; set; } = true;
        public FuzzyImprovementConfiguration ParentConfig { get; set; }
        public int PossibleCount { get; set; } = 1;
        public int Count { get; set; }
        public bool StartedQuery { get; set; }
        public string TempQuery { get; set; }

        public bool IsOrQuery
        {
            get { return Query != null && Regex.IsMatch(Query, @"\sOR\s", RegexOptions.IgnoreCase); }
        }

        /// <summary>
        /// Die Feld-Platzhalter der Abfrage ({ARG} ausgenommen); FieldNames hat denselben Index.
        /// </summary>
        public MatchCollection Matches
        {
            get { return matches; }
        }

        public List<string> FieldNames
        {
            get { return fieldNames; }
        }

        /// <summary>
        /// Merkt die Abfrage als OriginalQuery und liest ihre Platzhalter.
        /// </summary>
        public void Initialize()
        {
            if (string.IsNullOrEmpty(OriginalQuery)) OriginalQuery = Query;
            matches = Regex.Matches(Query ?? "", @"\{(?!" + ArgPlaceholder + @"\})([^}(]+)(\(Ä\))?\}");
            fieldNames = matches.Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }

        /// <summary>
        /// Füllt die Platzhalter mit den Werten der Seite (bei Mehrfachwerten mit dem index-ten Wert) und {ARG} mit arg.
        /// Gibt die Fehlermeldung zurück, wenn ein Feld keinen Wert hat, sonst null; query ist die fertige Abfrage.
        /// </summary>
        public string Validate(RecognitionResultSetBase resultSet, int page, string arg, int index, out string query)
        {
            query = Query ?? "";
            if (matches == null) Initialize();
            foreach (Match match in matches)
            {
                var name = match.Groups[1].Value;
                var field = ParentConfig?.Fields.FirstOrDefault(f => f.Name == name);
                var resultName = field != null && !string.IsNullOrEmpty(field.LoadValueFrom) ? field.LoadValueFrom : name;
                var result = resultSet?.GetMultiResult(resultName, index, page) ?? resultSet?.GetResult(resultName, page);
                if (result == null || string.IsNullOrEmpty(result.Text))
                    return "Kein Wert für '" + name + "'";
                var value = result.Text.Trim();
                if (match.Groups[2].Success)
                    value = value.Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue").Replace("Ä", "Ae").Replace("Ö", "Oe").Replace("Ü", "Ue").Replace("ß", "ss");
                query = query.Replace(match.Value, value.Replace("'", "''"));
            }
            query = query.Replace("{" + ArgPlaceholder + "}", (arg ?? "").Replace("'", "''"));
            return null;
        }

        public void Dispose()
        {
            matches = null;
            TempQuery = null;
        }

        public bool Equals(FuzzyImprovementQuery other)
        {
            return other != null && Query == other.Query && OriginalQuery == other.OriginalQuery && IsStoredProcedure == other.IsStoredProcedure
                   && IsPreLoadQuery == other.IsPreLoadQuery && Active == other.Active;
        }

        public object Clone()
        {
            return new FuzzyImprovementQuery
            {
                Query = Query, OriginalQuery = OriginalQuery, IsStoredProcedure = IsStoredProcedure,
                IsPreLoadQuery = IsPreLoadQuery, Active = Active, ParentConfig = ParentConfig
            };
        }
    }
}
