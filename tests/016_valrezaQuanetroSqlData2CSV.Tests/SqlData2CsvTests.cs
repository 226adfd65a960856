/*
 * Tests that the SQL-to-CSV export reports missing arguments and, with no server to reach, fails
 * at its connection before creating the export folder.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using valreza.Tests.Shared;
using Xunit;

namespace valreza.Quanetro.SqlData2CSV.Tests
{
    public class SqlData2CsvTests
    {
        [Fact]
        public void MissingArgumentsAreReported()
        {
            var result = ProgramRunner.Run(typeof(ExportService), null);
            Assert.Contains("Missing arguments: connectionstring, path", result.Output);
        }

        [Fact]
        public void TheExportStopsAtTheConnectionBeforeWritingAnything()
        {
            // No SQL Server runs here: the job goes as far as opening its connection.
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var service = new ExportService();
            // Start throws at the connection, yet DbConnection is already a SqlConnection and the
            // target folder was never created.
            Assert.ThrowsAny<Exception>(() => service.Start("Data Source=127.0.0.1,1;Initial Catalog=Quanetro;Connect Timeout=2;User ID=x;Password=y", folder));
            Assert.IsType<SqlConnection>(service.DbConnection);
            Assert.False(Directory.Exists(folder));
        }
    }
}
