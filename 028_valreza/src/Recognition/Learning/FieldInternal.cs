/*
 * Maps one learned field of a field group to and from the learning database through
 * LearningDBAdapter. A field can hold subfields, which Add, Update and Delete walk recursively;
 * subfields are linked to their parent as a comma-separated list of ids. GetFields loads the flat
 * field list of a group from one reader, while GetField loads one field by id or name together
 * with its direct subfields. Fill maps a reader row onto the instance and disposes the reader,
 * except when GetFields calls it, since GetFields still needs the reader for the next row.
 */
using System.Collections.Generic;
using System.Data;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Recognition;

namespace valreza.Recognition.Learning
{
    /// <summary>
    /// Represents a group field stored in the learning database.
    /// </summary>
    public class FieldInternal
    {
        private FieldType type;
        private string name;
        private string customValidator;
        private List<int> associatedCities;
        private int id;
        private int length;
        private string seperator;
        private int position;
        private List<FieldInternal> subFields;
        /// <summary>
        /// Allowed values; stored as one string with ';' between entries and split back on load.
        /// </summary>
        private string[] fixedValue;

        public string[] FixedValue
        {
            get { return fixedValue; }
            set { fixedValue = value; }
        }

        public int Position
        {
            get { return position; }
            set { position = value; }
        }

        public int Length
        {
            get { return length; }
            set { length = value; }
        }

