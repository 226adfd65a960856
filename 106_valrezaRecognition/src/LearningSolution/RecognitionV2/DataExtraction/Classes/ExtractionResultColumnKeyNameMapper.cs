/*
 * Shared column key strings. ExtractionResultRow creates one column per key, in this order, and
 * extractors list the keys they may fill. Keys are compared with string.Equals, which is
 * case-sensitive and ordinal.
 */
namespace valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.Classes
{
    public static class ExtractionResultColumnKeyNameMapper
    {
        public static string Name = "Name";
        public static string CompanyName = "CompanyName";
        public static string Salutation = "Salutation";
        public static string Title = "Title";
        public static string FirstName = "FirstName";
        public static string LastName = "LastName";
        public static string Department = "Department";
        public static string Street = "Street";
        public static string ZipCode = "ZipCode";
        public static string City = "City";
        public static string Country = "Country";
        public static string Undefined = "Undefined";
        public static string Ignored = "Ignored";
    }
}
