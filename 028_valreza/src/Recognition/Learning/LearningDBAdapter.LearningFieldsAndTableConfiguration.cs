/*
 * Reads and writes learning-field entries, column definitions and serialized table settings held
 * in draverio_-named database tables. Every method follows one pattern: build the SQL text, pass
 * it through Database.AdjustSqlCommandForOracle, log it with WriteToLog, create the command with
 * Statics.GetCommand, bind named parameters made by Database.GetDbParameter, then run it through
 * the WithRetry execute calls. Table-scoped methods first turn a table name into a numeric id with
 * GetTableId and throw when it yields -1. Settings objects go into the database as byte arrays
 * through ObjectToByteArray and come back through ByteArrayToObject. Methods taking a prefix build
 * both the table lookup and the queried table name from it, so one prefix picks a whole set of
 * tables.
 */
using valreza.AF.Common.Recognition;
using valreza.Data;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace valreza.Recognition.Learning
{
    public static partial class LearningDBAdapter
    {
        #region Fields
        /// <summary>
        /// Returns an open reader over all columns of the draverio_Fieldtable rows whose Identifier
        /// matches. When identifier is null or empty, no SQL runs and null is returned, so callers
        /// must check for null. Otherwise the caller owns the reader and must dispose it, since
        /// only the command is disposed here.
        /// </summary>
        public static IDataReader GetLearningFieldsByIdent(string identifier, IDbConnection connection)
        {
            IDataReader dreader = null;
            // The null or empty guard is the only way this method reports "no identifier"; it does
            // not throw.
            if (!string.IsNullOrEmpty(identifier))
            {
                string sql = "SELECT * FROM draverio_Fieldtable WHERE Identifier=@ident;";

				// The text is adjusted before it is logged, so the log holds the same text that is
				// handed to GetCommand.
				sql = Database.AdjustSqlCommandForOracle(sql, connection);

                // Logging happens before execution, so a statement that later fails is still in
                // the log.
                WriteToLog(sql);

                using (IDbCommand dCommand = Statics.GetCommand(sql, connection))
                {
                    // The name "ident" is written without the @ and pairs with the @ident
                    // placeholder in the SQL text.
                    DbParameter param = Database.GetDbParameter("ident", identifier, connection);
                    dCommand.Parameters.Add(param);

                    // The reader is assigned inside the using block, but the block disposes only
                    // the command; the reader itself is passed on unread.
                    dreader = dCommand.ExecuteReaderWithRetry();
                }
            }

            return dreader;
        }

        /// <summary>
        /// Returns an open reader over every row and column of draverio_Fieldtable with no filter,
        /// so the caller streams the whole table. The caller owns the reader and must dispose it.
        /// </summary>
        public static IDataReader GetLearningFields(IDbConnection connection)
        {
            IDataReader dreader = null;

            string sql = "SELECT * FROM draverio_Fieldtable;";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dCommand = Statics.GetCommand(sql, connection))
            {
                dreader = dCommand.ExecuteReaderWithRetry();
            }

            return dreader;
        }

        /// <summary>
        /// Collects the Id of every draverio_Fieldtable row into a list. An empty table gives an
        /// empty list, not null. The reader is disposed before returning, so nothing stays open for
        /// the caller.
        /// </summary>
        public static List<int> GetLearningFieldIds(IDbConnection connection)
        {
            List<int> fieldIds = new List<int>();

            string sql = "SELECT Id FROM draverio_Fieldtable;";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dCommand = Statics.GetCommand(sql, connection))
            {
                using (IDataReader dreader = dCommand.ExecuteReaderWithRetry())
                {
                    while (dreader.Read())
                    {
                        // Convert.ToInt32 accepts whatever boxed numeric type the provider returns
                        // for Id; a DBNull Id makes it throw InvalidCastException.
                        fieldIds.Add(Convert.ToInt32(dreader["Id"]));
                    }
                }
            }

            return fieldIds;
        }

        /// <summary>
        /// Lists the row Ids whose FieldId column equals fieldId. Id is the row key, while FieldId
        /// is a column several rows can share, so one fieldId such as 7 can yield several Ids, for
        /// example 12, 30 and 41. Unlike the identifier overloads there is no guard, so the query
        /// always runs.
        /// </summary>
        public static List<int> GetLearningFieldIds(int fieldId, IDbConnection connection)
        {
            List<int> fieldIds = new List<int>();

            string sql = "SELECT Id FROM draverio_Fieldtable WHERE FieldId=@fieldid;";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dCommand = Statics.GetCommand(sql, connection))
            {
                DbParameter param = Database.GetDbParameter("fieldid", fieldId, connection);
                dCommand.Parameters.Add(param);

                using (IDataReader dreader = dCommand.ExecuteReaderWithRetry())
                {
                    while (dreader.Read())
                    {
                        fieldIds.Add(Convert.ToInt32(dreader["Id"]));
                    }
                }
            }

            return fieldIds;
        }

        /// <summary>
        /// Resolves the field name to its field Id first and then lists its entries. Only entries
        /// of the given document type are returned.
        /// </summary>
        public static List<int> GetLearningFieldIds(string fieldname, string identifier, IDbConnection connection)
        {
            // GetFieldId runs first even when identifier is null or empty; the overload it calls
            // then returns an empty list without querying.
            return GetLearningFieldIds(GetFieldId(fieldname, connection), identifier, connection);
        }

        /// <summary>
        /// Both FieldId and Identifier must match. A null or empty identifier returns an empty list
        /// without querying, so the result cannot tell "no identifier" apart from "no matching
        /// rows".
        /// </summary>
        public static List<int> GetLearningFieldIds(int fieldId, string identifier, IDbConnection connection)
        {
            List<int> fieldIds = new List<int>();

            if (!string.IsNullOrEmpty(identifier))
            {
                string sql = "SELECT Id FROM draverio_Fieldtable WHERE FieldId=@fieldid AND Identifier=@ident;";

				sql = Database.AdjustSqlCommandForOracle(sql, connection);

				WriteToLog(sql);

                using (IDbCommand dCommand = Statics.GetCommand(sql, connection))
                {
                    DbParameter param = Database.GetDbParameter("fieldid", fieldId, connection);
                    dCommand.Parameters.Add(param);
                    param = Database.GetDbParameter("ident", identifier, connection);
                    dCommand.Parameters.Add(param);

                    using (IDataReader dreader = dCommand.ExecuteReaderWithRetry())
                    {
                        while (dreader.Read())
                        {
                            fieldIds.Add(Convert.ToInt32(dreader["Id"]));
                        }
                    }
                }
            }

            return fieldIds;
        }

        /// <summary>
        /// Lists the row Ids for one identifier across all fields. A null or empty identifier
        /// returns an empty list and runs no SQL.
        /// </summary>
        public static List<int> GetLearningFieldIds(string identifier, IDbConnection connection)
        {
            List<int> fieldIds = new List<int>();

            if (!string.IsNullOrEmpty(identifier))
            {
                string sql = "SELECT Id FROM draverio_Fieldtable WHERE Identifier=@ident;";

				sql = Database.AdjustSqlCommandForOracle(sql, connection);

				WriteToLog(sql);

                using (IDbCommand dCommand = Statics.GetCommand(sql, connection))
                {
                    
                    DbParameter param = Database.GetDbParameter("ident", identifier, connection);
                    dCommand.Parameters.Add(param);

                    using (IDataReader dreader = dCommand.ExecuteReaderWithRetry())
                    {
                        while (dreader.Read())
                        {
                            fieldIds.Add(Convert.ToInt32(dreader["Id"]));
                        }
                    }
                }
            }

            return fieldIds;
        }

        /// <summary>
        /// Deletes every draverio_Fieldtable row, with no filter. Afterwards all
        /// GetLearningFieldIds overloads return empty lists until new entries are written. The
        /// column, schema and configuration tables are left untouched.
        /// </summary>
        public static void ClearLearningData(IDbConnection connection)
        {
            string sql = "DELETE FROM draverio_Fieldtable;";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dCommand = Statics.GetCommand(sql, connection))
            {
                dCommand.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Returns an open reader over the draverio_Fieldtable rows whose Id equals
        /// learningFieldId, such as an Id taken from GetLearningFieldIds. The caller owns the
        /// reader and must dispose it.
        /// </summary>
        public static IDataReader GetLearningFieldData(int learningFieldId, IDbConnection connection)
        {
            IDataReader dreader = null;

            string sql = "SELECT * FROM draverio_Fieldtable WHERE Id=@lfid;";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dCommand = Statics.GetCommand(sql, connection))
            {
                DbParameter param = Database.GetDbParameter("lfid", learningFieldId, connection);
                dCommand.Parameters.Add(param);

                dreader = dCommand.ExecuteReaderWithRetry();
            }

            return dreader;
        }

        /// <summary>
        /// Counts the draverio_Columns rows with this table's id and this column name. An unknown
        /// table throws instead of returning false, so callers must tell "no table" apart from "no
        /// column".
        /// </summary>
        public static bool ColumnExist(string columnName, string tableName, IDbConnection connection)
        {
            int tableId = GetTableId(tableName, connection);
            // GetTableId signals an unknown table name with -1. Every table-scoped method here
            // turns that into a plain Exception before any SQL runs.
            if (tableId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }

            string sql = "SELECT Count(*) FROM draverio_Columns WHERE TableId=@tableid AND Columnname=@columnname;";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dcommand = Statics.GetCommand(sql, connection))
            {
                DbParameter param = Database.GetDbParameter("tableid", tableId, connection);
                dcommand.Parameters.Add(param);
                param = Database.GetDbParameter("columnname", columnName, connection);
                dcommand.Parameters.Add(param);

                object column = dcommand.ExecuteScalarWithRetry();
                // A count of 0 gives false. Any positive count gives true, including 2 when a name
                // is stored twice.
                if (Convert.ToInt32(column) == 0)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Renames one column of the given table and sets its type in a single UPDATE that matches
        /// on the old name within that table. If oldName matches no row, nothing changes and no
        /// error is raised. If several rows share oldName, all of them are updated.
        /// </summary>
        public static void UpdateColumn(string oldName, string newName, FieldType type, string tableName, IDbConnection connection)
        {
            string fieldType = type.ToString();

            int tableId = GetTableId(tableName, connection);
            if (tableId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }

            string sql = "UPDATE draverio_Columns SET Columnname=@newname, Type=@type WHERE TableId=@tableid AND Columnname=@name;";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dcommand = Statics.GetCommand(sql, connection))
            {
                DbParameter param = Database.GetDbParameter("newname", newName, connection);
                dcommand.Parameters.Add(param);
                // The type is stored as the enum member's name rather than its number.
                // Enum.GetName returns null for a value that is no defined member, so such a value
                // would bind a null type.
                param = Database.GetDbParameter("type", Enum.GetName(typeof(FieldType), type), connection);
                dcommand.Parameters.Add(param);
                param = Database.GetDbParameter("tableid", tableId.ToString(), connection);
                dcommand.Parameters.Add(param);
                param = Database.GetDbParameter("name", oldName, connection);
                dcommand.Parameters.Add(param);

                dcommand.ExecuteNonQueryWithRetry();
            }
        }

        #region Tables
        /// <summary>
        /// Inserts a column row for the table. Nothing here checks for an existing column of the
        /// same name; ColumnExist can be called first to avoid a second row.
        /// </summary>
        public static void CreateNewColumn(string newName, FieldType type, string tableName, IDbConnection connection)
        {
            int tableId = GetTableId(tableName, connection);
            if (tableId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }

            string sql = "INSERT INTO draverio_Columns (Columnname, TableId, Type) VALUES (@newname,@tableid,@type);";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dcommand = Statics.GetCommand(sql, connection))
            {
                DbParameter param = Database.GetDbParameter("newname", newName, connection);
                dcommand.Parameters.Add(param);
                param = Database.GetDbParameter("tableid", tableId.ToString(), connection);
                dcommand.Parameters.Add(param);
                param = Database.GetDbParameter("type", Enum.GetName(typeof(FieldType), type), connection);
                dcommand.Parameters.Add(param);

                dcommand.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Loads every header layout stored in draverio_HeaderSchema for the table and identifier,
        /// deserializing each Tabledata blob and keying it by row Id. No rows gives an empty
        /// dictionary. A null identifier throws NullReferenceException at the ToString call.
        /// </summary>
        public static Dictionary<int, object> GetHeaderConfiguration(string tableName, string identifier, IDbConnection connection)
                {
                        int tableId = GetTableId(tableName, connection);
            if (tableId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }
            Dictionary<int, object> lineItems = new Dictionary<int, object>();

            string sql = "SELECT Tabledata,Id FROM draverio_HeaderSchema WHERE TableId=@id and Identifier=@identifier;";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dcommand = Statics.GetCommand(sql, connection))
            {
                DbParameter param = Database.GetDbParameter("id", tableId.ToString(), connection);
                dcommand.Parameters.Add(param);
                param = Database.GetDbParameter("identifier", identifier.ToString(), connection);
                dcommand.Parameters.Add(param);

                using (IDataReader dataReader = dcommand.ExecuteReaderWithRetry())
                {
                    while (dataReader.Read())
                    {
                        // Rows with a NULL Tabledata are skipped, so their Ids are absent from the
                        // result rather than mapped to null.
                        if (dataReader[0] != null && dataReader[0].GetType() != typeof(DBNull))
                        {
                            // Index 1 is Id and index 0 is Tabledata because of the order in the
                            // SELECT list; reordering that list would break both casts. Two rows
                            // with the same Id would make Dictionary.Add throw ArgumentException.
                            lineItems.Add(Convert.ToInt32(dataReader[1]), ByteArrayToObject((byte[])dataReader[0]));
                        }
                    }
                }
            }

            return lineItems;
        }

        /// <summary>
        /// Per-file variant of the header read. It also filters by filename and supplierid and
        /// reads prefix plus "HeaderSchema_Files". With the prefix "draverio_" it reads
        /// draverio_HeaderSchema_Files, the table WriteHeaderConfigurationFiles fills. A null
        /// identifier, filename or supplierid throws NullReferenceException at its ToString call.
        /// </summary>
        public static Dictionary<int, object> GetHeaderConfigurationFiles(string tableName, string identifier, string filename, string supplierid, IDbConnection connection, string prefix)
        {
            int tableId = GetTableId(tableName, connection, prefix);
            if (tableId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }
            Dictionary<int, object> lineItems = new Dictionary<int, object>();

            // The prefix is joined into the table name as text because table names cannot be bound
            // as parameters; only the filter values are parameters.
            string sql = "SELECT Tabledata,Id FROM "+prefix+"HeaderSchema_Files WHERE TableId=@id and Identifier=@identifier and SupplierId=@supplierid and Filename=@filename;";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dcommand = Statics.GetCommand(sql, connection))
            {
                DbParameter param = Database.GetDbParameter("id", tableId.ToString(), connection);
                dcommand.Parameters.Add(param);
                param = Database.GetDbParameter("identifier", identifier.ToString(), connection);
                dcommand.Parameters.Add(param);
                param = Database.GetDbParameter("filename", filename.ToString(), connection);
                dcommand.Parameters.Add(param);
                param = Database.GetDbParameter("supplierid", supplierid.ToString(), connection);
                dcommand.Parameters.Add(param);

                using (IDataReader dataReader = dcommand.ExecuteReaderWithRetry())
                {
                    while (dataReader.Read())
                    {
                        if (dataReader[0] != null && dataReader[0].GetType() != typeof(DBNull))
                        {
                            lineItems.Add(Convert.ToInt32(dataReader[1]), ByteArrayToObject((byte[])dataReader[0]));
                        }
                    }
                }
            }

            return lineItems;
        }

        /// <summary>
        /// Always inserts and never updates. Writing twice for the same table and identifier leaves
        /// two rows, and GetHeaderConfiguration then returns one entry for each.
        /// </summary>
        public static void WriteHeaderConfiguration(string tableName, string identifier, object config, IDbConnection connection)
        {
            int tableId = GetTableId(tableName, connection);
            if (tableId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }

            string sql = "INSERT INTO draverio_HeaderSchema (TableId, Tabledata, Identifier) VALUES (@id, @data, @identifier);";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dCommand = Statics.GetCommand(sql, connection))
            {
                DbParameter param = Database.GetDbParameter("id", tableId.ToString(), connection);
                dCommand.Parameters.Add(param);
                // The object is stored as bytes from ObjectToByteArray, and readers here restore
                // it with ByteArrayToObject, so a config must survive that round trip.
                param = Database.GetDbParameter("data", ObjectToByteArray(config), connection);
                dCommand.Parameters.Add(param);
                param = Database.GetDbParameter("identifier", identifier, connection);
                dCommand.Parameters.Add(param);

                dCommand.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Overwrites Tabledata of the draverio_Tableschema row whose row Id, not TableId, equals
        /// updateIndex. An Id that matches no row changes nothing and raises no error, and no row
        /// is inserted. There is no table lookup, so no name check runs.
        /// </summary>
        public static void UpdateTableCache(object data, int updateIndex, IDbConnection connection)
        {
            string sql = "UPDATE draverio_Tableschema SET Tabledata=@data WHERE Id=@id;";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dCommand = Statics.GetCommand(sql, connection))
            {
                DbParameter param = Database.GetDbParameter("id", updateIndex, connection);
                dCommand.Parameters.Add(param);
                param = Database.GetDbParameter("data", ObjectToByteArray(data), connection);
                dCommand.Parameters.Add(param);

                dCommand.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Reads the cached table data stored in draverio_TableSchema for one table and identifier,
        /// keyed by row Id, the kind of value UpdateTableCache takes as updateIndex. NULL blobs are
        /// skipped, and a null identifier throws at ToString.
        /// </summary>
        public static Dictionary<int, object> GetTableCache(string tableName, string identifier, IDbConnection connection)
        {
            int tableId = GetTableId(tableName, connection);
            if (tableId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }
            Dictionary<int, object> lineItems = new Dictionary<int, object>();

            string sql = "SELECT Tabledata,Id FROM draverio_TableSchema WHERE TableId=@id and Identifier=@identifier;";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dcommand = Statics.GetCommand(sql, connection))
            {
                DbParameter param = Database.GetDbParameter("id", tableId.ToString(), connection);
                dcommand.Parameters.Add(param);
                param = Database.GetDbParameter("identifier", identifier.ToString(), connection);
                dcommand.Parameters.Add(param);

                using (IDataReader dataReader = dcommand.ExecuteReaderWithRetry())
                {
                    while (dataReader.Read())
                    {
                        if (dataReader[0] != null && dataReader[0].GetType() != typeof(DBNull))
                        {
                            lineItems.Add(Convert.ToInt32(dataReader[1]), ByteArrayToObject((byte[])dataReader[0]));
                        }
                    }
                }
            }

            return lineItems;
        }

        /// <summary>
        /// Like the per-file header read but without the filename and supplier filter, so it
        /// returns the rows for every file of this table and identifier in prefix plus
        /// "HeaderSchema_Files".
        /// </summary>
        public static Dictionary<int, object> GetHeaderConfigurationFiles(string tableName, string identifier, IDbConnection connection, string prefix)
        {
            int tableId = GetTableId(tableName, connection, prefix);
            if (tableId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }
            Dictionary<int, object> lineItems = new Dictionary<int, object>();

            string sql = "SELECT Tabledata,Id FROM "+prefix+"HeaderSchema_Files WHERE TableId=@id and Identifier=@identifier;";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dcommand = Statics.GetCommand(sql, connection))
            {
                DbParameter param = Database.GetDbParameter("id", tableId.ToString(), connection);
                dcommand.Parameters.Add(param);
                param = Database.GetDbParameter("identifier", identifier.ToString(), connection);
                dcommand.Parameters.Add(param);

                using (IDataReader dataReader = dcommand.ExecuteReaderWithRetry())
                {
                    while (dataReader.Read())
                    {
                        if (dataReader[0] != null && dataReader[0].GetType() != typeof(DBNull))
                        {
                            lineItems.Add(Convert.ToInt32(dataReader[1]), ByteArrayToObject((byte[])dataReader[0]));
                        }
                    }
                }
            }

            return lineItems;
        }

        /// <summary>
        /// Per-file table data from prefix plus "TableSchema_Files", filtered by table, identifier,
        /// filename and supplierid and keyed by row Id. A null identifier, filename or supplierid
        /// throws at its ToString call.
        /// </summary>
        public static Dictionary<int, object> GetTableCacheFiles(string tableName, string identifier, string filename, string supplierid, IDbConnection connection, string prefix)
        {
            int tableId = GetTableId(tableName, connection, prefix);
            if (tableId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }
            Dictionary<int, object> lineItems = new Dictionary<int, object>();

            string sql = "SELECT Tabledata,Id FROM "+prefix+"TableSchema_Files WHERE TableId=@id and Identifier=@identifier and Filename=@filename and SupplierId=@supplierid;";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dcommand = Statics.GetCommand(sql, connection))
            {
                DbParameter param = Database.GetDbParameter("id", tableId.ToString(), connection);
                dcommand.Parameters.Add(param);
                param = Database.GetDbParameter("identifier", identifier.ToString(), connection);
                dcommand.Parameters.Add(param);
                param = Database.GetDbParameter("filename", filename.ToString(), connection);
                dcommand.Parameters.Add(param);
                param = Database.GetDbParameter("supplierid", supplierid.ToString(), connection);
                dcommand.Parameters.Add(param);

                using (IDataReader dataReader = dcommand.ExecuteReaderWithRetry())
                {
                    while (dataReader.Read())
                    {
                        if (dataReader[0] != null && dataReader[0].GetType() != typeof(DBNull))
                        {
                            lineItems.Add(Convert.ToInt32(dataReader[1]), ByteArrayToObject((byte[])dataReader[0]));
                        }
                    }
                }
            }

            return lineItems;
        }

        /// <summary>
        /// Returns the table data of every file for the table and identifier in prefix plus
        /// "TableSchema_Files", keyed by row Id, without the filename and supplier filter.
        /// </summary>
        public static Dictionary<int, object> GetTableCacheFiles(string tableName, string identifier, IDbConnection connection, string prefix)
        {
            int tableId = GetTableId(tableName, connection, prefix);
            if (tableId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }
            Dictionary<int, object> lineItems = new Dictionary<int, object>();

            string sql = "SELECT Tabledata,Id FROM "+prefix+"TableSchema_Files WHERE TableId=@id and Identifier=@identifier;";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dcommand = Statics.GetCommand(sql, connection))
            {
                DbParameter param = Database.GetDbParameter("id", tableId.ToString(), connection);
                dcommand.Parameters.Add(param);
                param = Database.GetDbParameter("identifier", identifier.ToString(), connection);
                dcommand.Parameters.Add(param);

                using (IDataReader dataReader = dcommand.ExecuteReaderWithRetry())
                {
                    while (dataReader.Read())
                    {
                        if (dataReader[0] != null && dataReader[0].GetType() != typeof(DBNull))
                        {
                            lineItems.Add(Convert.ToInt32(dataReader[1]), ByteArrayToObject((byte[])dataReader[0]));
                        }
                    }
                }
            }

            return lineItems;
        }

        /// <summary>
        /// Loads the line-item formats recorded in draverio_LineItemBadFormats, keyed by row Id.
        /// Rows with NULL Formatdata are left out.
        /// </summary>
        public static Dictionary<int, object> GetLineItemBadFormats(string tableName, string identifier, IDbConnection connection)
        {
            int tableId = GetTableId(tableName, connection);
            if (tableId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }
            Dictionary<int, object> lineItems = new Dictionary<int, object>();

            // The table name is fixed to the draverio_ set, unlike GetLineItemFormats, which takes
            // a prefix.
            string sql = "SELECT Formatdata,Id FROM draverio_LineItemBadFormats WHERE TableId=@id and Identifier=@identifier;";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dcommand = Statics.GetCommand(sql, connection))
            {
                DbParameter param = Database.GetDbParameter("id", tableId.ToString(), connection);
                dcommand.Parameters.Add(param);
                param = Database.GetDbParameter("identifier", identifier.ToString(), connection);
                dcommand.Parameters.Add(param);

                using (IDataReader dataReader = dcommand.ExecuteReaderWithRetry())
                {
                    while (dataReader.Read())
                    {
                        if (dataReader[0] != null && dataReader[0].GetType() != typeof(DBNull))
                        {
                            lineItems.Add(Convert.ToInt32(dataReader[1]), ByteArrayToObject((byte[])dataReader[0]));
                        }
                    }
                }
            }

            return lineItems;
        }

        /// <summary>
        /// Reads the Formatdata blobs from prefix plus "LineItemFormats" for one table and
        /// identifier, keyed by row Id. The prefix also picks the table set that GetTableId looks
        /// in. Rows with NULL Formatdata are skipped.
        /// </summary>
        public static Dictionary<int, object> GetLineItemFormats(string tableName, string identifier, IDbConnection connection, string prefix)
        {
            int tableId = GetTableId(tableName, connection, prefix);
            if (tableId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }
            Dictionary<int, object> lineItems = new Dictionary<int, object>();

            string sql = "SELECT Formatdata,Id FROM "+prefix+"LineItemFormats WHERE TableId=@id and Identifier=@identifier;";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dcommand = Statics.GetCommand(sql, connection))
            {
                DbParameter param = Database.GetDbParameter("id", tableId.ToString(), connection);
                dcommand.Parameters.Add(param);
                param = Database.GetDbParameter("identifier", identifier.ToString(), connection);
                dcommand.Parameters.Add(param);

                using (IDataReader dataReader = dcommand.ExecuteReaderWithRetry())
                {
                    while (dataReader.Read())
                    {
                        if (dataReader[0] != null && dataReader[0].GetType() != typeof(DBNull))
                        {
                            lineItems.Add(Convert.ToInt32(dataReader[1]), ByteArrayToObject((byte[])dataReader[0]));
                        }
                    }
                }
            }

            return lineItems;
        }

        /// <summary>
        /// Always inserts a new per-file header layout row. It looks up the table and writes to
        /// draverio_HeaderSchema_Files with no prefix, unlike the per-file readers, which take one.
        /// </summary>
        public static void WriteHeaderConfigurationFiles(string tableName, string identifier, string filename, string supplierid, object config, IDbConnection connection)
        {
            int tableId = GetTableId(tableName, connection);
            if (tableId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }

            // The GetHeaderConfigurationFiles overload with filename and supplierid finds this row
            // only with the same table, identifier, filename and supplier values and with the
            // prefix "draverio_".
            string sql = "INSERT INTO draverio_HeaderSchema_Files (TableId, Tabledata, Identifier, Filename, SupplierId) VALUES (@id, @data, @identifier, @filename, @supplierid);";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dCommand = Statics.GetCommand(sql, connection))
            {
                DbParameter param = Database.GetDbParameter("id", tableId.ToString(), connection);
                dCommand.Parameters.Add(param);
                param = Database.GetDbParameter("data", ObjectToByteArray(config), connection);
                dCommand.Parameters.Add(param);
                param = Database.GetDbParameter("identifier", identifier, connection);
                dCommand.Parameters.Add(param);
                // The identifier is bound as it is, but filename and supplierid go through
                // ToString, so only a null filename or supplierid throws here.
                param = Database.GetDbParameter("filename", filename.ToString(), connection);
                dCommand.Parameters.Add(param);
                param = Database.GetDbParameter("supplierid", supplierid.ToString(), connection);
                dCommand.Parameters.Add(param);

                dCommand.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Upserts the single settings row per table: a count decides between UPDATE and INSERT, so
        /// a table has at most one row in draverio_TableConfig as long as all writes go through this
        /// method.
        /// </summary>
        public static void UpdateTableConfiguration(object config, string tableName, IDbConnection connection)
        {
            int tableId = GetTableId(tableName, connection);
            if (tableId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }

            string sql = "SELECT Count(*) FROM draverio_TableConfig WHERE TableId=@id;";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dcommand = Statics.GetCommand(sql, connection))
            {
                DbParameter param = Database.GetDbParameter("id", tableId.ToString(), connection);
                dcommand.Parameters.Add(param);

                // The count picks the branch: 0 runs the INSERT, and 1 or more runs the UPDATE,
                // which rewrites Data on every matching row.
                object obj = dcommand.ExecuteScalarWithRetry();

                if (Convert.ToInt32(obj) > 0)
                {
                    sql = "UPDATE draverio_TableConfig SET Data=@data WHERE TableId=@id;";

					sql = Database.AdjustSqlCommandForOracle(sql, connection);

					WriteToLog(sql);

                    // The count has already been read, so the write runs as a separate command on
                    // the same connection while the first command is still in scope.
                    using (IDbCommand dcommand2 = Statics.GetCommand(sql, connection))
                    {
                        param = Database.GetDbParameter("id", tableId.ToString(), connection);
                        dcommand2.Parameters.Add(param);
                        param = Database.GetDbParameter("data", ObjectToByteArray(config), connection);
                        dcommand2.Parameters.Add(param);

                        dcommand2.ExecuteNonQueryWithRetry();
                    }
                }
                else
                {
                    // No settings row exists yet for this table, so one is created. The config is
                    // serialized inside whichever branch runs, once per call.
                    sql = "INSERT INTO draverio_TableConfig (Data,TableId) VALUES (@data,@id);";

					sql = Database.AdjustSqlCommandForOracle(sql, connection);

					WriteToLog(sql);

                    using (IDbCommand dcommand2 = Statics.GetCommand(sql, connection))
                    {
                        param = Database.GetDbParameter("id", tableId.ToString(), connection);
                        dcommand2.Parameters.Add(param);
                        param = Database.GetDbParameter("data", ObjectToByteArray(config), connection);
                        dcommand2.Parameters.Add(param);

                        dcommand2.ExecuteNonQueryWithRetry();
                    }
                }
            }
        }

        /// <summary>
        /// Reads the settings blob for a table from prefix plus "TableConfig" and returns it
        /// deserialized, or null when no row exists. With the prefix "draverio_" it reads the table
        /// UpdateTableConfiguration writes. There is no DBNull check here, so a NULL Data value
        /// makes the byte[] cast throw InvalidCastException.
        /// </summary>
        public static object GetTableConfiguration(string tableName, IDbConnection connection, string prefix)
        {
            int tableId = GetTableId(tableName, connection, prefix);
            if (tableId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }


            string sql = "SELECT Data FROM "+prefix+"TableConfig WHERE TableId=@id;";

			sql = Database.AdjustSqlCommandForOracle(sql, connection);

			WriteToLog(sql);

            using (IDbCommand dcommand = Statics.GetCommand(sql, connection))
            {
                DbParameter param = Database.GetDbParameter("id", tableId.ToString(), connection);
                dcommand.Parameters.Add(param);

                using (IDataReader dataReader = dcommand.ExecuteReaderWithRetry())
                {
                    while (dataReader.Read())
                    {
                        // Returning inside the loop takes the first row only and ignores any
                        // further rows. The using blocks dispose the reader and the command on the
                        // way out.
                        return ByteArrayToObject((byte[])dataReader[0]);
                    }
                }
            }
            // Reached only when the query returns no rows, so null means that no settings are
            // stored for this table.
            return null;
        }
        #endregion
        #endregion
    }
}
