/*
 * Checks the master-data import path from temporary CSV files and in-memory tables into value
 * lists, suppliers and clients, with fake services standing at the persistence boundary.
 * WriteCostCentres writes a two-row KOSTENSTELLEN.csv and binds a column-name converter that
 * returns its first argument unchanged; the import test and the value-list sync both read from it.
 * The DataTableManipulator tests build DataTables in memory and check what PerformManipulations
 * leaves in the DataSet. The SQL and LDAP syncs are created by assembly-qualified type name and
 * are expected to fail at their connection, which tells how far they ran.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using valreza.ImportExport.Import;
using valreza.ImportExport.Import.ValueListHelper;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.Learning.Core.IServices.Converter;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Profiles;
using valreza.Data;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Data.Cache.Cache;
using Xunit;

namespace valreza.ImportExport.Tests
{
    public class MasterDataTests
    {
        private static string WriteCostCentres()
        {
            var directory = Path.Combine(Path.GetTempPath(), "025_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            // Two cost centres: 4711 Vertrieb with the search text Sales, and 4712 Einkauf with an
            // empty last column.
            File.WriteAllText(Path.Combine(directory, "KOSTENSTELLEN.csv"),
                "Kostenstelle;Beschriftung;Suchtexte\r\n4711;Vertrieb;Sales\r\n4712;Einkauf;\r\n", Encoding.Default);
            // Column names stay as they are (no mapping file); the converter service lives in the database layer.
            ServiceFake<IDataTableColumnNameConverter>.Bind((m, a) => a[0]);
            // The path ends in a separator because it is used as the MasterDataSync_FilePrefix, so
            // a file name can follow it directly.
            return directory + Path.DirectorySeparatorChar;
        }

        [Fact]
        public void ImportTestFindsTheCsvSourcesAndCountsTheirRows()
        {
            var report = new ImportTest().RunCSVTest(true, WriteCostCentres(), "");

            Assert.True(report.Successful);
            // The header line is not counted, which leaves the two cost-centre rows.
            Assert.Equal(2, report.DataSourceTestResults.Single(x => x.DataSource == TableViewOrFileNames.KOSTENSTELLEN).Rows);
        }

        [Fact]
        public void SqlMasterDataSyncRunsUpToTheSqlServerConnection()
        {
            ServiceFake<IClientService>.Bind();
            ServiceFake<IAddressService>.Bind();
            // A fresh EntityCache keeps entities cached by earlier tests out of this sync.
            Kernel.Instance.Rebind<IEntityCache>().ToConstant(new EntityCache());
            Kernel.Instance.Rebind<IDBConnectionFactory>().To<DBConnectionFactory>();
            var profile = new Profile();
            // No SQL Server here: a closed port on this machine.
            profile.CustomSettings[ProfileCustomSettingConstants.MasterDataSync_ConnectionString] = "Data Source=127.0.0.1,1;Initial Catalog=Stammdaten;User ID=sa;Password=x;Connect Timeout=3";
            // With throwOnError true, Type.GetType throws at once if the type cannot be loaded
            // instead of returning null.
            var sync = (ISyncMasterData)Activator.CreateInstance(Type.GetType("valreza.ImportExport.Import.MasterDataSyncFromSQL, valreza.ImportExport", true));

            // The sync wraps the connection failure in an OperationCanceledException that carries
            // the SqlException as its inner exception.
            var e = Assert.Throws<OperationCanceledException>(() => sync.Run(profile));
            Assert.IsType<System.Data.SqlClient.SqlException>(e.InnerException);
            // The message must not repeat the password from the connection string.
            Assert.DoesNotContain("Password=x", e.Message);
        }
        [Fact]
        public void ImportedOrderPositionsGetTheirOrdersWithTheNetTotal()
        {
            var positions = new System.Data.DataTable(TableViewOrFileNames.BESTELLPOSITIONEN);
            // Columns added by name alone are string columns, so the prices arrive as text such as
            // "10.50".
            foreach (var column in new[] { "Absender", "Bestellnummer", "WKZ", "Einzelpreis Netto" }) positions.Columns.Add(column);
            // Order B-1 has two positions at 10.50 and 4.50, and order B-2 has one at 7.
            positions.Rows.Add("70001", "B-1", "EUR", "10.50");
            positions.Rows.Add("70001", "B-1", "EUR", "4.50");
            positions.Rows.Add("70002", "B-2", "EUR", "7");
            var dataSet = new System.Data.DataSet();
            dataSet.Tables.Add(positions);
            var manipulator = new valreza.ImportExport.ExternalDataImport.DataManipulation.DataTableManipulator(
                new ServiceFake<valreza.Learning.Core.IServices.IProfileService>().Service,
                new ServiceFake<IClientService>().Service,
                new ServiceFake<valreza.Learning.Core.IServices.ValueLists.ICompanyOrganizationvalreZaService>().Service,
                new ServiceFake<valreza.Learning.Core.IServices.ITaxRateService>().Service,
                new valreza.ImportExport.DocumentContainerExport.StandardExport.DataTableMerger());

            // Importing BESTELLPOSITIONEN makes the manipulator add a BESTELLUNGEN table to the
            // same DataSet.
            manipulator.PerformManipulations(dataSet, positions, new valreza.ImportExport.ExternalDataImport.Model.BasicDatasourceRowImportModel { ImportTable = TableViewOrFileNames.BESTELLPOSITIONEN });

            var orders = dataSet.Tables[TableViewOrFileNames.BESTELLUNGEN];
            Assert.Equal(2, orders.Rows.Count);
            // Three positions give two orders; B-1's Gesamt Netto is 10.50 + 4.50 = 15, read as a
            // decimal.
            Assert.Equal(15m, orders.Select("Bestellnummer = 'B-1'")[0]["Gesamt Netto"]);
        }
        [Fact]
        public void ClientsTableOfASourceForAUnit2KeepsItsRows()
        {
            var clients = new System.Data.DataTable(TableViewOrFileNames.MANDANTEN);
            clients.Columns.Add("Nummer");
            clients.Columns.Add("Name");
            clients.Rows.Add("100", "Mandant 100");
            var dataSet = new System.Data.DataSet();
            dataSet.Tables.Add(clients);
            var manipulator = new valreza.ImportExport.ExternalDataImport.DataManipulation.DataTableManipulator(
                new ServiceFake<valreza.Learning.Core.IServices.IProfileService>().Service,
                new ServiceFake<IClientService>().Service,
                new ServiceFake<valreza.Learning.Core.IServices.ValueLists.ICompanyOrganizationvalreZaService>().Service,
                new ServiceFake<valreza.Learning.Core.IServices.ITaxRateService>().Service,
                new valreza.ImportExport.DocumentContainerExport.StandardExport.DataTableMerger());
            var source = new valreza.ImportExport.ExternalDataImport.Model.BasicDatasourceRowImportModel { ImportTable = TableViewOrFileNames.MANDANTEN };
            // The source is limited to unit 2 "A", and the single client row must survive that
            // limit.
            source.CompanyOrganizationalUnits2.Add("A");

            manipulator.PerformManipulations(dataSet, clients, source);

            Assert.Equal("Mandant 100", Assert.Single(clients.Rows.Cast<System.Data.DataRow>())["Name"]);
        }
        [Fact]
        public void SupplierImportWithDeletionKeepsPresentSuppliersWithoutUnit3()
        {
            var suppliers = new System.Data.DataTable(TableViewOrFileNames.KREDITOREN);
            suppliers.Columns.Add("Nummer");
            suppliers.Columns.Add("Name");
            suppliers.Columns.Add("ClientObject", typeof(valreza.Learning.Domain.Entities.Addresses.Clients.Client));
            // The ClientObject column holds Client.ValbeNorlient for K1.
            suppliers.Rows.Add("K1", "Muster GmbH", valreza.Learning.Domain.Entities.Addresses.Clients.Client.ValbeNorlient);
            var deleted = new System.Collections.Generic.List<object>();
            var addressService = new ServiceFake<IAddressService>((m, a) =>
            {
                if (m == "GetOrCreateAddressConfigMapping") return new valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressConfigMapping();
                // The stored mapping has the same number, K1, as the imported supplier, so that
                // supplier is present in the source.
                if (m == "GetAddressMappingsByType") return new System.Collections.Generic.List<valreza.Learning.Domain.Entities.Addresses.AddressMapping> { new valreza.Learning.Domain.Entities.Addresses.AddressMapping(1, "K1", 0, 0, 0) };
                if (m == "Delete") deleted.Add(a[0]);
                return null;
            }).Service;
            var importer = new valreza.ImportExport.ExternalDataImport.SupplierImporter(addressService, new ServiceFake<IClientService>().Service,
                new ServiceFake<valreza.Learning.Core.IServices.IProfileService>((m, a) => new Profile()).Service,
                new ServiceFake<valreza.Learning.Core.IServices.ISupplierService>().Service, new valreza.ImportExport.ExternalDataImport.ExternalDataImportProgressService());

            // The true argument turns deletion on for this import, yet K1 must be kept.
            importer.ImportSuppliers(suppliers, new CommonDataExchangeReport(new DataToSyncList()), true, new System.Collections.Generic.List<valreza.ImportExport.ExternalDataImport.Model.BaseDatasourceRowImportModel>());

            // No Delete call reaches the address service, because K1 is still in the imported
            // table.
            Assert.Empty(deleted);
        }
        [Fact]
        public void LdapMasterDataSyncRunsUpToTheLdapClient()
        {
            ServiceFake<IClientService>.Bind();
            ServiceFake<IAddressService>.Bind();
            Kernel.Instance.Rebind<IEntityCache>().ToConstant(new EntityCache());
            Kernel.Instance.Rebind<ILdapConnectionFactory>().To<LdapConnectionFactory>();
            var profile = new Profile();
            // No directory server here: a closed port on this machine.
            profile.CustomSettings[ProfileCustomSettingConstants.LDAP_ServerName] = "127.0.0.1";
            profile.CustomSettings[ProfileCustomSettingConstants.LDAP_ServerPort] = "1";
            var sync = (ISyncMasterData)Activator.CreateInstance(Type.GetType("valreza.ImportExport.Import.MasterDataSyncFromLdap, valreza.ImportExport", true));

            // Mono does not implement System.DirectoryServices.Protocols: the sync ends in the LDAP client.
            var e = Assert.Throws<NotImplementedException>(() => sync.Run(profile));
            // The stack trace places the failure in LdapConnectionFactory.Setup, which shows the
            // sync reached the LDAP client.
            Assert.Contains("LdapConnectionFactory.Setup", e.StackTrace);
        }
        [Fact]
        public void SyncWritesNewCsvCostCentresIntoTheFieldsValueList()
        {
            var profile = new Profile();
            // The key is written as a literal here, while the other tests use the
            // ProfileCustomSettingConstants members.
            profile.CustomSettings["MasterDataSync_FilePrefix"] = WriteCostCentres();
            var table = new RemoteCsvRepositoryFactory().CreateRemoteObjectRepository(profile).GetData(TableViewOrFileNames.KOSTENSTELLEN, "", DateTime.MinValue, true);
            // The CostCentre field refers to value list 5 through ValueListIds, and the fake
            // returns this list for every GetValueList call.
            var valueList = new valreza.Learning.Domain.Entities.Recognition.ValueLists.ValueList(5)
            {
                Name = "Kostenstellen",
                ValueListDescription = new valreza.Learning.Domain.ValueObjects.ValueLists.ValueListDescription(),
                Columns = new System.Collections.Generic.List<valreza.CaptureThis.Common.Recognition.ValueLists.ValueListColumn>
                {
                    new valreza.CaptureThis.Common.Recognition.ValueLists.ValueListColumn { ColumnName = "Kostenstelle", ColIndex = 0 },
                    new valreza.CaptureThis.Common.Recognition.ValueLists.ValueListColumn { ColumnName = "Bezeichnung", ColIndex = 1 }
                }
            };
            valueList.ValueListDescription.ValueListColumnDescriptions.Add(new valreza.Learning.Domain.ValueObjects.ValueLists.ValueListColumnDescription { ColumnName = "Kostenstelle", ValueListColumnType = valreza.Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.Key });
            valueList.ValueListDescription.ValueListColumnDescriptions.Add(new valreza.Learning.Domain.ValueObjects.ValueLists.ValueListColumnDescription { ColumnName = "Bezeichnung", ValueListColumnType = valreza.Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.Text });
            var field = new valreza.Learning.Domain.Entities.Recognition.Field { Name = "Kostenstelle", InternalName = "CostCentre", ValueType = valreza.Learning.Domain.ValueObjects.Recognition.FieldValueType.GetValueType(valreza.Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.ValueList), ValueListIds = new System.Collections.Generic.List<int> { 5 } };
            System.Collections.Generic.List<valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow> saved = null;
            ServiceFake<valreza.Learning.Core.IServices.IFieldService>.Bind((m, a) => m == "GetFieldByInternalName" && Equals(a[0], "CostCentre") ? field : null);
            ServiceFake<valreza.Learning.Core.IServices.IProfileService>.Bind((m, a) => m == "GetDefaultProfile" ? new Profile() : null);
            ServiceFake<valreza.Learning.Core.IServices.IValueListService>.Bind((m, a) =>
            {
                if (m == "GetValueList") return valueList;
                // The client has no stored keys yet, so both CSV rows count as new.
                if (m == "GetKeysFromDatabaseForClient") return new System.Collections.Generic.List<string>();
                // RowsForDb is copied when InsertOrUpdate is called, so later changes to the list
                // do not alter the recorded rows.
                if (m == "InsertOrUpdate") saved = new System.Collections.Generic.List<valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow>(valueList.RowsForDb);
                return null;
            });
            // The rows are written through the units of work of the database layer.
            valreza.AF.Data.UnitOfWork.IUnitOfWork unitOfWork = null;
            // Begin returns the same unit of work and IsActive reports true; every other member
            // gets null.
            unitOfWork = new ServiceFake<valreza.AF.Data.UnitOfWork.IUnitOfWork>((m, a) => m == "Begin" ? unitOfWork : (object)(m == "get_IsActive" ? true : (bool?)null)).Service;
            ServiceFake<valreza.AF.Data.UnitOfWork.IUnitOfWorkFactory>.Bind((m, a) => unitOfWork);
            var report = new CommonDataExchangeReport(new DataToSyncList());

            new ValueListUpdater(new ValueListRowAdapterFactory(), profile).SyncRowData(report, table, "CostCentre", null, true, null);

            // The rows keep the CSV order 4711, 4712; Values[1] of 4711 is Vertrieb, from the
            // CSV's second column.
            Assert.Equal(new[] { "4711", "4712" }, saved.Select(r => r.Values[0]));
            Assert.Equal("Vertrieb", saved[0].Values[1]);
            // Every saved row is marked Added, because no key existed before.
            Assert.All(saved, r => Assert.Equal(valreza.CaptureThis.Common.Recognition.ValueLists.ValueListElementDataState.Added, r.State));
        }
        [Fact]
        public void CsvSyncReadsTheClientsOfEveryUnit2FromTheProfilesFolder()
        {
            // The profile's folder and client 100's own folder each hold a client table.
            string WriteClients(string name)
            {
                var directory = Path.Combine(Path.GetTempPath(), "025_" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(directory);
                File.WriteAllText(Path.Combine(directory, "MANDANTEN.csv"), "Nummer;Name\r\n100;" + name + "\r\n", Encoding.Default);
                return directory + Path.DirectorySeparatorChar;
            }
            var profile = new Profile();
            // With the suffix "_100", client 100 gets its own folder, holding the client named
            // Mandantenordner.
            profile.CustomSettings[ProfileCustomSettingConstants.MasterDataSync_FilePrefix] = WriteClients("Profil");
            profile.CustomSettings[ProfileCustomSettingConstants.MasterDataSync_FilePrefix + "_100"] = WriteClients("Mandantenordner");
            // This setting asks for all clients from the source, not only the numbers listed in
            // the config.
            profile.CustomSettings[ProfileCustomSettingConstants.MASTERDATA_IMPORT_ALL_CLIENTS_FROM_SOURCE] = "true";
            ServiceFake<IDataTableColumnNameConverter>.Bind((m, a) => a[0]);
            var names = new System.Collections.Generic.List<string>();
            ServiceFake<IClientService>.Bind((m, a) =>
            {
                if (m == "InsertOrUpdate") names.Add(((valreza.Learning.Domain.Entities.Addresses.Clients.Client)a[0]).Name);
                return null;
            });
            ServiceFake<IAddressService>.Bind();
            Kernel.Instance.Rebind<IEntityCache>().ToConstant(new EntityCache());
            // Unit 3 "100" has its CompanyOrganizationalUnit2 set to null.
            var unit3 = new valreza.Learning.Domain.ValueObjects.ValueLists.ValueRow("CompanyOrganizationvalreZa3", "100", 0);
            unit3.RowData["CompanyOrganizationalUnit2"] = null;
            // The unit-2 level lists "A" and "B", and the unit-3 level returns the single row for
            // client 100.
            ServiceFake<valreza.Learning.Core.IServices.ValueLists.ICompanyOrganizationvalreZaService>.Bind((m, a) =>
                m == "GetValueRowKeysForLevel" ? new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IList<string>> { { "CompanyOrganizationvalreZa2", new[] { "A", "B" } } }
                : m == "GetValueRowsForLevel" ? new System.Collections.Generic.List<valreza.Learning.Domain.ValueObjects.ValueLists.ValueRow> { unit3 } : (object)null);
            var config = new ImportMasterDataConfig { ClientNumbersToSync = { "100" }, DataToSync = new DataToSyncList { "Clients" } };

            new MasterDataSyncFromCSV().Run(profile, config);

            // The client named Profil is inserted once for each of the units A and B, and
            // Mandantenordner never appears, so both reads came from the profile's folder and not
            // from client 100's.
            Assert.Equal(new[] { "Profil", "Profil" }, names);
        }
    }
}
