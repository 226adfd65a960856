/*
 * Builds a FlatImportAddressRow from one DataTable row using fixed column names, one per field.
 * The only alternatives are IBAN1 and the Workflowschritt user columns. Nummer and Name are read
 * unconditionally, while every other field is read only when the table contains its column, so an
 * absent column leaves the property unset. Cell values are converted with ToString, so a DBNull
 * cell becomes an empty string. Only some fields are trimmed or normalized, and no validity check
 * or logging is done.
 */
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Entities.Profiles;
using System;
using System.Data;

namespace valreza.ImportExport.Import
{
    internal class FlatImportAddressRowFactoryPre411 : IFlatImportAddressRowFactory
    {
        /// <summary>
        /// An index outside the table makes Rows[index] throw before any field is read.
        /// </summary>
        public FlatImportAddressRow CreateFlatAddressRow(DataTable senderDataTable, int index, Profile profile)
        {
            DataRow datarow = senderDataTable.Rows[index];

            return CreateFlatAddressRow(senderDataTable, datarow, profile);
        }

        /// <summary>
        /// Passes the row's owning table, so the column checks below run against the table the row
        /// came from.
        /// </summary>
        public FlatImportAddressRow CreateFlatAddressRow(DataRow datarow, Profile profile)
        {
            return CreateFlatAddressRow(datarow.Table, datarow, profile);
        }