        public string Seperator
        {
            get { return seperator; }
            set { seperator = value; }
        }

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public FieldType Type
        {
            get { return type; }
            set { type = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string CustomValidator
        {
            get { return customValidator; }
            set { customValidator = value; }
        }

        public List<int> AssociatedCities
        {
            get { return associatedCities; }
            set { associatedCities = value; }
        }

        public List<FieldInternal> SubFields
        {
            get { return subFields; }
            set { subFields = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldInternal"/> class.
        /// </summary>
        public FieldInternal()
        {
            this.name = "Neues Gruppenfeld";
            this.type = FieldType.Text;
            this.customValidator = null;
            associatedCities = new List<int>();
            // -1 stays until Add or Fill sets the database id.
            this.id = -1;
            this.seperator = null;
            this.length = 0;
            this.position = 0;
            this.subFields = null;
            this.fixedValue = null;
        }

        /// <summary>
        /// Adds a new field using the specified connection.
        /// </summary>
        public int Add(IDbConnection connection)
        {
            // The parent row is created first, and each subfield is then added recursively so that
            // its id exists before the list is built. Subfield ids 5 and 7 give "5,7", which
            // AddSubFields links to this field's id; the method returns the new id.
            id = LearningDBAdapter.CreateNewField(name, type, customValidator, seperator, length, position, fixedValue, connection);
            if (subFields != null)
            {
                string strFIds = "";
                foreach (FieldInternal f in subFields)
                {
                    f.Add(connection);
                    strFIds = strFIds + f.id + ",";
                }
                strFIds = strFIds.TrimEnd(',');
                LearningDBAdapter.AddSubFields(id, strFIds, connection);
            }
            return id;
        }

        /// <summary>
        /// Gets the fields.
        /// </summary>
        /// <param name="groupId">The Id of the field group.</param>
        /// <param name="connection">The database connection to use.</param>
        public static List<FieldInternal> GetFields(int groupId, IDbConnection connection)
        {
            // A group id of zero or below returns null rather than an empty list, so callers must
            // handle both.
            if (groupId <= 0)
                return null;
            var fields = new List<FieldInternal>();

            var reader = LearningDBAdapter.GetAllGroupFields(groupId, connection);
            while (reader.Read())
            {
                var field = new FieldInternal();
                // Passing false keeps the reader open for the next Read; the reader is disposed
                // once, after the loop.
                field.Fill(reader, false);
                fields.Add(field);
                field = null;
            }
            reader.Dispose();
            return fields;
        }

        public void Fill(IDataReader reader)
        {
            Fill(reader, true);
        }

        private void Fill(IDataReader reader, bool disposeReader)
        {
            if (reader != null)
            {
                object value = reader["Fieldname"];
                this.name = (null == value || value.GetType() == typeof(System.DBNull)) ? null : value.ToString();

                value = reader["Type"];
                // Type is stored as text and parsed with Enum.Parse, which accepts a member name
                // or its number; a missing value falls back to Text.
                this.type = (null == value || (value as System.DBNull) != null) ? FieldType.Text : (FieldType)System.Enum.Parse(typeof(FieldType), value.ToString());

                value = reader["CustomValidator"];
                this.customValidator = (null == value || value.GetType() == typeof(System.DBNull)) ? null : value.ToString();

                value = reader["Id"];
                // Id, Length and Position must hold boxed ints for the casts; null or DBNull gives
                // -1, 0 and 0.
                this.id = (null == value || value.GetType() == typeof(System.DBNull)) ? -1 : (int)value;

                value = reader["Seperator"];
                this.seperator = (null == value || value.GetType() == typeof(System.DBNull)) ? null : value.ToString();

                value = reader["Length"];
                this.length = (null == value || value.GetType() == typeof(System.DBNull)) ? 0 : (int)value;

                value = reader["Position"];
                this.position = (null == value || value.GetType() == typeof(System.DBNull)) ? 0 : (int)value;

                value = reader["FixedValue"];
                string str = (null == value || value.GetType() == typeof(System.DBNull)) ? null : value.ToString();
                // When the column is null, fixedValue keeps whatever the instance already held; a
                // fresh instance holds null.
                if (str != null)
                    fixedValue = str.Split(';');

                // Only the public overload disposes; GetFields passes false.
                if (disposeReader)
                    reader.Dispose();
            }
        }

        public void Update(IDbConnection connection)
        {
            // Without subfields this stays an empty string and is passed to UpdateField as is.
            string strFIds = "";
            if (subFields != null)
            {
                foreach (FieldInternal f in subFields)
                {
                    // Stored subfields are updated and new ones are added, which gives them ids;
                    // either way each id joins the list sent with the parent.
                    if (LearningDBAdapter.FieldExist(f.id, connection))
                        f.Update(connection);
                    else
                        f.Add(connection);
                    strFIds = strFIds + f.id + ",";
                }
                strFIds = strFIds.TrimEnd(',');
            }
            LearningDBAdapter.UpdateField(id, name, type, customValidator, length, seperator, position, strFIds, fixedValue, connection);
        }

        public void Delete(IDbConnection connection)
        {
            // Subfields are deleted before the parent row.
            if (subFields != null)
            {
                foreach (FieldInternal f in subFields)
                {
                    f.Delete(connection);
                }
            }
            LearningDBAdapter.DeleteField(id, connection);
        }

        /// <summary>
        /// Only direct subfields are loaded, because each subfield is filled without reading its
        /// own SubFields column; the subFields list is non-null even when there are none.
        /// </summary>
        public static FieldInternal GetField(int fieldId, IDbConnection connection)
        {
            var reader = LearningDBAdapter.GetFieldData(fieldId, connection);
            if (reader == null)
                return null;
            FieldInternal f = new FieldInternal();
            f.subFields = new List<FieldInternal>();
            // SubFields is read before Fill, because Fill with one argument disposes the reader.
            object value = reader["SubFields"] == null || reader["SubFields"] == System.DBNull.Value ? null : reader["SubFields"];
            string str = (null == value || value.GetType() == typeof(System.DBNull)) ? null : value.ToString();
            f.Fill(reader);
            if (!string.IsNullOrEmpty(str))
            {
                string[] ids = str.Split(',');
                foreach (var id in ids)
                {
                    // Each entry must be an integer string, otherwise Convert.ToInt32 throws a
                    // FormatException.
                    int fId = System.Convert.ToInt32(id);
                    var r = LearningDBAdapter.GetFieldData(fId, connection);
                    FieldInternal field = new FieldInternal();
                    field.Fill(r);
                    f.subFields.Add(field);
                }
            }
            return f;
        }

        public static FieldInternal GetField(string fieldName, IDbConnection connection)
        {
            // Resolves the name to an id and loads the field through the id overload.
            var fieldId = LearningDBAdapter.GetFieldId(fieldName, connection);
            return GetField(fieldId, connection);
        }

        /// <summary>
        /// The text form is the field name, which is null when the name column was null.
        /// </summary>
        public override string ToString() => name;
    }
}
