/*
 * Tests creating an embedded database file from an SQL script and then writing and reading it
 * through the factory. Each test uses a fresh file in its own random temporary folder. A script
 * stream creates the tables. Rows go in either from DataRow objects or from SQL text. Queries
 * return columns by name, single scalars or whether a row exists. A missing database file and an
 * existing target file are both reported as VistaDatabaseException.
 */
using System.Data;
using System.IO;
using System.Text;
using brivaria.VistaDB;
using brivaria.VistaDB.Exceptions;
using Xunit;

namespace brivaria.VistaDB.Tests
{
    public class VistaDBTests
    {
        /// <summary>
        /// A random folder per call keeps tests from seeing each other's files. Only the folder is
        /// created here, not the file.
        /// </summary>
        private static string NewFile() => Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName, "test.vdb3");

        [Fact]
        public void CreatesDatabaseFromScriptThenInsertsAndQueriesRows()
        {
            var file = NewFile();
            var script = "CREATE TABLE [Persons] ([Name] NVARCHAR(100), [Age] INT);";
            // The target file appears both in the connection string and as a parameter. The second
            // test shows that the parameter alone is enough.
            new VistaDBCreator { ConnectionString = "Data Source=\"" + file + "\"" }
                .CreateDatabase(new MemoryStream(Encoding.UTF8.GetBytes(script)), file, "pw");
            Assert.True(File.Exists(file));

            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Age", typeof(int));
            table.Rows.Add("Anna", 42);
            using (var factory = new VistaDBFactory { DatabaseName = file })
            {
                Assert.True(factory.Insert(table.Rows[0], "Persons"));
                factory.Insert("insert into Persons (Name, Age) values ('Bert', 7)");
                var rows = factory.QueryRows("select Name, Age from Persons order by Age");
                // QueryRows gives each column's values by name, in query order, so ordering by Age
                // puts the row with 7 before the row with 42.
                Assert.Equal(new[] { "Bert", "Anna" }, rows["Name"]);
                // ExecuteScalar returns the stored int itself, so it compares equal to 7.
                Assert.Equal(7, factory.ExecuteScalar("select Age from Persons where Name = 'Bert'"));
                Assert.True(factory.RowExists("select 1 from Persons where Name = 'Anna'"));
                Assert.False(factory.RowExists("select 1 from Persons where Name = 'Carl'"));
            }
        }

        [Fact]
        public void ScriptGoesIntoTheNewFileAndRowsWithEmptyCellsGoIntoTheirOwnTables()
        {
            var file = NewFile();
            var script = "CREATE TABLE [Persons] ([Name] NVARCHAR(100), [Age] INT); CREATE TABLE [Pets] ([Name] NVARCHAR(100), [Age] INT);";
            new VistaDBCreator().CreateDatabase(new MemoryStream(Encoding.UTF8.GetBytes(script)), file, "pw");

            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Age", typeof(int));
            // The Age cell is empty. Its row must still be accepted into Persons.
            table.Rows.Add("Anna", null);
            table.Rows.Add("Rex", 3);
            using (var factory = new VistaDBFactory { DatabaseName = file })
            {
                Assert.True(factory.Insert(table.Rows[0], "Persons"));
                Assert.True(factory.Insert(table.Rows[1], "Pets"));
                Assert.Equal(new[] { "Anna" }, factory.QueryRows("select Name from Persons")["Name"]);
                Assert.Equal(new[] { "Rex" }, factory.QueryRows("select Name from Pets")["Name"]);
                // A failing query is an error, not an empty result.
                Assert.ThrowsAny<System.Exception>(() => factory.QueryRows("select Name from Cats"));
            }
        }

        [Fact]
        public void InsertIntoMissingDatabaseNamesTheFile()
        {
            var file = NewFile();
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Rows.Add("Anna");
            // Insert does not create a missing file. The exception message names the path it
            // looked for.
            var ex = Assert.Throws<VistaDatabaseException>(() => new VistaDBFactory { DatabaseName = file }.Insert(table.Rows[0], "Persons"));
            Assert.Contains(file, ex.Message);
        }

        [Fact]
        public void CreateDBRefusesToOverwriteAnExistingFile()
        {
            var file = NewFile();
            // An empty file at the path counts as existing, so CreateDB(false) refuses instead of
            // overwriting it.
            File.WriteAllText(file, "");
            Assert.Throws<VistaDatabaseException>(() => new VistaDBCreator { DatabaseName = file }.CreateDB(false));
        }
    }
}
