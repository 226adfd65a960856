/*
 * Tests that drive the sync console's internal Program class through ProgramRunner, one test per
 * behaviour. The version command must print a dotted version and exit with 0. A start with a
 * launcher-style command line must echo the connection string and fail at the SQL connection
 * without ever printing the plain password. A CSV datasource must map to an import model whose
 * repository reads the prefixed file into a table. The Program type is resolved once into a static
 * field that the first two tests share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using valreza.AF.Common.Security;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.Learning.Domain.Entities.ExternalDataImport.Entities;
using valreza.Tests.Shared;
using Xunit;

namespace valreza.MasterDataSyncConsole.Tests
{
    public class DataSyncConsoleTests
    {
        // Program ist internal: Zugriff über die Assembly des Programms.
        static readonly Type Program = Assembly.Load("valreza.MasterDataSyncConsole").GetType("valreza.MasterDataSyncConsole.Program", true);

        [Fact]
        public void Version_PrintsTheFileVersionAndEnds()
        {
            var result = ProgramRunner.Run(Program, null, "version");

            Assert.Equal(0, result.ExitCode);
            Assert.Matches(@"^\d+\.\d+\.\d+", result.Output.Trim());
        }

        [Fact]
        public void Start_TakesTheLaunchersConnectionAndRunsUpToTheSqlServer()
        {
            // The command line as 068's launcher builds it; no SQL Server here: a closed port on this machine.
            var connection = "Data Source=127.0.0.1,1;Initial Catalog=Learning;Persist Security Info=True;Password=" + new SqlEncryption().EncryptPasswordForSql("geheim") + ";User ID=sa;Connect Timeout=3";
            var result = ProgramRunner.Run(Program, null, "/DataToSync=Supplier", "/OnlyCreateSenderGroups", "/SendMailDisabled", "/DB=" + connection);

            Assert.Contains("Use: " + connection, result.Output);
            Assert.Contains("SqlException", result.Output);
            Assert.DoesNotContain("geheim", result.Output);
        }

        [Fact]
        public void CsvDatasource_IsMappedAndItsFileRead()
        {
            var folder = Path.Combine(Path.GetTempPath(), "111_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The file name is prefix + import table + "." + extension, "md_KOSTENSTELLEN.csv",
            // which is how the datasource row below is expected to find it.
            File.WriteAllText(Path.Combine(folder, "md_KOSTENSTELLEN.csv"), "Kostenstelle;Beschriftung\r\n4711;Vertrieb\r\n4712;Einkauf\r\n");
            var datasource = new CsvDatasource { Title = "Stammdaten", ImportPath = folder, FileNamePrefix = "md_", FileExtension = "csv", ColumnSeparator = ';', QuoteChar = '"' };
            // These strings exercise the list parsing: " 10, 20,," must become ["10", "20"]
            // (trimmed, empty parts dropped), and "" must become an empty list.
            datasource.CsvDatasourceRows.Add(new CsvDatasourceRow { ImportTable = "KOSTENSTELLEN", CompanyOrganizationalUnits2 = " 10, 20,,", CompanyOrganizationalUnits3 = "" });

            var model = DatasourceMapper.ConvertImportModel(new List<IDatasource> { datasource }).Single();
            var row = (BasicDatasourceRowImportModel)model.DatasourceRows.Single();
            // The factory picks a repository for the row, and GetData reads the file into a
            // DataTable named after the import table.
            var table = new RemoteObjectRepositoryFactory().CreateRemoteObjectRepository(row).GetData(row);

            Assert.Equal(new[] { "10", "20" }, row.CompanyOrganizationalUnits2);
            Assert.Empty(row.CompanyOrganizationalUnits3);
            Assert.Equal("KOSTENSTELLEN", table.TableName);
            // The header line supplies the column names, so only the two data rows remain.
            Assert.Equal(new[] { "4711", "4712" }, table.Rows.Cast<System.Data.DataRow>().Select(r => r["Kostenstelle"].ToString()));
        }
    }
}
