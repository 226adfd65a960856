using valreza.AF;
using valreza.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using System.Linq;
using System.Text;

namespace valreza.Recognition.Learning
{
    /// <summary>
    /// Adaptor that holds functions for adding, updating and deleting things to and from the database.
    /// </summary>
    public static partial class LearningDBAdapter
    {
        private static IDbCommand GetCommand(this IDbConnection connection, string query)
        {
            return Statics.GetCommand(query, connection);
        }

        /// <summary>
        /// Deletes the learning data of a single field from the database.
        /// </summary>
        /// <param name="fieldId">The ID of the field.</param>
        /// <param name="connection">The DB connector.</param>
        public static void DeleteLearningFields(int fieldId, IDbConnection connection)
        {
            string query = Database.AdjustSqlCommandForOracle(@"DELETE FROM cado_Fieldtable WHERE FieldId=@fieldid;", connection);
            WriteToLog(query);

            using (IDbCommand cmd = connection.GetCommand(query))
            {
                DbParameter parameter = Database.GetDbParameter("fieldid", fieldId, connection);
                cmd.Parameters.Add(parameter);
                cmd.ExecuteNonQueryWithRetry();
            }
        }   //DeleteLearningFields

        /// <summary>
        /// Deletes any city information from the database that is associated with a give field.
        /// </summary>
        /// <param name="fieldId">The ID of the field whose associations are to be deleted.</param>
        /// <param name="connection">The DB connector.</param>
        public static void DeleteActiveCities(int fieldId, IDbConnection connection)
        {
            string query = Database.AdjustSqlCommandForOracle(@"DELETE FROM cado_ActiveCities WHERE FieldId=@fieldid;", connection);
            WriteToLog(query);

            using (IDbCommand cmd = connection.GetCommand(query))
            {
                DbParameter parameter = Database.GetDbParameter("fieldid", fieldId, connection);
                cmd.Parameters.Add(parameter);
                cmd.ExecuteNonQueryWithRetry();
            }
        }   //DeleteActiveCities



        /************************************************************************************************************************/

        /// <summary>
        /// Gets the type of a field.
        /// </summary>
        /// <param name="fieldname">The presentational or 'real-life' name of the field.</param>
        /// <param name="connection">The DB connector.</param>
        /// <returns>The FieldType of the field.</returns>
        public static valreza.AF.Common.Recognition.FieldType GetFieldType(string fieldname, IDbConnection connection)
        {
            int fieldID = GetFieldId(fieldname, connection);

            return GetFieldType(fieldID, connection);
        }   //GetFieldType

        /// <summary>
        /// Gets the type of a field.
        /// </summary>
        /// <param name="fieldID">The internal database ID of the field.</param>
        /// <param name="connection">The DB connector.</param>
        /// <returns>The FieldType of the field.</returns>
        public static valreza.AF.Common.Recognition.FieldType GetFieldType(int fieldID, IDbConnection connection)
        {
            string type = null;

            // Ids of zero or below are treated as "no field" and give FieldType.Text without
            // touching the database, whereas a positive id that matches no row throws.
            if (fieldID > 0)
            {
                string query = Database.AdjustSqlCommandForOracle(@"SELECT Type FROM cado_Fields WHERE Id=@fieldid;", connection);
                WriteToLog(query);

                using (IDbCommand cmd = connection.GetCommand(query))
                {
                    DbParameter parameter = Database.GetDbParameter("fieldid", fieldID, connection);
                    cmd.Parameters.Add(parameter);
                    object result = cmd.ExecuteScalarWithRetry();

                    if (result == null || result == DBNull.Value)
                    {
                        throw new ArgumentException("A field with that Id does not exist", "fieldID");
                    }

                    type = result.ToString();
                    // The stored Type text must match a FieldType member name exactly; any other
                    // value makes Enum.Parse throw.
                    return (valreza.AF.Common.Recognition.FieldType)Enum.Parse(typeof(valreza.AF.Common.Recognition.FieldType), type);
                }
            }
            return valreza.AF.Common.Recognition.FieldType.Text;
        }   //GetFieldType

