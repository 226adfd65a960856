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

        // explicit: implicit values after the aliases above would repeat Text, Synonyms, ...
        MasterdataGroup = 32,
        NumberColumn = 33,
        CalculatedField = 34,
        ExternalKeyColumn = 35,
        Default = 36,
        Id = 37,
        PrimaryKey = 38,
        Client = 39,
        ClientExternalNumber = 40,
        DoubleWithSpecialChars = 41,
        QuickSearch = 42,
        FieldTypeIds = 43,
        OrganizationalDisplayname = 44,
        // used by the learning services (030)
        ClientId = 16,
        ClientNumber = 17,
        CtControlType = 18,
        DocumentType = 19,
        IdColumn = 20,
        IsActive = 21,
        KeyTypeOfClient = 22,
        MailSynonyms = 23,
        Number = 24,
        OCR_Data = 25,
        OrganizationvalreZaType = 26,
        Pointbased = 27,
        PrimarySynonyms = 28,
        ReturnValue = 29,
        SearchValue = 30,
        ValueText = 31,
        // used by the completion screens (130)
        FormValue = 45,
        FormValueGenericNameGroup = 46,
        ReferenceToSourceField = 47,
        // used by the version updater's steps (046)
        AddressOrganizationalUnit = 48,
        Char = 49,
        ClientIdDatabaseIdKey = 50,
        ClientIdDescriptionValue = 51,
        Comma = 52,
        CompanyOrganizationalUnit2 = 53,
        ContactNumber = 54,
        Currency = 55,
        Description = 56,
        DescriptionOrName = 57,
        Display = 58,
        DisplayVariable = 59,
        Email = 60,
        Export = 61,
        ExportSource = 62,
        FreeText = 63,
        Integer = 64,
        Internal = 65,
        Keywords = 66,
        LargeTextByLanguage = 67,
        Lookup = 68,
        ManualAfterSelect = 69,
        Match = 70,
        Organization2 = 71,
        Organization3 = 72,
        Organization4 = 73,
        Organization5 = 74,
        Organization6 = 75,
        Organization7 = 76,
        OrganizationUnit3 = 77,
        OrganizationUnit4 = 78,
        OrganizationUnit5 = 79,
        OrganizationUnit6 = 80,
        Primary = 81,
        Recognition = 82,
        Reference = 83,
        SearchKeyOne = 84,
        SearchKeyTwo = 85,
        SearchWords = 86,
        Serialized = 87,
        SimpleDataColumn = 88,
        SplitString = 89,
        String = 90,
        StringList = 91,
        TextKeyColumn = 92,
        TextSearch = 93,
        TextSearch2 = 94,
        TextSearch3 = 95,
        TextSearch4 = 96,
        TextSearch5 = 97,
        TextSearch6 = 98,
        ValueByLanguage = 99,
        ValueListCategoryBased = 100,
        Varchar = 101,
        WORDFINDERDESCRIPTIONCOLUMN = 102,
        WORDFINDERKEYCOLUMN = 103,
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
