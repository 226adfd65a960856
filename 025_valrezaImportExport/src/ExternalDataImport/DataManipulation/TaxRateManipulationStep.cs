/*
 * For the tax key import table, tax rate values are formatted first. Then each row updates the tax
 * rate container of its client. After that, three key tables are built and filled with the
 * expected rates from the matching rate/alternative pair of that container. Containers are cached
 * per client id, so the same instance passed to UpdateTaxRate is the one later read for the
 * expected rates. A key table that already exists in the DataSet is merged and reused rather than
 * replaced.
 */
namespace valreza.ImportExport.ExternalDataImport.DataManipulation
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;

    using valreza.ImportExport.DocumentContainerExport.StandardExport;
    using valreza.ImportExport.ExternalDataImport.Model;
    using valreza.ImportExport.Import;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Domain.Entities.Addresses.Clients;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.ValueObjects;

    public class TaxRateManipulationStep : IDataTableManipulationStep
    {
        private readonly ITaxRateService _taxRateService;
        private readonly IDataTableMerger _dataTableMerger;
        private readonly Profile _profile;
        /// <summary>
        /// Keyed by Client.Id and never cleared, so every container stays cached for the whole life
        /// of this step instance.
        /// </summary>
        private readonly Dictionary<int, TaxRateContainer> _taxRateContainers = new Dictionary<int, TaxRateContainer>();

        public TaxRateManipulationStep(IProfileService profileService, ITaxRateService taxRateService, IDataTableMerger dataTableMerger)
        {
            this._taxRateService = taxRateService;
            this._dataTableMerger = dataTableMerger;
            this._profile = profileService.GetDefaultProfile();
        }
        
        public void PerformManipulation(DataSet dataSet, DataTable importTable, BaseDatasourceRowImportModel datasourceRow)
        {
            if (importTable.TableName != TableViewOrFileNames.STEUERSCHLUESSEL)
            {
                return;
            }

            //// format values
            var taxRateHelper = new TaxRateHelper();
            taxRateHelper.FormatTaxRateValue(importTable);
            string keyColumnName;
            var foundKeyColumn = taxRateHelper.GetKeyColumnName(importTable, out keyColumnName);

            // If the key or rate column is missing, the step stops after formatting, and no key
            // tables are created or changed.
            if (!foundKeyColumn)
            {
                return;
            }
            
            string taxRateColumnName;
            var foundTaxRateColumn = taxRateHelper.GetTaxRateColumnName(importTable, out taxRateColumnName);
            if (!foundTaxRateColumn)
            {
                return;
            }
            
            //// update client taxrate value
            foreach (DataRow importDataRow in importTable.Rows)
            {
                // Each row must carry a ClientObject, because GetTaxRateContainer reads its Id.
                var client = importDataRow.Field<Client>("ClientObject");

                var clientTaxRateContainer = this.GetTaxRateContainer(client);

                taxRateHelper.UpdateTaxRate(clientTaxRateContainer, importDataRow, keyColumnName, taxRateColumnName);
            }

            //// create new table and add expected taxrates to those tables
            var defaultCulture = new CultureInfo(1031);
            DataTable importTableForKey;

            // erweiterung von stammdaten (SteuerschlüssselKey1 - SteuerschlüsselKey3)
            importTableForKey = this.GetTaxRateKeyTable(dataSet, importTable, TableViewOrFileNames.TAX_RATE_KEY_1);
            foreach (DataRow importDataRow in importTable.Rows)
            {
                var client = importDataRow.Field<Client>("ClientObject");

                var clientTaxRateContainer = this.GetTaxRateContainer(client);
                taxRateHelper.AddExpectedTaxRatesToTable(
                    importTableForKey,
                    importDataRow,
                    defaultCulture,
                    new[]
                        {
                            clientTaxRateContainer.TaxRate1,
                            clientTaxRateContainer.TaxRate1Alternative
                        });
            }

            // erweiterung von stammdaten (SteuerschlüssselKey1 - SteuerschlüsselKey3)
            importTableForKey = this.GetTaxRateKeyTable(dataSet, importTable, TableViewOrFileNames.TAX_RATE_KEY_2);
            foreach (DataRow importDataRow in importTable.Rows)
            {
                var client = importDataRow.Field<Client>("ClientObject");
                var clientTaxRateContainer = this.GetTaxRateContainer(client);
                taxRateHelper.AddExpectedTaxRatesToTable(
                    importTableForKey,
                    importDataRow,
                    defaultCulture,
                    new[]
                        {
                            clientTaxRateContainer.TaxRate2,
                            clientTaxRateContainer.TaxRate2Alternative
                        });
            }

            // erweiterung von stammdaten (SteuerschlüssselKey1 - SteuerschlüsselKey3)
            importTableForKey = this.GetTaxRateKeyTable(dataSet, importTable, TableViewOrFileNames.TAX_RATE_KEY_3);
            foreach (DataRow importDataRow in importTable.Rows)
            {
                var client = importDataRow.Field<Client>("ClientObject");
                var clientTaxRateContainer = this.GetTaxRateContainer(client);
                taxRateHelper.AddExpectedTaxRatesToTable(
                    importTableForKey,
                    importDataRow,
                    defaultCulture,
                    new[]
                        {
                            clientTaxRateContainer.TaxRate3,
                            clientTaxRateContainer.TaxRate3Alternative
                        });
            }

            // Marks all rows in the DataSet as Unchanged, including the import rows changed by
            // formatting and the new key table rows.
            dataSet.AcceptChanges();
        }

        private DataTable GetTaxRateKeyTable(DataSet dataSet, DataTable importTable, string tableName)
        {
            // Clone copies only the schema, with no rows. In the merge branch this empty copy
            // carries the import table's columns to the merger; otherwise the copy itself is
            // renamed and becomes the new key table.
            var pseudoTable = importTable.Clone();
            if (dataSet.Tables.Contains(tableName) && dataSet.Tables[tableName] != null)
            {
                // merge old table with new content
                this._dataTableMerger.MergeDataTablesWithDataAndColumns(dataSet.Tables[tableName], pseudoTable);
                return dataSet.Tables[tableName];
            }
            else
            {
                // create new table for keys
                pseudoTable.TableName = tableName;
                dataSet.Tables.Add(pseudoTable);
                return pseudoTable;
            }
        }

        /// <summary>
        /// Only the first request for a client id calls the service, using the default profile. Ten
        /// rows spread over two clients therefore cost two service calls for the whole run.
        /// </summary>
        private TaxRateContainer GetTaxRateContainer(Client client)
        {
            if (this._taxRateContainers.ContainsKey(client.Id))
            {
                return this._taxRateContainers[client.Id];
            }
            else
            {
                var taxRateContainer = this._taxRateService.GetTaxRateContainer(this._profile, client);
                this._taxRateContainers.Add(client.Id, taxRateContainer);
                return taxRateContainer;
            }
        }
    }
}