        /// <summary>
        /// Returns the name of a custom Validator (dll) for a given taskfield.
        /// </summary>
        /// <param name="fieldname">The name of the field.</param>
        /// <param name="connection">The DB connection adapter.</param>
        /// <returns>The name of the custom validator.</returns>
        public static string GetCustomValidator(string fieldname, IDbConnection connection)
        {
            string result = null;

            string query = Database.AdjustSqlCommandForOracle(@"SELECT CustomValidator FROM cado_Fields WHERE Fieldname=@fieldname;", connection);
            WriteToLog(query);

            using (IDbCommand cmd = connection.GetCommand(query))
            {
                DbParameter parameter = Database.GetDbParameter("fieldname", fieldname, connection);
                cmd.Parameters.Add(parameter);
                object res = cmd.ExecuteScalarWithRetry();

                if (res != null && res != DBNull.Value)
                {
                    result = res.ToString();
                }
                return result;

            }
        }

        /// <summary>
        /// Returns the names of all fields of a given type.
        /// </summary>
        /// <param name="type">The field type.</param>
        /// <param name="connection">The database connection.</param>
        /// <returns>The list of field names (or null if there are none).</returns>
        public static List<string> GetFieldList(valreza.AF.Common.Recognition.FieldType type, IDbConnection connection)
        {
            List<string> result = new List<string>();

            // Types are stored as the enum member name, not its number, so the parameter is the
            // name string.
            string fType = Enum.GetName(typeof(valreza.AF.Common.Recognition.FieldType), type);
            string query = Database.AdjustSqlCommandForOracle(@"SELECT DISTINCT Fieldname FROM cado_Fields WHERE Type=@type;", connection);
            WriteToLog(query);

            using (IDbCommand cmd = connection.GetCommand(query))
            {
                DbParameter parameter = Database.GetDbParameter("type", fType, connection);
                cmd.Parameters.Add(parameter);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        result.Add(reader.GetString(0));
                    }
                }
            }

