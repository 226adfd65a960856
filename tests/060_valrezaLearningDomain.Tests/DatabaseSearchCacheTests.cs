/*
 * Tests the value-list search cache over a real SQL Server Compact file, the merging of
 * ValuesPerColumnList results, and profile cloning. Each database test makes a fresh .sdf path,
 * fills a Value_ table through Execute, and initializes a DatabaseSearchCache from a column list,
 * display settings and the private IDBConnection class below. Execute always works on a clone of
 * that connection, so the connection handed to the cache is never opened by the test itself. The
 * cache tests then show that rows are read once, kept in memory and filtered by client id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using valreza.Data;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Xunit;

namespace valreza.Learning.Domain.Tests
{
    public class DatabaseSearchCacheTests
    {
        /// <summary>
        /// Builds an empty supplier list with Id, Nummer, Name and ClientId columns. Nummer acts as
        /// the key column, as GetKeyValues and GetRowByKey show; ClientId is named as the client
        /// column so rows can be told apart per client.
        /// </summary>
        private static ValuesPerColumnList Suppliers()
        {
            var columns = new Dictionary<string, List<object>> { { "Id", new List<object>() }, { "Nummer", new List<object>() }, { "Name", new List<object>() }, { "ClientId", new List<object>() } };
            return new ValuesPerColumnList("Suppliers", columns, "Nummer", "Id") { ClientIdColumnName = "ClientId" };
        }

        /// <summary>
        /// Appends one row by adding a value to each of the four column lists, which keeps all
        /// lists the same length.
        /// </summary>
        private static void AddRow(ValuesPerColumnList list, object id, object key, object name, object clientId)
        {
            list["Id"].Add(id); list["Nummer"].Add(key); list["Name"].Add(name); list["ClientId"].Add(clientId);
        }

        [Fact]
        public void CacheLoadsGlobalAndOwnClientRowsOnceAndKeepsThemInMemory()
        {
            // A new file name per test keeps tests from sharing tables.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sdf");
            var connection = new SqlCeDBConnection("Data Source=" + file);
            Execute(connection, "CREATE TABLE Value_Suppliers (Id INTEGER, Nummer TEXT, Name TEXT, ClientId INTEGER)",
                "INSERT INTO Value_Suppliers VALUES (3, 'K300', 'Gamma KG', 8)",
                "INSERT INTO Value_Suppliers VALUES (2, 'K200', 'Beta AG', 7)",
                "INSERT INTO Value_Suppliers VALUES (1, 'K100', 'ACME Handel GmbH', NULL)");
            var settings = new Dictionary<string, ColumnDisplaySettings>
            {
                { "Name", new ColumnDisplaySettings("Name", "Name", true, true, 1, ValueListColumnType.Text) { ColumnNameInValueListTable = "Name" } }
            };
            // Initialize returns the cache, hence the cast back. Only the Name column is
            // configured for display, mapped to the table's Name column.
            var cache = (DatabaseSearchCache)new DatabaseSearchCache("Suppliers").Initialize(Suppliers(), settings, connection, "Value_Suppliers", null);

            // Client 7 gets the row with NULL ClientId plus its own row, and not the client-8 row.
            // They come back by id, 1 then 2, although they were inserted in the order 3, 2, 1.
            Assert.Equal(new object[] { "ACME Handel GmbH", "Beta AG" }, cache.GetColumnValues("Name", new List<int> { 7 }, true));

            // Emptying the table does not change the next answer: the same two values come back,
            // so they are served from memory.
            Execute(connection, "DELETE FROM Value_Suppliers");
            Assert.Equal(new object[] { "ACME Handel GmbH", "Beta AG" }, cache.GetColumnValues("Name", new List<int> { 7 }, true));
            // After the delete, asking for client 8 returns nothing, not even the row without a
            // client, so what the first load kept answers only for client 7.
            Assert.Empty(cache.GetColumnValues("Name", new List<int> { 8 }, true));
            File.Delete(file);
        }

        [Fact]
        public void CloneOfACacheReadsTheSameTableAndTheFirstIdIsRead()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sdf");
            var connection = new SqlCeDBConnection("Data Source=" + file);
            Execute(connection, "CREATE TABLE Value_Suppliers (Id INTEGER, Nummer TEXT, Name TEXT, ClientId INTEGER)",
                "INSERT INTO Value_Suppliers VALUES (1, 'K100', 'ACME Handel GmbH', NULL)",
                "INSERT INTO Value_Suppliers VALUES (2, 'K200', 'Beta AG', 7)");
            var settings = new Dictionary<string, ColumnDisplaySettings>
            {
                { "Name", new ColumnDisplaySettings("Name", "Name", true, true, 1, ValueListColumnType.Text) { ColumnNameInValueListTable = "Name" } }
            };
            var cache = new DatabaseSearchCache("Suppliers").Initialize(Suppliers(), settings, connection, "Value_Suppliers", null);
            // Clone returns object, hence the cast; the clone answers without being initialized
            // again.
            var clone = (DatabaseSearchCache)cache.Clone();

            Assert.Equal(new object[] { "ACME Handel GmbH", "Beta AG" }, clone.GetColumnValues("Name", new List<int> { 7 }));
            // GetFirstIdValue gives the Id of the first row, 1.
            Assert.Equal(1, clone.GetFirstIdValue());
            File.Delete(file);
        }

        [Fact]
        public void ShortCutFoundInOneOfTwoListsIsReturned()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sdf");
            var connection = new SqlCeDBConnection("Data Source=" + file);
            Execute(connection, "CREATE TABLE Value_Suppliers (Id INTEGER, Nummer TEXT, Suchtexte TEXT)",
                "CREATE TABLE Value_Customers (Id INTEGER, Nummer TEXT, Suchtexte TEXT)",
                "INSERT INTO Value_Suppliers VALUES (2, 'K200', 'BETA')");
            // Two caches, Suppliers and Customers, share one connection; only the supplier table
            // holds a row.
            var list = new DatabaseSearchCacheList();
            foreach (var name in new[] { "Suppliers", "Customers" })
            {
                var columns = new Dictionary<string, List<object>> { { "Id", new List<object>() }, { "Nummer", new List<object>() }, { "Suchtexte", new List<object>() } };
                var settings = new Dictionary<string, ColumnDisplaySettings>
                {
                    { "Suchtexte", new ColumnDisplaySettings("Suchtexte", "Suchtexte", true, true, 1, ValueListColumnType.SearchText) { ColumnNameInValueListTable = "Suchtexte" } }
                };
                // Each cache has just a SearchText column, which is where the short cut BETA is
                // found.
                list.Add(new DatabaseSearchCache(name).Initialize(new ValuesPerColumnList(name, columns, "Nummer", "Id"), settings, connection, "Value_" + name, null));
            }

            // The customer cache has no match and the supplier cache has one, so the list returns
            // the supplier entry, whose key is its Nummer, K200; client 7 is passed even though
            // these tables have no client column.
            Assert.Equal("K200", list.GetEntryByShortCut("BETA", 7).Key);
            File.Delete(file);
        }

        [Fact]
        public void KeyMatchesAndTextMatchesMergeByKeyAndClientIntoSearchableRows()
        {
            var keyMatches = Suppliers();
            AddRow(keyMatches, "2", "K200", "Beta AG", "7");
            var textMatches = Suppliers();
            AddRow(textMatches, "2", "K200", "Beta AG", "7");
            AddRow(textMatches, "4", "K200", "Beta AG Filiale", "9");
            AddRow(textMatches, "1", "K100", "ACME Handel GmbH", null);
            var result = Suppliers();

            // Key matches are added first and text matches second. The two K200 rows for client 7
            // with id 2 collapse into one, while K200 for client 9 stays a separate row, and K100
            // follows: rows merge only when both key and client agree.
            result.Add(keyMatches, false);
            result.Add(textMatches, false);

            Assert.Equal(new[] { "K200", "K200", "K100" }, result.GetKeyValues());
            // The client id, given as the string "9", comes back as the number 9.
            Assert.Equal(9, result.GetByColumnValue("Name", "Beta AG Filiale")[0].ClientId);
            Assert.Equal("ACME Handel GmbH", result.GetRowByKey("K100").RowData["Name"]);
            // An unknown key yields null rather than an exception.
            Assert.Null(result.GetRowByKey("K999"));
        }

        [Fact]
        public void ProfileCloneComparesEqualUntilPlugInOrderChanges()
        {
            var profile = new Profile();
            profile.PostProcessingTypeNames.AddRange(new[] { "Export.First", "Export.Second" });
            var copy = (Profile)profile.Clone();

            Assert.True(profile.CompareToComparisonResult(copy).Equal);

            // Reversing only the copy's list makes the comparison unequal and sets
            // PostProcessingChanged, so the order of the plug-in type names counts, not just their
            // set.
            copy.PostProcessingTypeNames.Reverse();
            var result = profile.CompareToComparisonResult(copy);
            Assert.False(result.Equal);
            Assert.True(result.PostProcessingChanged);
        }

        [Fact]
        public void ProfileCloneKeepsSupplierLearningSwitchedOff()
        {
            // Disabling supplier learning on the source must come through on the clone as
            // EnableSupplierLearningRecognition being false.
            var copy = (Profile)new Profile { DisableSupplierLearningRecognition = true }.Clone();

            Assert.False(copy.EnableSupplierLearningRecognition);
        }

        /// <summary>
        /// Runs each statement in order on a freshly opened clone of the connection and disposes
        /// that clone afterwards, leaving the passed connection untouched.
        /// </summary>
        private static void Execute(IDBConnection connection, params string[] statements)
        {
            using (var conn = (IDBConnection)connection.Clone())
            {
                conn.Open();
                foreach (var sql in statements)
                    using (var command = valreza.Data.Statics.GetCommand(sql, conn))
                        command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Test helper: IDBConnection over a SQL Server Compact file (the SQLite-backed stand-in), since the program's
        /// DBConnection reaches SQL Server only.
        /// </summary>
        private class SqlCeDBConnection : IDBConnection
        {
            private readonly string _connectionString;
            /// <summary>
            /// Created lazily by Open and reused afterwards; Close keeps the object, so a later
            /// Open reopens the same connection.
            /// </summary>
            private IDbConnection _connection;

            public SqlCeDBConnection(string connectionString) { _connectionString = connectionString; }

            public IDbConnection Connection => _connection;
            public IDbTransaction DBTransaction => null;
            /// <summary>
            /// False before the first Open and after Close; IsClosed is just its negation.
            /// </summary>
            public bool IsOpen => _connection != null && _connection.State == ConnectionState.Open;
            public bool IsDisposed { get; private set; }
            public bool IsClosed => !IsOpen;
            public bool IsDisposing => false;
            public string ShortString => null;
            public DateTime LastUsage => DateTime.Now;
            public string Server => null;
            public string Catalog => null;
            public string User => null;
            public string Password => null;
            public bool IntegratedSecurity => false;
            public int Timeout { get; set; }
            public string ApplicationName => null;

            public void OpenConnection() => Open();
            public void Open()
            {
                // Creates the SqlCeConnection on first use and opens it only when it is not open
                // yet, so repeated calls do not fail.
                if (_connection == null) _connection = new SqlCeConnection(_connectionString);
                if (_connection.State != ConnectionState.Open) _connection.Open();
            }
            public void Close() => _connection?.Close();
            /// <summary>
            /// The rollback flag is ignored because no transaction is ever opened: OpenTransaction
            /// throws and DBTransaction is always null.
            /// </summary>
            public void Close(bool rollbackTransaction) => Close();
            public IDbTransaction OpenTransaction() => throw new NotSupportedException();
            public string GetConnectionString() => _connectionString;
            /// <summary>
            /// Two connections compare equal exactly when their connection strings are equal.
            /// </summary>
            public bool CompareTo(IDBConnection other) => other != null && other.GetConnectionString() == _connectionString;
            /// <summary>
            /// Copies only the connection string, so the clone builds its own inner connection on
            /// Open; Execute relies on this.
            /// </summary>
            public object Clone() => new SqlCeDBConnection(_connectionString);
            /// <summary>
            /// Disposes the inner connection if one was created and marks the object disposed;
            /// IsDisposing stays false throughout.
            /// </summary>
            public void Dispose() { _connection?.Dispose(); IsDisposed = true; }
        }
    }
}
