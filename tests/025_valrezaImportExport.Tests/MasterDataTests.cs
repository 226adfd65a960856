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
    }
}
