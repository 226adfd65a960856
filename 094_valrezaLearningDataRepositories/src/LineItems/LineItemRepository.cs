/*
 * Stores and loads per-table learning data: registered table names, column types, one
 * configuration object per table, and serialized header schemas, table schemas and line-item
 * formats (good and bad). Every operation builds parameterized SQL, passes it through
 * Database.AdjustSqlCommandForOracle with the current connection, and runs it with the retrying
 * execute extensions. Most operations first turn the table name into its numeric Id with
 * GetTableId and raise an exception on -1, so a name must be registered with CreateNewTable before
 * data is written against it. Objects are stored through ToByteArray and read back through
 * ToObject. The blob readers return dictionaries keyed by row Id, and that Id is the updateIndex
 * the Update methods take. The Old file and format methods key rows by a string identifier in
 * cado_-prefixed tables, while the other set keys them by an integer fingerprint id in tables
 * without that prefix.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Dynamic;
using Newtonsoft.Json.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Recognition;
using valreza.AF.Data;
using valreza.AF.Data.UnitOfWork;
using valreza.CompletionV2.Common.Models;
using valreza.AF.Common.Extensions;
using valreza.Data;
using valreza.Learning.Data.IRepositories.LineItems;

namespace valreza.Learning.Data.Repositories.LineItems
{
    /// <summary>
    /// Each method creates and disposes its own command and reader in using blocks. Nothing is held
    /// between calls, and those objects are released even when a query or a conversion throws
    /// partway through.
    /// </summary>
    public class LineItemRepository : RepositoryBase, ILineItemRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemRepository));
        /// <summary>
        /// The unit of work is handed only to RepositoryBase; this class keeps no reference to it
        /// and has no instance fields of its own.
        /// </summary>
        public LineItemRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        { }

        /// <summary>
        /// Gets the list of all tables.
        /// </summary>
        ///<returns></returns>
        public List<string> GetTableList()
        {
            // Filled in reader order. With no rows in Tables the caller gets an empty list, not
            // null, which differs from GetColumnList.
            var list = new List<string>();

            // DISTINCT collapses repeated names, so a name that was registered twice is listed
            // once.
            var sq = Database.AdjustSqlCommandForOracle("SELECT DISTINCT Tablename FROM Tables", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        // GetString expects a non-null text value in column 0; a NULL Tablename
                        // would make this call throw instead of adding an entry.
                        list.Add(reader.GetString(0));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns every header schema blob stored for the table under the given string identifier,
        /// keyed by row Id. One of those keys passed to UpdateHeaderConfigurationFilesOld
        /// overwrites exactly that entry.
        /// </summary>
        public Dictionary<int, object> GetHeaderConfigurationFilesOld(string tableName, string identifier)
        {
            var tableId = GetTableId(tableName);
            // The -1 sentinel from GetTableId becomes a plain Exception here, so callers cannot
            // tell a missing table from other failures by exception type.
            if (tableId == -1) throw new Exception("Table " + tableName + "does not exist");

            // Stays empty, not null, when no row matches the table and identifier.
            var retList = new Dictionary<int, object>();

            // Reads cado_HeaderSchema_Files, the same table WriteHeaderConfigurationFilesOld
            // inserts into.
            var sq = Database.AdjustSqlCommandForOracle("SELECT Tabledata,Id FROM cado_HeaderSchema_Files WHERE TableId=@id and Identifier=@identifier;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection.Connection))
            {
                var p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);
                // identifier.ToString() throws NullReferenceException for a null identifier, so a
                // null never reaches the query and never matches rows whose Identifier is NULL.
                p = Database.GetDbParameter("identifier", identifier.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);

                using (var reader = command.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        // A SQL NULL in Tabledata arrives as DBNull.Value and the row is skipped,
                        // so the result can hold fewer entries than matching rows. Example: rows
                        // (blob A, Id 12) and (NULL, Id 13) give one entry, 12 mapped to ToObject
                        // of A.
                        if (reader[0] != null && reader[0].GetType() != typeof(DBNull))
                        {
                            // Column 1 (Id) is the key and column 0 the value, the reverse of the
                            // SELECT order. Dictionary.Add throws if two returned rows carry the
                            // same Id.
                            retList.Add(Convert.ToInt32(reader[1]), reader[0].ToObject());
                        }
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Same shape as GetHeaderConfigurationFilesOld, but for table layouts keyed by the older
        /// string identifier. Reads cado_Tableschema_Files, the table the older writer targets.
        /// </summary>
        public Dictionary<int, object> GetTableCacheFilesOld(string tableName, string identifier)
        {
            // Same name check as the other table-scoped readers, so an unregistered table throws
            // before cado_Tableschema_Files is queried.
            var tableId = GetTableId(tableName);
            if (tableId == -1) throw new Exception("Table " + tableName + "does not exist");

            var retList = new Dictionary<int, object>();

            var sq = Database.AdjustSqlCommandForOracle("SELECT Tabledata,Id FROM cado_Tableschema_Files WHERE TableId=@id and Identifier=@identifier;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("identifier", identifier.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);

                using (var reader = command.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        if (reader[0] != null && reader[0].GetType() != typeof(DBNull))
                        {
                            // Same shape as the header reader: Id as key, ToObject of Tabledata as
                            // value, and NULL blobs left out. The keys are what
                            // UpdateTableCacheFilesOld expects as updateIndex.
                            retList.Add(Convert.ToInt32(reader[1]), reader[0].ToObject());
                        }
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Reads rejected line-item formats stored under a string identifier from the Formatdata
        /// column of cado_LineItemBadFormats. Returns an Id-keyed dictionary whose keys feed
        /// UpdateLineItemBadFormatsOld.
        /// </summary>
        public Dictionary<int, object> GetLineItemBadFormatsOld(string tableName, string identifier)
        {
            var tableId = GetTableId(tableName);
            if (tableId == -1) throw new Exception("Table " + tableName + "does not exist");

            var retList = new Dictionary<int, object>();

            var sq = Database.AdjustSqlCommandForOracle("SELECT Formatdata,Id FROM cado_LineItemBadFormats WHERE TableId=@id and Identifier=@identifier;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);
                // As in the other Old readers, a null identifier throws at this ToString call
                // before the query runs.
                p = Database.GetDbParameter("identifier", identifier.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);

                using (var reader = command.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        // Rows with a NULL Formatdata are dropped rather than mapped to null
                        // values.
                        if (reader[0] != null && reader[0].GetType() != typeof(DBNull))
                        {
                            retList.Add(Convert.ToInt32(reader[1]), reader[0].ToObject());
                        }
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Returns good line-item formats under the older identifier. Reads cado_LineItemFormats,
        /// the same table WriteLineItemFormatsOld inserts into.
        /// </summary>
        public Dictionary<int, object> GetLineItemFormatsOld(string tableName, string identifier)
        {
            var tableId = GetTableId(tableName);
            if (tableId == -1) throw new Exception("Table " + tableName + "does not exist");

            var retList = new Dictionary<int, object>();

            var sq = Database.AdjustSqlCommandForOracle("SELECT Formatdata,Id FROM cado_LineItemFormats WHERE TableId=@id and Identifier=@identifier;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("identifier", identifier.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);

                using (var reader = command.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        if (reader[0] != null && reader[0].GetType() != typeof(DBNull))
                        {
                            // Entries come back in reader order; the dictionary's own enumeration
                            // order is not something callers should rely on to match insertion
                            // order across runs.
                            retList.Add(Convert.ToInt32(reader[1]), reader[0].ToObject());
                        }
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Always inserts a new row and never looks for an existing entry with the same table and
        /// identifier. Repeated calls therefore add rows, and GetHeaderConfigurationFilesOld
        /// returns them together, each under the Id the database assigns. To change one entry in
        /// place, use UpdateHeaderConfigurationFilesOld with that Id.
        /// </summary>
        public void WriteHeaderConfigurationFilesOld(string tableName, string identifier, string filename, string supplierid, object config)
        {
            var tableId = GetTableId(tableName);
            if (tableId == -1) throw new Exception("Table " + tableName + "does not exist");

            var sq = Database.AdjustSqlCommandForOracle("INSERT INTO cado_HeaderSchema_Files (TableId, Tabledata, Identifier, Filename, SupplierId) VALUES (@id, @data, @identifier, @filename, @supplierid);", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);
                // The config object is turned into bytes with ToByteArray and stored in the
                // Tabledata column. The readers hand those bytes back through ToObject.
                p = Database.GetDbParameter("data", config.ToByteArray(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("identifier", identifier, DBConnection.Connection);
                command.Parameters.Add(p);
                // filename and supplierid go through ToString, so a null in either throws
                // NullReferenceException before the insert runs. identifier is passed as it is.
                p = Database.GetDbParameter("filename", filename.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("supplierid", supplierid.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Writes the table's single configuration as an upsert, checking the row count first.
        /// Example: the first call for table Id 7 counts 0 rows and inserts; a later call counts 1
        /// and overwrites Data, so GetTableConfiguration returns the most recent config.
        /// </summary>
        public void UpdateTableConfigurationOld(object config, string tableName)
        {
            var tableId = GetTableId(tableName);
            if (tableId == -1) throw new Exception("Table " + tableName + "does not exist");

            var sq = Database.AdjustSqlCommandForOracle("SELECT Count(*) FROM TableConfig WHERE TableId=@id;", DBConnection.Connection);
            using (var command1 = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                command1.Parameters.Add(p);

                // COUNT(*) comes back as a provider-specific numeric type, and Convert.ToInt32
                // normalizes it before the comparison.
                var res = command1.ExecuteScalarWithRetry();
                if (Convert.ToInt32(res) > 0)
                {
                    // The update command is created and run while command1 is still inside its
                    // using block. The scalar has already been read, so no open reader is pending
                    // on the connection.
                    sq = Database.AdjustSqlCommandForOracle("UPDATE TableConfig SET Data=@data WHERE TableId=@id;", DBConnection.Connection);
                    using (var command = Statics.GetCommand(sq, DBConnection.Connection))
                    {
                        p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                        command.Parameters.Add(p);
                        // p is reused for the new command's parameters; the earlier parameter
                        // object stays attached to command1.
                        p = Database.GetDbParameter("data", config.ToByteArray(), DBConnection.Connection);
                        command.Parameters.Add(p);

                        command.ExecuteNonQueryWithRetry();
                    }
                }
                else
                {
                    // Reached only when the count is 0. It creates the row that later calls update
                    // and that GetTableConfiguration reads.
                    sq = Database.AdjustSqlCommandForOracle("INSERT INTO TableConfig (Data,TableId) VALUES (@data,@id);", DBConnection.Connection);
                    using (var command = Statics.GetCommand(sq, DBConnection.Connection))
                    {
                        p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                        command.Parameters.Add(p);
                        p = Database.GetDbParameter("data", config.ToByteArray(), DBConnection.Connection);
                        command.Parameters.Add(p);

                        command.ExecuteNonQueryWithRetry();
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a table-schema blob with its filename and supplier id under a string identifier,
        /// with no duplicate check. GetTableCacheFilesOld reads these rows back, and
        /// UpdateTableCacheFilesOld edits one of them by Id.
        /// </summary>
        public void WriteTableCacheFilesOld(string tableName, string identifier, string filename, string supplierid, object config)
        {
            var tableId = GetTableId(tableName);
            if (tableId == -1) throw new Exception("Table " + tableName + "does not exist");

            var sq = Database.AdjustSqlCommandForOracle("INSERT INTO cado_Tableschema_Files (TableId, Tabledata, Identifier, Filename, SupplierId) VALUES (@id, @data, @identifier, @filename, @supplierid);", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("data", config.ToByteArray(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("identifier", identifier, DBConnection.Connection);
                command.Parameters.Add(p);
                // As in the header writer, null filename or supplierid throws here, before
                // anything is written.
                p = Database.GetDbParameter("filename", filename.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("supplierid", supplierid.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Inserts one serialized set of good formats under a string identifier. Unlike the schema
        /// file writers, there are no filename or supplier columns. Each call adds a row, and
        /// GetLineItemFormatsOld returns all rows for the table and identifier.
        /// </summary>
        public void WriteLineItemFormatsOld(string tableName, string identifier, object formats)
        {
            var tableId = GetTableId(tableName);
            if (tableId == -1) throw new Exception("Table " + tableName + "does not exist");

            var sq = Database.AdjustSqlCommandForOracle("INSERT INTO cado_LineItemFormats (TableId, Formatdata, Identifier) VALUES (@id, @data, @identifier);", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("data", formats.ToByteArray(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("identifier", identifier, DBConnection.Connection);
                command.Parameters.Add(p);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Counterpart of WriteLineItemFormatsOld for rejected formats. Each call adds a row to
        /// cado_LineItemBadFormats, which GetLineItemBadFormatsOld reads.
        /// </summary>
        public void WriteLineItemBadFormatsOld(string tableName, string identifier, object formats)
        {
            var tableId = GetTableId(tableName);
            if (tableId == -1) throw new Exception("Table " + tableName + "does not exist");

            var sq = Database.AdjustSqlCommandForOracle("INSERT INTO cado_LineItemBadFormats (TableId, Formatdata, Identifier) VALUES (@id, @data, @identifier);", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("data", formats.ToByteArray(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("identifier", identifier, DBConnection.Connection);
                command.Parameters.Add(p);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Targets cado_Tableschema, which is a different table from the cado_Tableschema_Files
        /// that GetTableCacheFilesOld and UpdateTableCacheFilesOld use. It stores no filename or
        /// supplier id.
        /// </summary>
        public void WriteTableCacheOld(string tableName, string identifier, object config)
        {
            var tableId = GetTableId(tableName);
            if (tableId == -1) throw new Exception("Table " + tableName + "does not exist");

            var sq = Database.AdjustSqlCommandForOracle("INSERT INTO cado_Tableschema (TableId, Tabledata, Identifier) VALUES (@id, @data, @identifier);", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("data", config.ToByteArray(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("identifier", identifier, DBConnection.Connection);
                command.Parameters.Add(p);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Overwrites the Tabledata of one row chosen by Id alone, without checking table or
        /// identifier. updateIndex is a key returned by GetTableCacheFilesOld. An Id with no row
        /// changes nothing, and nothing here checks how many rows were affected.
        /// </summary>
        public void UpdateTableCacheFilesOld(object data, int updateIndex)
        {
            var sq = Database.AdjustSqlCommandForOracle("UPDATE cado_Tableschema_Files SET Tabledata=@data WHERE Id=@id;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection.Connection))
            {
                // updateIndex is bound as an int, while the table-scoped methods bind tableId in
                // its string form.
                var p = Database.GetDbParameter("id", updateIndex, DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("data", data.ToByteArray(), DBConnection.Connection);
                command.Parameters.Add(p);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Same by-Id overwrite as UpdateTableCacheFilesOld, applied to cado_HeaderSchema_Files.
        /// Keys come from GetHeaderConfigurationFilesOld.
        /// </summary>
        public void UpdateHeaderConfigurationFilesOld(object data, int updateIndex)
        {
            var sq = Database.AdjustSqlCommandForOracle("UPDATE cado_HeaderSchema_Files SET Tabledata=@data WHERE Id=@id;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection.Connection))
            {
                var p = Database.GetDbParameter("id", updateIndex, DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("data", data.ToByteArray(), DBConnection.Connection);
                command.Parameters.Add(p);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Bad formats are written here through ToByteArray, as in the other updates and in the
        /// inserts.
        /// </summary>
        public void UpdateLineItemBadFormatsOld(object data, int updateIndex)
        {
            var sq = Database.AdjustSqlCommandForOracle("UPDATE cado_LineItemBadFormats SET Formatdata=@data WHERE Id=@id;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection.Connection))
            {
                // Rows are selected only by Id, so an Id taken from another table's dictionary
                // would silently touch an unrelated bad-format row.
                var p = Database.GetDbParameter("id", updateIndex, DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("data", data.ToByteArray(), DBConnection.Connection);
                command.Parameters.Add(p);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Replaces Formatdata for one cado_LineItemFormats row. updateIndex is a key from
        /// GetLineItemFormatsOld, and a missing Id leaves the table unchanged without error.
        /// </summary>
        public void UpdateLineItemFormatsOld(object data, int updateIndex)
        {
            var sq = Database.AdjustSqlCommandForOracle("UPDATE cado_LineItemFormats SET Formatdata=@data WHERE Id=@id;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection.Connection))
            {
                var p = Database.GetDbParameter("id", updateIndex, DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("data", data.ToByteArray(), DBConnection.Connection);
                command.Parameters.Add(p);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Returns the stored configuration through ToObject, or null. Null covers several cases:
        /// no TableConfig row, an unregistered table (the throw below is caught), and any database
        /// or conversion error. Callers cannot tell these apart.
        /// </summary>
        public object GetTableConfiguration(string tableName)
        {
            try
            {
                var tableId = GetTableId(tableName);
                if (tableId == -1) throw new Exception("Table " + tableName + "does not exist");

                var sq = Database.AdjustSqlCommandForOracle("SELECT Data FROM TableConfig WHERE TableId=@id;", DBConnection.Connection);
                using (var command = Statics.GetCommand(sq, DBConnection))
                {
                    var p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                    command.Parameters.Add(p);

                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            // Returning from inside the loop reads only the first row if more than
                            // one exist. The using blocks still dispose the reader and the command
                            // on the way out.
                            return reader[0].ToObject();
                        }
                    }
                }
                // Reached when the table is registered but has no TableConfig row yet, for example
                // before the first UpdateTableConfigurationOld.
                return null;
            }
            catch
            {
                // Swallows every exception, including the missing-table one thrown inside this
                // try.
                return null;
            }
        }

        /// <summary>
        /// Registers a table name in Tables after checking it is absent. GetTableId finds this
        /// registration, so it must come before any write for the table. Example: a second
        /// CreateNewTable("Invoices") throws "Table Invoices already exists".
        /// </summary>
        public void CreateNewTable(string name)
        {
            var sq = Database.AdjustSqlCommandForOracle("SELECT COUNT(*) FROM Tables WHERE Tablename=@tablename;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("tablename", name, DBConnection.Connection);
                command.Parameters.Add(p);

                if (Convert.ToInt32(command.ExecuteScalarWithRetry()) > 0)
                {
                    throw new Exception("Table " + name + " already exists");
                }
                else
                {
                    // The insert supplies only the name and leaves Id to the database. That Id is
                    // the value GetTableId will return for the name.
                    sq = Database.AdjustSqlCommandForOracle("INSERT INTO Tables (Tablename) VALUES (@tablename)", DBConnection.Connection);
                    using (var command2 = Statics.GetCommand(sq, DBConnection.Connection))
                    {
                        p = Database.GetDbParameter("tablename", name, DBConnection.Connection);
                        command2.Parameters.Add(p);
                        command2.ExecuteNonQueryWithRetry();
                    }
                }
            }
        }

        /// <summary>
        /// Maps a table name to its Id, or -1 when no row matches. Example: a Tables row
        /// ('Invoices', 7) gives 7, and an unregistered name gives -1. Nearly every table-scoped
        /// method calls this first and turns -1 into an exception.
        /// </summary>
        public int GetTableId(string tableName)
        {

            var sq = Database.AdjustSqlCommandForOracle("SELECT Id FROM Tables WHERE Tablename=@tablename;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("tablename", tableName, DBConnection.Connection);
                command.Parameters.Add(p);

                var result = command.ExecuteScalarWithRetry();
                // A null scalar means the query found no matching row, which becomes the -1
                // result.
                if (result != null)
                {
                    return Convert.ToInt32(result);
                }
            }
            return -1;
        }

        /// <summary>
        /// Reads the stored Type text for one column of the table from cado_Columns and converts it
        /// into a FieldType value.
        /// </summary>
        public FieldType GetColumnType(string tableName, string columnName)
        {
            string colType = null;

            var tableid = GetTableId(tableName);
            if (tableid == -1) throw new Exception("Table " + tableName + "does not exist");

            var sq = Database.AdjustSqlCommandForOracle("SELECT Type FROM cado_Columns WHERE TableId=@tableid AND Columnname=@columnname;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("tableid", tableid, DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("columnname", columnName, DBConnection.Connection);
                command.Parameters.Add(p);

                var pdbk = command.ExecuteScalarWithRetry();
                // Both a missing row (null) and a NULL Type (DBNull.Value) end in
                // ArgumentException, reported with the parameter name "fieldname".
                if (pdbk == null || pdbk == DBNull.Value)
                {
                    throw new ArgumentException("A column with that name does not exist", "fieldname");
                }
                colType = pdbk.ToString();
                // Enum.Parse here is case-sensitive and accepts either a member name or a numeric
                // string. Any other text throws ArgumentException, while a number that matches no
                // defined member is returned without error.
                return (FieldType)Enum.Parse(typeof(FieldType), colType);
            }
        }

        /// <summary>
        /// Returns the distinct column names registered for the table in cado_Columns. When there
        /// are none it returns null, so callers must test for null rather than for Count zero.
        /// </summary>
        public List<string> GetColumnList(string tableName)
        {
            var tableid = GetTableId(tableName);
            // This check uses a different message text from the other methods, though it is still
            // a plain Exception.
            if (tableid == -1) throw new Exception("The specified table " + tableName + " does not exist");
            var list = new List<string>();

            var sq = Database.AdjustSqlCommandForOracle("SELECT DISTINCT Columnname FROM cado_Columns where TableId =@tableid;", DBConnection.Connection);

            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("tableid", tableid.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);

                using (var reader = command.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        list.Add(reader.GetString(0));
                    }
                }
            }
            // Example: rows Amount, Amount and Date give ["Amount", "Date"] because of DISTINCT,
            // and zero rows give null.
            if (list.Count > 0)
                return list;
            return null;
        }

        /// <summary>
        /// The fingerprint-keyed counterpart of UpdateTableCacheFilesOld. It overwrites Tabledata
        /// in Tableschema_Files for the row with the given Id, the key GetTableCacheFiles returns.
        /// </summary>
        public void UpdateTableCache(object data, int updateIndex)
        {
            var sq = Database.AdjustSqlCommandForOracle("UPDATE Tableschema_Files SET Tabledata=@data WHERE Id=@id;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection.Connection))
            {
                var p = Database.GetDbParameter("id", updateIndex, DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("data", data.ToByteArray(), DBConnection.Connection);
                command.Parameters.Add(p);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Overwrites one HeaderSchema_Files row by Id with new serialized data. Keys come from
        /// GetHeaderConfigurationFiles, and a missing Id changes nothing.
        /// </summary>
        public void UpdateHeaderConfigurationFiles(object data, int updateIndex)
        {
            var sq = Database.AdjustSqlCommandForOracle("UPDATE HeaderSchema_Files SET Tabledata=@data WHERE Id=@id;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection.Connection))
            {
                var p = Database.GetDbParameter("id", updateIndex, DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("data", data.ToByteArray(), DBConnection.Connection);
                command.Parameters.Add(p);
                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Inserts a header schema blob under an integer fingerprint id, with no duplicate check.
        /// Rows written here are read back by GetHeaderConfigurationFiles and edited by
        /// UpdateHeaderConfigurationFiles.
        /// </summary>
        public void WriteHeaderConfiguration(string tableName, int fingerprintId, object config)
        {
            var tableId = GetTableId(tableName);
            if (tableId == -1) throw new Exception("Table " + tableName + "does not exist");

            var sq = Database.AdjustSqlCommandForOracle("INSERT INTO HeaderSchema_Files (TableId, Tabledata, FingerprintId) VALUES (@id, @data, @identifier);", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("data", config.ToByteArray(), DBConnection.Connection);
                command.Parameters.Add(p);
                // The SQL parameter is named identifier, but it carries fingerprintId into the
                // FingerprintId column. It is bound as an int, while tableId goes in as a string.
                p = Database.GetDbParameter("identifier", fingerprintId, DBConnection.Connection);
                command.Parameters.Add(p);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Adds a table-schema blob for the table and fingerprint to Tableschema_Files. Repeated
        /// calls add rows, and all of them are returned by GetTableCacheFiles.
        /// </summary>
        public void WriteTableCache(string tableName, int fingerprintId, object config)
        {
            var tableId = GetTableId(tableName);
            if (tableId == -1) throw new Exception("Table " + tableName + "does not exist");

            var sq = Database.AdjustSqlCommandForOracle("INSERT INTO Tableschema_Files (TableId, Tabledata, FingerprintId) VALUES (@id, @data, @identifier);", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("data", config.ToByteArray(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("identifier", fingerprintId, DBConnection.Connection);
                command.Parameters.Add(p);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Inserts a serialized set of good formats for the table and fingerprint. Each call adds a
        /// row, and GetLineItemFormats returns all rows for that pair.
        /// </summary>
        public void WriteLineItemFormats(string tableName, int fingerprintId, object formats)
        {
            var tableId = GetTableId(tableName);
            if (tableId == -1) throw new Exception("Table " + tableName + "does not exist");

            var sq = Database.AdjustSqlCommandForOracle("INSERT INTO LineItemFormats (TableId, Formatdata, FingerprintId) VALUES (@id, @data, @fpid);", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("data", formats.ToByteArray(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("fpid", fingerprintId, DBConnection.Connection);
                command.Parameters.Add(p);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Overwrites Formatdata of one LineItemFormats row chosen by Id alone. The key comes from
        /// GetLineItemFormats, and the table and fingerprint are not rechecked.
        /// </summary>
        public void UpdateLineItemFormats(object data, int updateIndex)
        {
            var sq = Database.AdjustSqlCommandForOracle("UPDATE LineItemFormats SET Formatdata=@data WHERE Id=@id;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection.Connection))
            {
                var p = Database.GetDbParameter("id", updateIndex, DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("data", data.ToByteArray(), DBConnection.Connection);
                command.Parameters.Add(p);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// As in the older variant, the bad-format update passes data through ToByteArray, as
        /// WriteLineItemBadFormats does.
        /// </summary>
        public void UpdateLineItemBadFormats(object data, int updateIndex)
        {
            var sq = Database.AdjustSqlCommandForOracle("UPDATE LineItemBadFormats SET Formatdata=@data WHERE Id=@id;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection.Connection))
            {
                // An Id with no matching row leaves LineItemBadFormats unchanged, and no error is
                // raised here.
                var p = Database.GetDbParameter("id", updateIndex, DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("data", data.ToByteArray(), DBConnection.Connection);
                command.Parameters.Add(p);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Counterpart of WriteLineItemFormats for rejected formats. Each call adds a
        /// LineItemBadFormats row that GetLineItemBadFormats returns and UpdateLineItemBadFormats
        /// can overwrite.
        /// </summary>
        public void WriteLineItemBadFormats(string tableName, int fingerprintId, object formats)
        {
            var tableId = GetTableId(tableName);
            if (tableId == -1) throw new Exception("Table " + tableName + "does not exist");

            var sq = Database.AdjustSqlCommandForOracle("INSERT INTO LineItemBadFormats (TableId, Formatdata, FingerprintId) VALUES (@id, @data, @fpid);", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("data", formats.ToByteArray(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("fpid", fingerprintId, DBConnection.Connection);
                command.Parameters.Add(p);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Returns all header schema blobs for the table and fingerprint, keyed by row Id. An
        /// unknown fingerprint gives an empty dictionary, while an unknown table throws.
        /// </summary>
        public Dictionary<int, object> GetHeaderConfigurationFiles(string tableName, int fingerprintId)
        {
            var tableId = GetTableId(tableName);
            if (tableId == -1) throw new Exception("Table " + tableName + "does not exist");

            var retList = new Dictionary<int, object>();

            var sq = Database.AdjustSqlCommandForOracle("SELECT Tabledata,Id FROM HeaderSchema_Files WHERE TableId=@id and FingerprintId=@fpid;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection.Connection))
            {
                var p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("fpid", fingerprintId, DBConnection.Connection);
                command.Parameters.Add(p);

                using (var reader = command.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        // Rows with a NULL Tabledata are skipped, so the returned count can be
                        // smaller than the number of stored rows.
                        if (reader[0] != null && reader[0].GetType() != typeof(DBNull))
                        {
                            retList.Add(Convert.ToInt32(reader[1]), reader[0].ToObject());
                        }
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Reads the rows that WriteTableCache inserts for the table and fingerprint. The keys are
        /// the Ids that UpdateTableCache takes.
        /// </summary>
        public Dictionary<int, object> GetTableCacheFiles(string tableName, int fingerprintId)
        {
            var tableId = GetTableId(tableName);
            if (tableId == -1) throw new Exception("Table " + tableName + "does not exist");

            var retList = new Dictionary<int, object>();

            var sq = Database.AdjustSqlCommandForOracle("SELECT Tabledata,Id FROM TableSchema_Files WHERE TableId=@id and FingerprintId=@fpid;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("fpid", fingerprintId, DBConnection.Connection);
                command.Parameters.Add(p);

                using (var reader = command.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        if (reader[0] != null && reader[0].GetType() != typeof(DBNull))
                        {
                            // A repeated Id among the returned rows would make Dictionary.Add
                            // throw and abort the whole read.
                            retList.Add(Convert.ToInt32(reader[1]), reader[0].ToObject());
                        }
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Returns bad formats for a fingerprint, keyed by row Id. The blobs are read with ToObject,
        /// matching how the insert and update paths store them.
        /// </summary>
        public Dictionary<int, object> GetLineItemBadFormats(string tableName, int fingerprintId)
        {
            var tableId = GetTableId(tableName);
            if (tableId == -1) throw new Exception("Table " + tableName + "does not exist");

            var retList = new Dictionary<int, object>();

            var sq = Database.AdjustSqlCommandForOracle("SELECT Formatdata,Id FROM LineItemBadFormats WHERE TableId=@id and FingerprintId=@fpid;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("fpid", fingerprintId, DBConnection.Connection);
                command.Parameters.Add(p);

                using (var reader = command.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        if (reader[0] != null && reader[0].GetType() != typeof(DBNull))
                        {
                            // The Id key is the value UpdateLineItemBadFormats expects, so a
                            // caller can rewrite one rejected-format entry after inspecting it.
                            retList.Add(Convert.ToInt32(reader[1]), reader[0].ToObject());
                        }
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Returns every good-format set stored for the table and fingerprint, keyed by row Id.
        /// Rows with NULL Formatdata are left out, and an empty dictionary means nothing is stored
        /// yet.
        /// </summary>
        public Dictionary<int, object> GetLineItemFormats(string tableName, int fingerprintId)
        {
            var tableId = GetTableId(tableName);
            if (tableId == -1) throw new Exception("Table " + tableName + "does not exist");

            var retList = new Dictionary<int, object>();

            var sq = Database.AdjustSqlCommandForOracle("SELECT Formatdata,Id FROM LineItemFormats WHERE TableId=@id and FingerprintId=@fpid;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sq, DBConnection))
            {
                var p = Database.GetDbParameter("id", tableId.ToString(), DBConnection.Connection);
                command.Parameters.Add(p);
                p = Database.GetDbParameter("fpid", fingerprintId, DBConnection.Connection);
                command.Parameters.Add(p);

                using (var reader = command.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        if (reader[0] != null && reader[0].GetType() != typeof(DBNull))
                        {
                            retList.Add(Convert.ToInt32(reader[1]), reader[0].ToObject());
                        }
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Counts TrainedLineItemData rows for a fingerprint across all tables, without a table
        /// name or a GetTableId check. A fingerprint with no rows gives 0 rather than an exception.
        /// </summary>
        public int GetCountOfTrainedLineItemsForFingerprintId(int fpId)
        {
            var sq = Database.AdjustSqlCommandForOracle("SELECT Count(*) FROM TrainedLineItemData where FingerprintId = @fpId;", DBConnection.Connection);

            using (var command = Statics.GetCommand(sq, DBConnection.Connection))
            {
                var p = Database.GetDbParameter("fpId", fpId, DBConnection.Connection);
                command.Parameters.Add(p);
                return Convert.ToInt32(command.ExecuteScalarWithRetry());
            }
        }
    }
}
