/*
 * Builds a FlatImportAddressRow from one row of an imported DataTable. Each field is looked up
 * under a list of alternative column names, trimmed, and in most cases passed through
 * MasterdataTextNormalizer. All column access goes through GenericDataRowReader, which matches
 * names case-insensitively, also tries the name with ß written as ss, and logs each distinct
 * missing-column warning once. For a missing string column it yields empty text instead of
 * throwing. The two shorter overloads only resolve the DataRow and delegate to the three-argument
 * overload, which fills the row and then calls IsValid.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities.Profiles;
using System.Data;

namespace valreza.ImportExport.Import
{
    /// <summary>
    /// Maps rows tolerantly, so an absent column produces an empty value rather than an error, and
    /// German and English header spellings are both accepted.
    /// </summary>
    internal class FlatImportAddressRowFactory : IFlatImportAddressRowFactory
    {
        /// <summary>
        /// Static so that the static IsValid can log through it; it is shared by every instance.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(FlatImportAddressRowFactory));

        /// <summary>
        /// Picks the row by position, so an index outside 0 to Rows.Count - 1 makes the Rows
        /// indexer throw before any field is mapped.
        /// </summary>
        public FlatImportAddressRow CreateFlatAddressRow(DataTable senderDataTable, int index, Profile profile)
        {
            DataRow datarow = senderDataTable.Rows[index];

            return CreateFlatAddressRow(senderDataTable, datarow, profile);
        }

        /// <summary>
        /// Uses the row's owning table as the source table, so callers holding only a DataRow need
        /// not pass the table separately.
        /// </summary>
        public FlatImportAddressRow CreateFlatAddressRow(DataRow datarow, Profile profile)
        {
            return CreateFlatAddressRow(datarow.Table, datarow, profile);
        }

        /// <summary>
        /// Reads every field in a fixed order into a new row object, and reuses nameText as a
        /// scratch variable for each value before it is normalized.
        /// </summary>
        public FlatImportAddressRow CreateFlatAddressRow(DataTable senderDataTable, DataRow dataRow, Profile profile)
        {
            FlatImportAddressRow retVal = new FlatImportAddressRow();

            // Determine the name with special handling for company names
            string nameText = GenericDataRowReader.GetFirstNotNullValueFromRow<string>(dataRow, true, "Name", "Firma", "Company", "Nachname",
                "Beschriftung", "Bezeichnung", "Beschreibung", "Description")?.Trim();

            // nameText holds the first listed column whose value is not blank, so an empty Name
            // and a Firma of "ACME" give "ACME". If every existing candidate is blank, the value
            // of the last existing one is kept. If no candidate column exists, null reaches the
            // normalizer because of the ?. on Trim.
            retVal.Name = MasterdataTextNormalizer.NormalizeText(nameText);

            // Only the first existing alias is read, so when both Nummer and Number columns exist,
            // Number is ignored even if Nummer is empty.
            retVal.Nummer = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Nummer", "Number")?.Trim();
            retVal.Nummer2 = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Nummer 2", "Nummer2", "Number 2", "Number2")?.Trim();

            // If no Straße column exists, the reader also tries the name with ß replaced by ss, so
            // a Strasse header is accepted.
            retVal.Straße = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Straße", "Street")?.Trim();

            retVal.PLZ = GenericDataRowReader.GetValueFromRow<string>(dataRow, "PLZ", "Zipcode")?.Trim();
            // The zip code is normalized against the import profile after trimming, so a missing
            // PLZ column reaches NormalizeZipCode as an empty string.
            retVal.PLZ = MasterdataTextNormalizer.NormalizeZipCode(retVal.PLZ, profile);

            // Ort and Land are kept as trimmed text and do not pass through
            // MasterdataTextNormalizer.
            retVal.Ort = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Ort", "City")?.Trim();

            retVal.Land = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Land", "Country")?.Trim();

            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "UmsatzsteuerId", "SalesTaxId")?.Trim();
            retVal.UmsatzsteuerId = MasterdataTextNormalizer.NormalizeText(nameText);

            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Steuernummer", "TaxNumber")?.Trim();
            retVal.Steuernummer = MasterdataTextNormalizer.NormalizeText(nameText);

            // The first IBAN slot also accepts IBAN 1 and IBAN1. Slots 2 to 5 each accept a spaced
            // and an unspaced spelling, and Bankleitzahl and Kontonummer add English aliases in
            // the same pattern.
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "IBAN", "IBAN 1", "IBAN1")?.Trim();
            retVal.IBAN = MasterdataTextNormalizer.NormalizeText(nameText, true);

            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "IBAN 2", "IBAN2")?.Trim();
            retVal.IBAN2 = MasterdataTextNormalizer.NormalizeText(nameText, true);

            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "IBAN 3", "IBAN3")?.Trim();
            retVal.IBAN3 = MasterdataTextNormalizer.NormalizeText(nameText, true);

            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "IBAN 4", "IBAN4")?.Trim();
            retVal.IBAN4 = MasterdataTextNormalizer.NormalizeText(nameText, true);

            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "IBAN 5", "IBAN5")?.Trim();
            retVal.IBAN5 = MasterdataTextNormalizer.NormalizeText(nameText, true);

            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Bankleitzahl", "BankCode")?.Trim();
            retVal.Bankleitzahl = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Bankleitzahl 2", "Bankleitzahl2", "BankCode 2", "BankCode2")?.Trim();
            retVal.Bankleitzahl2 = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Bankleitzahl 3", "Bankleitzahl3", "BankCode 3", "BankCode3")?.Trim();
            retVal.Bankleitzahl3 = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Bankleitzahl 4", "Bankleitzahl4", "BankCode 4", "BankCode4")?.Trim();
            retVal.Bankleitzahl4 = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Bankleitzahl 5", "Bankleitzahl5", "BankCode 5", "BankCode5")?.Trim();
            retVal.Bankleitzahl5 = MasterdataTextNormalizer.NormalizeText(nameText, true);

            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Kontonummer", "AccountNumber")?.Trim();
            retVal.Kontonummer = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Kontonummer 2", "Kontonummer2", "AccountNumber 2", "AccountNumber2")?.Trim();
            retVal.Kontonummer2 = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Kontonummer 3", "Kontonummer3", "AccountNumber 3", "AccountNumber3")?.Trim();
            retVal.Kontonummer3 = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Kontonummer 4", "Kontonummer4", "AccountNumber 4", "AccountNumber4")?.Trim();
            retVal.Kontonummer4 = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Kontonummer 5", "Kontonummer5", "AccountNumber 5", "AccountNumber5")?.Trim();
            retVal.Kontonummer5 = MasterdataTextNormalizer.NormalizeText(nameText, true);

            // Company is read on its own, so a Firma value can appear both here and in Name when
            // the Name column is blank.
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Firma", "Company")?.Trim();
            retVal.Company = MasterdataTextNormalizer.NormalizeText(nameText, true);

            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Telefon", "Phone")?.Trim();
            retVal.Telefon = MasterdataTextNormalizer.NormalizeText(nameText, true);

            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Fax")?.Trim();
            retVal.Fax = MasterdataTextNormalizer.NormalizeText(nameText, true);

            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Email")?.Trim();
            retVal.Email = MasterdataTextNormalizer.NormalizeText(nameText, true);

            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "ExportWert")?.Trim();
            retVal.ExportWert = MasterdataTextNormalizer.NormalizeText(nameText, true);

            // Columns such as Steuerschlüssel, Sachkonto or Projekt that are missing give empty
            // text, because GetValueFromRow turns a missing string value into an empty string.
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Steuerschlüssel", "Steuerschluessel").Trim();
            retVal.TaxCode = MasterdataTextNormalizer.NormalizeText(nameText, true);

            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Sachkonto").Trim();
            retVal.PostingAccount = MasterdataTextNormalizer.NormalizeText(nameText, true);

            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Kostenstelle1").Trim();
            retVal.CostCentre1 = MasterdataTextNormalizer.NormalizeText(nameText, true);

            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Kostenstelle2").Trim();
            retVal.CostCentre2 = MasterdataTextNormalizer.NormalizeText(nameText, true);
            // Kostentraeger is listed as an explicit alias for headers written without the umlaut.
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Kostenträger", "Kostentraeger").Trim();
            retVal.CostObject = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Projekt").Trim();
            retVal.Project = MasterdataTextNormalizer.NormalizeText(nameText, true);

            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Kontierungsmerkmal 1").Trim();
            retVal.AccountingAttribute1 = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Kontierungsmerkmal 2").Trim();
            retVal.AccountingAttribute2 = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Kontierungsmerkmal 3").Trim();
            retVal.AccountingAttribute3 = MasterdataTextNormalizer.NormalizeText(nameText, true);
            // Payment condition and payment type are stored as trimmed raw text, without the
            // normalizer.
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Zahlungskondition").Trim();
            retVal.PaymentCondition = nameText;

            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Zahlungsart").Trim();
            retVal.PaymentType = nameText;

            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Unterdokumenttyp").Trim();
            retVal.SubDoctype = MasterdataTextNormalizer.NormalizeText(nameText, true);


            // The candidate header names for organisational units 2 to 7 come from
            // TableColumnNames, keyed by the unit number.
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(2))?.Trim();
            retVal.CompanyOrganizationvalreZa2 = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(3))?.Trim();
            retVal.CompanyOrganizationvalreZa3 = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(4))?.Trim();
            retVal.CompanyOrganizationvalreZa4 = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(5))?.Trim();
            retVal.CompanyOrganizationvalreZa5 = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(6))?.Trim();
            retVal.CompanyOrganizationvalreZa6 = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(7))?.Trim();
            retVal.CompanyOrganizationvalreZa7 = MasterdataTextNormalizer.NormalizeText(nameText, true);

            // Contacts 1 to 5 are read from the workflow-user column names that TableColumnNames
            // builds for each step number.
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, TableColumnNames.GetWorkflowUserColumnName(1))?.Trim();
            retVal.Ansprechpartner1 = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, TableColumnNames.GetWorkflowUserColumnName(2))?.Trim();
            retVal.Ansprechpartner2 = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, TableColumnNames.GetWorkflowUserColumnName(3))?.Trim();
            retVal.Ansprechpartner3 = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, TableColumnNames.GetWorkflowUserColumnName(4))?.Trim();
            retVal.Ansprechpartner4 = MasterdataTextNormalizer.NormalizeText(nameText, true);
            nameText = GenericDataRowReader.GetValueFromRow<string>(dataRow, TableColumnNames.GetWorkflowUserColumnName(5))?.Trim();
            retVal.Ansprechpartner5 = MasterdataTextNormalizer.NormalizeText(nameText, true);

            // The validity result is not used here, so a row without Nummer is only logged and
            // still returned. Callers that must reject such rows have to call IsValid themselves.
            IsValid(retVal);
            return retVal;
        }

        /// <summary>
        /// A row counts as valid only when Nummer has non-whitespace text. The error message
        /// includes AddressText when it is present, so the failing record can be found in the log.
        /// </summary>
        public static bool IsValid(FlatImportAddressRow row)
        {
            if (string.IsNullOrWhiteSpace(row.Nummer))
            {
                var addressText = row.AddressText;
                if (string.IsNullOrWhiteSpace(addressText))
                {

                    _log.Error("Number and Address is empty");
                }
                else
                {
                    _log.Error("Number for Address: " + addressText + " is empty");
                }
                return false;
            }
            return true;
        }
    }
}
