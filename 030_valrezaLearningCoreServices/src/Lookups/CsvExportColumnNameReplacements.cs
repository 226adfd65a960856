/*
 * Builds lookup tables that map internal value-list column names to German column headings for CSV
 * export, with one table for each company organization level from 2 to 7. A shared base table
 * holds the address, name and synonym columns. Each level method takes a fresh copy of it and adds
 * its own extra columns, and the dispatcher picks the level method by internal field name. Levels
 * 4 to 7 add the organizational unit columns from 3 up to their own level, while level 3 adds unit
 * 3 together with bank, tax and second number columns.
 */
using System.Collections.Generic;

namespace valreza.Learning.Core.Services.Lookups
{
    public static class CsvExportColumnNameReplacements
    {
        /// <summary>
        /// Returns a new dictionary on every call, so the level methods below can add keys to their
        /// result without changing what another level or a later caller gets. The dictionary uses
        /// the default ordinal comparer, so a lookup such as "city" does not find "City".
        /// </summary>
        private static IDictionary<string, string> GetCompanyOrganizationvalreZaBaseReplacements()
        {
            var replacements = new Dictionary<string, string>();
            replacements["City"] = "Ort";
            replacements["Company"] = "Firma";
            replacements["CompanyOrganizationalUnit2"] = "Firma Organisationseinheit 2";
            replacements["CompanySynonyms"] = "Firma Synonyme";
            replacements["Country"] = "Land";
            replacements["Description"] = "Beschriftung";
            replacements["DescriptionSynonyms"] = "Beschriftung Synonyme";
            replacements["Email"] = "Email";
            replacements["FirstName"] = "Vorname";
            replacements["Number"] = "Nummer";
            replacements["Salutation"] = "Anrede";
            replacements["Street"] = "Straße";
            replacements["StreetSynonyms"] = "Straße Sysnonyme";
            replacements["Surname"] = "Nachname";
            replacements["Title"] = "Titel";
            replacements["Zipcode"] = "PLZ";
            return replacements;
        }

        /// <summary>
        /// Any name other than the six listed falls to the default branch and yields an empty
        /// dictionary rather than null, so callers can look up keys without a null check. A null
        /// argument also takes the default branch, since a switch on a null string matches no case.
        /// </summary>
        public static IDictionary<string, string> GetCompanyOrganizationvalreZaReplacementsByInternalFieldName(string internalFieldName)
        {
            switch (internalFieldName)
            {
                case "CompanyOrganizationvalreZa2":
                    return GetCompanyOrganizationvalreZa2Replacements();
                case "CompanyOrganizationvalreZa3":
                    return GetCompanyOrganizationvalreZa3Replacements();
                case "CompanyOrganizationvalreZa4":
                    return GetCompanyOrganizationvalreZa4Replacements();
                case "CompanyOrganizationvalreZa5":
                    return GetCompanyOrganizationvalreZa5Replacements();
                case "CompanyOrganizationvalreZa6":
                    return GetCompanyOrganizationvalreZa6Replacements();
                case "CompanyOrganizationvalreZa7":
                    return GetCompanyOrganizationvalreZa7Replacements();
                default:
                    return new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Level 2 adds nothing, because its only organizational unit column,
        /// CompanyOrganizationalUnit2, is already in the base table.
        /// </summary>
        public static IDictionary<string, string> GetCompanyOrganizationvalreZa2Replacements()
        {
            var replacements = GetCompanyOrganizationvalreZaBaseReplacements();
            return replacements;
        }

        /// <summary>
        /// Extends the base with unit 3, numbered bank fields and tax fields. Indexer assignment
        /// overwrites instead of throwing, so a key already present in the base would simply get
        /// the new heading.
        /// </summary>
        public static IDictionary<string, string> GetCompanyOrganizationvalreZa3Replacements()
        {
            var replacements = GetCompanyOrganizationvalreZaBaseReplacements();
            replacements["AccountNumber"] = "Kontonummer";
            replacements["AccountNumber 2"] = "Kontonummer 2";
            replacements["AccountNumber 3"] = "Kontonummer 3";
            replacements["AccountNumber 4"] = "Kontonummer 4";
            replacements["AccountNumber 5"] = "Kontonummer 5";
            replacements["BankCode"] = "Bankleitzahl";
            replacements["BankCode 2"] = "Bankleitzahl 2";
            replacements["BankCode 3"] = "Bankleitzahl 3";
            replacements["BankCode 4"] = "Bankleitzahl 4";
            replacements["BankCode 5"] = "Bankleitzahl 5";
            replacements["CompanyOrganizationalUnit3"] = "Firma Organisationseinheit 3";
            replacements["Iban"] = "IBAN";
            replacements["Iban 2"] = "IBAN 2";
            replacements["Iban 3"] = "IBAN 3";
            replacements["Iban 4"] = "IBAN 4";
            replacements["Iban 5"] = "IBAN 5";
            replacements["Number2"] = "Nummer 2";
            replacements["SalesTaxId"] = "UmsatzsteuerId";
            replacements["TaxNumber"] = "Steuernummer";
            return replacements;
        }
        /// <summary>
        /// Each of levels 4 to 7 repeats the unit columns from 3 upward and stops at its own level.
        /// The level 5 table, for instance, has units 2 to 5 but none of the bank or tax columns of
        /// level 3.
        /// </summary>
        public static IDictionary<string, string> GetCompanyOrganizationvalreZa4Replacements()
        {
            var replacements = GetCompanyOrganizationvalreZaBaseReplacements();
            replacements["CompanyOrganizationalUnit3"] = "Firma Organisationseinheit 3";
            replacements["CompanyOrganizationalUnit4"] = "Firma Organisationseinheit 4";
            return replacements;
        }
        public static IDictionary<string, string> GetCompanyOrganizationvalreZa5Replacements()
        {
            var replacements = GetCompanyOrganizationvalreZaBaseReplacements();
            replacements["CompanyOrganizationalUnit3"] = "Firma Organisationseinheit 3";
            replacements["CompanyOrganizationalUnit4"] = "Firma Organisationseinheit 4";
            replacements["CompanyOrganizationalUnit5"] = "Firma Organisationseinheit 5";
            return replacements;
        }
        public static IDictionary<string, string> GetCompanyOrganizationvalreZa6Replacements()
        {
            var replacements = GetCompanyOrganizationvalreZaBaseReplacements();
            replacements["CompanyOrganizationalUnit3"] = "Firma Organisationseinheit 3";
            replacements["CompanyOrganizationalUnit4"] = "Firma Organisationseinheit 4";
            replacements["CompanyOrganizationalUnit5"] = "Firma Organisationseinheit 5";
            replacements["CompanyOrganizationalUnit6"] = "Firma Organisationseinheit 6";
            return replacements;
        }
        public static IDictionary<string, string> GetCompanyOrganizationvalreZa7Replacements()
        {
            var replacements = GetCompanyOrganizationvalreZaBaseReplacements();
            replacements["CompanyOrganizationalUnit3"] = "Firma Organisationseinheit 3";
            replacements["CompanyOrganizationalUnit4"] = "Firma Organisationseinheit 4";
            replacements["CompanyOrganizationalUnit5"] = "Firma Organisationseinheit 5";
            replacements["CompanyOrganizationalUnit6"] = "Firma Organisationseinheit 6";
            replacements["CompanyOrganizationalUnit7"] = "Firma Organisationseinheit 7";
            return replacements;
        }
    }
}
