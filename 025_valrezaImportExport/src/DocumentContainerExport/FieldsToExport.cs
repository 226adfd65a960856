/*
 * Wraps a list of FieldToExport entries and exposes only a membership test, add and remove.
 * Contains and Remove rely on the element type's equality.
 */
#region using ...

using System;
using System.Collections.Generic;

#endregion

namespace valreza.ImportExport.DocumentContainerExport
{
    public class FieldsToExport
    {
        public bool Contains(FieldToExport fieldToExport)
        {
            return data.Contains(fieldToExport);
        }

        public void Remove(FieldToExport fieldToExport)
        {
            data.Remove(fieldToExport);
        }

        public void Add(FieldToExport fieldToExport)
        {
            data.Add(fieldToExport);
        }

        /// <summary>
        /// Duplicates are allowed, and Remove drops only the first match.
        /// </summary>
        List<FieldToExport> data = new List<FieldToExport>();
    }
}
