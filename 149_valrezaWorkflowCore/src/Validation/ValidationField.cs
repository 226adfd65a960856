/*
 * Holds one field's name, value and runtime type for validation.
 */
using System;


namespace valreza.Workflow.Core.Validation
{
    public class ValidationField
    {
        /// <summary>
        /// The name defaults to empty while the value and type stay null.
        /// </summary>
        public ValidationField()
        {
            FieldName = string.Empty;
            FieldValue = null;
            FieldType = null;
        }

        public ValidationField(string nameIn, object valueIn, Type typeIn)
        {
            FieldName = nameIn;
            FieldValue = valueIn;
            FieldType = typeIn;
        }

        public string FieldName { get; set; }

        public object FieldValue { get; set; }

        public Type FieldType { get; set; }
    }
}
