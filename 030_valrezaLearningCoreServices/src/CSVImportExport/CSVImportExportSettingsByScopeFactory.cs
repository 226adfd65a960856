/*
 * Builds the preset CSV import/export configurations, one for each DefaultSettingsScope value that
 * the switch handles. GetDefaultSettings is the only public entry point. It picks a private
 * builder for the scope, and each builder returns a newly constructed CSVImportExportSettings with
 * a description, structure options and column-to-property mappings added one AddField call at a
 * time. The dispatcher then stamps the scope onto the result. Builders share no state, so calls
 * can happen in any order and each caller gets its own instance to change.
 */
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.Exceptionhandling.Exceptions;

namespace valreza.Learning.Core.Services.CSVImportExport
{
    public class CSVImportExportSettingsByScopeFactory
    {
        /// <summary>
        /// Picks the builder that matches the scope. For example,
        /// DefaultSettingsScope.AsciiWithNumber goes to GetDefaultSettingsAsciiWithNumber, which
        /// gives a tab-separated layout that starts with a Nummer column, and then Scope is set to
        /// AsciiWithNumber.
        /// </summary>
        public static CSVImportExportSettings GetDefaultSettings(DefaultSettingsScope scope)
        {
            CSVImportExportSettings settings;
            switch (scope)
            {
                case DefaultSettingsScope.Adresses:
                    settings = GetDefaultSettingsCustomerOrSupplier();
                    break;
                case DefaultSettingsScope.Accounts:
                    settings = GetDefaultSettingsAccounts();
                    break;
                case DefaultSettingsScope.VATCodes:
                    settings = GetDefaultSettingsVATCodes();
                    break;
                case DefaultSettingsScope.AccountingRecords:
                    settings = GetDefaultSettingsAccountingRecords();
                    break;
                case DefaultSettingsScope.AsciiAddresses:
                    settings = GetDefaultSettingsAsciiAddresses();
                    break;
                case DefaultSettingsScope.AsciiWithoutNumber:
                    settings = GetDefaultSettingsAsciiWithoutNumber();
                    break;
                case DefaultSettingsScope.AsciiWithNumber:
                    settings = GetDefaultSettingsAsciiWithNumber();
                    break;
                case DefaultSettingsScope.AccountsAscii:
                    settings = GetDefaultSettingsAccountsAscii();
                    break;
                // Any scope without a case here throws, including an enum member added later. A
                // new scope therefore needs both a case and a builder.
                default:
                    throw new CSVConfigurationException("Bitte geben Sie den Typ der Standardkonfiguration an");
            }

            // Scope is set here once, so no builder has to set it. Without this line the returned
            // settings would keep whatever Scope the CSVImportExportSettings constructor gives
            // them.
            settings.Scope = scope;

            return settings;
        }

        /// <summary>
        /// Standardkonfiguration für Ascii-Import
        /// </summary>
        private static CSVImportExportSettings GetDefaultSettingsAsciiAddresses()
        {
            // Semicolon-separated with quoted text fields and a header row, like the standard
            // address preset. The column headers differ, though: "Konto" maps to ExternalNumber
            // and "Postleitzahl" to Zip, so both presets fill the same properties from differently
            // named columns.
            CSVImportExportSettings settings = new CSVImportExportSettings
            {
                Description = "Torderel Ascii - Kreditoren/Debitoren",
                StructureSettings =
                {
                    HasTorderelImportHeader = false,
                    HasFieldHeader = true,
                    TextFieldChar = '"',
                    EndsWithSeparator = false,
                    FieldSeparator = ';',
                }
            };
            settings.FieldSettings.AddField("Konto", "ExternalNumber");
            settings.FieldSettings.AddField("Name (Adressattyp Unternehmen)", "Name");
            settings.FieldSettings.AddField("Postleitzahl", "Zip");
            settings.FieldSettings.AddField("Ort", "City");
            settings.FieldSettings.AddField("Straße", "Street");
            settings.FieldSettings.AddField("Bankleitzahl 1", "BankCode");
            settings.FieldSettings.AddField("Bank-Kontonummer 1", "AccountNo");
            settings.FieldSettings.AddField("IBAN-Nr. 1", "Iban");
            settings.FieldSettings.AddField("Telefon","Phone");
            settings.FieldSettings.AddField("Fax","Fax");
            settings.FieldSettings.AddField("EU-UStID","VatId");
            settings.FieldSettings.AddField("Steuernummer", "TaxNo");
            return settings;
        }

