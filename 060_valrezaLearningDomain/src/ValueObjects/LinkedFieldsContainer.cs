/*
 * Pair of lookups linking field names to column fields and column names back to header fields;
 * both getters return null when the map is unset or lacks the key.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Domain.ValueObjects
{
    public class LinkedFieldsContainer
    {
        public Dictionary<string, Field> LinkedFieldsToColumns { get; set; }
        public Dictionary<string, Field> LinkedColumnsToFields { get; set; }

        public Field GetLinkedTableField(string fieldName)
        {
            // A null fieldName makes ContainsKey throw ArgumentNullException unless the dictionary
            // itself is null.
            if (LinkedFieldsToColumns != null && LinkedFieldsToColumns.ContainsKey(fieldName))
            {
                return LinkedFieldsToColumns[fieldName];
            }
            return null;
        }

        public Field GetLinkedHeaderField(string columnName)
        {
            if (LinkedColumnsToFields != null && LinkedColumnsToFields.ContainsKey(columnName))
            {
                return LinkedColumnsToFields[columnName];
            }
            return null;
        }
    }
}
