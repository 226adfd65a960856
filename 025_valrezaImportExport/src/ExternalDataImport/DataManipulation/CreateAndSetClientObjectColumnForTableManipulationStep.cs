/*
 * For each import row, looks up the client for the row's level-3 unit and stores it in a typed
 * ClientObject column, which the order and delivery-note steps later group on. The first non-null
 * value among the level-3 column names is used, and a missing value falls back to the global
 * client id.
 */
using System;
using System.Data;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.ImportExport.Import;

namespace valreza.ImportExport.ExternalDataImport.DataManipulation
{
    public class CreateAndSetClientObjectColumnForTableManipulationStep : IDataTableManipulationStep
    {
        private readonly IClientService _clientService;

        public CreateAndSetClientObjectColumnForTableManipulationStep(IClientService clientService)
        {
            _clientService = clientService;
        }

        public void PerformManipulation(DataSet dataSet, DataTable importTable, BaseDatasourceRowImportModel datasourceRow)
        {
            if (!importTable.Columns.Contains("ClientObject"))
            {
                importTable.Columns.Add("ClientObject", typeof(Client));
            }

            foreach (DataRow row in importTable.Rows)
            {
                var externalCompanyOrganizationalUnit3 = GenericDataRowReader.GetFirstNotNullValueFromRow<string>(row, false, TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(3)) ?? Client.ValbeNorlientId.ToString();

                // The global id maps to the static Client.ValbeNorlient without a service call.
                // Any other value is looked up by external number, once per row, with no caching
                // between rows.
                Client client = externalCompanyOrganizationalUnit3 == Client.ValbeNorlientId.ToString() ? Client.ValbeNorlient : _clientService.GetByExternalNumber(externalCompanyOrganizationalUnit3);

                row.SetField("ClientObject", client);
            }
        }
    }
}
