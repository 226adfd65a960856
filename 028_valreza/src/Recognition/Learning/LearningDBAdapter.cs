/*
 * Builds and runs parameterized SQL against the learning tables cado_Tables, cado_Groups,
 * cado_Fields, cado_Fieldtable, cado_ActiveCities and cado_FieldGroups on a caller-supplied
 * IDbConnection. Apart from the schema check, each statement text goes through
 * Database.AdjustSqlCommandForOracle, is logged with WriteToLog, wrapped by Statics.GetCommand,
 * filled through Database.GetDbParameter and run with ExecuteNonQueryWithRetry or
 * ExecuteScalarWithRetry. Short overloads fill in defaults and delegate to the longer ones, so
 * most behaviour lives in the UpdateField and CreateNewField bodies that take the full column set.
 * A field update writes the cado_Fields row first, then may drop the field's cado_ActiveCities
 * rows, and finally brings cado_Fieldtable in line with the new type and validator. New field ids
 * are read back through a provider-specific identity suffix chosen by GetIdentitySelecter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using valreza.AF.Common.Recognition;
using valreza.Data;
using valreza.CaptureThis.Common.Recognition;
using System.Data.OracleClient;

namespace valreza.Recognition.Learning
{
	/// <summary>
	/// This class encapsulates all queries, made inside the Learning data layer, in order to provide database driver independance
	/// </summary>
	public static partial class LearningDBAdapter
	{
		#region FIELDS METHODS

   		/// <summary>
		/// Updates a table's name in the database
		/// </summary>
		public static void UpdateTable(string name, string newName, IDbConnection connection)
		{
            // Renames every cado_Tables row whose Tablename equals name; the affected-row count is
            // not checked, so an unknown name passes without any signal to the caller.
            String query = Database.AdjustSqlCommandForOracle("UPDATE cado_Tables SET Tablename=@newname WHERE Tablename=@name;", connection);
            // The logged text is the adjusted statement with its placeholders, not the parameter
            // values.
            WriteToLog(query);
            using (IDbCommand command = Statics.GetCommand(query, connection))
            {
				// newname supplies the value written and name selects the rows, matching the
				// placeholders in the statement above.
				DbParameter parameter = Database.GetDbParameter("newname",newName,connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("name",name,connection);
				command.Parameters.Add(parameter);

                command.ExecuteNonQueryWithRetry(null);
            }
		}
		
		#endregion

		#region GROUP METHODS
		/// <summary>
		/// Updates the name and processing type of a group
		/// </summary>
		internal static void UpdateGroup(int groupId, string groupName, GroupType type, IDbConnection connection)
		{
			// The target overload takes type before name, so the arguments are swapped here, and
			// an empty validator is passed.
			UpdateGroup(groupId, type, groupName, "", connection);
		}
		
		/// <summary>
		/// Updates the name and processing type of a group
		/// </summary>
		internal static void UpdateGroup(int groupId, GroupType type, string groupName, string validator, IDbConnection connection)
		{
			// Ids of zero or less are ignored and the method returns without touching the
			// database.
			if ((groupId > 0))
			{
                // Only Type and Groupname are written, matched on the group's Id.
                String query = Database.AdjustSqlCommandForOracle("UPDATE cado_Groups SET Type=@type,Groupname=@name WHERE Id=@groupid;", connection);
                WriteToLog(query);
                using (IDbCommand command = Statics.GetCommand(query, connection))
                {
					// The GroupType value is passed as the enum itself, while field types below
					// are stored by enum name; the conversion is left to Database.GetDbParameter.
					DbParameter parameter = Database.GetDbParameter("type",type,connection);
					command.Parameters.Add(parameter);
							
					parameter = Database.GetDbParameter("name",groupName,connection);
					command.Parameters.Add(parameter);
						
					parameter = Database.GetDbParameter("groupid",groupId,connection);
					command.Parameters.Add(parameter);

                    command.ExecuteNonQueryWithRetry(null);
                }
			}
		}

		#endregion

		#region FIELD METHODS

		
		/// <summary>
		/// Updates the name and the type of a field by its ID
		/// </summary>
		internal static void UpdateField(int fieldId, string fieldName, FieldType type, IDbConnection connection)
		{
			// With the empty string this resolves to the (int, string, FieldType, string,
			// IDbConnection) overload, which fills length 0, an empty separator and position 0
			// before reaching the string-array overload.
			UpdateField(fieldId,fieldName,type,"",connection);
		}

		/// <summary>
		/// Updates the name, processing type and custom validator of a field by its ID
		/// </summary>
		public static void UpdateField(int fieldId, string fieldName, FieldType type, string customValidator, int length,string seperator, int position, string subfields, Dictionary<string, string> fixedValues, IDbConnection connection)
		{
			// Example: {"A":"1","B":"2"} builds "A;1|B;2|", and the TrimEnd below strips the
			// trailing pipe to give "A;1|B;2". A null or empty dictionary leaves an empty string,
			// which is stored as-is, not as DB null.
			string fixedValueString = "";
			if (fixedValues != null) {
				foreach (KeyValuePair<string, string> pair in fixedValues) {
					fixedValueString = fixedValueString + pair.Key + ";" + pair.Value + "|";
				}
			}
			fixedValueString = fixedValueString.TrimEnd('|');
			
			// All eight columns are overwritten together, so a caller that wants to change only
			// some of them must pass the current values for the rest.
			String query = Database.AdjustSqlCommandForOracle("UPDATE cado_Fields SET Type=@type,Fieldname=@name,CustomValidator=@cvalid,Length=@length,Seperator=@sep,Position=@pos,SubFields=@subs,FixedValue=@fixed WHERE Id=@fieldid;", connection);
            WriteToLog(query);
            using (IDbCommand command = Statics.GetCommand(query, connection))
            {
				DbParameter parameter;
						
				// Empty or null validator, separator and subfields are stored as DB null via
				// Convert.DBNull; the fixed-value string is never mapped to null.
				parameter = Database.GetDbParameter("cvalid",string.IsNullOrEmpty(customValidator) ? Convert.DBNull : customValidator,connection);
				command.Parameters.Add(parameter);
						
				// Field types are stored by enum member name, e.g. FieldType.Zip becomes "Zip";
				// Enum.GetName yields null for a value that is not a declared member.
				parameter = Database.GetDbParameter("type",(Enum.GetName(typeof(FieldType),type)),connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("name",fieldName,connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("fieldid",fieldId,connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("sep",string.IsNullOrEmpty(seperator) ? Convert.DBNull : seperator,connection);
				command.Parameters.Add(parameter);

				// Length and position are written as given; zero is stored as zero, not as null.
				parameter = Database.GetDbParameter("length",length,connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("pos",position,connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("subs",string.IsNullOrEmpty(subfields) ? Convert.DBNull : subfields,connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("fixed",fixedValueString,connection);
				command.Parameters.Add(parameter);

                command.ExecuteNonQueryWithRetry(null);
            }

			// ActiveCountryExists is asked about this field only after the main update. When it
			// reports true and the new type is neither City nor Zip, the field's cado_ActiveCities
			// rows are deleted; City and Zip fields keep theirs.
			if(ActiveCountryExists(fieldId, connection) )
			{
				if( ( type != FieldType.City ) && ( type != FieldType.Zip ) )
				{
					query = Database.AdjustSqlCommandForOracle("DELETE FROM cado_ActiveCities WHERE FieldId=@fieldid;", connection);
                    WriteToLog(query);
                    using (IDbCommand command = Statics.GetCommand(query, connection))
                    {
						DbParameter parameter = Database.GetDbParameter("fieldid",fieldId,connection);
						command.Parameters.Add(parameter);

                        command.ExecuteNonQueryWithRetry(null);
                    }
				}
			}

			// The cado_Fieldtable rows for this field receive the same type name and validator as
			// cado_Fields; this step runs whether or not the active-city delete happened.
			query = Database.AdjustSqlCommandForOracle("UPDATE cado_Fieldtable SET Type=@type,CustomValidator=@cvalid WHERE FieldId=@fieldID;", connection);
            WriteToLog(query);
            using (IDbCommand command = Statics.GetCommand(query, connection))
            {
				DbParameter parameter = Database.GetDbParameter("type",(Enum.GetName(typeof(FieldType),type)),connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("cvalid",string.IsNullOrEmpty(customValidator) ? Convert.DBNull : customValidator, connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("fieldID",fieldId,connection);
				command.Parameters.Add(parameter);

                command.ExecuteNonQueryWithRetry(null);
            }
		}
	    
        /// <summary>
        /// Follows the same three steps as the dictionary overload, but the fixed value is a single
        /// pair joined as key;value instead of a pipe-separated list.
        /// </summary>
        public static void UpdateField(int fieldId, string fieldName, FieldType type, string customValidator, int length,string seperator, int position, string subfields, string[] fixedValue, IDbConnection connection)
		{
			String query = Database.AdjustSqlCommandForOracle("UPDATE cado_Fields SET Type=@type,Fieldname=@name,CustomValidator=@cvalid,Length=@length,Seperator=@sep,Position=@pos,SubFields=@subs,FixedValue=@fixed WHERE Id=@fieldid;", connection);
            WriteToLog(query);
            using (IDbCommand command = Statics.GetCommand(query, connection))
            {
				DbParameter parameter;
						
				parameter = Database.GetDbParameter("cvalid",string.IsNullOrEmpty(customValidator) ? Convert.DBNull : customValidator,connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("type",(Enum.GetName(typeof(FieldType),type)),connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("name",fieldName,connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("fieldid",fieldId,connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("sep",string.IsNullOrEmpty(seperator) ? Convert.DBNull : seperator,connection);
				command.Parameters.Add(parameter);

				parameter = Database.GetDbParameter("length",length,connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("pos",position,connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("subs",string.IsNullOrEmpty(subfields) ? Convert.DBNull : subfields,connection);
				command.Parameters.Add(parameter);
						
				// A null array sends a plain null rather than Convert.DBNull, and a non-null array
				// must hold at least two elements. Example: {"A","1"} gives "A;1", while
				// {null,null} gives ";" because string concatenation treats null as empty.
				parameter = Database.GetDbParameter("fixed",fixedValue != null ? fixedValue[0] + ";" + fixedValue[1] : null,connection);
				command.Parameters.Add(parameter);

                command.ExecuteNonQueryWithRetry(null);
            }

			// Same cleanup as in the dictionary overload: active-city rows are dropped unless the
			// new type is City or Zip.
			if(ActiveCountryExists(fieldId, connection) )
			{
				if( ( type != FieldType.City ) && ( type != FieldType.Zip ) )
				{
					query = Database.AdjustSqlCommandForOracle("DELETE FROM cado_ActiveCities WHERE FieldId=@fieldid;", connection);
                    WriteToLog(query);
                    using (IDbCommand command = Statics.GetCommand(query, connection))
                    {
						DbParameter parameter = Database.GetDbParameter("fieldid",fieldId,connection);
						command.Parameters.Add(parameter);

                        command.ExecuteNonQueryWithRetry(null);
                    }
				}
			}

			// Brings cado_Fieldtable in line with the type and validator just written to
			// cado_Fields.
			query = Database.AdjustSqlCommandForOracle("UPDATE cado_Fieldtable SET Type=@type,CustomValidator=@cvalid WHERE FieldId=@fieldID;", connection);
            WriteToLog(query);
            using (IDbCommand command = Statics.GetCommand(query, connection))
            {
				DbParameter parameter = Database.GetDbParameter("type",(Enum.GetName(typeof(FieldType),type)),connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("cvalid",string.IsNullOrEmpty(customValidator) ? Convert.DBNull : customValidator, connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("fieldID",fieldId,connection);
				command.Parameters.Add(parameter);

                command.ExecuteNonQueryWithRetry(null);
            }
		}
		
		/// <summary>
		/// Updates the name, processing type and custom validator of a field by its ID
		/// </summary>
		internal static void UpdateField(int fieldId, string fieldName, FieldType type, string customValidator, int length,string seperator, int position, IDbConnection connection)
		{
			 // The empty subfields value becomes DB null, and the {null,null} pair is stored as
			 // ";" by the concatenation in the target overload.
			 UpdateField(fieldId, fieldName, type, customValidator, length, seperator, position, "", new string[]{null,null} ,connection);
		}

		/// <summary>
		/// Updates the name, processing type and custom validator of a field by its ID
		/// </summary>
		internal static void UpdateField(int fieldId, string fieldName, FieldType type, string customValidator, IDbConnection connection)
		{
			// Defaults passed on: length 0, an empty separator (stored as DB null) and position 0.
			UpdateField(fieldId, fieldName, type, customValidator, 0, "", 0, connection);
		}

		
		/// <summary>
		/// Updates the name and the type of a field
		/// </summary>
		public static void UpdateField(string name, string newName, FieldType type, IDbConnection connection)
		{
			// Resolves to the name-based overload that also takes a validator; the empty validator
			// is stored as DB null.
			UpdateField(name, newName, type,"", connection);
		}
		
		/// <summary>
		/// Updates the name, processing type and custom validator of a field
		/// </summary>
		public static void UpdateField(string name, string newName, FieldType type, string customValidator, IDbConnection connection)
		{
			// Rows are matched by their current name, so every row with that Fieldname is renamed.
			// Only Type, Fieldname and CustomValidator change here; length, separator and the
			// other columns are left alone.
			String query = Database.AdjustSqlCommandForOracle("UPDATE cado_Fields SET Type=@type,Fieldname=@newname,CustomValidator=@cvalid WHERE Fieldname=@name;", connection);
            WriteToLog(query);
            using (IDbCommand command = Statics.GetCommand(query, connection))
            {
				DbParameter parameter = Database.GetDbParameter("type",(Enum.GetName(typeof(FieldType),type)),connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("newname",newName,connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("cvalid",string.IsNullOrEmpty(customValidator) ? Convert.DBNull : customValidator,connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("name",name,connection);
				command.Parameters.Add(parameter);

                command.ExecuteNonQueryWithRetry(null);
            }
			// GetFieldId is given newName because the row has just been renamed; the old name
			// would no longer match.
			int fieldId = GetFieldId(newName, connection);
			if(ActiveCountryExists(fieldId, connection) )
			{
				if(type != FieldType.City && type != FieldType.Zip)
				{
					query = Database.AdjustSqlCommandForOracle("DELETE FROM cado_ActiveCities WHERE FieldId=@fieldid;", connection);
                    WriteToLog(query);
                    using (IDbCommand command = Statics.GetCommand(query, connection))
                    {
						DbParameter parameter = Database.GetDbParameter("fieldid",fieldId,connection);
						command.Parameters.Add(parameter);

                        command.ExecuteNonQueryWithRetry(null);
                    }
				}
			}

			// Uses the id found above, so this synchronisation and the active-city step match the
			// id-based overloads.
			query = Database.AdjustSqlCommandForOracle("UPDATE cado_Fieldtable SET Type=@type,CustomValidator=@cvalid WHERE FieldId=@fieldID;", connection);
            WriteToLog(query);
            using (IDbCommand command = Statics.GetCommand(query, connection))
            {
				DbParameter parameter = Database.GetDbParameter("type",(Enum.GetName(typeof(FieldType),type)),connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("cvalid",string.IsNullOrEmpty(customValidator) ? Convert.DBNull : customValidator, connection);
				command.Parameters.Add(parameter);
						
				parameter = Database.GetDbParameter("fieldID",fieldId,connection);
				command.Parameters.Add(parameter);

                command.ExecuteNonQueryWithRetry(null);
            }
		}

		#endregion

		#region market_data DB Adapter
		/// <summary>
		/// Reports whether cado_Fields has a CustomValidator column by querying
		/// INFORMATION_SCHEMA.COLUMNS; this statement text is used without the Oracle adjustment
		/// applied to the other queries.
		/// </summary>
		public static bool CheckFieldStructure(IDbConnection connection)
		{
			// The EXISTS expression yields one value, which is read with ExecuteScalar below.
			using (IDbCommand command = Statics.GetCommand("SELECT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME='cado_Fields' AND COLUMN_NAME='CustomValidator');", connection))
			{
                WriteToLog(command.CommandText);
                // Accepts a boolean or integer result from the provider. A null result reads as
                // false.
                bool check = Convert.ToBoolean(command.ExecuteScalarWithRetry(null));
				return check;
			}
		}

		public static void AddSubFields(int fieldId, string subFields, IDbConnection connection)
		{
			// Non-positive ids are ignored and nothing is written.
			if((fieldId > 0))
			{
				String query = Database.AdjustSqlCommandForOracle("UPDATE cado_Fields SET SubFields=@subfields WHERE Id=@fieldid;", connection);
                WriteToLog(query);
                using (IDbCommand command = Statics.GetCommand(query, connection))
                {
					DbParameter parameter = Database.GetDbParameter("fieldid",fieldId,connection);
					command.Parameters.Add(parameter);
						
					// An empty or null string clears SubFields to DB null.
					parameter = Database.GetDbParameter("subfields",string.IsNullOrEmpty(subFields) ? Convert.DBNull : subFields,connection);
					command.Parameters.Add(parameter);

                    command.ExecuteNonQueryWithRetry(null);
                }
			}
		}

		/// <summary>
		/// Passes an empty validator to the four-argument overload, which ends in the full insert
		/// with an empty separator, length and position 0 and a null fixed value.
		/// </summary>
		public static int CreateNewField(string name, FieldType type, IDbConnection connection)
		{
			return CreateNewField(name, type, "", connection);
		}

		private static string GetIdentitySelecter(IDbConnection connection, string fieldname)
		{
			// Types are tested in this order, so the @@IDENTITY fallback is reached only when the
			// connection is neither a SqlConnection nor an OracleConnection.
			if(connection is SqlConnection) return "SELECT scope_identity();";
			else if(connection is OracleConnection) return " RETURNING " + fieldname +" INTO :i";
			return "SELECT @@IDENTITY;";
		}


		/// <summary>
		/// Creates a field after checking that the name is unused and returns its new id. Unlike
		/// the other insert overloads, it writes searchPattern into the Pages column and does not
		/// set Length, Position or Seperator.
		/// </summary>
		public static int CreateNewField(string name, FieldType type, string customValidator, Dictionary<string,string> fixedValues, string searchPattern, IDbConnection connection)
		{
			int newFieldId = -1;
			string typeName = Enum.GetName(typeof(FieldType), type);

			// Same key;value|key;value encoding as the dictionary UpdateField; an empty result is
			// stored as an empty string.
			string fixedValueString = "";
			if (fixedValues != null) {
				foreach (KeyValuePair<string, string> pair in fixedValues) {
					fixedValueString = fixedValueString + pair.Key + ";" + pair.Value + "|";
				}
			}
			fixedValueString = fixedValueString.TrimEnd('|');

			// Counts the rows that already use this name.
			String query = Database.AdjustSqlCommandForOracle("SELECT COUNT(*) FROM cado_Fields WHERE Fieldname=@name;", connection);
            WriteToLog(query);
            using (IDbCommand command = Statics.GetCommand(query, connection))
			{
				DbParameter parameter = Database.GetDbParameter("name",name,connection);
				command.Parameters.Add(parameter);

                // Any positive count aborts before the insert is built.
                if (Convert.ToInt32(command.ExecuteScalarWithRetry(null)) > 0)
				{
					// The string given is the exception message, "name"; the exception's
					// parameter-name property is not set.
					throw new ArgumentException("name");
				}
				query = Database.AdjustSqlCommandForOracle("INSERT INTO cado_Fields (Fieldname,Type,CustomValidator,FixedValue,Pages) VALUES (@fieldname,@type,@cvalid,@fixed,@search);", connection);
                WriteToLog(query);
                // The identity suffix follows the adjusted insert text, so on SQL Server the
                // command is a two-statement batch and ExecuteScalar returns the value of the
                // trailing SELECT.
                using (IDbCommand insertCommand = Statics.GetCommand(query + GetIdentitySelecter(connection,"Id"), connection))
                {
					parameter = Database.GetDbParameter("cvalid",string.IsNullOrEmpty(customValidator) ? Convert.DBNull : customValidator,connection);
					insertCommand.Parameters.Add(parameter);
							
					parameter = Database.GetDbParameter("fieldname",name,connection);
					insertCommand.Parameters.Add(parameter);
							
					parameter = Database.GetDbParameter("type",typeName,connection);
					insertCommand.Parameters.Add(parameter);
					
					// An empty or null search pattern becomes DB null.
					parameter = Database.GetDbParameter("search",string.IsNullOrEmpty(searchPattern) ? Convert.DBNull : searchPattern,connection);
					insertCommand.Parameters.Add(parameter);

					parameter = Database.GetDbParameter("fixed",fixedValueString,connection);
					insertCommand.Parameters.Add(parameter);

					// Oracle returns the id through a parameter instead of a result set. This
					// branch adds a ReturnValue parameter named ":i" to match the RETURNING ...
					// INTO :i suffix, runs the statement as a non-query and reads the id from the
					// parameter afterwards.
					if(connection is OracleConnection)
					{
						// The cast to OracleParameter below relies on Statics.GetParameter
						// producing an Oracle parameter for this OracleConnection.
						parameter = Statics.GetParameter(connection);
						parameter.Direction = ParameterDirection.ReturnValue;
						parameter.ParameterName = ":i";
						(parameter as OracleParameter).OracleType = OracleType.Number;
						insertCommand.Parameters.Add(parameter);
						// The statement is run as a non-query because the id arrives through the
						// parameter, not through a returned row.
						insertCommand.ExecuteNonQueryWithRetry(null);
						// The parameter holds the id only after execution, so this read must
						// follow the call above.
						newFieldId = Convert.ToInt32(parameter.Value);
					} else
					{
						// For the other providers the id comes back as the scalar of the identity
						// SELECT; Convert.ToInt32 also accepts the decimal that scope_identity()
						// yields.
						newFieldId = Convert.ToInt32(insertCommand.ExecuteScalarWithRetry(null));
					}
                }
			}

			// Each path above either assigns the id or throws, so the initial -1 is replaced
			// whenever the method returns.
			return newFieldId;
		}

        /// <summary>
        /// Inserts only name, type, length and position after the same name check; the other
        /// columns are not supplied by this statement.
        /// </summary>
        public static int CreateNewField(string name, FieldType type, int length, int position, IDbConnection connection)
		{
			int newFieldId = -1;
			string typeName = Enum.GetName(typeof(FieldType), type);

			String query = Database.AdjustSqlCommandForOracle("SELECT COUNT(*) FROM cado_Fields WHERE Fieldname=@name;", connection);
            WriteToLog(query);
            using (IDbCommand command = Statics.GetCommand(query, connection))
			{
				DbParameter parameter = Database.GetDbParameter("name",name,connection);
				command.Parameters.Add(parameter);

                if (Convert.ToInt32(command.ExecuteScalarWithRetry(null)) > 0)
				{
					throw new ArgumentException("name");
				}
				// Length and position are written as given, with no mapping to null.
				query = Database.AdjustSqlCommandForOracle("INSERT INTO cado_Fields (Fieldname,Type,Length,Position) VALUES (@fieldname,@type,@length,@pos);", connection);
                WriteToLog(query);
                using (IDbCommand insertCommand = Statics.GetCommand(query + GetIdentitySelecter(connection,"Id"), connection))
                {
					parameter = Database.GetDbParameter("fieldname",name,connection);
					insertCommand.Parameters.Add(parameter);
							
					parameter = Database.GetDbParameter("type",typeName,connection);
					insertCommand.Parameters.Add(parameter);
					
					parameter = Database.GetDbParameter("length",length,connection);
					insertCommand.Parameters.Add(parameter);

					parameter = Database.GetDbParameter("pos",position,connection);
					insertCommand.Parameters.Add(parameter);

					if(connection is OracleConnection)
					{
						parameter = Statics.GetParameter(connection);
						parameter.Direction = ParameterDirection.ReturnValue;
						parameter.ParameterName = ":i";
						(parameter as OracleParameter).OracleType = OracleType.Number;
						insertCommand.Parameters.Add(parameter);
						insertCommand.ExecuteNonQueryWithRetry(null);
						newFieldId = Convert.ToInt32(parameter.Value);
					} else
					{
						newFieldId = Convert.ToInt32(insertCommand.ExecuteScalarWithRetry(null));
					}
                }
			}

			return newFieldId;
		}


		/// <summary>
		/// The parameter order here is separators before customValidator, the reverse of the
		/// eight-argument overload; empty values for either become DB null.
		/// </summary>
		public static int CreateNewField(string name, FieldType type, string seperators, string customValidator,IDbConnection connection)
		{
			int newFieldId = -1;
			string typeName = Enum.GetName(typeof(FieldType), type);

			String query = Database.AdjustSqlCommandForOracle("SELECT COUNT(*) FROM cado_Fields WHERE Fieldname=@name;", connection);
            WriteToLog(query);
            using (IDbCommand command = Statics.GetCommand(query, connection))
			{
				DbParameter parameter = Database.GetDbParameter("name",name,connection);
				command.Parameters.Add(parameter);

                if (Convert.ToInt32(command.ExecuteScalarWithRetry(null)) > 0)
				{
					throw new ArgumentException("name");
				}
				// Length, Position and FixedValue are not part of this insert.
				query = Database.AdjustSqlCommandForOracle("INSERT INTO cado_Fields (Fieldname,Type,CustomValidator,Seperator) VALUES (@fieldname,@type,@cvalid,@sep);", connection);
                WriteToLog(query);
                using (IDbCommand insertCommand = Statics.GetCommand(query + GetIdentitySelecter(connection,"Id"), connection))
                {
					parameter = Database.GetDbParameter("cvalid",string.IsNullOrEmpty(customValidator) ? Convert.DBNull : customValidator,connection);
					insertCommand.Parameters.Add(parameter);
							
					parameter = Database.GetDbParameter("fieldname",name,connection);
					insertCommand.Parameters.Add(parameter);
							
					parameter = Database.GetDbParameter("type",typeName,connection);
					insertCommand.Parameters.Add(parameter);
					
					parameter = Database.GetDbParameter("sep",string.IsNullOrEmpty(seperators) ? Convert.DBNull : seperators,connection);
					insertCommand.Parameters.Add(parameter);

					if(connection is OracleConnection)
					{
						parameter = Statics.GetParameter(connection);
						parameter.Direction = ParameterDirection.ReturnValue;
						parameter.ParameterName = ":i";
						(parameter as OracleParameter).OracleType = OracleType.Number;
						insertCommand.Parameters.Add(parameter);
						insertCommand.ExecuteNonQueryWithRetry(null);
						newFieldId = Convert.ToInt32(parameter.Value);
					} else
					{
						newFieldId = Convert.ToInt32(insertCommand.ExecuteScalarWithRetry(null));
					}
                }
			}

			return newFieldId;
		}

		/// <summary>
		/// The fullest insert overload; the four-argument CreateNewField delegates here.
		/// </summary>
		public static int CreateNewField(string name, FieldType type, string customValidator, string seperator, int length, int position, string[] fixedValue, IDbConnection connection)
		{
			int newFieldId = -1;
			string typeName = Enum.GetName(typeof(FieldType), type);

			String query = Database.AdjustSqlCommandForOracle("SELECT COUNT(*) FROM cado_Fields WHERE Fieldname=@name;", connection);
            WriteToLog(query);
            using (IDbCommand command = Statics.GetCommand(query, connection))
			{
				DbParameter parameter = Database.GetDbParameter("name",name,connection);
				command.Parameters.Add(parameter);

                if (Convert.ToInt32(command.ExecuteScalarWithRetry(null)) > 0)
				{
					throw new ArgumentException("name");
				}
				query = Database.AdjustSqlCommandForOracle("INSERT INTO cado_Fields (Fieldname,Type,CustomValidator,Length,Seperator,Position,FixedValue) VALUES (@fieldname,@type,@cvalid,@length,@sep,@pos,@fixed);", connection);
				WriteToLog(query);
                using (IDbCommand insertCommand = Statics.GetCommand(query + GetIdentitySelecter(connection,"Id"), connection))
                {
					parameter = Database.GetDbParameter("cvalid",string.IsNullOrEmpty(customValidator) ? Convert.DBNull : customValidator,connection);
					insertCommand.Parameters.Add(parameter);
							
					parameter = Database.GetDbParameter("fieldname",name,connection);
					insertCommand.Parameters.Add(parameter);
							
					parameter = Database.GetDbParameter("type",typeName,connection);
					insertCommand.Parameters.Add(parameter);
					
					parameter = Database.GetDbParameter("sep",string.IsNullOrEmpty(seperator) ? Convert.DBNull : seperator,connection);
					insertCommand.Parameters.Add(parameter);

					parameter = Database.GetDbParameter("length",length,connection);
					insertCommand.Parameters.Add(parameter);

					parameter = Database.GetDbParameter("pos",position,connection);
					insertCommand.Parameters.Add(parameter);
							
					// As in the array-based UpdateField, a null array gives a plain null, and a
					// non-null array must hold at least two entries, which are joined as
					// key;value.
					parameter = Database.GetDbParameter("fixed",fixedValue != null ? fixedValue[0] + ";" + fixedValue[1] : null,connection);
					insertCommand.Parameters.Add(parameter);

					if(connection is OracleConnection)
					{
						parameter = Statics.GetParameter(connection);
						parameter.Direction = ParameterDirection.ReturnValue;
						parameter.ParameterName = ":i";
						(parameter as OracleParameter).OracleType = OracleType.Number;
						insertCommand.Parameters.Add(parameter);
						insertCommand.ExecuteNonQueryWithRetry(null);
						newFieldId = Convert.ToInt32(parameter.Value);
					} else
					{
						newFieldId = Convert.ToInt32(insertCommand.ExecuteScalarWithRetry(null));
					}
				}
			}
			return newFieldId;
		}
		
		public static int CreateNewField(string name, FieldType type, string customValidator, IDbConnection connection)
		{
			// Defaults: an empty separator (stored as DB null), length and position 0, and a null
			// fixed value.
			return CreateNewField( name,type,customValidator,"",0,0,null,connection);
		}

		#endregion

		#region delete Methods for market_data Database
		/// <summary>
		/// Deletes a field by its name
		/// </summary>
		public static void DeleteField(string name, IDbConnection connection)
		{
			// The id is looked up by name first; when the lookup does not give a positive id, the
			// id overload below does nothing.
			int fieldId = GetFieldId(name,connection);
			DeleteField(fieldId, connection);
		}
		
		/// <summary>
		/// Deletes a field by its ID
		/// </summary>
		public static void DeleteField(int fieldId, IDbConnection connection)
		{
			// Non-positive ids are ignored, so nothing is deleted.
			if((fieldId > 0))
			{
				// Dependent rows are removed through DeleteLearningFields, DeleteActiveCities and
				// RemoveFieldListRelationsByFieldId first, so the cado_Fields row itself is
				// deleted last.
				DeleteLearningFields(fieldId, connection);
				DeleteActiveCities(fieldId, connection);
				RemoveFieldListRelationsByFieldId(fieldId, connection);
				
				String query = Database.AdjustSqlCommandForOracle("DELETE FROM cado_Fields WHERE Id=@fieldid;", connection);
                WriteToLog(query);
                using (IDbCommand command = Statics.GetCommand(query, connection))
                {
					DbParameter parameter = Database.GetDbParameter("fieldid",fieldId,connection);
					command.Parameters.Add(parameter);

                    command.ExecuteNonQueryWithRetry(null);
                }
			}
		}
		
		/// <summary>
		/// Deletes a field-group relation
		/// </summary>
		internal static void DeleteFieldGroupRelation(int fieldId, int groupId, IDbConnection connection)
		{
			// Both ids must be positive, or the relation is left untouched; only the row that
			// pairs exactly this field and this group is removed.
			if((fieldId > 0) && (groupId > 0))
			{
				String query = Database.AdjustSqlCommandForOracle("DELETE FROM cado_FieldGroups WHERE FieldId=@fieldid AND GroupId=@groupid;", connection);
                WriteToLog(query);
                using (IDbCommand command = Statics.GetCommand(query, connection))
                {
					DbParameter parameter = Database.GetDbParameter("fieldid",fieldId,connection);
					command.Parameters.Add(parameter);
							
					parameter = Database.GetDbParameter("groupid",groupId,connection);
					command.Parameters.Add(parameter);

                    command.ExecuteNonQueryWithRetry(null);
                }
			}
		}
		#endregion
	}
}
