/*
 * Reads and writes the learning tables used by field recognition: groups, fields, doctype-to-field
 * links and the per-field keyword rules in cado_Fieldtable. Every statement goes through
 * Database.AdjustSqlCommandForOracle with the connection, is passed to WriteToLog, and runs on a
 * command from Statics.GetCommand, with any parameters built by Database.GetDbParameter. Lookups
 * by field name call GetFieldId first. The identifier-based DataTable builders call GetFieldName
 * once per row, so they show field names instead of ids. createNewKeyword either merges a learned
 * keyword into a matching stored rule or inserts a new one. Methods that return an IDataReader
 * hand the open reader to the caller, who must dispose it.
 */
using valreza.AF.Common.Recognition;
using valreza.Data;
using System;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Linq;

namespace valreza.Recognition.Learning
{
    public static partial class LearningDBAdapter
    {
        /// <summary>
        /// Returns an open reader over cado_Groups. The using block disposes only the command, so
        /// the caller owns the reader and must dispose it. The same holds for every
        /// reader-returning method here.
        /// </summary>
        public static IDataReader GetAllGroups(IDbConnection connection)
        {
            IDataReader reader = null;
            // DISTINCT over * drops only rows that are identical in every column.
            string sqlCommand = Database.AdjustSqlCommandForOracle("SELECT DISTINCT * FROM cado_Groups;", connection);
            WriteToLog(sqlCommand);

            using (var command = Statics.GetCommand(sqlCommand, connection))
            {
                reader = command.ExecuteReaderWithRetry();
            }
            return reader;
        }

        /// <summary>
        /// Joins cado_Fields with cado_FieldGroups so that each returned row carries both the
        /// field's columns and its group link, limited to the given groupId.
        /// </summary>
        public static IDataReader GetAllGroupFields(int groupId, IDbConnection connection)
        {
            IDataReader reader = null;
            // FieldId=Id ties the link table to the field table, and GroupId filters the links
            // down to one group.
            string sqlCommand = Database.AdjustSqlCommandForOracle("SELECT DISTINCT * FROM cado_Fields,cado_FieldGroups WHERE FieldId=Id AND GroupId=@groupid;", connection);
            WriteToLog(sqlCommand);

            using (var command = Statics.GetCommand(sqlCommand, connection))
            {
                // The parameter name is given without the @ prefix used in the SQL text; every
                // statement in this class pairs names this way.
                var p = Database.GetDbParameter("groupid", groupId, connection);
                command.Parameters.Add(p);
                reader = command.ExecuteReaderWithRetry();
            }
            return reader;
        }

        /// <summary>
        /// Reads the cado_Fields row whose Id equals fieldId. An unknown id gives a reader with no
        /// rows rather than an exception.
        /// </summary>
        public static IDataReader GetFieldData(int fieldId, IDbConnection connection)
        {
            IDataReader reader = null;
            string sqlCommand = Database.AdjustSqlCommandForOracle("SELECT DISTINCT * FROM cado_Fields WHERE Id=@fieldid;", connection);
            WriteToLog(sqlCommand);

            using (var command = Statics.GetCommand(sqlCommand, connection))
            {
                var p = Database.GetDbParameter("fieldid", fieldId, connection);
                command.Parameters.Add(p);
                reader = command.ExecuteReaderWithRetry();
            }
            return reader;
        }

        /// <summary>
        /// Resolves the name through GetFieldId first. An unknown name yields -1, which is then
        /// used as the id, so the reader normally has no rows instead of throwing.
        /// </summary>
        public static IDataReader GetFieldData(string fieldName, IDbConnection connection)
        {
            int id = GetFieldId(fieldName, connection);
            return GetFieldData(id, connection);
        }

