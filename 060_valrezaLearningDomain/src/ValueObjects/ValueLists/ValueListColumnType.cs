using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.ValueLists
{
    /// <summary>
    /// Role of a value list column. The order is the order in which columns are shown in text.
    /// </summary>
    public enum ValueListColumnType
    {
        Key,
        Value,
        Text,
        Synonyms,
        SearchText,
        Category,
        CompanyOrganizationalUnit3,
        TranslationCSV,

        // names used by the CI formats and validations (136)
        Code = Key,
        Name = Text,
        Synonym = Synonyms,
        SearchPattern = SearchText,
        IntegerValue = Value,
        MasterdataGroup,
        NumberColumn,
        CalculatedField,
        ExternalKeyColumn,
        KeyColumn = Key,
        ValueColumn = Value,
        SynonymsColumn = Synonyms,
        DisplayColumn = Text,
        CompanyOrganizationalUnit3Column = CompanyOrganizationalUnit3,
        Default,
        Id,
        PrimaryKey,
        Client,
        ClientExternalNumber,
        DoubleWithSpecialChars,
        QuickSearch,
        FieldTypeIds,
        OrganizationalDisplayname
    }

    public static class ValueListColumnTypeExtensions
    {
        public static int GetSortOrder(this ValueListColumnType columnType)
        {
            return (int)columnType;
        }

        /// <summary>
        /// The columns whose values are searched on the document by default: key, value, text, synonyms and search text.
        /// </summary>
        public static bool UseForRecognition(this ValueListColumnType columnType)
        {
            return columnType <= ValueListColumnType.SearchText;
        }

        /// <summary>
        /// Serialized translations are never matched against a document nor offered in completion.
        /// </summary>
        public static bool IgnoreForRecognitionAndCompletion(this ValueListColumnType columnType)
        {
            return columnType == ValueListColumnType.TranslationCSV;
        }

        /// <summary>
        /// The synonyms of a synonym cell, which holds them separated by ';' (or the given separator);
        /// blank entries are dropped.
        /// </summary>
        public static List<string> GetSynonyms(this string text, string separator = ";")
        {
            return (text ?? "").Split(new[] { separator }, StringSplitOptions.None)
                .Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
        }

        public static string GetTextFromSynonyms(this IEnumerable<string> synonyms, string separator = ";")
        {
            return string.Join(separator, synonyms);
        }
    }
}
