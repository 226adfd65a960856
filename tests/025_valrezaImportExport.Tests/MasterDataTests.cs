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
            File.WriteAllText(Path.Combine(directory, "KOSTENSTELLEN.csv"),
                "Kostenstelle;Beschriftung;Suchtexte\r\n4711;Vertrieb;Sales\r\n4712;Einkauf;\r\n", Encoding.Default);
            // Column names stay as they are (no mapping file); the converter service lives in the database layer.
            ServiceFake<IDataTableColumnNameConverter>.Bind((m, a) => a[0]);
            return directory + Path.DirectorySeparatorChar;
        }

        [Fact]
        public void ImportTestFindsTheCsvSourcesAndCountsTheirRows()
        {
            var report = new ImportTest().RunCSVTest(true, WriteCostCentres(), "");

            Assert.True(report.Successful);
            Assert.Equal(2, report.DataSourceTestResults.Single(x => x.DataSource == TableViewOrFileNames.KOSTENSTELLEN).Rows);
        }

        [Fact]
        public void CsvCostCentresBecomeValueListRowsByKeyTextAndSearchTexts()
        {
            var profile = new Profile();
            profile.CustomSettings["MasterDataSync_FilePrefix"] = WriteCostCentres();
            var repository = new RemoteCsvRepositoryFactory().CreateRemoteObjectRepository(profile);
            var table = repository.GetData(TableViewOrFileNames.KOSTENSTELLEN, "", DateTime.MinValue, true);

            var rows = new ValueListRowAdapterFactory().Create(null, new CommonDataExchangeReport(new DataToSyncList()), "CostCentre", table, profile);

            Assert.Equal(new[] { "4711", "4712" }, rows.Data.Select(x => x.KeyValue));
            Assert.Equal("Vertrieb", rows.Data[0].Text);
            Assert.Equal("Sales", rows.Data[0].Synonyms);
            Assert.False(rows.IgnoreText);
            Assert.True(rows.IgnoreValue);
        }
        [Fact]
        public void SqlMasterDataSyncRunsUpToTheSqlServerConnection()
        {
            ServiceFake<IClientService>.Bind();
            ServiceFake<IAddressService>.Bind();
            Kernel.Instance.Rebind<IEntityCache>().ToConstant(new EntityCache());
            Kernel.Instance.Rebind<IDBConnectionFactory>().To<DBConnectionFactory>();
            var profile = new Profile();
            // No SQL Server here: a closed port on this machine.
            profile.CustomSettings[ProfileCustomSettingConstants.MasterDataSync_ConnectionString] = "Data Source=127.0.0.1,1;Initial Catalog=Stammdaten;User ID=sa;Password=x;Connect Timeout=3";
            var sync = (ISyncMasterData)Activator.CreateInstance(Type.GetType("valreza.ImportExport.Import.MasterDataSyncFromSQL, valreza.ImportExport", true));

            var e = Assert.Throws<OperationCanceledException>(() => sync.Run(profile));
            Assert.IsType<System.Data.SqlClient.SqlException>(e.InnerException);
            Assert.DoesNotContain("Password=x", e.Message);
        }
        [Fact]
        public void ImportedOrderPositionsGetTheirOrdersWithTheNetTotal()
        {
            var positions = new System.Data.DataTable(TableViewOrFileNames.BESTELLPOSITIONEN);
            foreach (var column in new[] { "Absender", "Bestellnummer", "WKZ", "Einzelpreis Netto" }) positions.Columns.Add(column);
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

            manipulator.PerformManipulations(dataSet, positions, new valreza.ImportExport.ExternalDataImport.Model.BasicDatasourceRowImportModel { ImportTable = TableViewOrFileNames.BESTELLPOSITIONEN });

            var orders = dataSet.Tables[TableViewOrFileNames.BESTELLUNGEN];
            Assert.Equal(2, orders.Rows.Count);
            Assert.Equal(15m, orders.Select("Bestellnummer = 'B-1'")[0]["Gesamt Netto"]);
        }
    }
}