        /// <summary>
        /// Links a doctype to a field by name. It looks up both ids with two scalar queries and
        /// then inserts one cado_DoctypeFields row. If either lookup finds nothing, it throws
        /// ArgumentException before anything is written.
        /// </summary>
        public static void CreateDoctypeFieldCorrelation(string doctype, string fieldname, IDbConnection connection)
        {
            // -1 marks an id that has not been found yet; the guard before the insert tests
            // against it.
            int doctypeId = -1;
            int fieldId = -1;

            string sqlCommand = Database.AdjustSqlCommandForOracle("SELECT Id FROM cado_Doctypes WHERE Doctype=@doctype;", connection);
            WriteToLog(sqlCommand);

            using (var command = Statics.GetCommand(sqlCommand, connection))
            {
                var parameter = Database.GetDbParameter("doctype", doctype, connection);
                command.Parameters.Add(parameter);
                object value = command.ExecuteScalarWithRetry();
                // A scalar query yields null when no row matches and DBNull when the column is
                // NULL. Both cases count as missing here.
                if (value == null || value == DBNull.Value)
                {
                    throw new ArgumentException("A group with that name does not exist", "doctype");
                }
                // Convert.ToInt32 accepts whatever numeric type the provider returns, such as long
                // or decimal.
                doctypeId = Convert.ToInt32(value);
            }

            sqlCommand = Database.AdjustSqlCommandForOracle("SELECT Id FROM cado_Fields WHERE Fieldname=@fieldname;", connection);
            WriteToLog(sqlCommand);

            using (var command = Statics.GetCommand(sqlCommand, connection))
            {
                var parameter = Database.GetDbParameter("fieldname", fieldname, connection);
                command.Parameters.Add(parameter);
                object value = command.ExecuteScalarWithRetry();
                if (value == null || value == DBNull.Value)
                {
                    throw new ArgumentException("A field with that name does not exist", "fieldname");
                }
                fieldId = Convert.ToInt32(value);
            }

            // Both lookups either threw or assigned a converted id, so this guard skips the insert
            // only when a stored id is negative. No check is made for an existing identical link.
            if (doctypeId >= 0 && fieldId >= 0)
            {
                sqlCommand = Database.AdjustSqlCommandForOracle("INSERT INTO cado_DoctypeFields (DoctypeId, FieldId) VALUES (@doctypeid,@fieldid);", connection);
                WriteToLog(sqlCommand);

                using (var command = Statics.GetCommand(sqlCommand, connection))
                {
                    var parameter = Database.GetDbParameter("doctypeid", doctypeId, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("fieldid", fieldId, connection);
                    command.Parameters.Add(parameter);
                    command.ExecuteNonQueryWithRetry();
                }
            }
        }

        /// <summary>
        /// Returns the Fieldname for a cado_Fields id. It throws ArgumentException when no row or a
        /// NULL name comes back. The identifier-based DataTable builders call it once per row they
        /// read.
        /// </summary>
        public static string GetFieldName(int id, IDbConnection connection)
        {
            string ret = "";
            string sqlCommand = Database.AdjustSqlCommandForOracle("SELECT Fieldname FROM cado_Fields WHERE Id=@id;", connection);
            WriteToLog(sqlCommand);

            using (var command = Statics.GetCommand(sqlCommand, connection))
            {
                // The id is bound in its string form, so 7 is sent as "7" and the database
                // converts it.
                var parameter = Database.GetDbParameter("id", id.ToString(), connection);
                command.Parameters.Add(parameter);

                object value = command.ExecuteScalarWithRetry();
                if (value == null || value == DBNull.Value)
                {
                    throw new ArgumentException("A field with that name does not exist", "fieldname");
                }
                ret = value.ToString();
            }
            return ret;
        }

        /// <summary>
        /// Unlike GetFieldName, this never throws for a missing row; it returns -1 instead. Callers
        /// must treat -1 as not found, and createNewKeyword also rejects 0.
        /// </summary>
        public static int GetFieldId(string fieldname, IDbConnection connection)
        {
            int ret = -1;
            string sqlCommand = Database.AdjustSqlCommandForOracle("SELECT Id FROM cado_Fields WHERE Fieldname=@fieldname;", connection);
            WriteToLog(sqlCommand);

            using (var command = Statics.GetCommand(sqlCommand, connection))
            {
                var parameter = Database.GetDbParameter("fieldname", fieldname, connection);
                command.Parameters.Add(parameter);

                object value = command.ExecuteScalarWithRetry();
                if (value == null || value == DBNull.Value)
                {
                    return -1;
                }
                ret = Convert.ToInt32(value);
            }
            return ret;
        }

        /// <summary>
        /// Builds an in-memory table of every keyword rule with the given Identifier. In this table
        /// the FieldId column holds the field's name, resolved per row, not the numeric id.
        /// </summary>
        public static DataTable GetDataTable(IDbConnection connection, string identifier)
        {
            DataTable table = null;
            string sqlCommand = Database.AdjustSqlCommandForOracle("SELECT * FROM cado_Fieldtable WHERE Identifier=@ident;", connection);
            WriteToLog(sqlCommand);
            using (var command = Statics.GetCommand(sqlCommand, connection))
            {
                var parameter = Database.GetDbParameter("ident", identifier, connection);
                command.Parameters.Add(parameter);

                using (var reader = command.ExecuteReaderWithRetry())
                {
                    // Columns are declared up front, so a query with no matches still returns an
                    // empty table with all eleven columns.
                    table = new DataTable();
                    table.Columns.Add("Id", typeof(int));
                    table.Columns.Add("Keywordvalue", typeof(string));
                    table.Columns.Add("Region", typeof(string));
                    table.Columns.Add("Type", typeof(string));
                    table.Columns.Add("Regex", typeof(string));
                    table.Columns.Add("Startposition", typeof(int));
                    table.Columns.Add("FieldRegion", typeof(string));
                    table.Columns.Add("Counter", typeof(int));
                    // Typed as string because it receives the name from GetFieldName; the by-field
                    // overloads type this column as int.
                    table.Columns.Add("FieldId", typeof(string));
                    table.Columns.Add("Identifier", typeof(string));
                    table.Columns.Add("Alignment", typeof(string));
                    while (reader.Read())
                    {
                        // This costs one extra query per row. A FieldId with no cado_Fields row
                        // makes GetFieldName throw, and then the whole table is lost.
                        string fieldName = GetFieldName(Convert.ToInt32(reader["FieldId"]), connection);
                        DataRow row = table.NewRow();
                        row["Id"] = Convert.ToInt32(reader["Id"]);
                        // `as string` turns DBNull into null. Convert.ToInt32 on Id, Startposition
                        // or Counter throws InvalidCastException for DBNull, so those columns must
                        // not be NULL.
                        row["Keywordvalue"] = reader["Keywordvalue"] as string;
                        row["Region"] = reader["Region"] as string;
                        row["Type"] = reader["Type"] as string;
                        row["Regex"] = reader["Regex"] as string;
                        row["Startposition"] = Convert.ToInt32(reader["Startposition"]);
                        row["FieldRegion"] = reader["FieldRegion"] as string;
                        row["Counter"] = Convert.ToInt32(reader["Counter"]);
                        row["FieldId"] = fieldName;
                        row["Identifier"] = reader["Identifier"] as string;
                        row["Alignment"] = reader["Alignment"] as string;
                        table.Rows.Add(row);
                    }
                }
            }
            return table;
        }

        /// <summary>
        /// Same as the identifier overload but with no WHERE clause. Every rule of every field is
        /// read, and each row still costs one GetFieldName lookup.
        /// </summary>
        public static DataTable GetDataTableAll(IDbConnection connection)
        {
            DataTable table = null;
            string sqlCommand = Database.AdjustSqlCommandForOracle("SELECT * FROM cado_Fieldtable;", connection);
            WriteToLog(sqlCommand);
            using (var command = Statics.GetCommand(sqlCommand, connection))
            {
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    table = new DataTable();
                    table.Columns.Add("Id", typeof(int));
                    table.Columns.Add("Keywordvalue", typeof(string));
                    table.Columns.Add("Region", typeof(string));
                    table.Columns.Add("Type", typeof(string));
                    table.Columns.Add("Regex", typeof(string));
                    table.Columns.Add("Startposition", typeof(int));
                    table.Columns.Add("FieldRegion", typeof(string));
                    table.Columns.Add("Counter", typeof(int));
                    table.Columns.Add("FieldId", typeof(string));
                    table.Columns.Add("Identifier", typeof(string));
                    table.Columns.Add("Alignment", typeof(string));
                    while (reader.Read())
                    {
                        string fieldName = GetFieldName(Convert.ToInt32(reader["FieldId"]), connection);
                        DataRow row = table.NewRow();
                        row["Id"] = Convert.ToInt32(reader["Id"]);
                        row["Keywordvalue"] = reader["Keywordvalue"] as string;
                        row["Region"] = reader["Region"] as string;
                        row["Type"] = reader["Type"] as string;
                        row["Regex"] = reader["Regex"] as string;
                        row["Startposition"] = Convert.ToInt32(reader["Startposition"]);
                        row["FieldRegion"] = reader["FieldRegion"] as string;
                        row["Counter"] = Convert.ToInt32(reader["Counter"]);
                        row["FieldId"] = fieldName;
                        row["Identifier"] = reader["Identifier"] as string;
                        row["Alignment"] = reader["Alignment"] as string;
                        table.Rows.Add(row);
                    }
                }
            }
            return table;
        }

