/*
 * Describes one column of a data-connection query: the database column holding the query content,
 * the recognition field it belongs to, an optional soundex column and query text. ToString gives
 * the label for the column, so ColumnName Supplier reads Column Supplier.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using System;

namespace valreza.Recognition.Recognition.ScriptDataConnection
{
    [Serializable]
    public class DataValidationColumnDefinition
    {
        public override string ToString()
        {
            // A null ColumnName gives just the word Column followed by a space.
            return "Column " + ColumnName;
        }

        /// <summary>
        /// Unlike the other three properties, QueryText carries neither SerializeToScript nor
        /// ShowConfiguration, and it starts as null.
        /// </summary>
        private string queryText = null;
        public string QueryText
        {
            get
            {
                return queryText;
            }
            set
            {
                queryText = value;
            }
        }
        private string columnName;

        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "The column that contains the query content")]
        public string ColumnName
        {
            get 
            { 
                return columnName; 
            }
            set 
            { 
                columnName = value; 
            }
        }

        private string relatedField;
        /// <summary>
        /// Configured through the field-name editor, so it names a recognition field rather than a
        /// database column.
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "The field that belongs to the column")]
        [Configurable(ConfigurationType.Fieldname)]
        public string RelatedField
        {
            get
            { 
                return relatedField; 
            }
            set
            { 
                relatedField = value;
            }
        }
        private string soundexColumn;

        [ShowConfiguration(typeof(StringConfiguration), "", "", "The column for the soundex")]
        [SerializeToScript]
        public string SoundexColumn
        {
            get
            {
                return soundexColumn;
            }
            set
            {
                soundexColumn = value;
            }
        }
    }
}
