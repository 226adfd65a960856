/*
 * Stores and reads learning data in database tables, all through one pattern: build parameterized
 * SQL, pass it through AdjustSqlCommandForOracle with the connection, log it with WriteToLog,
 * create the command with Statics.GetCommand, add GetDbParameter values and run it with a retry
 * wrapper. Table schema, header schema and line-item format objects are binary-serialized by
 * ObjectToByteArray and then either inserted under a table id or overwritten by row Id. Overloads
 * that take a name first resolve a field, table or value list id and then call the overload that
 * takes an id. The guards in those id overloads turn unknown ids into defaults or no-ops. Value
 * lists, assemblies and active city codes are stored as raw bytes or strings, and deleting a value
 * list removes its field links first.
 */
using valreza.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace valreza.Recognition.Learning
{
    public static partial class LearningDBAdapter
    {
        #region Cache & Table

        /// <summary>
        /// Inserts one cado_Tableschema_Files row that ties the serialized config to the table's
        /// id, the identifier, the filename and the supplier id. The table must already exist: when
        /// GetTableId returns -1, the method throws before any SQL is built. Because filename and
        /// supplierid go through ToString, a null in either one throws NullReferenceException after
        /// the id lookup has already run.
        /// </summary>
        public static void WriteTableCacheFiles(String tableName, String identifier, String filename, String supplierid, Object config, IDbConnection connection)
        {
            var fieldId = GetTableId(tableName, connection);
            if (fieldId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }
            string query = "INSERT INTO cado_Tableschema_Files (TableId, Tabledata, Identifier, Filename, SupplierId) VALUES" +
                            " (@id, @data, @identifier, @filename, @supplierid);";
            // Every statement here uses @-prefixed placeholders and goes through
            // AdjustSqlCommandForOracle with the connection before it is logged and turned into a
            // command. Keep that order when adding statements, so the logged text is the same text
            // the command is built from.
            query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
            WriteToLog(query);
            using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
            {
                // The table id is cast to int and sent as its decimal string, so table id 7 is
                // passed as "7". The parameter carries a string, not a number.
                var param = valreza.Data.Database.GetDbParameter("id", ((int)fieldId).ToString(), connection);
                command.Parameters.Add(param);

                // The config goes through ObjectToByteArray, so its type must be serializable by
                // BinaryFormatter. A null config gives a null byte array here rather than an
                // exception.
                param = valreza.Data.Database.GetDbParameter("data", ObjectToByteArray(config), connection);
                command.Parameters.Add(param);

                param = valreza.Data.Database.GetDbParameter("identifier", identifier, connection);
                command.Parameters.Add(param);

                param = valreza.Data.Database.GetDbParameter("filename", filename.ToString(), connection);
                command.Parameters.Add(param);

                param = valreza.Data.Database.GetDbParameter("supplierid", supplierid.ToString(), connection);
                command.Parameters.Add(param);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Follows the same flow as WriteTableCache but writes to cado_LineItemFormats and its
        /// Formatdata column. Nothing here checks for an existing row with the same table id and
        /// identifier, so each call is a plain INSERT. Existing rows are overwritten through
        /// UpdateLineItemFormats by row Id.
        /// </summary>
        public static void WriteLineItemFormats(String tableName, String identifier, Object formats, IDbConnection connection)
        {
            var fieldId = GetTableId(tableName, connection);
            if (fieldId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }
            string query = "INSERT INTO cado_LineItemFormats (TableId, Formatdata, Identifier) VALUES (@id, @data, @identifier);";
            query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
            WriteToLog(query);
            using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
            {
                var param = valreza.Data.Database.GetDbParameter("id", ((int)fieldId).ToString(), connection);
                command.Parameters.Add(param);

                param = valreza.Data.Database.GetDbParameter("data", ObjectToByteArray(formats), connection);
                command.Parameters.Add(param);

                param = valreza.Data.Database.GetDbParameter("identifier", identifier, connection);
                command.Parameters.Add(param);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Mirrors WriteLineItemFormats but writes to cado_LineItemBadFormats. The matching
        /// overwrite by row Id is UpdateLineItemBadFormats.
        /// </summary>
        public static void WriteLineItemBadFormats(String tableName, String identifier, Object formats, IDbConnection connection)
        {
            var fieldId = GetTableId(tableName, connection);
            if (fieldId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }
            string query = "INSERT INTO cado_LineItemBadFormats (TableId, Formatdata, Identifier) VALUES (@id, @data, @identifier);";
            query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
            WriteToLog(query);
            using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
            {
                var param = valreza.Data.Database.GetDbParameter("id", ((int)fieldId).ToString(), connection);
                command.Parameters.Add(param);

                param = valreza.Data.Database.GetDbParameter("data", ObjectToByteArray(formats), connection);
                command.Parameters.Add(param);

                param = valreza.Data.Database.GetDbParameter("identifier", identifier, connection);
                command.Parameters.Add(param);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Inserts the serialized config into cado_Tableschema with only the table id and
        /// identifier. It leaves out the filename and supplier columns that WriteTableCacheFiles
        /// fills in.
        /// </summary>
        public static void WriteTableCache(String tableName, String identifier, Object config, IDbConnection connection)
        {
            var fieldId = GetTableId(tableName, connection);
            if (fieldId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }
            string query = "INSERT INTO cado_Tableschema (TableId, Tabledata, Identifier) VALUES (@id, @data, @identifier);";
            query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
            WriteToLog(query);
            using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
            {
                var param = valreza.Data.Database.GetDbParameter("id", ((int)fieldId).ToString(), connection);
                command.Parameters.Add(param);

                param = valreza.Data.Database.GetDbParameter("data", ObjectToByteArray(config), connection);
                command.Parameters.Add(param);

                param = valreza.Data.Database.GetDbParameter("identifier", identifier, connection);
                command.Parameters.Add(param);

                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Overwrites only the Tabledata column of the cado_Tableschema_Files row whose Id equals
        /// updateIndex, so table id, identifier, filename and supplier keep the values first
        /// written. updateIndex is the row's own Id, not a table id. It is not checked first, so an
        /// Id with no matching row changes nothing.
        /// </summary>
        public static void UpdateTableCacheFiles(Object data, int updateIndex, IDbConnection connection)
        {
            string query = "UPDATE cado_Tableschema_Files SET Tabledata=@data WHERE Id=@id;";
            query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
            WriteToLog(query);
            using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
            {
                // In the update methods the row Id is sent as an int, while the insert methods
                // send table ids as strings.
                var param = valreza.Data.Database.GetDbParameter("id", updateIndex, connection);
                command.Parameters.Add(param);

                param = valreza.Data.Database.GetDbParameter("data", ObjectToByteArray(data), connection);
                command.Parameters.Add(param);
                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Uses the same update-by-row-Id flow as UpdateTableCacheFiles, against
        /// cado_HeaderSchema_Files and its Tabledata column.
        /// </summary>
        public static void UpdateHeaderConfigurationFiles(Object data, int updateIndex, IDbConnection connection)
        {
            string query = "UPDATE cado_HeaderSchema_Files SET Tabledata=@data WHERE Id=@id;";
            query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
            WriteToLog(query);
            using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
            {
                var param = valreza.Data.Database.GetDbParameter("id", updateIndex, connection);
                command.Parameters.Add(param);

                param = valreza.Data.Database.GetDbParameter("data", ObjectToByteArray(data), connection);
                command.Parameters.Add(param);
                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Replaces the serialized Formatdata of one cado_LineItemBadFormats row, chosen by its row
        /// Id. The other columns stay as written.
        /// </summary>
        public static void UpdateLineItemBadFormats(Object data, int updateIndex, IDbConnection connection)
        {
            string query = "UPDATE cado_LineItemBadFormats SET Formatdata=@data WHERE Id=@id;";
            query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
            WriteToLog(query);
            using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
            {
                var param = valreza.Data.Database.GetDbParameter("id", updateIndex, connection);
                command.Parameters.Add(param);

                param = valreza.Data.Database.GetDbParameter("data", ObjectToByteArray(data), connection);
                command.Parameters.Add(param);
                command.ExecuteNonQueryWithRetry();
            }
        }


        /// <summary>
        /// Replaces the serialized Formatdata of one cado_LineItemFormats row, chosen by its row
        /// Id. This pairs with WriteLineItemFormats, which creates such rows.
        /// </summary>
        public static void UpdateLineItemFormats(Object data, int updateIndex, IDbConnection connection)
        {
            string query = "UPDATE cado_LineItemFormats SET Formatdata=@data WHERE Id=@id;";
            query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
            WriteToLog(query);
            using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
            {
                var param = valreza.Data.Database.GetDbParameter("id", updateIndex, connection);
                command.Parameters.Add(param);

                param = valreza.Data.Database.GetDbParameter("data", ObjectToByteArray(data), connection);
                command.Parameters.Add(param);
                command.ExecuteNonQueryWithRetry();
            }
        }


        /// <summary>
        /// Replaces the Tabledata of one cado_HeaderSchema row, chosen by its row Id. The new
        /// object is serialized the same way as in the other update methods.
        /// </summary>
        public static void UpdateHeaderConfiguration(Object data, int updateIndex, IDbConnection connection)
        {
            string query = "UPDATE cado_HeaderSchema SET Tabledata=@data WHERE Id=@id;";
            query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
            WriteToLog(query);
            using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
            {
                var param = valreza.Data.Database.GetDbParameter("id", updateIndex, connection);
                command.Parameters.Add(param);

                param = valreza.Data.Database.GetDbParameter("data", ObjectToByteArray(data), connection);
                command.Parameters.Add(param);
                command.ExecuteNonQueryWithRetry();
            }
        }

        #endregion Cache & Table


        #region Helper


        /// <summary>
        /// Serializes an object graph with BinaryFormatter into a new MemoryStream and returns the
        /// written bytes. Null maps to null, so callers can pass an absent config straight through.
        /// Any type in the graph that is not marked serializable makes Serialize throw
        /// SerializationException.
        /// </summary>
        private static byte[] ObjectToByteArray(Object obj)
        {
            if (obj == null)
                return null;

            BinaryFormatter bf = new BinaryFormatter();
            using (var ms = new MemoryStream())
            {
                bf.Serialize(ms, obj);
                // ToArray copies only the bytes written, not the stream's larger internal buffer,
                // so the stored blob has no trailing padding.
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Reverses ObjectToByteArray: the bytes are copied into a MemoryStream and deserialized by
        /// BinaryFormatter. A null array throws when Length is read. The caller must cast the
        /// returned object to the type that was stored.
        /// </summary>
        private static Object ByteArrayToObject(byte[] arrBytes)
        {
            using (var memStream = new MemoryStream())
            {
                var binForm = new BinaryFormatter();
                memStream.Write(arrBytes, 0, arrBytes.Length);
                // Write leaves the stream position at the end of the data. Without this rewind,
                // Deserialize would start reading past the data and throw.
                memStream.Seek(0, SeekOrigin.Begin);
                var obj = binForm.Deserialize(memStream);
                return obj;
            }
        }
        #endregion Helper

        /// <summary>
        /// Stores onLineCounter + 1 in OnLineCounter of the cado_Fieldtable row with the given Id.
        /// The increment happens in C#, not in SQL, so callers pass the value they last read:
        /// passing 4 writes 5. A null or empty id skips the statement entirely.
        /// </summary>
        public static void IncreaseOnLineCounter(String id, int onLineCounter, IDbConnection connection)
        {
            if (!String.IsNullOrEmpty(id))
            {
                string query = "UPDATE cado_Fieldtable SET OnLineCounter=@onlinecounter WHERE Id=@id;";
                query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
                WriteToLog(query);
                using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
                {
                    // The counter is sent as an int parameter, while id stays the string it
                    // arrived as.
                    var param = valreza.Data.Database.GetDbParameter("onlinecounter", onLineCounter + 1, connection);

                    command.Parameters.Add(param);

                    param = valreza.Data.Database.GetDbParameter("id", id, connection);
                    command.Parameters.Add(param);

                    command.ExecuteNonQueryWithRetry();
                }
            }
        }

        /// <summary>
        /// Looks up the field id by name and calls the private overload. That overload inserts
        /// nothing unless the id is positive and countryCodes is non-empty.
        /// </summary>
        public static void CreateActiveCountries(String fieldName, String countryCodes, IDbConnection connection)
        {
            var fieldId = GetFieldId(fieldName, connection);
            CreateActiveCountries(fieldId, countryCodes, connection);
        }

        /// <summary>
        /// Inserts a new cado_ActiveCities row that stores countryCodes in CityCodes for the field.
        /// It does not check for an existing row, which is why UpdateActiveCountries calls
        /// ActiveCountryExists before choosing between an update and this insert.
        /// </summary>
        private static void CreateActiveCountries(int fieldId, String countryCodes, IDbConnection connection)
        {
            if (fieldId > 0 && !String.IsNullOrEmpty(countryCodes))
            {
                string query = "INSERT INTO cado_ActiveCities (FieldId,CityCodes) VALUES (@fieldid,@citycodes);";
                query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
                WriteToLog(query);
                using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
                {
                    var param = valreza.Data.Database.GetDbParameter("fieldid", fieldId, connection);
                    command.Parameters.Add(param);

                    param = valreza.Data.Database.GetDbParameter("citycodes", countryCodes, connection);
                    command.Parameters.Add(param);

                    command.ExecuteNonQueryWithRetry();
                }
            }
        }

        /// <summary>
        /// Works as an upsert keyed by field. When ActiveCountryExists finds a row, its CityCodes
        /// is overwritten; otherwise this creates one. Both paths need a positive field id and
        /// non-empty codes, otherwise nothing is written. The field name is resolved twice, once
        /// here and once inside ActiveCountryExists.
        /// </summary>
        public static void UpdateActiveCountries(String fieldName, String countryCodes, IDbConnection connection)
        {
            var fieldId = GetFieldId(fieldName, connection);
            if (fieldId > 0 && !String.IsNullOrEmpty(countryCodes))
            {
                if (ActiveCountryExists(fieldName, connection))
                {
                    string query = "UPDATE cado_ActiveCities SET CityCodes=@citycodes WHERE FieldId=@fieldid;";
                    query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
                    WriteToLog(query);
                    using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
                    {
                        var param = valreza.Data.Database.GetDbParameter("citycodes", countryCodes, connection);
                        command.Parameters.Add(param);

                        param = valreza.Data.Database.GetDbParameter("fieldid", fieldId, connection);
                        command.Parameters.Add(param);

                        command.ExecuteNonQueryWithRetry();
                    }
                }
                else
                {
                    CreateActiveCountries(fieldId, countryCodes, connection);
                }
            }
        }

        private static Boolean ActiveCountryExists(String fieldName, IDbConnection connection)
        {
            var fieldId = GetFieldId(fieldName, connection);
            return ActiveCountryExists(fieldId, connection);
        }

        /// <summary>
        /// Counts cado_ActiveCities rows for fieldId, and any count above zero means the field
        /// exists, so duplicate rows still report true. The -1 start value is always replaced by
        /// the query result before the test.
        /// </summary>
        private static Boolean ActiveCountryExists(int fieldId, IDbConnection connection)
        {
            int count = -1;
            string query = "SELECT COUNT(*) FROM cado_ActiveCities WHERE FieldId=@fieldid;";
            query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
            WriteToLog(query);
            using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
            {
                var param = valreza.Data.Database.GetDbParameter("fieldid", fieldId, connection);
                command.Parameters.Add(param);

                // Convert.ToInt32 accepts the COUNT result whatever numeric type the provider
                // returns it as, such as long or decimal.
                count = Convert.ToInt32(command.ExecuteScalarWithRetry());
            }
            if (count > 0)
                return true;
            return false;
        }

        #region Assemblies
        /// <summary>
        /// Returns false without querying when fullName is null or empty. Otherwise it returns true
        /// if at least one cado_Assemblies row has that exact FullName.
        /// </summary>
        private static Boolean AssemblyExists(String fullName, IDbConnection connection)
        {

            if (!String.IsNullOrEmpty(fullName))
            {
                string query = "SELECT COUNT(*) FROM cado_Assemblies WHERE FullName=@fullname;";
                query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
                WriteToLog(query);
                using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
                {
                    var param = valreza.Data.Database.GetDbParameter("fullname", String.IsNullOrEmpty(fullName) ? Convert.DBNull : fullName, connection);
                    command.Parameters.Add(param);

                    var count = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    if (count > 0)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Inserts an assembly's raw bytes under its short name and full name, but only when no row
        /// with that FullName exists and name, fullName and data are all set; otherwise it returns
        /// silently. The existence check runs first. An empty fullName makes that check return
        /// false without a query, and the later IsNullOrEmpty test then blocks the insert.
        /// </summary>
        public static void AddAssembly(String fullName, String name, Byte[] data, IDbConnection connection)
        {
            if (!AssemblyExists(fullName, connection) && !String.IsNullOrEmpty(fullName) && !String.IsNullOrEmpty(name) && data != null)
            {
                string query = "INSERT INTO cado_Assemblies (AssemblyName,Data,FullName) VALUES (@name,@data,@fullname);";
                query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
                WriteToLog(query);
                using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
                {
                    var param = valreza.Data.Database.GetDbParameter("name", String.IsNullOrEmpty(name) ? Convert.DBNull : name, connection);
                    command.Parameters.Add(param);

                    // The assembly bytes are stored exactly as given, without the BinaryFormatter
                    // step used for table configs.
                    param = valreza.Data.Database.GetDbParameter("data", data, connection);
                    command.Parameters.Add(param);

                    param = valreza.Data.Database.GetDbParameter("fullname", String.IsNullOrEmpty(fullName) ? Convert.DBNull : fullName, connection);
                    command.Parameters.Add(param);

                    command.ExecuteNonQueryWithRetry();
                }
            }
        }
        #endregion

        /// <summary>
        /// Resolves the field name to an id and returns the id overload's result. A name that
        /// resolves to a non-positive id therefore yields 0.
        /// </summary>
        public static int GetLength(String fieldName, IDbConnection connection)
        {
            var fieldId = GetFieldId(fieldName, connection);
            return GetLength(fieldId, connection);
        }

        /// <summary>
        /// Reads Length from the cado_Fields row with this id. The result stays 0 for a
        /// non-positive id, for no matching row (a null scalar) or for a NULL column (DBNull).
        /// </summary>
        public static int GetLength(int fieldId, IDbConnection connection)
        {
            int length = 0;
            if (fieldId > 0)
            {
                string query = "SELECT Length FROM cado_Fields WHERE Id=@fieldid;";
                query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
                WriteToLog(query);
                using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
                {
                    var param = valreza.Data.Database.GetDbParameter("fieldid", fieldId, connection);
                    command.Parameters.Add(param);
                    var obj = command.ExecuteScalarWithRetry();
                    if (obj != null && obj != DBNull.Value)
                        length = Convert.ToInt32(command.ExecuteScalarWithRetry());
                }
            }
            return length;
        }

        /// <summary>
        /// Resolves the field name to an id and returns the id overload's Position result, with the
        /// same 0 default for ids that are not positive.
        /// </summary>
        public static int GetPosition(String fieldName, IDbConnection connection)
        {
            var fieldId = GetFieldId(fieldName, connection);
            return GetPosition(fieldId, connection);
        }

        /// <summary>
        /// Reads Position from the cado_Fields row with this id. It returns 0 when the id is not
        /// positive, when no row matches or when the column is NULL.
        /// </summary>
        public static int GetPosition(int fieldId, IDbConnection connection)
        {
            int position = 0;
            if (fieldId > 0)
            {
                string query = "SELECT Position FROM cado_Fields WHERE Id=@fieldid;";
                query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
                WriteToLog(query);
                using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
                {
                    var param = valreza.Data.Database.GetDbParameter("fieldid", fieldId, connection);
                    command.Parameters.Add(param);

                    var obj = command.ExecuteScalarWithRetry();
                    if (obj != null && obj != DBNull.Value)
                        position = Convert.ToInt32(command.ExecuteScalarWithRetry());
                }
            }
            return position;
        }
        /// <summary>
        /// Resolves the field name to an id and returns the id overload's Seperator value, or null
        /// for an unresolved field.
        /// </summary>
        public static String GetSeperator(String fieldName, IDbConnection connection)
        {
            var fieldId = GetFieldId(fieldName, connection);
            return GetSeperator(fieldId, connection);
        }

        /// <summary>
        /// Reads the Seperator column as text. It stays null for a non-positive id, a missing row
        /// or a NULL column, and any non-string column value comes back as its ToString text.
        /// </summary>
        public static String GetSeperator(int fieldId, IDbConnection connection)
        {
            string sep = null;
            if (fieldId > 0)
            {
                string query = "SELECT Seperator FROM cado_Fields WHERE Id=@fieldid;";
                query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
                WriteToLog(query);
                using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
                {
                    var param = valreza.Data.Database.GetDbParameter("fieldid", fieldId, connection);
                    command.Parameters.Add(param);

                    var obj = command.ExecuteScalarWithRetry();
                    if (obj != null && obj != DBNull.Value)
                        sep = command.ExecuteScalarWithRetry().ToString();
                }
            }
            return sep;
        }

        /// <summary>
        /// Reads every cado_Assemblies row into a dictionary keyed by AssemblyName, the short name,
        /// not FullName. Two rows with the same AssemblyName make Dictionary.Add throw
        /// ArgumentException, and a NULL Data column fails the byte[] cast.
        /// </summary>
        public static Dictionary<String, Byte[]> LoadAssemblies(IDbConnection connection)
        {
            string query = "SELECT AssemblyName,Data FROM cado_Assemblies;";
            query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
            WriteToLog(query);
            using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
            {
                // The dictionary is built inside the command's using block and returned from
                // there; the command is disposed once the return value is set.
                Dictionary<String, Byte[]> listAssemblies = new Dictionary<string, byte[]>();
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        String assemblyName = reader["AssemblyName"].ToString();
                        byte[] assemblyData = (byte[])reader["Data"];
                        listAssemblies.Add(assemblyName, assemblyData);
                        assemblyName = null;
                        assemblyData = null;
                    }
                }
                return listAssemblies;
            }
        }

        #region Valuelist

        /// <summary>
        /// Returns the Id of the cado_ValueLists row whose Filename matches, or -1 when there is
        /// none. If several rows share the filename, only one Id comes back as the scalar.
        /// </summary>
        public static int GetValueListId(String filename, IDbConnection connection)
        {
            int listId = -1;
            string query = "SELECT Id FROM cado_ValueLists WHERE Filename=@filename;";
            query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
            WriteToLog(query);
            using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
            {
                var param = valreza.Data.Database.GetDbParameter("filename", filename, connection);

                command.Parameters.Add(param);
                var obj = command.ExecuteScalarWithRetry();
                // The -1 not-found value matters to callers: the listId > 0 guards in the update,
                // delete and reader methods turn it into a no-op.
                if (obj == null || obj == DBNull.Value)
                {
                    return -1;
                }
                else
                {
                    listId = Convert.ToInt32(obj);
                }
            }
            return listId;
        }

        /// <summary>
        /// An empty filename returns false without a query. Otherwise the filename is turned into
        /// an id and checked by the id overload. An unknown filename becomes -1, which counts zero
        /// rows unless a row really has Id -1.
        /// </summary>
        public static Boolean ValueListExists(String filename, IDbConnection connection)
        {
            if (!String.IsNullOrEmpty(filename))
            {
                return ValueListExists(GetValueListId(filename, connection), connection);
            }
            return false;
        }

        /// <summary>
        /// Counts rows with this Id and reports whether there is at least one. Unlike the other
        /// id-based value list methods there is no listId &gt; 0 guard, so any id is queried.
        /// </summary>
        public static Boolean ValueListExists(int listId, IDbConnection connection)
        {
            string query = "SELECT COUNT(Id) FROM cado_ValueLists WHERE Id=@listid;";
            query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
            WriteToLog(query);
            using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
            {
                var param = valreza.Data.Database.GetDbParameter("listid", listId, connection);

                command.Parameters.Add(param);
                var count = Convert.ToInt32(command.ExecuteScalarWithRetry());
                if (count > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Loads every value list, keyed by Filename, with its raw Object bytes. A NULL Filename
        /// becomes a null key through as String, which Dictionary.Add rejects with
        /// ArgumentNullException. A repeated filename throws ArgumentException.
        /// </summary>
        public static Dictionary<String, Byte[]> GetValueLists(IDbConnection connection)
        {
            Dictionary<String, Byte[]> listValueLists = new Dictionary<string, byte[]>();
            string query = "SELECT Filename,Object FROM cado_ValueLists;";
            query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
            WriteToLog(query);
            using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
            {
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        String name = reader["Filename"] as String;
                        byte[] data = (byte[])reader["Object"];
                        listValueLists.Add(name, data);
                        name = null;
                        data = null;
                    }
                }
            }
            return listValueLists;
        }

        /// <summary>
        /// Returns the Object bytes of the row with this Filename, or null when no row matches. If
        /// several rows match, each pass of the loop overwrites valueList, so the last row read
        /// wins.
        /// </summary>
        public static byte[] GetValueList(String name, IDbConnection connection)
        {
            byte[] valueList = null;
            string query = "SELECT Object FROM cado_ValueLists WHERE Filename=@filename;";
            query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
            WriteToLog(query);
            using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
            {
                var param = valreza.Data.Database.GetDbParameter("filename", name, connection);
                command.Parameters.Add(param);

                using (var reader = command.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        byte[] data = (byte[])reader["Object"];
                        valueList = data;
                    }
                }
            }
            return valueList;
        }

        /// <summary>
        /// Returns the reader produced by the query over all columns of the row with this Id, or
        /// null for a non-positive id. The reader is handed back without being disposed, so
        /// disposing it falls to the caller.
        /// </summary>
        public static IDataReader GetValueList(int listId, IDbConnection connection)
        {
            IDataReader reader = null;
            if (listId > 0)
            {
                string query = "SELECT * FROM cado_ValueLists WHERE Id=@listid;";
                query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
                WriteToLog(query);
                using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
                {
                    var param = valreza.Data.Database.GetDbParameter("listid", listId, connection);
                    command.Parameters.Add(param);

                    reader = command.ExecuteReaderWithRetry();
                }
            }
            return reader;
        }

        /// <summary>
        /// Collects every Id in cado_ValueLists in the order the reader yields them. An empty table
        /// gives an empty list, never null.
        /// </summary>
        public static List<int> GetValueListIds(IDbConnection connection)
        {
            List<int> listIds = new List<int>();
            string query = "SELECT Id FROM cado_ValueLists;";
            query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
            WriteToLog(query);
            using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
            {
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        // Convert.ToInt32 accepts whatever numeric type the provider uses for the
                        // Id column.
                        listIds.Add(Convert.ToInt32(reader["Id"]));
                    }
                }
            }
            return listIds;
        }

        /// <summary>
        /// Resolves the old filename to its id. An unknown name gives -1, which the id overload's
        /// guard turns into a no-op, so renaming a missing list changes nothing and raises no
        /// error.
        /// </summary>
        public static void UpdateValueList(String oldFilename, String newFilename, Byte[] data, IDbConnection connection)
        {
            UpdateValueList(GetValueListId(oldFilename, connection), newFilename, data, connection);
        }

        /// <summary>
        /// Replaces both the stored bytes and the filename of the list with this Id in one
        /// statement. It needs a positive id, a non-empty new filename and non-null data. Passing
        /// the current filename as newFilename changes only the data.
        /// </summary>
        public static void UpdateValueList(int listId, String newFilename, Byte[] data, IDbConnection connection)
        {
            if (listId > 0 && !String.IsNullOrEmpty(newFilename) && data != null)
            {
                string query = "UPDATE cado_ValueLists SET Object=@data,Filename=@newName WHERE Id=@listid;";
                query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
                WriteToLog(query);
                using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
                {
                    var param = valreza.Data.Database.GetDbParameter("listid", listId, connection);
                    command.Parameters.Add(param);

                    param = valreza.Data.Database.GetDbParameter("newName", newFilename, connection);
                    command.Parameters.Add(param);

                    param = valreza.Data.Database.GetDbParameter("data", data, connection);
                    command.Parameters.Add(param);

                    command.ExecuteNonQueryWithRetry();
                }
            }
        }

        /// <summary>
        /// Removes the list's field links in cado_FieldValueLists before the list row itself, so no
        /// link is left pointing at the removed Id. The two deletes run as separate commands on the
        /// same connection. A non-positive id skips both.
        /// </summary>
        public static void DeleteValueList(int listId, IDbConnection connection)
        {
            if (listId > 0)
            {
                DeleteFieldListRelations(listId, connection);
                string query = "DELETE FROM cado_ValueLists WHERE Id=@listid;";
                query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
                WriteToLog(query);
                using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
                {
                    var param = valreza.Data.Database.GetDbParameter("listid", listId, connection);

                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
        }

        /// <summary>
        /// Deletes every field assignment of the list but leaves the list row in place. A
        /// non-positive id does nothing.
        /// </summary>
        public static void DeleteFieldListRelations(int listId, IDbConnection connection)
        {
            if (listId > 0)
            {
                string query = "DELETE FROM cado_FieldValueLists WHERE ListId=@listid;";
                query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
                WriteToLog(query);
                using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
                {
                    var param = valreza.Data.Database.GetDbParameter("listid", listId, connection);

                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
        }

        /// <summary>
        /// Inserts a value list and returns its new Id, or -1 when data is null or filename is
        /// empty. The id-returning part comes from GetIdentitySelecter, which is appended after the
        /// adjusted text was logged, so the log shows only the INSERT.
        /// </summary>
        public static int AddValueList(String filename, Byte[] data, IDbConnection connection)
        {
            int index = -1;
            if (data != null && !String.IsNullOrEmpty(filename))
            {
                string query = "INSERT INTO cado_ValueLists (Filename,Object) VALUES(@filename,@data);";
                query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
                WriteToLog(query);
                using (IDbCommand command = valreza.Data.Statics.GetCommand(query + GetIdentitySelecter(connection, "Id"), connection))
                {
                    var param = valreza.Data.Database.GetDbParameter("filename", filename, connection);
                    command.Parameters.Add(param);

                    param = valreza.Data.Database.GetDbParameter("data", data, connection);
                    command.Parameters.Add(param);
                    // On an Oracle connection the new id comes back through a ReturnValue
                    // parameter named ":i" of OracleType.Number. Other connections get it as the
                    // scalar result of the combined statement.
                    if (connection is OracleConnection)
                    {
                        var returnIndex = valreza.Data.Statics.GetParameter(connection);
                        returnIndex.Direction = ParameterDirection.ReturnValue;
                        returnIndex.ParameterName = ":i";
                        (returnIndex as OracleParameter).OracleType = OracleType.Number;
                        command.Parameters.Add(returnIndex);
                        command.ExecuteNonQueryWithRetry();
                        // The return parameter only holds the id after the command has run, which
                        // is why it is read after ExecuteNonQueryWithRetry.
                        index = Convert.ToInt32(returnIndex.Value);
                    }
                    else
                    {
                        index = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Returns the Filename of a value list linked to the field through cado_FieldValueLists,
        /// or null if the field has no link. When a field is linked to several lists, only one
        /// filename comes back as the scalar. The field id is looked up before the null test on
        /// fieldName, so GetFieldId also receives null names.
        /// </summary>
        public static String GetAssignedListName(String fieldName, IDbConnection connection)
        {
            var fieldId = GetFieldId(fieldName, connection);
            String listName = null;
            if (fieldName != null)
            {
                string query = "SELECT Filename FROM cado_ValueLists WHERE Id IN (SELECT ListId FROM cado_FieldValueLists WHERE FieldId=@fieldId);";
                query = valreza.Data.Database.AdjustSqlCommandForOracle(query, connection);
                WriteToLog(query);
                using (IDbCommand command = valreza.Data.Statics.GetCommand(query, connection))
                {
                    var param = valreza.Data.Database.GetDbParameter("fieldId", fieldId, connection);
                    command.Parameters.Add(param);

                    var obj = command.ExecuteScalarWithRetry();
                    // as String gives null both for a NULL column and for any value that is not a
                    // string.
                    if (obj != null && obj != DBNull.Value)
                        listName = obj as String;
                }
            }
            return listName;
        }
        #endregion Valuelist
    }
}