        /// <summary>
        /// Standardkonfiguration für den Import/Export der Kreditoren/Debitoren
        /// </summary>
        private static CSVImportExportSettings GetDefaultSettingsCustomerOrSupplier()
        {
            // Same structure options as the ASCII address preset. This one adds a second number
            // column (Nummer2) and an EMail column, and has no column for Name of the
            // "Adressattyp" form.
            CSVImportExportSettings settings = new CSVImportExportSettings
            {
                Description = "Standard - Kreditoren/Debitoren",
                StructureSettings =
                {
                    HasTorderelImportHeader = false,
                    HasFieldHeader = true,
                    TextFieldChar = '"',
                    EndsWithSeparator = false,
                    FieldSeparator = ';',
                }
            };
            settings.FieldSettings.AddField("Nummer", "ExternalNumber");
            // Every column except Nummer and Name is added with null and true as two extra
            // arguments. The ASCII address presets never pass them.
            settings.FieldSettings.AddField("Nummer2", "ExternalNumber2", null, true);
            settings.FieldSettings.AddField("Name", "Name");
            settings.FieldSettings.AddField("Straße", "Street", null, true);
            settings.FieldSettings.AddField("PLZ", "Zip", null, true);
            settings.FieldSettings.AddField("Ort", "City", null, true);
            settings.FieldSettings.AddField("Telefon", "Phone", null, true);
            settings.FieldSettings.AddField("Fax", "Fax", null, true);
            settings.FieldSettings.AddField("UmsatzsteuerId", "VatId", null, true);
            settings.FieldSettings.AddField("Steuernummer", "TaxNo", null, true);
            settings.FieldSettings.AddField("IBAN", "Iban", null, true);
            settings.FieldSettings.AddField("Bankleitzahl", "BankCode", null, true);
            settings.FieldSettings.AddField("Kontonummer", "AccountNo", null, true);
            settings.FieldSettings.AddField("EMail", "EMail", null, true);
            return settings;
        }

        /// <summary>
        /// Standardkonfiguration für den Import/Export des Sachkontenstamms
        /// </summary>
        private static CSVImportExportSettings GetDefaultSettingsAccountsAscii()
        {
            // Shares its description and structure with GetDefaultSettingsAccounts. It differs by
            // having a leading Aktiv column, using the header "Kontobeschriftung" instead of
            // "Beschriftung", and having no search-text column.
            CSVImportExportSettings settings = new CSVImportExportSettings
            {
                Description = "Standard - Sachkonten",
                StructureSettings =
                {
                    HasTorderelImportHeader = false,
                    HasFieldHeader = true,
                    TextFieldChar = '"',
                    EndsWithSeparator = false,
                    FieldSeparator = ';',
                }
            };
            // This is the only mapping in the factory given a third argument, the string "True".
            settings.FieldSettings.AddField("Aktiv", "IsActive", "True");
            settings.FieldSettings.AddField("Konto", "AccountNo");
            settings.FieldSettings.AddField("Kontobeschriftung", "AccountDescription");

            return settings;
        }


        /// <summary>
        /// Standardkonfiguration für den Import/Export des Sachkontenstamms
        /// </summary>
        private static CSVImportExportSettings GetDefaultSettingsAccounts()
        {
            CSVImportExportSettings settings = new CSVImportExportSettings
            {
                Description = "Standard - Sachkonten",
                StructureSettings =
                {
                    HasTorderelImportHeader = false,
                    HasFieldHeader = true,
                    TextFieldChar = '"',
                    EndsWithSeparator = false,
                    FieldSeparator = ';',
                }
            };
            settings.FieldSettings.AddField("Konto", "AccountNo");
            settings.FieldSettings.AddField("Beschriftung", "AccountDescription");
            settings.FieldSettings.AddField("Suchtexte", "SearchText");

            return settings;
        }

        /// <summary>
        /// Standardkonfiguration für den Import/Export von Kostenstellen
        /// </summary>
        private static CSVImportExportSettings GetDefaultSettingsCostCentre()
        {
            // Uses the same layout as the accounts preset. The Kostenstelle column maps onto
            // AccountNo and the description onto AccountDescription, so cost centres reuse the
            // account properties.
            CSVImportExportSettings settings = new CSVImportExportSettings
            {
                Description = "Standard - Sachkonten",
                StructureSettings =
                {
                    HasTorderelImportHeader = false,
                    HasFieldHeader = true,
                    TextFieldChar = '"',
                    EndsWithSeparator = false,
                    FieldSeparator = ';',
                }
            };
            settings.FieldSettings.AddField("Kostenstelle", "AccountNo");
            settings.FieldSettings.AddField("Beschriftung", "AccountDescription");
            settings.FieldSettings.AddField("Suchtexte", "SearchText");

            return settings;
        }