        /// <summary>
        /// Reads the rules of one field by name. Here FieldId stays the numeric id typed as int, so
        /// these tables differ in that column from the ones built by the identifier-based methods.
        /// </summary>
        public static DataTable GetDataTable(string fieldname, IDbConnection connection)
        {
            DataTable table = null;
            // An unknown field name gives -1, and the query then normally matches nothing,
            // producing an empty table with all columns.
            int fieldId = GetFieldId(fieldname, connection);
            // The columns are listed explicitly and match the eleven declared below, one for one.
            string sqlCommand = Database.AdjustSqlCommandForOracle("SELECT Id,Keywordvalue,Region,Type,Regex,Startposition,FieldRegion,Counter,FieldId,Identifier,Alignment FROM cado_Fieldtable WHERE FieldId=@fieldid;", connection);
            WriteToLog(sqlCommand);
            using (var command = Statics.GetCommand(sqlCommand, connection))
            {
                var parameter = Database.GetDbParameter("fieldid", fieldId, connection);
                command.Parameters.Add(parameter);

                using (var reader = command.ExecuteReaderWithRetry())
                {
                    table = new DataTable();
                    table.Columns.Add("Id", typeof(int));
                    table.Columns.Add("Keywordvalue", typeof(string));
                    table.Columns.Add("Region", typeof(string));
                    table.Columns.Add("Type", typeof(string));
                    table.Columns.Add("Regex", typeof(string));
                    table.Columns.Add("Startposition", typeof(int));
                    table.Columns.Add("FieldRegion", typeof(string));
                    table.Columns.Add("Counter", typeof(int));
                    table.Columns.Add("FieldId", typeof(int));
                    table.Columns.Add("Identifier", typeof(string));
                    table.Columns.Add("Alignment", typeof(string));
                    while (reader.Read())
                    {
                        DataRow row = table.NewRow();
                        row["Id"] = Convert.ToInt32(reader["Id"]);
                        row["Keywordvalue"] = reader["Keywordvalue"] as string;
                        row["Region"] = reader["Region"] as string;
                        row["Type"] = reader["Type"] as string;
                        row["Regex"] = reader["Regex"] as string;
                        row["Startposition"] = Convert.ToInt32(reader["Startposition"]);
                        row["FieldRegion"] = reader["FieldRegion"] as string;
                        row["Counter"] = Convert.ToInt32(reader["Counter"]);
                        row["FieldId"] = Convert.ToInt32(reader["FieldId"]);
                        row["Identifier"] = reader["Identifier"] as string;
                        row["Alignment"] = reader["Alignment"] as string;
                        table.Rows.Add(row);
                    }
                }
            }
            return table;
        }