            // An empty result is returned as null rather than an empty list, so callers must check
            // for null.
            if (result.Count > 0)
            {
                return result;
            }
            return null;
        }


        /// <summary>
        /// Adds the name of a new table to the database.
        /// </summary>
        /// <param name="name">The name of the table.</param>
        /// <param name="connection">The DB connector.</param>
        public static void CreateNewTable(string name, IDbConnection connection)
        {

            string query = Database.AdjustSqlCommandForOracle(@"SELECT COUNT(*) FROM cado_Tables WHERE Tablename=@tablename;", connection);
            WriteToLog(query);

            using (IDbCommand cmd = connection.GetCommand(query))
            {
                DbParameter parameter = Database.GetDbParameter("tablename", name, connection);
                cmd.Parameters.Add(parameter);

                // The existence check and the insert are separate statements, so two callers at
                // the same time can both pass the check.
                if (Convert.ToInt32(cmd.ExecuteScalarWithRetry()) > 0)
                {   // The table already exists
                    throw new Exception("Table " + name + " already exists");
                }
                else
                {   // The table does not exist
                    query = Database.AdjustSqlCommandForOracle(@"INSERT INTO cado_Tables (Tablename) VALUES (@tablename)", connection);
                    WriteToLog(query);

                    using (IDbCommand cmd2 = connection.GetCommand(query))
                    {
                        DbParameter parameter2 = Database.GetDbParameter("tablename", name, connection);
                        cmd2.Parameters.Add(parameter2);
                        cmd2.ExecuteNonQueryWithRetry();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the Id of a table.
        /// </summary>
        /// <param name="tableName">The name of the table.</param>
        /// <param name="connection">The DB connector.</param>
        /// <returns>The ID of the table (or -1 if it is not found).</returns>
        public static int GetTableId(string tableName, IDbConnection connection)
        {
            string query = Database.AdjustSqlCommandForOracle(@"SELECT Id FROM cado_Tables WHERE Tablename=@tablename;", connection);
            WriteToLog(query);

            using (IDbCommand cmd = connection.GetCommand(query))
            {
                DbParameter parameter = Database.GetDbParameter("tablename", tableName, connection);
                cmd.Parameters.Add(parameter);
                object result = cmd.ExecuteScalarWithRetry();

                // A DBNull result is not caught here and would make Convert.ToInt32 throw; only a
                // missing row gives -1.
                if (result != null)
                {
                    return Convert.ToInt32(result);
                }
            }

            return -1;
        }

        public static int GetTableId(string tableName, IDbConnection connection, string prefix)
        {
            // The prefix is joined straight into the table name, so it must be a fixed table
            // prefix such as "cado_" and never user input; unlike the other queries this one is
            // not logged.
            string query = Database.AdjustSqlCommandForOracle(@"SELECT Id FROM " + prefix + "Tables WHERE Tablename=@tablename;", connection);

            using (IDbCommand cmd = connection.GetCommand(query))
            {
                DbParameter parameter = Database.GetDbParameter("tablename", tableName, connection);
                cmd.Parameters.Add(parameter);
                object result = cmd.ExecuteScalarWithRetry();

                if (result != null)
                {
                    return Convert.ToInt32(result);
                }
            }

            return -1;
        }

        /// <summary>
        /// Gets the type from the name of a column in a table.
        /// </summary>
        /// <param name="tableName">The table the column belongs to.</param>
        /// <param name="columnName">The column's name.</param>
        /// <param name="connection">The DB connector.</param>
        /// <returns>The FieldType of the column.</returns>
        public static valreza.AF.Common.Recognition.FieldType GetColumnType(string tableName, string columnName, IDbConnection connection)
        {
            string type = null;

            // get the internal id of the table
            int tableId = GetTableId(tableName, connection);
            // Checked before the column query because a missing table would otherwise show up only
            // as a missing column.
            if (tableId == -1)
            {
                throw new Exception("Table " + tableName + "does not exist");
            }

            string q = Database.AdjustSqlCommandForOracle(@"SELECT Type FROM cado_Columns WHERE TableId=@tableid AND Columnname=@columnname;", connection);
            WriteToLog(q);

            using (IDbCommand cmd = connection.GetCommand(q))
            {
                DbParameter parameter = Database.GetDbParameter("tableid", tableId, connection);
                cmd.Parameters.Add(parameter);
                parameter = Database.GetDbParameter("columnname", columnName, connection);
                cmd.Parameters.Add(parameter);

                object result = cmd.ExecuteScalarWithRetry();

                if (result == null || result == DBNull.Value)
                {
                    throw new ArgumentException("A column with that name does not exist", "fieldname");
                }

                type = result.ToString();
                return (valreza.AF.Common.Recognition.FieldType)Enum.Parse(typeof(valreza.AF.Common.Recognition.FieldType), type);

            }
        }
        /// <summary>
        /// Gets a list of all columns belonging to a table.
        /// </summary>
        /// <param name="tableName">The name of the table.</param>
        /// <param name="connection">The DB connector.</param>
        /// <returns>A list of table column names.</returns>
        public static List<string> GetColumnList(string tableName, IDbConnection connection)
        {
            int tableId = GetTableId(tableName, connection);

            if (tableId == -1)
            {
                throw new Exception("The specified table " + tableName + " does not exist");
            }

            List<string> columnList = new List<string>();
            string query = Database.AdjustSqlCommandForOracle(@"SELECT DISTINCT Columnname FROM cado_Columns where TableId =@tableid;", connection);
            WriteToLog(query);

            using (IDbCommand cmd = connection.GetCommand(query))
            {
                // The table id is passed as a string here, while the other queries pass it as an
                // int.
                DbParameter parameter = Database.GetDbParameter("tableid", tableId.ToString(), connection);
                cmd.Parameters.Add(parameter);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        columnList.Add(reader.GetString(0));
                    }
                }
            }
            if (columnList.Count > 0)
            {
                return columnList;
            }
            return null;
        }

        /// <summary>
        /// Creates a new group of the given type and links the given fields to it.
        /// </summary>
        /// <param name="groupName">The name of the group.</param>
        /// <param name="type">The type of the group.</param>
        /// <param name="fieldIDs">The IDs of the fields that belong to the group.</param>
        /// <param name="connection">The DB connector.</param>
        /// <returns>The ID of the new group.</returns>
        public static int CreateNewGroup(string groupName, valreza.CaptureThis.Common.Recognition.GroupType type, List<int> fieldIDs, IDbConnection connection)
        {
            int groupId = -1;

            string query = Database.AdjustSqlCommandForOracle(@"INSERT INTO cado_Groups (Groupname,Type) VALUES(@name,@type);", connection);
            WriteToLog(query);

            using (IDbCommand cmd = connection.GetCommand(query + GetIdentitySelecter(connection, "Id")))
            {
                DbParameter parameter = Database.GetDbParameter("name", groupName, connection);
                cmd.Parameters.Add(parameter);
                parameter = Database.GetDbParameter("type", Enum.GetName(typeof(valreza.CaptureThis.Common.Recognition.GroupType), type), connection);
                cmd.Parameters.Add(parameter);

                // On Oracle the identity comes back through a ReturnValue parameter named ":i"
                // that the appended identity selecter fills; other databases return it as the
                // scalar result of the same batch, so the INSERT and the id read must stay in one
                // command.
                if (connection is OracleConnection)
                {
                    parameter = Statics.GetParameter(connection);
                    parameter.Direction = ParameterDirection.ReturnValue;
                    parameter.ParameterName = ":i";
                    (parameter as OracleParameter).OracleType = OracleType.Number;
                    cmd.Parameters.Add(parameter);
                    cmd.ExecuteNonQueryWithRetry();
                    groupId = Convert.ToInt32(parameter.Value);
                }
                else
                {
                    groupId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                }
            }

            // Links are written one row at a time after the group exists; an empty list leaves a
            // group with no fields.
            foreach (int fieldId in fieldIDs)
            {
                query = Database.AdjustSqlCommandForOracle(@"INSERT INTO cado_FieldGroups (FieldId,GroupId) VALUES(@fieldid,@groupid);", connection);
                WriteToLog(query);

                using (IDbCommand cmd = connection.GetCommand(query))
                {
                    DbParameter parameter = Database.GetDbParameter("fieldid", fieldId, connection);
                    cmd.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("groupid", groupId, connection);
                    cmd.Parameters.Add(parameter);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }

            return groupId;
        }   //CreateNewGroup

        /// <summary>
        /// Creates a new group together with its fields.
        /// </summary>
        /// <param name="groupname">The name of the group.</param>
        /// <param name="fields">The names and types of the fields to create.</param>
        /// <param name="connection">The DB connector.</param>
        public static void CreateNewGroup(string groupname, Dictionary<string, valreza.AF.Common.Recognition.FieldType> fields, IDbConnection connection)
        {
            CreateNewGroup(groupname, "", fields, connection);
        }   //CreateNewGroup

        /// <summary>
        /// Creates a new group together with its fields, unless a group with that name already exists.
        /// </summary>
        /// <param name="groupname">The name of the group.</param>
        /// <param name="validation">The validation of the group.</param>
        /// <param name="fields">The names and types of the fields to create.</param>
        /// <param name="connection">The DB connector.</param>
        public static void CreateNewGroup(string groupname, string validation, Dictionary<string, valreza.AF.Common.Recognition.FieldType> fields, IDbConnection connection)
        {
            string query = Database.AdjustSqlCommandForOracle(@"SELECT COUNT(*) FROM cado_Groups WHERE Groupname=@name", connection);
            WriteToLog(query);

            using (IDbCommand cmd = connection.GetCommand(query))
            {
                DbParameter parameter = Database.GetDbParameter("name", groupname, connection);
                cmd.Parameters.Add(parameter);

                // When a group with this name already exists nothing is done and no error is
                // raised, so callers cannot tell a skipped create from a successful one.
                if (!(Convert.ToInt32(cmd.ExecuteScalarWithRetry()) > 0))
                {   // The group does not exist
                    query = Database.AdjustSqlCommandForOracle(@"INSERT INTO cado_Groups (Groupname) VALUES(@name)", connection);
                    WriteToLog(query);

                    int groupId;
                    using (IDbCommand cmd2 = connection.GetCommand(query))
                    {
                        DbParameter nameParam = Database.GetDbParameter("name", groupname, connection);
                        cmd2.Parameters.Add(nameParam);
                        cmd2.ExecuteNonQueryWithRetry();
                    }

                    // The new group's id is read back by name after the insert, so this relies on
                    // group names being unique; the COUNT check above is what keeps a second row
                    // with the same name from being added here.
                    groupId = GetGroupId(groupname, connection);

                    foreach (KeyValuePair<string, valreza.AF.Common.Recognition.FieldType> field in fields)
                    {
                        int fieldId = GetFieldId(field.Key, connection);

                        // A field name that already resolves to an id aborts the whole call: the
                        // group just inserted is removed again, together with any fields this loop
                        // already created and linked, before the exception is raised.
                        if (fieldId > 0)
                        {
                            // DeleteGroup by name deletes every field linked to the group, so
                            // fields created in earlier passes of this loop are rolled back too;
                            // fields that existed before are never linked, so they are left alone.
                            DeleteGroup(groupname, connection);
                            throw new ArgumentException("One or more of the fields already exist", "fields");
                        }

                        CreateNewField(field.Key, field.Value, connection);
                        // The id is looked up again after creation because CreateNewField does not
                        // hand it back.
                        fieldId = GetFieldId(field.Key, connection);

                        query = Database.AdjustSqlCommandForOracle(@"INSERT INTO cado_FieldGroups (FieldId,GroupId) VALUES(@fieldId,@groupId)", connection);
                        WriteToLog(query);

                        using (IDbCommand cmd3 = connection.GetCommand(query))
                        {
                            parameter = Database.GetDbParameter("fieldId", fieldId, connection);
                            cmd3.Parameters.Add(parameter);
                            parameter = Database.GetDbParameter("groupId", groupId, connection);
                            cmd3.Parameters.Add(parameter);
                            cmd3.ExecuteNonQueryWithRetry();
                        }
                    }
                }
            }
        }   //CreateNewGroup

        public static void UpdateGroup(string groupname, IDbConnection connection)
        {
        }   //UpdateGroup

        /// <summary>
        /// Checks whether a field belongs to a group.
        /// </summary>
        /// <param name="fieldId">The ID of the field.</param>
        /// <param name="connection">The DB connector.</param>
        /// <returns>True if the field belongs to a group.</returns>
        private static bool IsGroupField(int fieldId, IDbConnection connection)
        {
            bool result = false;

            string query = Database.AdjustSqlCommandForOracle(@"SELECT COUNT(*) FROM cado_FieldGroups WHERE FieldId=@fieldid", connection);
            WriteToLog(query);

            using (IDbCommand cmd = connection.GetCommand(query))
            {
                DbParameter parameter = Database.GetDbParameter("fieldid", fieldId, connection);
                cmd.Parameters.Add(parameter);

                if (Convert.ToInt32(cmd.ExecuteScalarWithRetry()) > 0)
                {
                    result = true;
                }
            }

            return result;
        }   //IsGroupField

        /// <summary>
        /// Checks whether a field belongs to a group.
        /// </summary>
        /// <param name="fieldname">The name of the field.</param>
        /// <param name="connection">The DB connector.</param>
        /// <returns>True if the field belongs to a group.</returns>
        public static bool IsGroupField(string fieldname, IDbConnection connection)
        {
            int fieldId = GetFieldId(fieldname, connection);

            return IsGroupField(fieldId, connection);
        }   //IsGroupField

        /// <summary>
        /// Returns the Id of a group.
        /// </summary>
        /// <param name="groupName">The name of the group.</param>
        /// <param name="connection">The DB connector.</param>
        /// <returns>The ID of the group (or -1 if it is not found).</returns>
        private static int GetGroupId(string groupName, IDbConnection connection)
        {
            int groupId = -1;

            string query = Database.AdjustSqlCommandForOracle(@"SELECT Id FROM cado_Groups WHERE Groupname=@name", connection);
            WriteToLog(query);

            using (IDbCommand cmd = connection.GetCommand(query))
            {
                DbParameter parameter = Database.GetDbParameter("name", groupName, connection);
                cmd.Parameters.Add(parameter);
                object result = cmd.ExecuteScalarWithRetry();

                if (result == null || result == DBNull.Value)
                {
                    return -1;
                }

                groupId = Convert.ToInt32(result);
            }

            return groupId;
        }   //GetGroupId

        /// <summary>
        /// Deletes a group from the database.
        /// </summary>
        /// <param name="groupId">The ID of the group.</param>
        /// <param name="connection">The DB Connection adapter.</param>
        internal static void DeleteGroup(int groupId, IDbConnection connection)
        {
            // Ids of zero pass this check and a DELETE is still issued; only the -1 "not found"
            // value is skipped.
            if (groupId > -1)
            {

                string query = Database.AdjustSqlCommandForOracle(@"DELETE FROM cado_Groups WHERE Id=@id;", connection);
                WriteToLog(query);

                using (IDbCommand cmd2 = connection.GetCommand(query))
                {
                    DbParameter parameter = Database.GetDbParameter("id", groupId, connection);
                    cmd2.Parameters.Add(parameter);
                    cmd2.ExecuteNonQueryWithRetry();
                }
            }
        }   //DeleteGroup

        /// <summary>
        /// Deletes a group and all the associated fields from the database.
        /// </summary>
        /// <param name="groupname">The name of the group.</param>
        /// <param name="connection">The DB Connection adapter.</param>
        public static void DeleteGroup(string groupname, IDbConnection connection)
        {
            int groupId = GetGroupId(groupname, connection);

            // An unknown name gives -1 from GetGroupId, so nothing is deleted and no error is
            // raised.
            if (groupId > 0)
            {
                int fieldId = -1;
                string query2 = Database.AdjustSqlCommandForOracle(@"SELECT DISTINCT FieldId FROM cado_FieldGroups WHERE GroupId=@groupid", connection);
                WriteToLog(query2);

                using (IDbCommand cmd = connection.GetCommand(query2))
                {
                    DbParameter fieldIdParam = Database.GetDbParameter("groupid", groupId, connection);
                    cmd.Parameters.Add(fieldIdParam);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        // Each linked field is deleted while the reader is still open, so
                        // DeleteField runs further commands on the same connection during the
                        // read; the link rows are removed only afterwards.
                        while (reader.Read())
                        {
                            fieldId = Convert.ToInt32(reader["FieldId"]);
                            DeleteField(fieldId, connection);
                        }
                    }   // using
                }   // using

                // The link rows go before the group row so no cado_FieldGroups entry is left
                // pointing at a deleted group.
                query2 = Database.AdjustSqlCommandForOracle(@"DELETE FROM cado_FieldGroups WHERE GroupId=@groupid", connection);
                WriteToLog(query2);

                using (IDbCommand cmd = connection.GetCommand(query2))
                {
                    DbParameter parameter = Database.GetDbParameter("groupid", groupId, connection);
                    cmd.Parameters.Add(parameter);

                    cmd.ExecuteNonQueryWithRetry();
                }

                query2 = Database.AdjustSqlCommandForOracle(@"DELETE FROM cado_Groups WHERE Groupname=@name;", connection);
                WriteToLog(query2);

                using (IDbCommand cmd = connection.GetCommand(query2))
                {
                    DbParameter nameParam = Database.GetDbParameter("name", groupname, connection);
                    cmd.Parameters.Add(nameParam);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
        }   //DeleteGroup

        /// <summary>
        /// Gets a list of all tables currently in the database.
        /// </summary>
        /// <param name="connection">The database connector.</param>
        /// <returns>A list of strings containing their names.</returns>
        public static List<string> GetTableList(IDbConnection connection)
        {
            // This is the only method here that opens a closed connection; the others expect it to
            // be open already.
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            List<string> result = new List<string>();

            string query = Database.AdjustSqlCommandForOracle(@"SELECT DISTINCT Tablename FROM cado_Tables", connection);
            WriteToLog(query);

            using (IDbCommand cmd = connection.GetCommand(query))
            {
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        result.Add(reader.GetString(0));
                    }
                }
            }

            if (result.Count > 0)
            {
                return result;
            }
            return null;
        }
        /// <summary>
        /// Gets a list of all the fields currently in the database that are not in a group.
        /// </summary>
        /// <param name="connection">The database connector.</param>
        /// <returns>A list of strings containing field names.</returns>
        public static List<string> GetFieldList(IDbConnection connection)
        {
            List<string> result = new List<string>();

            // The subquery lists every field id that has at least one group link, so fields in any
            // group are left out.
            string query = Database.AdjustSqlCommandForOracle(@"SELECT DISTINCT Fieldname FROM cado_Fields WHERE Id NOT IN(SELECT Id FROM cado_Fields,cado_FieldGroups WHERE Id=FieldId);", connection);
            WriteToLog(query);

            using (IDbCommand cmd = connection.GetCommand(query))
            {
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        result.Add(reader.GetString(0));
                    }
                }
            }

            if (result.Count > 0)
            {
                return result;
            }
            return null;
        }
        /// <summary>
        /// Gets a list of the IDs of all the fields currently in the database that are not in a group.
        /// </summary>
        /// <param name="connection">The database connector.</param>
        /// <returns>A list of field IDs.</returns>
        public static List<int> GetFieldIdList(IDbConnection connection)
        {
            List<int> result = new List<int>();

            string query = Database.AdjustSqlCommandForOracle(@"SELECT DISTINCT Id FROM cado_Fields WHERE Id NOT IN(SELECT Id FROM cado_Fields,cado_FieldGroups WHERE Id=FieldId);", connection);
            WriteToLog(query);

            using (IDbCommand cmd = connection.GetCommand(query))
            {
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        result.Add(reader.GetInt32(0));
                    }
                }
            }
            // Unlike the name lists, this one returns an empty list rather than null when nothing
            // is found.
            return result;

        }


        /// <summary>
        /// Gets the details of all fields and of all value lists.
        /// </summary>
        /// <param name="connection">The database connector.</param>
        /// <param name="fieldData">Receives the field details.</param>
        /// <param name="listData">Receives the value lists.</param>
        public static void GetAllFieldData(IDbConnection connection, out DataTable fieldData, out DataTable listData)
        {
            fieldData = new DataTable();
            listData = new DataTable();

            fieldData.Columns.Add("Id", typeof(Int32));
            fieldData.Columns.Add("Type", typeof(valreza.AF.Common.Recognition.FieldType));
            fieldData.Columns.Add("Fieldname", typeof(string));
            fieldData.Columns.Add("CustomValidator", typeof(string));
            fieldData.Columns.Add("Length", typeof(Int32));
            fieldData.Columns.Add("Seperator", typeof(string));
            fieldData.Columns.Add("Position", typeof(Int32));
            fieldData.Columns.Add("FixedValue", typeof(string));
            fieldData.Columns.Add("SubFields", typeof(string));
            fieldData.Columns.Add("Pages", typeof(string));
            fieldData.Columns.Add("Addition", typeof(string));
            fieldData.Columns.Add("ListId", typeof(Int32));

            // The first pass reads fields with no value list and marks them with ListId -1; the
            // second pass adds the fields that have one.
            string query = Database.AdjustSqlCommandForOracle("SELECT * FROM cado_Fields WHERE Id NOT IN (SELECT DISTINCT FieldId FROM cado_FieldValueLists);", connection);
            WriteToLog(query);

            using (IDbCommand cmd = connection.GetCommand(query))
            {
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        DataRow row = fieldData.NewRow();

                        row["Id"] = Convert.ToInt32(reader["Id"]);
                        row["Type"] = Enum.Parse(typeof(valreza.AF.Common.Recognition.FieldType), reader["Type"].ToString());
                        row["Fieldname"] = reader["Fieldname"].ToString();

                        object columnValue = reader["Position"];
                        // Missing Position and Length become 0, while missing text columns become
                        // null.
                        row["Position"] = columnValue != null && columnValue != DBNull.Value ? Convert.ToInt32(reader["Position"]) : 0;
                        columnValue = reader["Length"];
                        row["Length"] = columnValue != null && columnValue != DBNull.Value ? Convert.ToInt32(reader["Length"]) : 0;

                        columnValue = reader["CustomValidator"];
                        row["CustomValidator"] = columnValue != null && columnValue != DBNull.Value ? columnValue.ToString() : null;
                        columnValue = reader["Seperator"];
                        row["Seperator"] = columnValue != null && columnValue != DBNull.Value ? columnValue.ToString() : null;
                        columnValue = reader["FixedValue"];
                        row["FixedValue"] = columnValue != null && columnValue != DBNull.Value ? columnValue.ToString() : null;
                        columnValue = reader["SubFields"];
                        row["SubFields"] = columnValue != null && columnValue != DBNull.Value ? columnValue.ToString() : null;
                        columnValue = reader["Pages"];
                        row["Pages"] = columnValue != null && columnValue != DBNull.Value ? columnValue.ToString() : null;
                        columnValue = reader["Addition"];
                        row["Addition"] = columnValue != null && columnValue != DBNull.Value ? columnValue.ToString() : null;

                        row["ListId"] = -1;

                        fieldData.Rows.Add(row);
                        row = null;
                        columnValue = null;
                    }   // while
                }   // using
            }   // using

            // Get a list of associated fields
            query = Database.AdjustSqlCommandForOracle("SELECT * FROM cado_Fields f,cado_FieldValueLists fv WHERE f.Id=fv.FieldId;", connection);
            WriteToLog(query);

            using (IDbCommand cmd = connection.GetCommand(query))
            {
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        DataRow row = fieldData.NewRow();

                        // A field linked to several value lists gives one row per list, so the
                        // same Id can appear more than once in fieldData.
                        row["Id"] = Convert.ToInt32(reader["Id"]);
                        row["Type"] = Enum.Parse(typeof(valreza.AF.Common.Recognition.FieldType), reader["Type"].ToString());
                        row["Fieldname"] = reader["Fieldname"].ToString();

                        object columnValue = reader["Position"];
                        row["Position"] = columnValue != null && columnValue != DBNull.Value ? Convert.ToInt32(reader["Position"]) : 0;
                        columnValue = reader["Length"];
                        row["Length"] = columnValue != null && columnValue != DBNull.Value ? Convert.ToInt32(reader["Length"]) : 0;

                        columnValue = reader["CustomValidator"];
                        row["CustomValidator"] = columnValue != null && columnValue != DBNull.Value ? columnValue.ToString() : null;
                        columnValue = reader["Seperator"];
                        row["Seperator"] = columnValue != null && columnValue != DBNull.Value ? columnValue.ToString() : null;
                        columnValue = reader["FixedValue"];
                        row["FixedValue"] = columnValue != null && columnValue != DBNull.Value ? columnValue.ToString() : null;
                        columnValue = reader["SubFields"];
                        row["SubFields"] = columnValue != null && columnValue != DBNull.Value ? columnValue.ToString() : null;
                        columnValue = reader["Pages"];
                        row["Pages"] = columnValue != null && columnValue != DBNull.Value ? columnValue.ToString() : null;
                        columnValue = reader["Addition"];
                        row["Addition"] = columnValue != null && columnValue != DBNull.Value ? columnValue.ToString() : null;

                        // ListId is not null-checked here; a join row always carries one.
                        row["ListId"] = Convert.ToInt32(reader["ListId"]);

                        fieldData.Rows.Add(row);

                        row = null;
                        columnValue = null;
                    }   // while
                }   // using
            }   // using

            // Get the value list details
            listData = new DataTable();
            listData.Columns.Add("Id", typeof(Int32));
            listData.Columns.Add("Name", typeof(string));
            listData.Columns.Add("Data", typeof(byte[]));

            query = Database.AdjustSqlCommandForOracle("SELECT * FROM cado_ValueLists;", connection);
            WriteToLog(query);

            using (IDbCommand cmd = connection.GetCommand(query))
            {
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        DataRow row = listData.NewRow();

                        row["Id"] = Convert.ToInt32(reader["Id"]);
                        // The stored Filename column is exposed as Name, and the Object column is
                        // cast straight to a byte array, so a null Object would throw.
                        row["Name"] = reader["Filename"].ToString();
                        row["Data"] = (byte[])reader["Object"];

                        listData.Rows.Add(row);
                        row = null;
                    }   // while
                }   // using
            }   // using
        }   //GetAllFieldData


        /// <summary>
        /// This gets a list of fields names that are NOT in a group.
        /// </summary>
        /// <param name="connection">The database connector.</param>
        /// <returns>The list of strings - or null of there are no results.</returns>
        public static List<string> GetNonGroupFieldList(IDbConnection connection)
        {
            List<string> result = new List<string>();

            string query = Database.AdjustSqlCommandForOracle(@"SELECT Fieldname, Id FROM cado_Fields", connection);
            WriteToLog(query);

            using (IDbCommand cmd = connection.GetCommand(query))
            {
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        int fieldId = reader.GetInt32(1);

                        // One extra COUNT query is run per field while this reader stays open, so
                        // the cost grows with the number of fields.
                        if (!IsGroupField(fieldId, connection))
                        {
                            result.Add(reader.GetString(0));
                        }
                    }
                }
            }

            // Returns null rather than an empty list when every field is grouped or none exist.
            if (result.Count > 0)
            {
                return result;
            }
            return null;
        }   //GetNonGroupFieldList
    }   // class
}   // namespace