        /// <summary>
        /// Fields are assigned in order, and where two columns feed one property, the later
        /// assignment wins.
        /// </summary>
        public FlatImportAddressRow CreateFlatAddressRow(DataTable senderDataTable, DataRow datarow, Profile profile)
        {
            var retVal = new FlatImportAddressRow();

            // Nummer and Name have no Contains guard, so a table lacking either column makes the
            // DataRow indexer throw. Only Nummer and Nummer2 are trimmed here.
            retVal.Nummer = (datarow["Nummer"]?.ToString() ?? "").Trim();
            if (senderDataTable.Columns.Contains("Nummer2")) retVal.Nummer2 = (datarow["Nummer2"]?.ToString() ?? "").Trim();
            retVal.Name = MasterdataTextNormalizer.NormalizeText(datarow["Name"]?.ToString() ?? "");
            // Straße, Ort, Land, Telefon, Fax, Email and ExportWert are copied as text without
            // trimming or normalizing.
            if (senderDataTable.Columns.Contains("Straße")) retVal.Straße = datarow["Straße"]?.ToString() ?? "";
            if (senderDataTable.Columns.Contains("PLZ"))
            {
                retVal.PLZ = datarow["PLZ"]?.ToString() ?? "";
                // The zip code is normalized against the profile, but only when a PLZ column
                // exists.
                retVal.PLZ = MasterdataTextNormalizer.NormalizeZipCode(retVal.PLZ, profile);
            }
            if (senderDataTable.Columns.Contains("Ort")) retVal.Ort = datarow["Ort"]?.ToString() ?? "";
            if (senderDataTable.Columns.Contains("Land")) retVal.Land = datarow["Land"]?.ToString() ?? "";
            if (senderDataTable.Columns.Contains("Telefon")) retVal.Telefon = datarow["Telefon"]?.ToString() ?? "";
            if (senderDataTable.Columns.Contains("Fax")) retVal.Fax = datarow["Fax"]?.ToString() ?? "";
            if (senderDataTable.Columns.Contains("UmsatzsteuerId")) retVal.UmsatzsteuerId = MasterdataTextNormalizer.NormalizeText(datarow["UmsatzsteuerId"]?.ToString() ?? "", true);
            if (senderDataTable.Columns.Contains("Steuernummer")) retVal.Steuernummer = MasterdataTextNormalizer.NormalizeText(datarow["Steuernummer"]?.ToString() ?? "", true);
            // IBAN1 is read only when there is no IBAN column. If both exist, IBAN wins and IBAN1
            // is ignored.
            if (senderDataTable.Columns.Contains("IBAN")) { retVal.IBAN = MasterdataTextNormalizer.NormalizeText(datarow["IBAN"]?.ToString() ?? "", true); }
            else if (senderDataTable.Columns.Contains("IBAN1")) { retVal.IBAN = MasterdataTextNormalizer.NormalizeText(datarow["IBAN1"]?.ToString() ?? "", true); }
            // The further IBAN, Bankleitzahl and Kontonummer slots accept only the unspaced names
            // such as IBAN2, so a header written as IBAN 2 is not read.
            if (senderDataTable.Columns.Contains("IBAN2")) retVal.IBAN2 = MasterdataTextNormalizer.NormalizeText(datarow["IBAN2"]?.ToString() ?? "", true);
            if (senderDataTable.Columns.Contains("IBAN3")) retVal.IBAN3 = MasterdataTextNormalizer.NormalizeText(datarow["IBAN3"]?.ToString() ?? "", true);
            if (senderDataTable.Columns.Contains("IBAN4")) retVal.IBAN4 = MasterdataTextNormalizer.NormalizeText(datarow["IBAN4"]?.ToString() ?? "", true);
            if (senderDataTable.Columns.Contains("IBAN5")) retVal.IBAN5 = MasterdataTextNormalizer.NormalizeText(datarow["IBAN5"]?.ToString() ?? "", true);
            if (senderDataTable.Columns.Contains("Bankleitzahl")) retVal.Bankleitzahl = MasterdataTextNormalizer.NormalizeText(datarow["Bankleitzahl"]?.ToString() ?? "", true);
            if (senderDataTable.Columns.Contains("Bankleitzahl2")) retVal.Bankleitzahl2 = MasterdataTextNormalizer.NormalizeText(datarow["Bankleitzahl2"]?.ToString() ?? "", true);
            if (senderDataTable.Columns.Contains("Bankleitzahl3")) retVal.Bankleitzahl3 = MasterdataTextNormalizer.NormalizeText(datarow["Bankleitzahl3"]?.ToString() ?? "", true);
            if (senderDataTable.Columns.Contains("Bankleitzahl4")) retVal.Bankleitzahl4 = MasterdataTextNormalizer.NormalizeText(datarow["Bankleitzahl4"]?.ToString() ?? "", true);
            if (senderDataTable.Columns.Contains("Bankleitzahl5")) retVal.Bankleitzahl5 = MasterdataTextNormalizer.NormalizeText(datarow["Bankleitzahl5"]?.ToString() ?? "", true);
            if (senderDataTable.Columns.Contains("Kontonummer")) retVal.Kontonummer = MasterdataTextNormalizer.NormalizeText(datarow["Kontonummer"]?.ToString() ?? "", true);
            if (senderDataTable.Columns.Contains("Kontonummer2")) retVal.Kontonummer2 = MasterdataTextNormalizer.NormalizeText(datarow["Kontonummer2"]?.ToString() ?? "", true);
            if (senderDataTable.Columns.Contains("Kontonummer3")) retVal.Kontonummer3 = MasterdataTextNormalizer.NormalizeText(datarow["Kontonummer3"]?.ToString() ?? "", true);
            if (senderDataTable.Columns.Contains("Kontonummer4")) retVal.Kontonummer4 = MasterdataTextNormalizer.NormalizeText(datarow["Kontonummer4"]?.ToString() ?? "", true);
            if (senderDataTable.Columns.Contains("Kontonummer5")) retVal.Kontonummer5 = MasterdataTextNormalizer.NormalizeText(datarow["Kontonummer5"]?.ToString() ?? "", true);
            if (senderDataTable.Columns.Contains("Email")) retVal.Email = datarow["Email"]?.ToString() ?? "";
            if (senderDataTable.Columns.Contains("ExportWert")) retVal.ExportWert = datarow["ExportWert"]?.ToString() ?? "";
            if (senderDataTable.Columns.Contains("Ansprechpartner1")) retVal.Ansprechpartner1 = datarow["Ansprechpartner1"]?.ToString() ?? "";
            if (senderDataTable.Columns.Contains("Ansprechpartner2")) retVal.Ansprechpartner2 = datarow["Ansprechpartner2"]?.ToString() ?? "";
            if (senderDataTable.Columns.Contains("Ansprechpartner3")) retVal.Ansprechpartner3 = datarow["Ansprechpartner3"]?.ToString() ?? "";
            // When present, the workflow-user columns overwrite Ansprechpartner1 to 3 because they
            // come later. For example, Ansprechpartner1 = "A" and Workflowschritt 1 Benutzer = "B"
            // give "B", and an empty workflow cell gives an empty string.
            if (senderDataTable.Columns.Contains("Workflowschritt 1 Benutzer")) retVal.Ansprechpartner1 = datarow["Workflowschritt 1 Benutzer"]?.ToString() ?? "";
            if (senderDataTable.Columns.Contains("Workflowschritt 2 Benutzer")) retVal.Ansprechpartner2 = datarow["Workflowschritt 2 Benutzer"]?.ToString() ?? "";
            if (senderDataTable.Columns.Contains("Workflowschritt 3 Benutzer")) retVal.Ansprechpartner3 = datarow["Workflowschritt 3 Benutzer"]?.ToString() ?? "";
            // Contacts 4 and 5 have no workflow-user alternative.
            if (senderDataTable.Columns.Contains("Ansprechpartner4")) retVal.Ansprechpartner4 = datarow["Ansprechpartner4"]?.ToString() ?? "";
            if (senderDataTable.Columns.Contains("Ansprechpartner5")) retVal.Ansprechpartner5 = datarow["Ansprechpartner5"]?.ToString() ?? "";
            // The row is returned without checking Nummer, so a blank Nummer passes through.
            return retVal;
        }
    }
}
