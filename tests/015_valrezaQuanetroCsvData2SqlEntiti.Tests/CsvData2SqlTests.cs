/*
 * Runs the CsvData2Sql program on tab-separated exports written the way the SQL export writes
 * them, against a SQL Server address where nothing answers. From the output alone, the tests tell
 * whether the program stopped at its arguments, while reading a file, or only once it reached the
 * database.
 */
using System.IO;
using System.Text;
using valreza.Quanetro.SqlData2CSV.Exports;
using valreza.Tests.Shared;
using Xunit;

namespace valreza.Quanetro.CsvData2Sql.Tests
{
    public class CsvData2SqlTests
    {
        /// <summary>
        /// Port 1 on the loopback address with a two-second connect timeout, so opening the
        /// connection fails quickly.
        /// </summary>
        private const string ClosedServer = "Data Source=127.0.0.1,1;Initial Catalog=Quanetro;Connect Timeout=2;User ID=x;Password=y";

        /// <summary>Writes a file the way 016 exports it: tab-separated, header without spaces, quoted and escaped text, Latin-1.</summary>
        private static string WriteExport(string name, string header, params string[] values)
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // Each value is normalised, escaped and quoted by the exporter's own helpers, then the
            // values are joined by tabs.
            var line = string.Join("\t", System.Array.ConvertAll(values, v => "\"" + ExportBase.Escape(ExportBase.Normailze(v)) + "\""));
            File.WriteAllLines(Path.Combine(folder, name), new[] { header, line }, Encoding.GetEncoding("ISO-8859-1"));
            return folder;
        }

        private static System.Type Program => typeof(valreza.Quanetro.CsvData2Sql.Entities.Aktivitaeten);

        [Fact]
        public void MissingArgumentsAreReported()
        {
            Assert.Contains("Missing arguments: connectionstring, path", ProgramRunner.Run(Program, null).Output);
        }

        [Fact]
        public void AnExportOf016IsReadAndTheImportGoesOnToTheConnection()
        {
            // No SQL Server runs here: the first table is read from its file, then inserting it stops at the connection.
            var folder = WriteExport("Valreza_StandardAktivitaeten.csv", "AktivitaetId\tAktivitaetBez\tErstelltVon\tKategorieId\tKategorieBez",
                "A1", "Rückruf „dringend“", "Süß", "K1", "Telefon");
            // The connection string and the folder are the two arguments the program asks for.
            var output = ProgramRunner.Run(Program, null, ClosedServer, folder).Output;
            Assert.Contains("StandardAktivitaeten", output);
            // A SqlException without any CsvHelper error shows that the file was parsed and only
            // the insert failed.
            Assert.Contains("SqlException", output);
            Assert.DoesNotContain("CsvHelper", output);
        }

        [Fact]
        public void AFileWithoutAColumnEndsTheImportBeforeAnyConnection()
        {
            var folder = WriteExport("Valreza_StandardAktivitaeten.csv", "AktivitaetId\tAktivitaetBez\tErstelltVon\tKategorieId", "A1", "Rückruf", "Süß", "K1");
            var output = ProgramRunner.Run(Program, null, ClosedServer, folder).Output;
            // The missing KategorieBez column is reported by name, and the program stops before it
            // connects.
            Assert.Contains("MissingFieldException", output);
            Assert.Contains("KategorieBez", output);
            Assert.DoesNotContain("SqlException", output);
        }
    }
}
