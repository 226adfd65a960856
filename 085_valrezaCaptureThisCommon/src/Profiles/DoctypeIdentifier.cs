/*
 * Defines two configuration holders: DoctypeIdentifier, which ties a field id and a statistic
 * column to a field column with a negative prefix flag, and HeaderConfigValidationResult, which
 * gathers the outcome of checking a header configuration as separate flags plus a list of column
 * relation errors. DoctypeIdentifier copies and compares all four of its fields, though only three
 * of them are serialized. The validation result starts with every flag false, a null message and
 * an empty WrongColumns list, and is filled by whoever runs the check.
 */
using System;
using System.Collections.Generic;
using valreza.Data;
using System.Data.Common;

namespace valreza.CaptureThis.Common.Profiles
{
    [Serializable()]
    public class DoctypeIdentifier : ICloneable
    {
        #region standard implementation
        string statisticColumn;

        public string StatisticColumn
        {
            get { return statisticColumn; }
            set { statisticColumn = value; }
        }

        int fieldId;

        public int FieldId
        {
            get { return fieldId; }
            set { fieldId = value; }
        }

        bool negativePrefix;

        public bool NegativePrefix
        {
            get { return negativePrefix; }
            set { negativePrefix = value; }
        }

        /// <summary>
        /// Excluded from binary serialization, so after deserialization FieldColumn is null and has
        /// to be set again if needed.
        /// </summary>
        [NonSerialized()]
        string fieldColumn;

        public string FieldColumn
        {
            get { return fieldColumn; }
            set { fieldColumn = value; }
        }
        #endregion

        #region explicit implementation
        public object Clone()
        {
            DoctypeIdentifier c = new DoctypeIdentifier();
            c.fieldColumn = this.fieldColumn;
            c.fieldId = this.fieldId;
            c.negativePrefix = this.negativePrefix;
            c.statisticColumn = this.statisticColumn;
            return c;
        }

	    /// <summary>
	    /// Checks all four fields, including the non-serialized fieldColumn; an instance read back
	    /// from a stream therefore compares unequal to its source whenever fieldColumn was set
	    /// there.
	    /// </summary>
	    public bool CompareTo(DoctypeIdentifier doctypeIdentifier)
	    {
		    if(doctypeIdentifier == null)
			    return false;
		    if(doctypeIdentifier.fieldColumn != fieldColumn)
			    return false;
		    if(doctypeIdentifier.fieldId != fieldId)
			    return false;
		    if(doctypeIdentifier.negativePrefix != negativePrefix)
			    return false;
		    if(doctypeIdentifier.statisticColumn != statisticColumn)
			    return false;
		    return true;
	    }

        #endregion
    }

    /// <summary>
    /// Valid is set independently of the other flags; nothing here derives it from them, so the
    /// code that fills this result decides it.
    /// </summary>
    public class HeaderConfigValidationResult
    {
        bool valid;

        public bool Valid
        {
            get { return valid; }
            set { valid = value; }
        }

        bool missingConnection;

        public bool MissingConnection
        {
            get { return missingConnection; }
            set { missingConnection = value; }
        }

        bool connectionError;

        public bool ConnectionError
        {
            get { return connectionError; }
            set { connectionError = value; }
        }

        bool completionTableNotExisting;

        public bool CompletionTableNotExisting
        {
            get { return completionTableNotExisting; }
            set { completionTableNotExisting = value; }
        }

        bool recognitionTableNotExisting;

        public bool RecognitionTableNotExisting
        {
            get { return recognitionTableNotExisting; }
            set { recognitionTableNotExisting = value; }
        }

        bool supplierColumnNotExisting;

        public bool SupplierColumnNotExisting
        {
            get { return supplierColumnNotExisting; }
            set { supplierColumnNotExisting = value; }
        }

        bool idColumnNotExisting;

        public bool IdColumnNotExisting
        {
            get { return idColumnNotExisting; }
            set { idColumnNotExisting = value; }
        }

        string connectionErrorMessage;

        public string ConnectionErrorMessage
        {
            get { return connectionErrorMessage; }
            set { connectionErrorMessage = value; }
        }

        bool noColumnsDefined;

        public bool NoColumnsDefined
        {
            get { return noColumnsDefined; }
            set { noColumnsDefined = value; }
        }

        /// <summary>
        /// Starts as an empty list so entries can be added without a null check; the setter can
        /// still replace it, including with null.
        /// </summary>
        List<ColumnFieldRelationErrorResult> wrongColumns = new List<ColumnFieldRelationErrorResult>();

        public List<ColumnFieldRelationErrorResult> WrongColumns
        {
            get { return wrongColumns; }
            set { wrongColumns = value; }
        }

    }
}
