/*
 * Runs a fixed chain of manipulation steps on one import table, in list order. Every step gets the
 * same data set, table and datasource row, and each sees what the earlier ones changed. The
 * table's changes are accepted at the end.
 */
using System.Collections.Generic;
using System.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.ImportExport.ExternalDataImport.Model;

namespace valreza.ImportExport.ExternalDataImport.DataManipulation
{
    public class DataTableManipulator : IDataTableManipulator
    {
        private readonly IList<IDataTableManipulationStep> _dataTableManipulationSteps;

        public DataTableManipulator(IProfileService profileService, IClientService clientService, ICompanyOrganizationvalreZaService companyOrganizationvalreZaService, ITaxRateService taxRateService, IDataTableMerger dataTableMerger)
        {
            // Order matters. The distributor runs first, so the client step resolves a client for
            // each distributed copy. The client column must exist before orders and delivery notes
            // group on it. The name mapper runs after the distributor, which still sees the
            // MANDANTEN name, and before the steps that check renamed table names.
            _dataTableManipulationSteps = new List<IDataTableManipulationStep>
            {
                new CompanyOrganizationvalreZaDistributorManipulationStep(companyOrganizationvalreZaService),
                new CreateAndSetClientObjectColumnForTableManipulationStep(clientService),
                new DataTableNameMapperManipulationStep(),
                new SupplierPrefixManipulationStep(profileService),
                new FillAdditionalTablesForSenderManipulationStep(),
                new FillTablesForJobReferenceManipulationStep(dataTableMerger),
                new CreateOrdersFromOrderPositionsIfNotExistsManipulationStep(),
                new CreateDeliveryNoteFromDeliveryPositionsIfNotExistsManipulationStep(),
                new TaxRateManipulationStep(profileService, taxRateService, dataTableMerger)
            };
        }

        public void PerformManipulations(DataSet dataSet, DataTable dataTable, BaseDatasourceRowImportModel datasourceRow)
        {
            foreach (var dataTableManipulationStep in _dataTableManipulationSteps)
            {
                dataTableManipulationStep.PerformManipulation(dataSet, dataTable, datasourceRow);
            }

            // Runs after all steps, so rows left Added or Modified by them become Unchanged. An
            // exception in any step stops the chain and skips this.
            dataTable.AcceptChanges();
        }
    }
}
