/*
 * Runs one import of external master data: the rows of one or more datasources are optionally
 * filtered by table, loaded into a DataSet, and each non-empty table is sent to a table-specific
 * importer. All three public overloads end in the list-based overload, so every run builds one
 * report, loads data once and runs the post-import tasks once. Progress is sent per datasource row
 * through ObjectId: 0 before loading and 100 after the post-import tasks. The supplier and
 * value-list importers write into the same report instance.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.ImportExport.Import;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;

namespace valreza.ImportExport.ExternalDataImport
{
    public class ExternalDataImportService : IExternalDataImportService
    {
        private readonly IDataLoader _dataLoader;
        private readonly ISupplierImporter _supplierImporter;
        private readonly IValueListImporter _valueListImporter;

        private readonly IExternalDataImportProgressService _externalDataImportProgressService;
        private readonly IClientSynchronizer _clientSynchronizer;
        private readonly IProfileService _profileService;

        public ExternalDataImportService(
            IDataLoader dataLoader,
            ISupplierImporter supplierImporter,
            IValueListImporter valueListImporter,
            IExternalDataImportProgressService externalDataImportProgressService,
            IClientSynchronizer clientSynchronizer,
            IProfileService profileService)
        {
            _dataLoader = dataLoader;
            _supplierImporter = supplierImporter;
            _valueListImporter = valueListImporter;
            _externalDataImportProgressService = externalDataImportProgressService;
            _clientSynchronizer = clientSynchronizer;
            _profileService = profileService;
        }

        /// <summary>
        /// Forwards only this datasource's rows, so the run behaves exactly like the list overload
        /// with one datasource.
        /// </summary>
        public CommonDataExchangeReport ImportExternalData(IDatasourceImportModel datasource, ImportMasterDataConfig importMasterDataConfig = null, bool deleteNonExistingRows = false)
        {
            return ImportExternalData(datasource.DatasourceRows, importMasterDataConfig, deleteNonExistingRows);
        }

        /// <summary>
        /// Flattens the rows of all datasources, in enumeration order, into one list so a single
        /// load, report and progress cycle covers them.
        /// </summary>
        public CommonDataExchangeReport ImportExternalData(IEnumerable<IDatasourceImportModel> datasources, ImportMasterDataConfig importMasterDataConfig = null, bool deleteNonExistingRows = false)
        {
            var baseDatasourceRows = new List<BaseDatasourceRowImportModel>();

            foreach (var datasource in datasources)
            {
                baseDatasourceRows.AddRange(datasource.DatasourceRows);
            }

            return ImportExternalData(baseDatasourceRows, importMasterDataConfig, deleteNonExistingRows);
        }

        public CommonDataExchangeReport ImportExternalData(IList<BaseDatasourceRowImportModel> baseDatasourceRows, ImportMasterDataConfig importMasterDataConfig = null, bool deleteNonExistingRows = false)
        {
            // A null config is replaced by a default instance, so the table filter and post-import
            // tasks below can use it without null checks.
            if (importMasterDataConfig == null)
            {
                importMasterDataConfig = new ImportMasterDataConfig();
            }

            // An empty ImportTablesToSync means "import every table"; otherwise only rows whose
            // ImportTable is listed remain, e.g. a list with one table name keeps just that
            // table's rows.
            if (importMasterDataConfig.ImportTablesToSync.Count > 0)
            {
                baseDatasourceRows = baseDatasourceRows.Where(row => importMasterDataConfig.ImportTablesToSync.Contains(row.ImportTable)).ToList();
            }

            var report = new CommonDataExchangeReport(null);
            // Sent after filtering, so rows excluded by ImportTablesToSync never get progress from
            // this run.
            SendProgressForRows(baseDatasourceRows, 0);

            DataSet dataSet = _dataLoader.LoadData(baseDatasourceRows);

            foreach (DataTable dataTable in dataSet.Tables)
            {
                // Empty tables are skipped, so no importer runs with zero rows and no sync or
                // delete runs for them.
                if (dataTable.Rows.Count == 0)
                {
                    continue;
                }

                // Supplier tables go only to the supplier importer and are never synced as value
                // lists.
                if (IsSupplierTable(dataTable.TableName))
                {
                    _supplierImporter.ImportSuppliers(dataTable, report, deleteNonExistingRows, baseDatasourceRows);
                }
                else
                {
                    // For this table, clients are imported first and the same table is then still
                    // synced as a value list below, so both steps run on it.
                    if (dataTable.TableName == "FIRMAORGANISATIONSEBENE3")
                    {
                        _clientSynchronizer.ImportClients(dataTable);
                    }

                    _valueListImporter.SyncDataTable(dataTable, report, deleteNonExistingRows, baseDatasourceRows);
                }
            }

            // Post-import tasks run once after all tables, with the default profile and the
            // possibly defaulted config.
            var profile = _profileService.GetDefaultProfile();
            MasterDataSyncBase.PostImportTasks(profile, importMasterDataConfig, report);

            // Sends 100 to the same filtered rows that got 0 above.
            SendProgressForRows(baseDatasourceRows, 100);

            return report;
        }

        private void SendProgressForRows(IEnumerable<BaseDatasourceRowImportModel> baseDatasourceRows, int progress)
        {
            foreach (var datasourceRows in baseDatasourceRows)
            {
                _externalDataImportProgressService.SendProgress(datasourceRows.ObjectId, progress);
            }
        }

        /// <summary>
        /// Exactly these three table names count as supplier tables; any other name goes down the
        /// value-list path.
        /// </summary>
        private static bool IsSupplierTable(string tableName)
        {
            return tableName == TableViewOrFileNames.DEBITOREN || tableName == TableViewOrFileNames.KREDITOREN || tableName == TableViewOrFileNames.FORMULARE;
        }
    }
}