        /// <summary>
        /// Narrows the by-field query to a single Identifier; a row must match both the field id
        /// and the identifier.
        /// </summary>
        public static DataTable GetDataTable(string fieldname, string identifier, IDbConnection connection)
        {
            DataTable table = null;
            int fieldId = GetFieldId(fieldname, connection);
            string sqlCommand = Database.AdjustSqlCommandForOracle("SELECT Id,Keywordvalue,Region,Type,Regex,Startposition,FieldRegion,Counter,FieldId,Identifier,Alignment FROM cado_Fieldtable WHERE FieldId=@fieldid AND Identifier=@identifier;", connection);
            WriteToLog(sqlCommand);
            using (var command = Statics.GetCommand(sqlCommand, connection))
            {
                var parameter = Database.GetDbParameter("fieldid", fieldId, connection);
                command.Parameters.Add(parameter);
                parameter = Database.GetDbParameter("identifier", identifier, connection);
                command.Parameters.Add(parameter);

                using (var reader = command.ExecuteReaderWithRetry())
                {
                    table = new DataTable();
                    table.Columns.Add("Id", typeof(int));
                    table.Columns.Add("Keywordvalue", typeof(string));
                    table.Columns.Add("Region", typeof(string));
                    table.Columns.Add("Type", typeof(string));
                    table.Columns.Add("Regex", typeof(string));
                    table.Columns.Add("Startposition", typeof(int));
                    table.Columns.Add("FieldRegion", typeof(string));
                    table.Columns.Add("Counter", typeof(int));
                    table.Columns.Add("FieldId", typeof(int));
                    table.Columns.Add("Identifier", typeof(string));
                    table.Columns.Add("Alignment", typeof(string));
                    while (reader.Read())
                    {
                        DataRow row = table.NewRow();
                        row["Id"] = Convert.ToInt32(reader["Id"]);
                        row["Keywordvalue"] = reader["Keywordvalue"] as string;
                        row["Region"] = reader["Region"] as string;
                        row["Type"] = reader["Type"] as string;
                        row["Regex"] = reader["Regex"] as string;
                        row["Startposition"] = Convert.ToInt32(reader["Startposition"]);
                        row["FieldRegion"] = reader["FieldRegion"] as string;
                        row["Counter"] = Convert.ToInt32(reader["Counter"]);
                        row["FieldId"] = Convert.ToInt32(reader["FieldId"]);
                        row["Identifier"] = reader["Identifier"] as string;
                        row["Alignment"] = reader["Alignment"] as string;
                        table.Rows.Add(row);
                    }
                }
            }
            return table;
        }

