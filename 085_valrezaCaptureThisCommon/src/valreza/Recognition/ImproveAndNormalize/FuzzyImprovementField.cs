/*
 * Holds one field of the fuzzy address comparison: its settings, the values recognized on a page,
 * and the database value those values are scored against. FillField loads the recognized values. A
 * LoadDataValue overload sets DataValue from a string, an IDataRecord or a DataRow.
 * LoadDataValueAndSetValidState also scores every value with the comparer that FuzzyAddressChecker
 * provides for the field's type, and Treshold then reports the best score. Equality, hashing and
 * Clone look only at the settings, never at loaded values or scores.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.ImproveAndNormalize
{
    /// <summary>
    /// Ein Feld des Fuzzy-Abgleichs: die erkannten Werte (Values) werden mit dem Wert der Datenbankspalte (DataValue) verglichen,
    /// die Übereinstimmung je Wert in Prozent steht in tresHolds.
    /// </summary>
    [Serializable]
    public class FuzzyImprovementField : ICloneable, IEquatable<FuzzyImprovementField>
    {
        /// <summary>
        /// Holds one score per entry of values, in the same order. Only
        /// LoadDataValueAndSetValidState assigns it, and it replaces the whole list each time.
        /// </summary>
        internal List<int> tresHolds = new List<int>();
        private List<string> values = new List<string>();

        public string Name { get; set; }
        public FuzzyImprovementType Type { get; set; }
        public string RelatedColumn { get; set; }
        /// <summary>
        /// Wird gelesen, wenn RelatedColumn leer ist (z.B. das Postfach statt der Straße).
        /// </summary>
        public string AlternativeColumn { get; set; }
        /// <summary>
        /// Das Feld, aus dessen letztem Block der Wert genommen wird (Hausnummer aus der Straße).
        /// </summary>
        public string ExtractFromField { get; set; }
        /// <summary>
        /// Der Name des Feldes im Ergebnis, aus dem die Werte geladen werden; leer heißt Name.
        /// </summary>
        public string LoadValueFrom { get; set; }
        public bool IgnoreForFuzzy { get; set; }
        public bool IsPoBox { get; set; }
        public string DataValue { get; set; } = "";
        public string OldFieldName { get; set; }
        /// <summary>
        /// Because it is NonSerialized, the OcrItem is null after a serialization round trip until
        /// FillField runs again.
        /// </summary>
        [NonSerialized] private OcrItem ocrItem;
        public OcrItem OcrItem
        {
            get { return ocrItem; }
            set { ocrItem = value; }
        }

        public List<string> Values
        {
            get { return values; }
            set { values = value; }
        }

        /// <summary>
        /// Die beste Übereinstimmung der erkannten Werte mit DataValue; 0 ohne Vergleich.
        /// </summary>
        public int Treshold
        {
            // Scores of 35, 80 and 0 give 80. An empty list gives 0, so Max is never called on an
            // empty sequence.
            get { return tresHolds.Count > 0 ? tresHolds.Max() : 0; }
        }

        /// <summary>
        /// Lädt die erkannten Werte der Seite; mit ExtractFromField den letzten Block des Textes.
        /// </summary>
        public void FillField(RecognitionResultSetBase resultSet, int page)
        {
            // Values and OcrItem are reset before anything else, so a null resultSet leaves the
            // field empty instead of holding the previous page's data.
            values = new List<string>();
            ocrItem = null;
            if (resultSet == null) return;
            // The source field is chosen in this order: LoadValueFrom, then ExtractFromField, then
            // Name. For example, with LoadValueFrom empty and ExtractFromField set to "Street",
            // the Street results are read.
            var source = !string.IsNullOrEmpty(LoadValueFrom) ? LoadValueFrom : !string.IsNullOrEmpty(ExtractFromField) ? ExtractFromField : Name;
            var results = resultSet.GetMultiResults(source, page) ?? new List<RecognitionResult>();
            var single = resultSet.GetResult(source, page);
            // The single result goes first unless the multi-result list already contains it, so it
            // supplies the first value and, when it has text, the OcrItem.
            if (single != null && !results.Contains(single)) results.Insert(0, single);
            foreach (var result in results.Where(r => !string.IsNullOrEmpty(r.Text)))
            {
                var text = result.Text.Trim();
                if (!string.IsNullOrEmpty(ExtractFromField))
                    text = text.Split(' ').Last();
                values.Add(text);
                // The OcrItem comes from the first result that has text; later results do not
                // replace it.
                if (ocrItem == null) ocrItem = result.LinkedOcrItem;
            }
        }

        public void LoadDataValue(string value)
        {
            // Null becomes an empty string, and any other value is trimmed, so "  12 " is stored
            // as "12".
            DataValue = value == null ? "" : value.Trim();
        }

        public void LoadDataValue(IDataRecord reader)
        {
            LoadDataValue(ReadColumn(reader));
        }

        public void LoadDataValue(DataRow row)
        {
            // Falls back to AlternativeColumn when RelatedColumn is empty. With neither column
            // set, or with a DBNull cell, DataValue becomes empty. A column name that the table
            // lacks makes the DataRow indexer throw.
            var column = !string.IsNullOrEmpty(RelatedColumn) ? RelatedColumn : AlternativeColumn;
            LoadDataValue(string.IsNullOrEmpty(column) || row[column] == DBNull.Value ? "" : row[column].ToString());
        }

        public void LoadDataValueAndSetValidState(IDataRecord reader, string city)
        {
            LoadDataValueAndSetValidState(ReadColumn(reader), city);
        }

        /// <summary>
        /// Setzt DataValue und vergleicht jeden erkannten Wert damit, mit dem Comparer des Feldtyps.
        /// </summary>
        public void LoadDataValueAndSetValidState(string value, string city)
        {
            LoadDataValue(value);
            // Scores every recognized value against the freshly trimmed DataValue. With no values
            // the list is empty and Treshold reads 0.
            tresHolds = values.Select(v => GetMatchingQuote(v, DataValue, city)).ToList();
        }

        private int GetMatchingQuote(string recognized, string data, string city)
        {
            // If either side is empty, the score is 0 and no comparer is called, so an empty
            // DataValue scores 0 for every value.
            if (string.IsNullOrEmpty(recognized) || string.IsNullOrEmpty(data)) return 0;
            switch (Type)
            {
                // Only the company comparer receives the city. Every comparer takes the database
                // value first and the recognized value second.
                case FuzzyImprovementType.Company: return FuzzyAddressChecker.CompanyComparer.GetMatchingQuote(data, recognized, city);
                case FuzzyImprovementType.Street: return FuzzyAddressChecker.StreetComparer.GetMatchingQuote(data, recognized);
                case FuzzyImprovementType.City: return FuzzyAddressChecker.CityComparer.GetMatchingQuote(data, recognized);
                case FuzzyImprovementType.Zip: return FuzzyAddressChecker.ZipComparer.GetMatchingQuote(data, recognized);
                case FuzzyImprovementType.TelNo:
                case FuzzyImprovementType.FaxNo: return FuzzyAddressChecker.PhoneFaxComparer.GetMatchingQuote(data, recognized);
                case FuzzyImprovementType.Email: return FuzzyAddressChecker.EmailComparer.GetMatchingQuote(data, recognized);
                case FuzzyImprovementType.Website: return FuzzyAddressChecker.WebsiteComparer.GetMatchingQuote(data, recognized);
                case FuzzyImprovementType.VatId: return FuzzyAddressChecker.VatIdComparer.GetMatchingQuote(data, recognized);
                case FuzzyImprovementType.TaxNo: return FuzzyAddressChecker.TaxNoComparer.GetMatchingQuote(data, recognized);
                case FuzzyImprovementType.BankCode:
                case FuzzyImprovementType.BankAccountNo: return FuzzyAddressChecker.BankComparer.GetMatchingQuote(data, recognized);
                // Any type without its own case uses the general word search, called with the
                // fixed argument 40 and FieldType.Custom.
                default: return FuzzyAddressChecker.FuzzySearch.GetMatchingQuoteForWordsGeneral(data, recognized, 40, FieldType.Custom);
            }
        }

        private string ReadColumn(IDataRecord reader)
        {
            // Chooses the column the same way as the DataRow overload. A null or DBNull cell reads
            // as an empty string.
            var column = !string.IsNullOrEmpty(RelatedColumn) ? RelatedColumn : AlternativeColumn;
            if (string.IsNullOrEmpty(column)) return "";
            var v = reader[column];
            return v == null || v is DBNull ? "" : v.ToString();
        }

        public bool Equals(FuzzyImprovementField other)
        {
            // Compares settings only and ignores Values, DataValue, OldFieldName, scores and
            // OcrItem. Two fields filled from different pages are therefore equal if their
            // settings match.
            return other != null && Name == other.Name && Type == other.Type && RelatedColumn == other.RelatedColumn
                   && AlternativeColumn == other.AlternativeColumn && ExtractFromField == other.ExtractFromField
                   && LoadValueFrom == other.LoadValueFrom && IgnoreForFuzzy == other.IgnoreForFuzzy && IsPoBox == other.IsPoBox;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as FuzzyImprovementField);
        }

        public override int GetHashCode()
        {
            // Hashes Name alone. Equal fields always share the same Name, so this agrees with
            // Equals, and a null Name hashes like an empty one.
            return (Name ?? "").GetHashCode();
        }

        /// <summary>
        /// Kopiert die Einstellungen; Werte und Vergleichsergebnisse bleiben leer.
        /// </summary>
        public object Clone()
        {
            // The copy starts with empty values and scores, DataValue set to "" and no OcrItem.
            // OldFieldName is not copied.
            return new FuzzyImprovementField
            {
                Name = Name, Type = Type, RelatedColumn = RelatedColumn, AlternativeColumn = AlternativeColumn,
                ExtractFromField = ExtractFromField, LoadValueFrom = LoadValueFrom, IgnoreForFuzzy = IgnoreForFuzzy, IsPoBox = IsPoBox
            };
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
