/*
 * Builds or extends a database schema from a line-based definition file, and reads and writes the
 * rows that record document types and their learned fields. CreateDatabaseStructure reads the
 * definition and builds CREATE TABLE text column by column. On each table's closing line it either
 * creates the table with its primary and foreign keys, or adds the columns an existing table
 * lacks. SQL Server, Oracle and every other connection type (served by the Vista queries) get
 * their own existence checks. Oracle statements pass through ChangeToOracleConformity, which
 * rewrites column types and turns an identity column into a sequence plus an insert trigger. The
 * later methods keep a per-field hit counter in cado_Doctypetable and work on the connection the
 * caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Data.OracleClient;
using valreza.Data;
using System.Text;
using System.Drawing;

namespace valreza.Recognition.Learning
{
    public static partial class LearningDBAdapter
    {
        public static void CreateDatabaseStructure(IDbConnection connection)
        {
            
        }

        /// <summary>
        /// Opens the definition file read-only and hands it to the stream overload; the using block
        /// closes the file after parsing ends or throws.
        /// </summary>
        public static void CreateDatabaseStructure(string filePath, IDbConnection connection)
        {
            if (File.Exists(filePath) == false) throw new FileNotFoundException("Configuration file does not exist", filePath);
            using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                CreateDatabaseStructure(stream, connection);
            }
        }

        /// <summary>
        /// Definition format: blank lines and lines starting with # are skipped, "name:" starts a
        /// table, "INDEX(...)" adds an index, and any other line is a column
        /// "name,type,nullFlag,pkFlag,identityFlag,reference|none". The column line ending in ';'
        /// closes the table. Column state builds up across lines, so a table's columns must be
        /// contiguous and come after its header.
        /// </summary>
        public static void CreateDatabaseStructure(Stream stream, IDbConnection connection)
        {
            if (connection == null) throw new ArgumentNullException("connection");
            if (stream == null) throw new ArgumentNullException("stream");
            // Only an already opened connection is accepted; this method neither opens nor closes
            // it.
            if (connection.State != ConnectionState.Open) throw new InvalidOperationException("The connection is not available");
            using (TextReader reader = new StreamReader(stream))
            {
                string line = null;
                string tableName = null;
                List<string> pkey = new List<string>();
                StringBuilder sbCreate = new StringBuilder();
                Dictionary<string, string> foreign = new Dictionary<string, string>();
                Dictionary<string, string[]> fields = new Dictionary<string, string[]>();
                while ((line = reader.ReadLine()) != null)
                {
                    if (String.IsNullOrEmpty(line) == false && line.StartsWith("#") == false)
                    {
                        // A header resets the statement buffer and sets tableName, which later
                        // INDEX and column lines use until the next header.
                        if (line.EndsWith(":"))
                        {
                            sbCreate = new StringBuilder();
                            sbCreate.Append("CREATE TABLE ");
                            tableName = line.TrimEnd(':');
                            sbCreate.Append(tableName);
                            sbCreate.Append(" (");
                        }
                        else if (line.StartsWith("INDEX"))
                        {
                            // The index runs right away against the current tableName, while the
                            // table itself is created only at its ';' line. An INDEX line
                            // therefore belongs after the table's closing column; placed earlier,
                            // it fails and CreateIndex ignores the failure.
                            StringBuilder sbIndex = new StringBuilder();
                            sbIndex.Append("CREATE INDEX ");
                            // Example: "INDEX (Doctype,Value)" captures "Doctype,Value" and gives
                            // "CREATE INDEX IDX_DOCTYPEVALUE ON <table>(Doctype,Value);", with
                            // commas removed and the text upper-cased for the name.
                            string indexfields = Regex.Match(line, @"\((.+)\)", RegexOptions.IgnoreCase).Groups[1].Value;
                            sbIndex.Append("IDX_");
                            sbIndex.Append(indexfields.Replace(",", "").ToUpper());
                            sbIndex.Append(" ON ");
                            sbIndex.Append(tableName);
                            sbIndex.Append('(');
                            sbIndex.Append(indexfields);
                            sbIndex.Append(");");
                            CreateIndex(sbIndex.ToString(), connection);
                        }
                        else
                        {
                            // Example: "Id,INT,false,true,true,none" appends "Id INT NOT NULL
                            // IDENTITY (1,1)" and marks Id as primary key. Every column line needs
                            // six comma-separated parts, or indexing elements[5] throws
                            // IndexOutOfRangeException. A type containing a comma would be split
                            // across elements.
                            string[] elements = line.Split(',');
                            // Dictionary.Add throws ArgumentException if a column name repeats
                            // within one table, since fields is cleared only at the table's
                            // closing line.
                            fields.Add(elements[0], elements);
                            sbCreate.Append(elements[0]);
                            sbCreate.Append(' ');
                            sbCreate.Append(elements[1]); // Type and size
                            bool notNull;
                            // TryParse leaves notNull false for "false" and for any text that is
                            // not a boolean, so in both cases NOT NULL is appended; only "true"
                            // (any case) leaves it out.
                            Boolean.TryParse(elements[2], out notNull);
                            if (notNull == false)
                            {
                                sbCreate.Append(' ');
                                sbCreate.Append("NOT NULL");
                            }
                            bool pk;
                            Boolean.TryParse(elements[3], out pk);
                            if (pk) pkey.Add(elements[0]);
                            bool identity;
                            Boolean.TryParse(elements[4], out identity);
                            if (identity)
                            {
                                sbCreate.Append(' ');
                                sbCreate.Append("IDENTITY (1,1)");
                            }
                            // The last column carries the closing ';', so the semicolon is trimmed
                            // before comparing with "none" and before storing the reference text.
                            if (!elements[5].TrimEnd(';').Equals("none"))
                            {
                                foreign.Add(elements[0], elements[5].TrimEnd(';'));
                            }
                            // At the closing column the statement is finished and the table is
                            // either created or, if present, extended. The primary key, foreign
                            // keys and identity settings are applied only on the create path.
                            if (line.EndsWith(";"))
                            {
                                sbCreate.Append(");");
                                // On the existing-table path only missing columns are added; key
                                // constraints declared in the file are not compared or added.
                                if (TableExists(tableName, connection) == false)
                                {
                                    CreateDatabase(tableName, sbCreate.ToString(), connection);
                                    AddPrimaryKey(tableName, pkey, connection);
                                    int i = 1;
                                    foreach (KeyValuePair<string, string> item in foreign)
                                    {
                                        // Foreign keys are numbered from 1 in dictionary
                                        // enumeration order, which gives constraint names
                                        // FK_<table>1, FK_<table>2 and so on.
                                        AddForeignKey(tableName, item.Key, item.Value, i, connection);
                                        ++i;
                                    }
                                }
                                else
                                {
                                    // Add missing table fields
                                    CheckTableFields(tableName, fields, connection);
                                }
                                // Per-table collections are reset so the next table starts empty;
                                // sbCreate is replaced only when the next header is read.
                                pkey.Clear();
                                foreign.Clear();
                                fields.Clear();
                            }
                            else sbCreate.Append(",");
                        }
                    }
                }
                line = null;
                tableName = null;
                pkey.Clear();
                pkey = null;
                foreign.Clear();
                foreign = null;
                fields.Clear();
                fields = null;
            }
        }

        /// <summary>
        /// Runs one index statement and drops any exception, so an index that cannot be created
        /// does not stop the rest of the definition.
        /// </summary>
        private static void CreateIndex(string indexString, IDbConnection connection)
        {
            // The Oracle client rejects a trailing semicolon in a command (ORA-00911), so it is
            // removed for Oracle only.
            if (connection is OracleConnection) indexString = indexString.TrimEnd(';');
            try
            {
                using (IDbCommand command = Statics.GetCommand(indexString, connection))
                {
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch { }
        }

        private static bool IndexExists(string indexName, IDbConnection connection)
        {
            return false;
        }

        /// <summary>
        /// Creates the sequence SEQ_&lt;suffix&gt;_ID, where the suffix is the table name after a
        /// case-insensitive "cado_" prefix. It must match the name used in the trigger that
        /// ChangeToOracleConformity builds.
        /// </summary>
        private static void CreateOracleIdentifierSequence(string tableName, IDbConnection connection)
        {
            try
            {
                // Example: "cado_Fields" gives "Fields", so the statement creates SEQ_Fields_ID
                // starting at 1 with step 1.
                string tableNameOnly = Regex.Match(tableName, @"cado_(.+)", RegexOptions.IgnoreCase).Groups[1].Value;
                using (IDbCommand command = Statics.GetCommand("CREATE SEQUENCE SEQ_" + tableNameOnly + "_ID MINVALUE 1 MAXVALUE 999999999999999999 START WITH 1 INCREMENT BY 1 NOCACHE", connection))
                {
                    WriteToLog(command.CommandText);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (OracleException)
            {
                // If this exception is thrown, chances are high that the sequence already exists
            }
        }

        /// <summary>
        /// For an existing table, adds each listed column that the catalog lacks, using the same
        /// type, null and identity flags as a new table. The primary key and reference parts of
        /// each entry are not used here.
        /// </summary>
        private static void CheckTableFields(string tableName, Dictionary<string, string[]> fields, IDbConnection connection)
        {
            foreach (KeyValuePair<string, string[]> item in fields)
            {
                if (TableFieldExists(tableName, item.Key, connection) == false)
                {
                    StringBuilder sbAlter = new StringBuilder();
                    sbAlter.Append("ALTER TABLE ");
                    sbAlter.Append(tableName);
                    sbAlter.Append(" ");
                    sbAlter.Append("ADD ");
                    sbAlter.Append(item.Key);
                    sbAlter.Append(" ");
                    sbAlter.Append(item.Value[1]);
                    bool notNull;
                    Boolean.TryParse(item.Value[2], out notNull);
                    // Same flag rule as table creation: a third element that does not parse to
                    // true adds NOT NULL.
                    if (notNull == false) sbAlter.Append(" NOT NULL");
                    bool identity;
                    Boolean.TryParse(item.Value[4], out identity);
                    if (identity) sbAlter.Append(" IDENTITY (1,1)");
                    string table = sbAlter.ToString();
                    string triggerScript = null; 
                    // The Oracle rewrite fills triggerScript only when it finds an identity
                    // column; the ALTER runs first so the column exists before the trigger assigns
                    // it.
                    if (connection is OracleConnection) table = ChangeToOracleConformity(table, tableName, ref triggerScript);
                    using (IDbCommand command = Statics.GetCommand(table, connection))
                    {
                        command.ExecuteNonQueryWithRetry();
                    }
                    // The sequence is created before the trigger so the trigger's NEXTVAL
                    // reference resolves when it compiles.
                    if (!string.IsNullOrEmpty(triggerScript))
                    {
                        CreateOracleIdentifierSequence(tableName, connection);
                        using (IDbCommand command = Statics.GetCommand(triggerScript, connection))
                        {
                            WriteToLog(command.CommandText);
                            command.ExecuteNonQueryWithRetry();
                        }
                    }
                    table = null;
                    triggerScript = null;
                }
            }
        }

        /// <summary>
        /// Strips square brackets from both ends of the column name, so "[Name]" becomes "Name".
        /// The check is then routed by connection type, and any type other than SQL Server or
        /// Oracle goes to the Vista catalog query.
        /// </summary>
        private static bool TableFieldExists(string tableName, string fieldName, IDbConnection connection)
        {
            bool result = false;
            fieldName = fieldName.Trim('[');
            fieldName = fieldName.Trim(']');
            if (connection is System.Data.SqlClient.SqlConnection)
                result = TableFieldExistsSql(tableName, fieldName, connection);
            else if (connection is System.Data.OracleClient.OracleConnection)
                result = TableFieldExistsOracle(tableName, fieldName, connection);
            else
                result = TableFieldExistsVista(tableName, fieldName, connection);
            return result;
        }

        /// <summary>
        /// Counts matching rows in user_tab_columns, which covers only tables owned by the
        /// connected user.
        /// </summary>
        private static bool TableFieldExistsOracle(string tableName, string fieldName, IDbConnection connection)
        {
            bool result = false;
            // Default Oracle is case-sensitive and stores everything uppercase
            using (IDbCommand command = Statics.GetCommand("SELECT COUNT(column_name) FROM user_tab_columns WHERE table_name=:tname AND column_name=:cname", connection))
            {
                WriteToLog(command.CommandText);
                System.Data.Common.DbParameter parameter = Statics.GetParameter(connection);
                parameter.ParameterName = ":tname";
                // Both names are upper-cased because unquoted Oracle identifiers are stored
                // upper-case in the data dictionary.
                parameter.Value = tableName.ToUpper();
                command.Parameters.Add(parameter);
                parameter = Statics.GetParameter(connection);
                parameter.ParameterName = ":cname";
                parameter.Value = fieldName.ToUpper();
                command.Parameters.Add(parameter);
                if (Convert.ToInt32(command.ExecuteScalarWithRetry()) > 0) result = true;
            }
            return result;
        }

        /// <summary>
        /// Makes two lookups: first the objectId of the table row (typeid=1) in the schema table,
        /// then whether a column row (typeid=3) with that name points back to it through
        /// foreignReference.
        /// </summary>
        private static bool TableFieldExistsVista(string tableName, string fieldName, IDbConnection connection)
        {
            bool result = false;
            using (IDbCommand command = Statics.GetCommand("SELECT objectId FROM [database schema] WHERE typeid=1 AND name=@table", connection))
            {
                WriteToLog(command.CommandText);
                System.Data.Common.DbParameter parameter = Statics.GetParameter(connection);
                parameter.ParameterName = "@table";
                parameter.Value = tableName;
                command.Parameters.Add(parameter);
                object objectId = command.ExecuteScalarWithRetry();
                using (IDbCommand cmdExist = Statics.GetCommand("SELECT EXISTS(SELECT name FROM [database schema] WHERE typeid=3 AND name=@field AND foreignReference=@ref);", connection))
                {
                    WriteToLog(cmdExist.CommandText);
                    parameter = Statics.GetParameter(connection);
                    parameter.ParameterName = "@ref";
                    parameter.Value = objectId;
                    cmdExist.Parameters.Add(parameter);
                    parameter = Statics.GetParameter(connection);
                    parameter.ParameterName = "@field";
                    parameter.Value = fieldName;
                    cmdExist.Parameters.Add(parameter);
                    // The EXISTS query is cast directly to bool, so this relies on the provider
                    // returning a boolean for it.
                    result = (bool)cmdExist.ExecuteScalarWithRetry();
                }
            }
            return result;
        }

        /// <summary>
        /// Counts rows in INFORMATION_SCHEMA.COLUMNS for the table and column name, and reports
        /// true for any count above zero.
        /// </summary>
        private static bool TableFieldExistsSql(string tableName, string fieldName, IDbConnection connection)
        {
            bool result = false;
            using (IDbCommand command = Statics.GetCommand("SELECT Count(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_Name=@tableName AND COLUMN_NAME=@columnName;", connection))
            {
                WriteToLog(command.CommandText);
                System.Data.Common.DbParameter parameter = Statics.GetParameter(connection);
                parameter.ParameterName = "@tableName";
                parameter.Value = tableName;
                command.Parameters.Add(parameter);
                parameter = Statics.GetParameter(connection);
                parameter.ParameterName = "@columnName";
                parameter.Value = fieldName;
                command.Parameters.Add(parameter);
                if (Convert.ToInt32(command.ExecuteScalarWithRetry()) > 0) result = true;
            }
            return result;
        }

        /// <summary>
        /// Adjusts the CREATE TABLE text for the target database, runs it, and for Oracle identity
        /// columns then adds the sequence and trigger. The table must exist before the trigger that
        /// names it.
        /// </summary>
        private static void CreateDatabase(string tableName, string sqlCommand, IDbConnection connection)
        {
            string triggerScript = null;
            if (connection is System.Data.SqlClient.SqlConnection)
            {
                // Remove ENCRYPTED from VARBINARY
                if (sqlCommand.ToUpper().Contains("VARBINARY"))
                {
                    // On SQL Server the ENCRYPTED marker is dropped and a bare VARBINARY becomes
                    // VARBINARY(MAX). Example: "Data VARBINARY ENCRYPTED" becomes "Data
                    // VARBINARY(MAX)".
                    sqlCommand = sqlCommand.Replace(" ENCRYPTED", "");
                    sqlCommand = sqlCommand.Replace("VARBINARY", "VARBINARY(MAX)");
                }
            }
            else if (connection is OracleConnection)
            {
                // The Oracle rewrite returns the adjusted statement and, through the ref argument,
                // any trigger script needed for an identity column.
                sqlCommand = ChangeToOracleConformity(sqlCommand, tableName, ref triggerScript);
            }
            using (IDbCommand command = Statics.GetCommand(sqlCommand, connection))
            {
                WriteToLog(command.CommandText);
                command.ExecuteNonQueryWithRetry();
            } 
            if (!string.IsNullOrEmpty(triggerScript))
            {
                CreateOracleIdentifierSequence(tableName, connection);
                using (IDbCommand command = Statics.GetCommand(triggerScript, connection))
                {
                    WriteToLog(command.CommandText);
                    command.ExecuteNonQueryWithRetry();
                }
            }
        }

        /// <summary>
        /// Converts SQL Server style DDL to Oracle: INT to NUMBER, DATETIME2 to DATE, BIT to
        /// NUMBER(1), NVARCHAR to NVARCHAR2, VARBINARY to LONG RAW. It removes IDENTITY and
        /// produces a before-insert trigger that fills the identity column from a sequence.
        /// </summary>
        private static string ChangeToOracleConformity(string originalStatement, string tableName, ref string triggerStatement)
        {
            string result = null;
            // INT is replaced before BIT, so the NUMBER(1) produced for BIT is not rewritten
            // again.
            result = originalStatement.Replace("INT", "NUMBER");
            result = result.Replace("DATETIME2", "DATE");
            result = result.Replace("BIT", "NUMBER(1)");
            // The pattern needs a ',' or '(' before the column name, and "NUMBER NOT NULL
            // IDENTITY" with single spaces. Example: "(Id NUMBER NOT NULL IDENTITY (1,1)" captures
            // "Id".
            Match identityColumnMatch = Regex.Match(result, @"[,\(]([^,\(\s]+)\sNUMBER\s(NOT\sNULL)?\sIDENTITY");
            if (identityColumnMatch.Success)
            {
                string fieldName = identityColumnMatch.Groups[1].Value;
                // Every IDENTITY (...) clause is removed, because Oracle gets its numbering from
                // the trigger and sequence instead.
                result = Regex.Replace(result, @"IDENTITY\s\(.+?\)", "");
                string tableNameOnly = Regex.Match(tableName, @"cado_(.+)", RegexOptions.IgnoreCase).Groups[1].Value;
                // Example: table cado_Fields with identity column Id gives trigger
                // TRG_Fields_INSERT, which selects SEQ_Fields_ID.NEXTVAL into :NEW.Id before each
                // insert.
                triggerStatement = "CREATE OR REPLACE TRIGGER TRG_" + tableNameOnly + "_INSERT " +
                                    "BEFORE INSERT ON " + tableName + " FOR EACH ROW " +
                                    "BEGIN " +
                                    "SELECT SEQ_" + tableNameOnly + "_ID.NEXTVAL INTO :NEW." + fieldName + " FROM DUAL; END;";
            }
            // Runs after the identity search, which only looks at NUMBER columns, so the order of
            // the two does not matter for that match.
            result = result.Replace("NVARCHAR", "NVARCHAR2");

            /* When there are changes to these lines please also check Database.AdjustSqlCommandForOracle, whether the changes there are necessary, as well */
            if (result.Contains("VARBINARY"))
            {
                // Takes the column name between a comma and VARBINARY, with an optional ENCRYPTED,
                // and strips brackets. The whole fragment is then rewritten as "<name> LONG RAW".
                string fieldName = Regex.Match(result, @",(.+?)\sVARBINARY(\sENCRYPTED)?", RegexOptions.IgnoreCase).Groups[1].Value;
                fieldName = fieldName.Trim('[', ']');
                result = Regex.Replace(result, @",.+?\sVARBINARY(\sENCRYPTED)?", "," + fieldName + " LONG RAW");
            }
            // The statement leaves without a trailing semicolon, as the Oracle client requires.
            result = result.TrimEnd(';');
            return result;
        }

        /// <summary>
        /// Adds constraint PK_&lt;table&gt; over the flagged columns in the order they appeared in
        /// the file. A table with no flagged column produces "PRIMARY KEY()", which the database
        /// rejects, and the exception reaches the caller.
        /// </summary>
        private static void AddPrimaryKey(string tableName, List<string> pkey, IDbConnection connection)
        {
            StringBuilder sbPrimary = new StringBuilder();
            sbPrimary.Append("ALTER TABLE ");
            sbPrimary.Append(tableName);
            sbPrimary.Append(" ADD CONSTRAINT PK_");
            sbPrimary.Append(tableName);
            sbPrimary.Append(" PRIMARY KEY(");
            // Separating commas go only between names. Example: [A, B] gives "PRIMARY KEY(A,B".
            for (int i = 0; i < pkey.Count; i++)
            {
                sbPrimary.Append(pkey[i]);
                if (i + 1 < pkey.Count) sbPrimary.Append(",");
            }
            // Oracle gets no trailing semicolon; other databases get ");".
            if ((connection is OracleConnection) == false) sbPrimary.Append(");");
            else sbPrimary.Append(")");
            
            using (IDbCommand command = Statics.GetCommand(sbPrimary.ToString(), connection))
            {
                WriteToLog(command.CommandText);
                command.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// The reference text from the definition file is appended as given after REFERENCES, so it
        /// must be valid SQL for the target database.
        /// </summary>
        private static void AddForeignKey(string tableName, string key, string reference, int j, IDbConnection connection)
        {
            StringBuilder sbForeignKey = new StringBuilder();
            sbForeignKey.Append("ALTER TABLE ");
            sbForeignKey.Append(tableName);
            sbForeignKey.Append(" ADD CONSTRAINT FK_");
            sbForeignKey.Append(tableName);
            sbForeignKey.Append(j);
            sbForeignKey.Append(" FOREIGN KEY(");
            sbForeignKey.Append(key);
            sbForeignKey.Append(") REFERENCES ");
            sbForeignKey.Append(reference);
            // Only non-Oracle statements get a terminating semicolon, for the same reason as in
            // CreateIndex.
            if ((connection is OracleConnection) == false) sbForeignKey.Append(";");
            using (IDbCommand command = Statics.GetCommand(sbForeignKey.ToString(), connection))
            {
                WriteToLog(command.CommandText);
                command.ExecuteNonQueryWithRetry();
            }
        }

        #region General CID Table Functions
        /// <summary>
        /// Checks the physical schema for a table, routed by connection type. Anything that is
        /// neither SqlConnection nor OracleConnection is queried as a Vista database.
        /// </summary>
        public static bool TableExists(string tableName, IDbConnection sconnection)
        {
            bool result = false;
            if (sconnection is System.Data.SqlClient.SqlConnection)
            {
                result = SqlTableExists(tableName, sconnection);
            }
            else if (sconnection is System.Data.OracleClient.OracleConnection)
            {
                result = OracleTableExists(tableName, sconnection);
            }
            else
            {
                result = VistaTableExists(tableName, sconnection);
            }
            return result;
        }

        /// <summary>
        /// Looks in user_tables, so only tables owned by the connected user count; the name is
        /// upper-cased to match Oracle's stored form.
        /// </summary>
        private static bool OracleTableExists(string tableName, IDbConnection connection)
        {
            bool result = false;
            using (IDbCommand command = Statics.GetCommand("SELECT COUNT(*) FROM user_tables WHERE table_name=:tname", connection))
            {
                WriteToLog(command.CommandText);
                System.Data.Common.DbParameter parameter = Statics.GetParameter(connection);
                parameter.ParameterName = ":tname";
                parameter.Value = tableName.ToUpper();
                command.Parameters.Add(parameter);
                if (Convert.ToInt32(command.ExecuteScalarWithRetry()) > 0) result = true;
            }
            return result;
        }

        /// <summary>
        /// Checks for a table row (typeid=1) in the Vista schema table and casts the EXISTS result
        /// to bool.
        /// </summary>
        private static bool VistaTableExists(string tableName, IDbConnection connection)
        {
            bool result = false;
            using (IDbCommand command = Statics.GetCommand("SELECT EXISTS(SELECT name FROM [database schema] WHERE typeid=1 AND name=@tablename)", connection))
            {
                WriteToLog(command.CommandText);
                System.Data.Common.DbParameter parameter = Statics.GetParameter(connection);
                parameter.ParameterName = "@tablename";
                parameter.Value = tableName;
                command.Parameters.Add(parameter);
                result = (bool)command.ExecuteScalarWithRetry();
            }
            return result;
        }

        private static bool SqlTableExists(string tableName, IDbConnection connection)
        {
            bool result = false;
            // Only tables in the dbo schema count, and NOLOCK lets the metadata read proceed
            // without waiting on locks.
            using (IDbCommand command = Statics.GetCommand("SELECT Count(*) FROM INFORMATION_SCHEMA.TABLES WITH (NOLOCK) WHERE TABLE_SCHEMA='dbo' AND TABLE_NAME=@tableName", connection))
            {
                WriteToLog(command.CommandText);
                System.Data.Common.DbParameter parameter = Statics.GetParameter(connection);
                parameter.Value = tableName;
                parameter.ParameterName = "@tableName";
                command.Parameters.Add(parameter);
                if (Convert.ToInt32(command.ExecuteScalarWithRetry()) > 0) result = true;
            }
            return result;
        }

        #endregion

        #region Zusammengehörige Funktionen
        /// <summary>
        /// Refuses to add a doctype name that is already stored (ArgumentException), and otherwise
        /// inserts it. The check and the insert are two separate commands.
        /// </summary>
        public static void CreateNewDoctype(string doctype, IDbConnection connection)
        {
            // The statement passes through Database.AdjustSqlCommandForOracle before use, and the
            // parameter is built through Database.GetDbParameter, just as in the other doctype
            // methods.
            string statement = Database.AdjustSqlCommandForOracle("SELECT COUNT(*) FROM cado_Doctypes WHERE Doctype=@doctype;", connection);
            WriteToLog(statement);
            using (IDbCommand command = Statics.GetCommand(statement, connection))
            {
                System.Data.Common.DbParameter parameter = Database.GetDbParameter("doctype", doctype, connection);
                command.Parameters.Add(parameter);
                if (Convert.ToInt32(command.ExecuteScalarWithRetry()) > 0)
                {
                    throw new ArgumentException("Doctype already exists", "doctype");
                }
            }

            statement = Database.AdjustSqlCommandForOracle("INSERT INTO cado_Doctypes (Doctype) VALUES (@doctype);", connection);
            WriteToLog(statement);
            using (IDbCommand command = Statics.GetCommand(statement, connection))
            {
                System.Data.Common.DbParameter parameter = Database.GetDbParameter("doctype", doctype, connection);
                command.Parameters.Add(parameter);
                command.ExecuteNonQueryWithRetry();
            }
            
        }

        /// <summary>
        /// Returns each distinct doctype name once; GetString expects the Doctype column to hold
        /// text in every row.
        /// </summary>
        public static List<string> GetDocTypes(IDbConnection connection)
        {
            List<string> result = new List<string>();
            string statement = Database.AdjustSqlCommandForOracle("SELECT DISTINCT Doctype FROM cado_Doctypes;", connection); 
            WriteToLog(statement);
            using (IDbCommand command = Statics.GetCommand(statement, connection))
            {
                using (IDataReader reader = command.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        result.Add(reader.GetString(0));
                    }
                }   
            }
            return result;
        }

        /// <summary>
        /// Returns true when at least one cado_Doctypes row has exactly this name.
        /// </summary>
        public static bool DoctypeExists(string docTypeName, IDbConnection connection)
        {
            string statement = Database.AdjustSqlCommandForOracle("SELECT COUNT(*) FROM cado_Doctypes WHERE Doctype=@name;", connection);
            WriteToLog(statement);
            using (IDbCommand command = Statics.GetCommand(statement, connection))
            {
                System.Data.Common.DbParameter paramName = Database.GetDbParameter("name", docTypeName, connection);
                command.Parameters.Add(paramName);
                if (Convert.ToInt32(command.ExecuteScalarWithRetry()) > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies every cado_Doctypetable row into a new DataTable with fixed columns. Each value
        /// is converted explicitly because the provider's column types can differ by database.
        /// </summary>
        public static DataTable GetAllDoctypeFieldsTable(IDbConnection connection)
        {
            DataTable result = null;
            string statement = Database.AdjustSqlCommandForOracle("SELECT * FROM cado_Doctypetable;", connection);
            WriteToLog(statement);
            using (IDbCommand command = Statics.GetCommand(statement, connection))
            {
                using (IDataReader reader = command.ExecuteReaderWithRetry())
                {
                    result = new DataTable();
                    result.Columns.Add("Id", typeof(int));
                    result.Columns.Add("Region", typeof(string));
                    result.Columns.Add("Value", typeof(string));
                    result.Columns.Add("DoctypeId", typeof(string));
                    result.Columns.Add("Counter", typeof(string));
                    result.Columns.Add("Startposition", typeof(int));
                    while (reader.Read())
                    {
                        DataRow newRow = result.NewRow();
                        newRow["Id"] = Convert.ToInt32(reader["Id"]);
                        newRow["Region"] = reader["Region"] as string;
                        newRow["Value"] = reader["Value"] as string;
                        newRow["Startposition"] = Convert.ToInt32(reader["Startposition"]);
                        // DoctypeId and Counter are held in string-typed columns, so the DataTable
                        // stores the text of the converted values.
                        newRow["DoctypeId"] = Convert.ToString(reader["DoctypeId"]);
                        newRow["Counter"] = Convert.ToInt32(reader["Counter"]);
                        result.Rows.Add(newRow);
                    }
                }
            }
            return result;
        }
        
        
        
        /// <summary>
        /// A field that already has an Id gets its stored counter set to the caller's Counter plus
        /// one. A field without an Id is inserted as a new row whose counter starts at 1.
        /// </summary>
        public static void CreateNewDocTypeField(DoctypeFieldInternal field, IDbConnection connection)
        {
            if (field == null) throw new ArgumentNullException("field");
			if(!String.IsNullOrEmpty(field.Id))
			{
            	string statement = Database.AdjustSqlCommandForOracle("UPDATE cado_Doctypetable SET Counter=@counter WHERE Id=@fieldid;", connection);
            	WriteToLog(statement);
				using (IDbCommand command = Statics.GetCommand(statement, connection))
            	{
            	    // The new value comes from the object, not from the database. Example: a field
            	    // loaded with Counter 4 is written back as 5, even if another writer has
            	    // changed the row since.
            	    System.Data.Common.DbParameter paramOldCount = Database.GetDbParameter("counter", field.Counter + 1, connection);
            	    command.Parameters.Add(paramOldCount);
            	    paramOldCount = Database.GetDbParameter("fieldid", field.Id, connection);
            	    command.Parameters.Add(paramOldCount);
            	    command.ExecuteNonQueryWithRetry();
            	}
			}
			else
			{
            	string statement = Database.AdjustSqlCommandForOracle("INSERT INTO cado_Doctypetable (Region,Value,Counter,Startposition,DoctypeId) VALUES (@region,@value,1,@startposition,@doctypeid);", connection);
            	WriteToLog(statement);
				using (IDbCommand command = Statics.GetCommand(statement, connection))
            	{
            	    // The region is stored as its text form, for a Rectangle
            	    // "{X=..,Y=..,Width=..,Height=..}", so reading it back needs the matching
            	    // parse.
            	    System.Data.Common.DbParameter parameter = Database.GetDbParameter("region", field.Region.ToString(), connection);
            	    command.Parameters.Add(parameter);
            	    parameter = Database.GetDbParameter("value", field.DocTypeValue, connection);
            	    command.Parameters.Add(parameter);
            	    parameter = Database.GetDbParameter("startposition", field.StartPosition, connection);
            	    command.Parameters.Add(parameter);
            	    // DocTypeId is kept as a string on the field and must hold an integer here, or
            	    // Convert.ToInt32 throws FormatException.
            	    parameter = Database.GetDbParameter("doctypeid", Convert.ToInt32(field.DocTypeId), connection);
            	    command.Parameters.Add(parameter);
            	    command.ExecuteNonQueryWithRetry();
            	}
			}
			
        }
        
        /// <summary>
        /// Records one observation of a field for a named doctype. If an existing row for that
        /// doctype matches by Compare, its counter goes up by one. Otherwise a new row is inserted
        /// with counter 1.
        /// </summary>
        public static void CreateNewDocTypeField(string docType, string value, Rectangle region, int startPosition, IDbConnection connection)
        {
            if (string.IsNullOrEmpty(docType)) throw new ArgumentNullException("docTypeId");
            if (string.IsNullOrEmpty(value)) throw new ArgumentNullException("value");
            // Throws ArgumentException when the doctype name is unknown, so a doctype has to be
            // created with CreateNewDoctype first.
            int doctypeId = GetDocTypeId(docType, connection);
            bool throwEvent = false;
            string statement = Database.AdjustSqlCommandForOracle("SELECT * FROM cado_Doctypetable WHERE DoctypeId=@doctypeid;", connection);
            WriteToLog(statement);
            using (IDbCommand command = Statics.GetCommand(statement, connection))
            {
                System.Data.Common.DbParameter paramDoctypeId = Database.GetDbParameter("doctypeid", doctypeId, connection);
                command.Parameters.Add(paramDoctypeId);
                using (IDataReader reader = command.ExecuteReaderWithRetry())
                {
                    // The probe carries the doctype id, value and region that Compare is matched
                    // against; the start position is not set on it.
                    DoctypeFieldInternal checkField = new DoctypeFieldInternal();
                    checkField.DocTypeId = doctypeId.ToString();
                    checkField.DocTypeValue = value;
                    checkField.Region = region;
                    while (reader.Read())
                    {
                        DoctypeFieldInternal current = new DoctypeFieldInternal();
                        current.Fill(reader);
                        // Only the first row that Compare matches is updated, because the loop
                        // breaks after it. throwEvent then records that a match was found and
                        // blocks the insert below.
                        if (current.Compare(checkField))
                        {
                            throwEvent = true;
                            // Example: a matching row with Counter 2 is written back with 3, keyed
                            // by that row's Id.
                            int counter = Convert.ToInt32(reader["Counter"]);
                            counter++;
                            statement = Database.AdjustSqlCommandForOracle("UPDATE cado_Doctypetable SET Counter=@oldcount WHERE Id=@doctypeid;", connection);
                            WriteToLog(statement);
                            using (IDbCommand commandUpdate = Statics.GetCommand(statement, connection))
                            {
                                System.Data.Common.DbParameter paramOldCount = Database.GetDbParameter("oldcount", counter, connection);
                                commandUpdate.Parameters.Add(paramOldCount);
                                paramDoctypeId = Database.GetDbParameter("doctypeid", reader["Id"], connection);
                                commandUpdate.Parameters.Add(paramDoctypeId);
                                // The reader is closed before the update runs, because many
                                // providers do not allow a second command on a connection while a
                                // data reader is still open on it.
                                reader.Close();
                                commandUpdate.ExecuteNonQueryWithRetry();
                            }
                            break;
                        }
                    }
                }
            }
            
            // Reached without a match, including when the doctype has no rows yet; the new row
            // starts with counter 1.
            if (!throwEvent)
            {
                statement = Database.AdjustSqlCommandForOracle("INSERT INTO cado_Doctypetable (Region,Value,Counter,Startposition,DoctypeId) VALUES (@region,@value,1,@startposition,@doctypeid);", connection);
                WriteToLog(statement);
                using (IDbCommand command = Statics.GetCommand(statement, connection))
                {
                    System.Data.Common.DbParameter parameter = Database.GetDbParameter("region", region.ToString(), connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("value", value, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("startposition", startPosition, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("doctypeid", doctypeId, connection);
                    command.Parameters.Add(parameter);
                    command.ExecuteNonQueryWithRetry();
                }
            }
        }

        /// <summary>
        /// Returns the numeric Id of the named doctype. When no row matches, it throws
        /// ArgumentException instead of returning the initial -1.
        /// </summary>
        public static int GetDocTypeId(string docType, IDbConnection connection)
        {
            int result = -1;
            string statement = Database.AdjustSqlCommandForOracle("SELECT Id FROM cado_Doctypes WHERE Doctype=@doctype;", connection);
            WriteToLog(statement);
            using (IDbCommand command = Statics.GetCommand(statement, connection))
            {
                System.Data.Common.DbParameter parameter = Database.GetDbParameter("doctype", docType, connection);
                command.Parameters.Add(parameter);
                object queryResult = command.ExecuteScalarWithRetry();
                if (queryResult == null || queryResult == DBNull.Value)
                {
                    throw new ArgumentException("A doctype with that name does not exist", "fieldname");
                }
                result = Convert.ToInt32(queryResult);
            }
            return result;
        }

        /// <summary>
        /// Resolves the name to an id with GetFieldId, then checks cado_Fields for that id.
        /// </summary>
        public static bool FieldExist(string name, IDbConnection connection)
        {
            int fieldId = GetFieldId(name, connection);
            return FieldExist(fieldId, connection);

        }

        internal static bool FieldExist(int fieldId, IDbConnection connection)
        {
            // Ids of zero or below are treated as absent without querying the database.
            if (fieldId > 0)
            {
                string statement = Database.AdjustSqlCommandForOracle("SELECT COUNT(*) FROM cado_Fields WHERE Id=@fieldid;", connection);
                WriteToLog(statement);
                using (IDbCommand command = Statics.GetCommand(statement, connection))
                {
                    System.Data.Common.DbParameter parameter = Database.GetDbParameter("fieldid", fieldId, connection);
                    command.Parameters.Add(parameter);
                    if (Convert.ToInt32(command.ExecuteScalarWithRetry()) > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up the name in the cado_Tables registry rows rather than in the database catalog
        /// that TableExists queries.
        /// </summary>
        public static bool TableExist(string name, IDbConnection connection)
        {
            string statement = Database.AdjustSqlCommandForOracle("SELECT COUNT(*) FROM cado_Tables WHERE Tablename=@name;", connection);
            WriteToLog(statement);
            using (IDbCommand command = Statics.GetCommand(statement, connection))
            {
                System.Data.Common.DbParameter paramName = Database.GetDbParameter("name", name, connection);
                command.Parameters.Add(paramName);
                if (Convert.ToInt32(command.ExecuteScalarWithRetry()) > 0)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