        /// <summary>
        /// Public entry that stores no custom validator and uses no configuration profile. The
        /// empty string it passes on is written as DBNull by the insert path.
        /// </summary>
        public static void CreateNewKeyword(string fieldname, string value, FieldType type, Rectangle region, Rectangle fieldRegion, string identifier, Alignment alignment, string regex, int startPosition, int page, IDbConnection connection)
        {
            createNewKeyword(fieldname, value, type, region, fieldRegion, identifier, alignment, regex, startPosition, "", page, connection);
        }

        /// <summary>
        /// Learns one keyword occurrence. If a stored rule for the same field, keyword value and
        /// identifier compares equal under the profile, that rule's counter goes up and its regex,
        /// start position and field region are merged. Otherwise a new rule is inserted with
        /// Counter 1. Along the way, non-matching rows that pass CheckSameColumn get their
        /// OnLineCounter raised.
        /// </summary>
        public static void createNewKeyword(string fieldname, string value, FieldType type, Rectangle region, Rectangle fieldRegion, string identifier,
                                            Alignment alignment, string regex, int startPosition, string customValidator, int page, LearningConfigurationProfile configurationProfile, IDbConnection connection)
        {
            //Type in String Ã¼bersetzen
            string typeString = Enum.GetName(typeof(FieldType), type);
            string alignmentString = Enum.GetName(typeof(Alignment), alignment);
            // Rectangle.ToString gives text such as "{X=10,Y=20,Width=100,Height=15}", and that is
            // the form stored in Region and Fieldregion.
            string r = region.ToString();
            string fr = fieldRegion.ToString();

            int fieldId = GetFieldId(fieldname, connection);
            // Id 0 is rejected as well as GetFieldId's -1 not-found value. The exception type is
            // ArgumentNullException even though the name was given.
            if (fieldId <= 0)
                throw new ArgumentNullException("fieldname", "The field does not exist");

            // Set once an existing rule has absorbed the keyword. It alone decides whether the
            // insert after the loop runs.
            bool checkColumns = false;

            // The column order matters: the loop reads Counter by ordinal 4 and Id by ordinal 0.
            string sqlCommand = Database.AdjustSqlCommandForOracle("SELECT Id,Keywordvalue,Region,Fieldregion,Counter,Regex,Startposition,Identifier,Type,FieldId,OnLineCounter,Alignment,CustomValidator,Page FROM cado_Fieldtable WHERE FieldId=@fieldid AND Keywordvalue=@keywordvalue AND Identifier=@identifier;", connection);
            WriteToLog(sqlCommand);

            using (var command = Statics.GetCommand(sqlCommand, connection))
            {
                var parameter = Database.GetDbParameter("fieldid", fieldId, connection);
                command.Parameters.Add(parameter);
                parameter = Database.GetDbParameter("keywordvalue", value, connection);
                command.Parameters.Add(parameter);
                parameter = Database.GetDbParameter("identifier", identifier, connection);
                command.Parameters.Add(parameter);
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    // field_ holds the candidate built from the arguments. Each stored row is
                    // loaded into field and compared against it.
                    LearningFieldInternal field_ = new LearningFieldInternal();
                    field_.FieldRegion = fieldRegion;
                    field_.Keywordvalue = value;
                    field_.Regex = regex;
                    field_.Region = region;
                    field_.Identifier = identifier;
                    field_.Alignment = alignment;
                    field_.Startposition = startPosition;
                    field_.FieldType = Enum.GetName(typeof(FieldType), type);
                    LearningFieldInternal field = null;

                    // Only the first matching row is updated. Later rows that also match are
                    // skipped, so one call raises at most one counter.
                    bool inserted = false;

                    while (reader.Read())
                    {
                        field = new LearningFieldInternal();
                        field.Fill(reader);
                        // CompareTo receives the profile, which is null when this method is
                        // reached through the shorter overload.
                        if (field_.CompareTo(field, configurationProfile))
                        {
                            if (!inserted)
                            {
                                // Alternatives are joined with "|": a stored "\d{5}" and a new
                                // "[A-Z]{2}" become "\d{5}|[A-Z]{2}". If the new pattern already
                                // appears as a substring of the stored one, the stored regex is
                                // kept.
                                if (field_.Regex != field.Regex)
                                    if (!field.Regex.Contains(field_.Regex))
                                        field.Regex = field.Regex + "|" + field_.Regex;

                                // A different start position replaces the stored one. Only in that
                                // case is the field region replaced, and only when the new one is
                                // wider: width 120 replaces 80, but 60 leaves 80 in place.
                                if (field_.Startposition != field.Startposition)
                                {
                                    field.Startposition = field_.Startposition;
                                    if (field_.FieldRegion.Width > field.FieldRegion.Width)
                                        field.FieldRegion = field_.FieldRegion;
                                }
                                checkColumns = true;
                                // The counter comes from the reader at ordinal 4, so a stored 3 is
                                // written back as 4.
                                int c = Convert.ToInt32(reader.GetValue(4));
                                c++;

                                sqlCommand = Database.AdjustSqlCommandForOracle("UPDATE cado_Fieldtable SET Counter=@count,Regex=@regex,Startposition=@startposition,Fieldregion=@fieldregion WHERE Id=@fieldid;", connection);
                                WriteToLog(sqlCommand);
                                using (var commandUpdate = Statics.GetCommand(sqlCommand, connection))
                                {
                                    parameter = Database.GetDbParameter("count", c, connection);
                                    commandUpdate.Parameters.Add(parameter);
                                    parameter = Database.GetDbParameter("regex", field.Regex, connection);
                                    commandUpdate.Parameters.Add(parameter);
                                    parameter = Database.GetDbParameter("startposition", field.Startposition, connection);
                                    commandUpdate.Parameters.Add(parameter);
                                    parameter = Database.GetDbParameter("fieldregion", field.FieldRegion.ToString(), connection);
                                    commandUpdate.Parameters.Add(parameter);
                                    // The update is keyed by the matched row's Id at ordinal 0,
                                    // bound under the name fieldid, and not by the field's id.
                                    parameter = Database.GetDbParameter("fieldid", reader.GetValue(0), connection);
                                    commandUpdate.Parameters.Add(parameter);
                                    commandUpdate.ExecuteNonQueryWithRetry();
                                    inserted = true;
                                }
                            }
                        }
                        else
                        {
                            // A row that did not match but that CheckSameColumn accepts gets its
                            // OnLineCounter raised in the database through IncreaseOnLineCounter.
                            if (field_.CheckSameColumn(field))
                            {
                                IncreaseOnLineCounter(field.Id, field.OnLineCounter, connection);

                                // When DoColumnConnect returns true, the scan stops. Later rows
                                // are then neither compared nor counted, and if no earlier row
                                // matched, the insert below still runs.
                                if (field.DoColumnConnect())
                                {
                                    break;
                                }
                            }
                        }
                        field = null;
                    }
                    field_ = null;
                }
            }
            // Reached when no row matched or when the scan broke off before a match. The new rule
            // starts with Counter 1 and OnLineCounter 0.
            if (!checkColumns)
            {
                sqlCommand = Database.AdjustSqlCommandForOracle("INSERT INTO cado_Fieldtable (Type,Regex,Region,Fieldregion,Keywordvalue,Identifier,Counter,Alignment,Startposition,FieldId,OnLineCounter,CustomValidator,Page) VALUES (@type,@regex,@region,@fieldregion,@keywordvalue,@identifier,1,@alignment,@startposition,@fieldid,0,@customValid,@page);", connection);
                WriteToLog(sqlCommand);
                using (var command = Statics.GetCommand(sqlCommand, connection))
                {
                    var parameter = Database.GetDbParameter("type", Enum.GetName(typeof(FieldType), type), connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("regex", regex, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("region", r, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("fieldregion", fr, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("keywordvalue", value, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("identifier", identifier, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("alignment", Enum.GetName(typeof(Alignment), alignment), connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("startposition", startPosition, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("fieldid", fieldId, connection);
                    command.Parameters.Add(parameter);
                    // A null or empty customValidator is stored as DBNull rather than as an empty
                    // string.
                    parameter = Database.GetDbParameter("customValid", string.IsNullOrEmpty(customValidator) ? DBNull.Value : (object)customValidator, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("page", page, connection);
                    command.Parameters.Add(parameter);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            regex = null;
        }

        /// <summary>
        /// Overload without a profile: it passes null, so CompareTo runs with no configuration
        /// profile.
        /// </summary>
        public static void createNewKeyword(string fieldname, string value, FieldType type, Rectangle region, Rectangle fieldRegion, string identifier,
                                            Alignment alignment, string regex, int startPosition, string customValidator, int page, IDbConnection connection)
        {
            createNewKeyword(fieldname, value, type, region, fieldRegion, identifier, alignment, regex, startPosition, customValidator, page, null, connection);
        }

        /// <summary>
        /// Persists a prepared LearningFieldInternal. A non-empty Id means the row exists: only its
        /// Counter is raised, computed from field.Counter, and every other property is ignored. A
        /// null or empty Id inserts all properties as a new rule.
        /// </summary>
        public static void CreateNewKeyword(LearningFieldInternal field, IDbConnection connection)
        {
            if (!string.IsNullOrEmpty(field.Id))
            {
                string sqlCommand = Database.AdjustSqlCommandForOracle("UPDATE cado_Fieldtable SET Counter=@counter WHERE Id=@id;", connection);
                WriteToLog(sqlCommand);
                using (var command = Statics.GetCommand(sqlCommand, connection))
                {
                    // The new value comes from the object's Counter, not from the database: 5 in
                    // memory writes 6 whatever the stored row holds.
                    var parameter = Database.GetDbParameter("counter", field.Counter + 1, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("id", field.Id, connection);
                    command.Parameters.Add(parameter);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            else
            {
                //Type in String Ã¼bersetzen
                string r = field.Region.ToString();
                string fr = field.FieldRegion.ToString();
                // FieldType is already a string on this type, so it is stored as is, while
                // Alignment is converted to its enum name.
                string tp = field.FieldType;
                string a = Enum.GetName(typeof(Alignment), field.Alignment);

                // Unlike the insert in createNewKeyword, Counter is taken from the object instead
                // of being fixed at 1, and no Page value is written.
                string sqlCommand = Database.AdjustSqlCommandForOracle("INSERT INTO cado_Fieldtable (Type,Regex,Region,Fieldregion,Keywordvalue,Identifier,Counter,Alignment,Startposition,FieldId,OnLineCounter,CustomValidator) VALUES (@type,@regex,@region,@fieldregion,@keywordvalue,@identifier,@counter,@alignment,@startposition,@fieldid,0,@cvalid);", connection);
                WriteToLog(sqlCommand);
                using (var command = Statics.GetCommand(sqlCommand, connection))
                {
                    var parameter = Database.GetDbParameter("type", tp, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("regex", field.Regex, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("region", r, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("fieldregion", fr, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("keywordvalue", field.Keywordvalue, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("identifier", field.Identifier, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("counter", field.Counter, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("alignment", a, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("startposition", field.Startposition, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("fieldid", field.FieldId, connection);
                    command.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("cvalid", string.IsNullOrEmpty(field.CustomValidator) ? DBNull.Value : (object)field.CustomValidator, connection);
                    command.Parameters.Add(parameter);
                    command.ExecuteNonQueryWithRetry();
                }
            }
        }

        /// <summary>
        /// Returns an open reader over every rule of the field, including the Addition column. An
        /// unknown name queries FieldId -1.
        /// </summary>
        public static IDataReader GetLearningFields(string fieldName, IDbConnection connection)
        {
            int fieldId = GetFieldId(fieldName, connection);
            string sqlCommand = Database.AdjustSqlCommandForOracle("SELECT Id,Type,Keywordvalue,Region,Counter,Regex,FieldRegion,Startposition,Identifier,FieldId,Addition FROM cado_Fieldtable WHERE FieldId=@fieldid;", connection);
            WriteToLog(sqlCommand);

            using (var command = Statics.GetCommand(sqlCommand, connection))
            {
                //und die passenden Regeln abfragen
                var parameter = Database.GetDbParameter("fieldid", fieldId, connection);
                command.Parameters.Add(parameter);

                // The reader leaves the method after the using block has disposed the command, so
                // closing the reader is up to the caller.
                IDataReader rules = command.ExecuteReaderWithRetry();

                return rules;
            }
        }

        /// <summary>
        /// Like the single-filter overload, but limited to one Identifier. It returns Alignment,
        /// OnLineCounter, CustomValidator and Page in place of Addition.
        /// </summary>
        public static IDataReader GetLearningFields(string fieldName, string identifier, IDbConnection connection)
        {
            int fieldId = GetFieldId(fieldName, connection);
            IDataReader reader = null;
            string sqlCommand = Database.AdjustSqlCommandForOracle("SELECT Id,Type,Keywordvalue,Region,Counter,Regex,FieldRegion,Startposition,Identifier,FieldId,Alignment,OnLineCounter,CustomValidator,Page FROM cado_Fieldtable WHERE FieldId=@fieldid AND Identifier=@identifier;", connection);
            WriteToLog(sqlCommand);

            using (var command = Statics.GetCommand(sqlCommand, connection))
            {
                //und die passenden Regeln abfragen
                var parameter = Database.GetDbParameter("identifier", identifier, connection);
                command.Parameters.Add(parameter);
                parameter = Database.GetDbParameter("fieldid", fieldId, connection);
                command.Parameters.Add(parameter);

                reader = command.ExecuteReaderWithRetry();
            }
            return reader;
        }
    }
}
