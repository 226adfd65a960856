/*
 * Prefixes the supplier number of each creditor, debtor and form import row with a code from the
 * default profile's custom settings, chosen per client. The fallbacks are "K", "D" and "F". The
 * profile is fetched once in the constructor, and every GetPrefix call reads from that same
 * object. Each row's ClientObject supplies the external client number that selects a
 * client-specific setting over the global one.
 */
namespace valreza.ImportExport.ExternalDataImport.DataManipulation
{
    using System.Data;

    using valreza.CaptureThis.Common.Profiles;
    using valreza.ImportExport.ExternalDataImport.Model;
    using valreza.ImportExport.Import;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Domain.Entities.Addresses.Clients;
    using valreza.Learning.Domain.Entities.Profiles;

    public class SupplierPrefixManipulationStep : IDataTableManipulationStep
    {
        private readonly Profile _profile;

        public SupplierPrefixManipulationStep(IProfileService profileService)
        {
            this._profile = profileService.GetDefaultProfile();
        }

        public void PerformManipulation(DataSet dataSet, DataTable importTable, BaseDatasourceRowImportModel datasourceRow)
        {
            if (importTable.TableName != TableViewOrFileNames.KREDITOREN
                && importTable.TableName != TableViewOrFileNames.DEBITOREN
                && importTable.TableName != TableViewOrFileNames.FORMULARE)
            {
                // no work to do
                return;
            }

            DataColumn numberColumn = null;
            // If a table has both columns, "Number" wins because it is checked second.
            if (importTable.Columns.Contains("Nummer"))
            {
                numberColumn = importTable.Columns["Nummer"];
            }
            if (importTable.Columns.Contains("Number"))
            {
                numberColumn = importTable.Columns["Number"];
            }

            if (numberColumn == null)
            {
                // no column found which contains the supplier numbers
                return;
            }

            // bearbeitung der daten
            foreach (DataRow row in importTable.Rows)
            {
                // Every row must carry a ClientObject, since its ExternalNumber is read without a
                // null check.
                Client matchedClient = row.Field<Client>("ClientObject");
                string prefix = GetPrefix(importTable.TableName, matchedClient.ExternalNumber);
                // An empty or whitespace prefix leaves the number unchanged.
                if (!string.IsNullOrWhiteSpace(prefix))
                {
                    // A null cell becomes an empty string here, so the result is just the prefix.
                    // With prefix "K" and number 1000 the stored value is "K1000"; running the
                    // step again on the same rows would give "KK1000".
                    var fieldValue = row[numberColumn]?.ToString() + string.Empty;
                    row.SetField(numberColumn, prefix + fieldValue);
                }
            }
        }

        /// <summary>
        /// Table names map to setting keys: creditor names (KREDITOREN, LIEFERANTEN) to the
        /// creditor prefix, debtor names (DEBITOREN, KUNDEN) to the debtor prefix, and FORMULARE to
        /// the form prefix. Any other name yields null, which the caller treats as no prefix.
        /// </summary>
        private string GetPrefix(string dataTableTableName, string externalClientNumer)
        {
            if (dataTableTableName == TableViewOrFileNames.KREDITOREN || dataTableTableName == TableViewOrFileNames.LIEFERANTEN)
            {
                return this._profile.GetCustomSettingValueForClientOrGlobal<string>(
                    ProfileCustomSettingConstants.CREDITOR_PREFIX,
                    "K",
                    externalClientNumer);
            }

            if (dataTableTableName == TableViewOrFileNames.DEBITOREN || dataTableTableName == TableViewOrFileNames.KUNDEN)
            {
                return this._profile.GetCustomSettingValueForClientOrGlobal<string>(
                    ProfileCustomSettingConstants.DEBITOR_PREFIX,
                    "D",
                    externalClientNumer);
            }

            if (dataTableTableName == TableViewOrFileNames.FORMULARE)
            {
                return this._profile.GetCustomSettingValueForClientOrGlobal<string>(
                    ProfileCustomSettingConstants.FORMULAR_PREFIX,
                    "F",
                    externalClientNumer);
            }

            return null;
        }
    }
}