        /// <summary>
        /// Standardkonfiguration für den Import/Export der Buchungssätze
        /// </summary>
        private static CSVImportExportSettings GetDefaultSettingsAccountingRecords()
        {
            // No TextFieldChar is set here, so quoting follows whatever default
            // CSVImportExportSettings carries. This preset also has no quote character configured,
            // unlike the semicolon presets above.
            CSVImportExportSettings settings = new CSVImportExportSettings
            {
                Description = "Standard - Buchungssätze",
                StructureSettings =
                {
                    HasTorderelImportHeader = false, 
                    HasFieldHeader = true,
                    EndsWithSeparator = false,
                    FieldSeparator = ';',
                }
            };
            settings.FieldSettings.AddField("Konto", "");
            settings.FieldSettings.AddField("Gegenkonto", "");
            settings.FieldSettings.AddField("Währung", "");
            settings.FieldSettings.AddField("Umsatz", "");
            settings.FieldSettings.AddField("BU", "");
            settings.FieldSettings.AddField("Datum", "");
            settings.FieldSettings.AddField("Belegfeld 1", "");
            settings.FieldSettings.AddField("Belegfeld 2", "");
            settings.FieldSettings.AddField("Kostfeld 1", "");
            settings.FieldSettings.AddField("Kostfeld 2", "");
            settings.FieldSettings.AddField("Buchungstext", "");
            settings.FieldSettings.AddField("Art", "");
            settings.FieldSettings.AddField("Inhalt", "");

            return settings;
        }

        /// <summary>
        /// Standardkonfiguration für den Import/Export der Umsatzsteuersätze
        /// </summary>
        private static CSVImportExportSettings GetDefaultSettingsVATCodes()
        {
            // The only non-address preset that separates fields with a tab instead of a semicolon.
            // It still quotes text fields with double quotes.
            CSVImportExportSettings settings = new CSVImportExportSettings
            {
                Description = "Standard - Umsazusteuersätze",
                StructureSettings =
                {
                    HasTorderelImportHeader = false,
                    HasFieldHeader = true,
                    TextFieldChar = '"',
                    EndsWithSeparator = false,
                    FieldSeparator = '\t',
                }
            };
            settings.FieldSettings.AddField("Schlüssel", "TaxRateKey");
            settings.FieldSettings.AddField("Steuersatz", "Value");
            settings.FieldSettings.AddField("Bezeichnung", "Text");
            settings.FieldSettings.AddField("Suchtexte", "Suchtexte");

            return settings;
        }

        /// <summary>
        /// Standardkonfiguration für den Import/Export von Lieferantenadressen/Kundenadressen
        /// </summary>
        private static CSVImportExportSettings GetDefaultSettingsAsciiWithoutNumber()
        {
            // Tab-separated with no TextFieldChar set. Without a number column, ExternalNumber is
            // never mapped, so imported addresses carry no external number from the file.
            CSVImportExportSettings settings = new CSVImportExportSettings
            {
                Description = "Adresses Ascii - Kreditoren/Debitoren",
                StructureSettings =
                {
                    HasTorderelImportHeader = false,
                    HasFieldHeader = true,
                    EndsWithSeparator = false,
                    FieldSeparator = '\t',
                }
            };
            settings.FieldSettings.AddField("Name", "Name");
            settings.FieldSettings.AddField("PLZ", "Zip");
            settings.FieldSettings.AddField("Ort", "City");
            settings.FieldSettings.AddField("Straße", "Street");
            settings.FieldSettings.AddField("BLZ", "BankCode");
            settings.FieldSettings.AddField("Kontonummer", "AccountNo");
            settings.FieldSettings.AddField("Telefon", "Phone");
            settings.FieldSettings.AddField("Fax", "Fax");
            settings.FieldSettings.AddField("USTID", "VatId");
            settings.FieldSettings.AddField("Steuernummer", "TaxNo");

            return settings;
        }

        /// <summary>
        /// Standardkonfiguration für den Import/Export von Lieferantenadressen/Kundenadressen mit Nummer
        /// </summary>
        private static CSVImportExportSettings GetDefaultSettingsAsciiWithNumber()
        {
            // Identical to the without-number preset, description included, apart from the leading
            // Nummer column mapped to ExternalNumber. Keep the two field lists in step when
            // changing either one.
            CSVImportExportSettings settings = new CSVImportExportSettings
            {
                Description = "Adresses Ascii - Kreditoren/Debitoren",
                StructureSettings =
                {
                    HasTorderelImportHeader = false,
                    HasFieldHeader = true,
                    EndsWithSeparator = false,
                    FieldSeparator = '\t',
                }
            };
            settings.FieldSettings.AddField("Nummer", "ExternalNumber");
            settings.FieldSettings.AddField("Name", "Name");
            settings.FieldSettings.AddField("PLZ", "Zip");
            settings.FieldSettings.AddField("Ort", "City");
            settings.FieldSettings.AddField("Straße", "Street");
            settings.FieldSettings.AddField("BLZ", "BankCode");
            settings.FieldSettings.AddField("Kontonummer", "AccountNo");
            settings.FieldSettings.AddField("Telefon", "Phone");
            settings.FieldSettings.AddField("Fax", "Fax");
            settings.FieldSettings.AddField("USTID", "VatId");
            settings.FieldSettings.AddField("Steuernummer", "TaxNo");

            return settings;
        }
    }
}
