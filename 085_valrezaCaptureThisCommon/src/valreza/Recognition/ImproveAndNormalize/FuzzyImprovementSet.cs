using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace valreza.Recognition.ImproveAndNormalize
{
    /// <summary>
    /// Eine Zusammenstellung aus Abfragen und Tresholdsets des Fuzzy-Abgleichs gegen eine Datenbank.
    /// </summary>
    [Serializable]
    public class FuzzyImprovementSet : ICloneable, IEquatable<FuzzyImprovementSet>
    {
        [NonSerialized] private IDbConnection connection;
        private List<FuzzyImprovementQuery> queries = new List<FuzzyImprovementQuery>();
        private List<FuzzyTresholdSet> tresholds = new List<FuzzyTresholdSet>();

        public string Name { get; set; }
        public bool UpdateData { get; set; }
        /// <summary>
        /// Nach einem Treffer werden auch die übrigen Argumente geprüft.
        /// </summary>
        public bool RunWithAllArguments { get; set; }
        public FuzzyImprovementConfiguration ParentConfig { get; set; }
        public List<string> BadTexts { get; set; } = new List<string>();
        public List<string> BadSuppliers { get; set; } = new List<string>();
        public List<string> PriorizeSuppliers { get; set; } = new List<string>();
        /// <summary>
        /// The profile's bad company (e.g. the own company), set by the recognition engine (106) with the lists above.
        /// </summary>
        public List<valreza.CaptureThis.Common.BadCompany> BadCompanies { get; set; } = new List<valreza.CaptureThis.Common.BadCompany>();

        public IDbConnection Connection
        {
            get { return connection; }
            set { connection = value; }
        }

        public List<FuzzyImprovementQuery> Queries
        {
            get { return queries; }
            set { queries = value; }
        }

        public List<FuzzyTresholdSet> Tresholds
        {
            get { return tresholds; }
            set { tresholds = value; }
        }

        /// <summary>
        /// Verknüpft die Felder der Tresholdsets mit den gleichnamigen Feldern der Konfiguration,
        /// damit beide dieselben erkannten Werte und Vergleiche sehen.
        /// </summary>
        public void Initialize()
        {
            if (ParentConfig?.Fields == null || tresholds == null) return;
            foreach (var field in tresholds.Where(t => t.Fields != null).SelectMany(t => t.Fields).Where(f => f.LinkedField != null))
            {
                var configField = ParentConfig.Fields.FirstOrDefault(f => f.Name == field.LinkedField.Name);
                if (configField != null) field.LinkedField = configField;
            }
        }

        public bool IsBadText(string text)
        {
            return !string.IsNullOrEmpty(text) && BadTexts != null && BadTexts.Any(b => !string.IsNullOrEmpty(b) && text.IndexOf(b, StringComparison.OrdinalIgnoreCase) > -1);
        }

        public bool IsBadSupplier(string supplierId)
        {
            return !string.IsNullOrEmpty(supplierId) && BadSuppliers != null && BadSuppliers.Contains(supplierId);
        }

        /// <summary>
        /// A company whose supplier id or company number is a bad supplier, whose address holds a bad text, or
        /// whose street, zip and city are those of a bad company.
        /// </summary>
        public bool IsBadCompany(string supplierId, string street, string companyNumber, string city, string zip)
        {
            return IsBadSupplier(supplierId) || IsBadSupplier(companyNumber) || new[] { street, city, zip }.Any(IsBadText)
                   || (BadCompanies != null && BadCompanies.Any(b => b != null && !string.IsNullOrEmpty(b.Street) && string.Equals(b.Street, street, StringComparison.OrdinalIgnoreCase)
                                                                   && b.Zip == zip && string.Equals(b.City, city, StringComparison.OrdinalIgnoreCase)));
        }

        public bool Equals(FuzzyImprovementSet other)
        {
            return other != null && Name == other.Name && UpdateData == other.UpdateData
                   && (queries ?? new List<FuzzyImprovementQuery>()).SequenceEqual(other.queries ?? new List<FuzzyImprovementQuery>())
                   && (tresholds ?? new List<FuzzyTresholdSet>()).SequenceEqual(other.tresholds ?? new List<FuzzyTresholdSet>());
        }

        public object Clone()
        {
            var clone = (FuzzyImprovementSet)MemberwiseClone();
            clone.queries = queries?.Select(q => (FuzzyImprovementQuery)q.Clone()).ToList();
            clone.tresholds = tresholds?.Select(t => (FuzzyTresholdSet)t.Clone()).ToList();
            return clone;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
