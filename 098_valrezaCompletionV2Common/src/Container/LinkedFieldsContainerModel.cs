/*
 * Resolves links between header fields and table columns through two name-keyed dictionaries, one
 * for each direction. Each lookup returns null when its dictionary is unset or has no entry for
 * the name.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.CompletionV2.Common.Container
{
    [Serializable]
    public class LinkedFieldsContainerModel
    {
        public Dictionary<string, Field> LinkedFieldsToColumns { get; set; }
        public Dictionary<string, Field> LinkedColumnsToFields { get; set; }

        /// <summary>
        /// The argument must not be null, because its Name is read before the lookup;
        /// GetLinkedHeaderField has the same rule.
        /// </summary>
        public Field GetLinkedTableField(Field field)
        {
            if (LinkedFieldsToColumns != null && LinkedFieldsToColumns.ContainsKey(field.Name))
            {
                return LinkedFieldsToColumns[field.Name];
            }

            return null;
        }

        public Field GetLinkedHeaderField(Field column)
        {
            if (LinkedColumnsToFields != null && LinkedColumnsToFields.ContainsKey(column.Name))
            {
                return LinkedColumnsToFields[column.Name];
            }

            return null;
        }
    }
}
