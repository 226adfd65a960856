/*
 * Exercises DatabaseFactory with VistaDB and SQL Compact file databases, and the SQL Server
 * helpers in Statics. Each file test creates its database in a fresh temporary folder, so creation
 * always starts with no file and the table script runs. The reuse test turns on a static factory
 * flag and resets it in finally, because other tests create databases through the same factory.
 */
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using valreza.Data;
using Xunit;

namespace valreza.Data.Tests
{
    public class DataTests
    {
        private static string NewDir() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        [Fact]
        public void CreatesMasterdataDatabaseFromItsScriptAndReadsWrittenRows()
        {
            // The masterdata type supplies its own creation script, so the Validations table
            // exists without a script being passed here.
            var file = Path.Combine(NewDir(), "valreza_test_masterdata.vdb3");
            using (var db = DatabaseFactory.CreateDatabase(file, DatabaseType.Masterdata, DatabaseProvider.VistaDB))
            {
                db.ExecuteNonQuery("insert into Validations (SupplierRefId, Fieldname, Type, Value) values ('S1', 'InvoiceNo', 1, '\\d+')");
                using (var reader = db.ExecuteReader("select * from Validations"))
                {
                    Assert.True(reader.Read());
                    // The first inserted row is expected to get ValidationId 1 from the identity
                    // column.
                    Assert.Equal(1, reader["ValidationId"]);
                    Assert.Equal(1, reader["Type"]);
                }
            }
            Assert.True(File.Exists(file));
        }

        [Fact]
        public void CreatesSqlCeDatabaseFileWithScript()
        {
            var file = Path.Combine(NewDir(), "test.sdf");
            var script = Encoding.UTF8.GetBytes("CREATE TABLE [Items] ([Name] NVARCHAR(100));");
            // This overload takes a connection string and script bytes that create the Items table
            // when the file is made.
            using (var db = DatabaseFactory.CreateDatabase(SqlCeDatabase.BuildConnectionString(file, "pw"), DatabaseProvider.SqlCompactEdition, script))
            {
                Assert.Equal(1, db.ExecuteNonQuery("insert into Items (Name) values ('a')"));
                // count(*) comes back as a long, so the expected value is 1L; a boxed int would
                // not be equal.
                Assert.Equal(1L, db.ExecuteScalar("select count(*) from Items"));
            }
            Assert.True(File.Exists(file));
        }

        [Fact]
        public void ReusedConnectionsAreRebuiltAfterDispose()
        {
            var connectionString = VistaDBDatabase.BuildConnectionString(Path.Combine(NewDir(), "r.vdb3"), "pw");
            DatabaseFactory.ReuseConnections = true;
            try
            {
                var first = DatabaseFactory.CreateDatabase(connectionString, DatabaseProvider.VistaDB);
                // With reuse on, the same connection string returns the same object until that
                // object is disposed.
                Assert.Same(first, DatabaseFactory.CreateDatabase(connectionString, DatabaseProvider.VistaDB));
                first.Dispose();
                Assert.NotSame(first, DatabaseFactory.CreateDatabase(connectionString, DatabaseProvider.VistaDB));
            }
            finally
            {
                DatabaseFactory.ReuseConnections = false;
            }
        }

        [Fact]
        public void SqlServerCommandGetsTimeoutAndIsRecordedAsLastQuery()
        {
            // No server is contacted; only the built connection string is read, and the last
            // argument becomes its application name.
            var connectionString = DatabaseFactory.CreateDatabase(DatabaseProvider.MsSql, "dbserver", "sa", "secret", "valreza", 5, false, "test").ConnectionString;
            Assert.Contains("Application Name=test", connectionString);
            Assert.Contains("Connect Timeout=5", connectionString);
            var command = Statics.GetCommand("select 1", new SqlConnection());
            // GetCommand is expected to set a 30-second timeout and record the text as the last
            // query.
            Assert.Equal(30, command.CommandTimeout);
            Assert.Equal("select 1", Statics.LastSqlQuery);
            // A VistaDB connection is refused with NotSupportedException when a data adapter is
            // requested.
            Assert.Throws<System.NotSupportedException>(() => Statics.GetDataAdapter("select 1", new VistaDB.Provider.VistaDBConnection("Data Source=x")));
        }
    }
}
