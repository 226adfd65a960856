/*
 * Represents a sub-field of a recognition block, placed by a position and a length, and stores it
 * through LearningDBAdapter. Objects built without an id start with id -1 and status NEW until Add
 * gets an id from the database. The id-taking constructors and both Load overloads mark the object
 * ACTIVE. Add, Load(IDbConnection) and Update return DATA_SOURCE_CONNECTION_ERROR first when the
 * connection is null or not open.
 */
using valreza.AF.Common.Recognition;

using System;
using System.Data;

namespace valreza.Recognition.Learning
{
	public class RecognitionBlockSubField : RecognitionField
	{
		public enum SubFieldStatus
		{
			ACTIVE,
			NEW,
			OBSOLETE
		}

		protected int position;

		protected int length;

		protected SubFieldStatus status;

		public int Position
		{
			get
			{
				return this.position;
			}
			set
			{
				this.position = value;
			}
		}

		public int Length
		{
			get
			{
				return this.length;
			}
			set
			{
				this.length = value;
			}
		}

		public SubFieldStatus Status
		{
			get
			{
				return this.status;
			}
			set
			{
				this.status = value;
			}
		}

		public RecognitionBlockSubField(string name, int length, int position)
		{
			this.name = name;
			this.length = length;
			this.position = position;
			this.status = SubFieldStatus.NEW;
			this.id = -1;
			fieldtype = FieldType.BLOCKSUBFIELD;
		}

		public RecognitionBlockSubField()
		{
			this.id = -1;
			this.status = SubFieldStatus.NEW;
			fieldtype = FieldType.BLOCKSUBFIELD;
		}

		protected internal RecognitionBlockSubField(int id)
		{
			this.id = id;
			this.status = SubFieldStatus.ACTIVE;
			fieldtype = FieldType.BLOCKSUBFIELD;
		}

		protected internal RecognitionBlockSubField(int id, string name, int length, int position)
		{
			this.id = id;
			this.name = name;
			this.length = length;
			this.position = position;
			this.status = SubFieldStatus.ACTIVE;
			fieldtype = FieldType.BLOCKSUBFIELD;
		}

		public override RecognitionFieldStatus Add(IDbConnection connection)
		{
			if (connection == null || connection.State != ConnectionState.Open)
			{
				return RecognitionFieldStatus.DATA_SOURCE_CONNECTION_ERROR;
			}
			// A position of 0 or below is also rejected, reported as FIELDNAME_MISSING even when a
			// name is set. A returned id of 0 or less counts as failure.
			if (!string.IsNullOrEmpty(name) && position > 0)
			{
				id = LearningDBAdapter.CreateNewField(name, FieldType.BLOCKSUBFIELD, length, position, connection);
				if (id > 0)
				{
					return RecognitionFieldStatus.OK;
				}
				return RecognitionFieldStatus.UNKNOWN_ERROR;
			}
			return RecognitionFieldStatus.FIELDNAME_MISSING;
		}

		/// <summary>
		/// Reads the Fieldname, Length and Position columns of the row. The direct (int) casts
		/// throw if Length or Position holds DBNull or a non-int value.
		/// </summary>
		public override RecognitionFieldStatus Load(DataRow row, DataRow listrow)
		{
			name = row["Fieldname"].ToString();
			length = (int)row["Length"];
			position = (int)row["Position"];
			fieldtype = FieldType.BLOCKSUBFIELD;
			status = SubFieldStatus.ACTIVE;
			return RecognitionFieldStatus.OK;
		}

		public override RecognitionFieldStatus Load(IDbConnection connection)
		{
			if (connection == null || connection.State != ConnectionState.Open)
			{
				return RecognitionFieldStatus.DATA_SOURCE_CONNECTION_ERROR;
			}
			// Only a stored field, with an id above 0, can be loaded.
			if (id > 0)
			{
				using (IDataReader reader = LearningDBAdapter.GetFieldData(id, connection))
				{
					// A null or DBNull column falls back to -1 for Length and Position, and to
					// null for the name.
					object dtvalue2 = reader["Length"];
					length = ((dtvalue2 != null && dtvalue2 != DBNull.Value) ? ((int)dtvalue2) : (-1));
					dtvalue2 = reader["Position"];
					position = ((dtvalue2 != null && dtvalue2 != DBNull.Value) ? ((int)dtvalue2) : (-1));
					dtvalue2 = reader["Fieldname"];
					name = ((dtvalue2 != null && dtvalue2 != DBNull.Value) ? dtvalue2.ToString() : null);
					fieldtype = FieldType.BLOCKSUBFIELD;
					status = SubFieldStatus.ACTIVE;
					return RecognitionFieldStatus.OK;
				}
			}
			return RecognitionFieldStatus.INVALID_ID_VALUE;
		}

		public override RecognitionFieldStatus Update(IDbConnection connection)
		{
			if (connection == null || connection.State != ConnectionState.Open)
			{
				return RecognitionFieldStatus.DATA_SOURCE_CONNECTION_ERROR;
			}
			if (id > 0)
			{
				// Reports OK as soon as UpdateField returns without throwing. Name, length,
				// position and fixedValue are passed, with null for the other parameters.
				LearningDBAdapter.UpdateField(id, name, FieldType.BLOCKSUBFIELD, null, length, null, position, null, fixedValue, connection);
				return RecognitionFieldStatus.OK;
			}
			return RecognitionFieldStatus.INVALID_ID_VALUE;
		}
	}
}
