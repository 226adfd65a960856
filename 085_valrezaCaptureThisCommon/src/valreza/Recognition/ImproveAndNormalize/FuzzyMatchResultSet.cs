using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.Recognition.ImproveAndNormalize
{
    /// <summary>
    /// Ein Treffer des Fuzzy-Abgleichs: die Werte aller Felder zu einer Datenbankzeile und das Tresholdset, das zutraf.
    /// </summary>
    [Serializable]
    public class FuzzyMatchResultSet
    {
        private List<FuzzyMatchResult> results = new List<FuzzyMatchResult>();

        public List<FuzzyMatchResult> Results
        {
            get { return results; }
            set { results = value; }
        }

        public ValidationType ValidationType { get; set; }
        public FuzzyTresholdSet TresholdSet { get; set; }
        public FuzzyImprovementSet FuzzyImprovementSet { get; set; }
        public AddressType AddressType { get; set; }

        /// <summary>
        /// Der Durchschnitt der Übereinstimmungen der Felder mit Vergleich (Treshold &gt; 0).
        /// </summary>
        public double Treshold
        {
            get
            {
                var compared = results.Where(r => r.Treshold > 0).ToList();
                return compared.Count == 0 ? 0 : compared.Average(r => r.Treshold);
            }
        }

        public bool MatchResultExists(string name)
        {
            return results.Any(r => r.Name == name);
        }

        /// <summary>
        /// Das Ergebnis des Feldes; FuzzyMatchResult.Empty wenn es fehlt.
        /// </summary>
        public FuzzyMatchResult GetResult(string name)
        {
            return results.FirstOrDefault(r => r.Name == name);
        }

        public override string ToString()
        {
            return $"{ValidationType} ({Treshold:0.#}): {string.Join("; ", results.Select(r => r.Name + "=" + r.DataValue))}";
        }
    }
}
