/*
 * Links a column name to a recognition field, identified by type, id and field name, under an
 * optional display name, and reports mapping problems through a separate result type. Name falls
 * back to the column name when no own name is set, and ToString builds on Name, so a relation with
 * neither shows a fixed prompt text. Clone and CompareTo work on the stored fields rather than on
 * the fallback.
 */
using System;
using valreza.Data;
using valreza.AF.Common.Recognition;

namespace valreza.CaptureThis.Common.Profiles
{
    [Serializable()]
    public class ColumnFieldRelation : ICloneable
    {
        /// <summary>
        /// Example: name null and columnName "Total" gives "Total"; both null or empty gives the
        /// fixed prompt string.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                return Name;
            }

            return "Bitte Namen konfigurieren";
        }


        #region fields
        private FieldType fieldType;
        private int fieldId;
        private string fieldName = null;
        private string columnName = null;
        private string name = null;
        #endregion

        #region standard implementation
        public FieldType FieldType
        {
            get { return fieldType; }
            set { fieldType = value; }
        }

        public int FieldId
        {
            get { return fieldId; }
            set { fieldId = value; }
        }

        public string Fieldname
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }

        /// <summary>
        /// The stored name is never changed by the fallback, so setting it to null or empty later
        /// makes Name follow ColumnName again.
        /// </summary>
        public string Name
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                {
                    return columnName;
                }
                return name;
            }
            set { name = value; }
        }
        #endregion

        #region explicit implementation
        public object Clone()
        {
            ColumnFieldRelation c = new ColumnFieldRelation();
            c.columnName = this.columnName;
            c.fieldName = this.fieldName;
            c.fieldType = this.fieldType;
            c.fieldId = this.fieldId;
            c.name = this.name;
            return c;
        }

	    /// <summary>
	    /// Compares the raw name field, so a relation with name "Total" and one with name null but
	    /// ColumnName "Total" show the same Name yet compare unequal.
	    /// </summary>
	    public bool CompareTo(ColumnFieldRelation columnFieldRelation)
	    {
		    if(columnFieldRelation == null)
			    return false;
		    if(columnName != columnFieldRelation.columnName)
			    return false;
            if (fieldId != columnFieldRelation.fieldId)
			    return false;
		    if(fieldName != columnFieldRelation.fieldName)
			    return false;
            if (fieldType != columnFieldRelation.fieldType)
			    return false;
		    if(name != columnFieldRelation.name)
			    return false;
		    return true;
	    }
        #endregion

        public ColumnFieldRelation()
        {
        }


    }

    /// <summary>
    /// Carries the details of one relation that failed a check;
    /// HeaderConfigValidationResult.WrongColumns collects these.
    /// </summary>
    public class ColumnFieldRelationErrorResult
    {
        int index;

        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        string fieldName;

        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        int fieldId;

        public int FieldId
        {
            get { return fieldId; }
            set { fieldId = value; }
        }

        string columnName;

        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }

    }
}
