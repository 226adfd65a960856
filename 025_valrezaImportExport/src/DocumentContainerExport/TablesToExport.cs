/*
 * Keeps a list of TableToExport values that chooses which table attributes an exporter writes; Add
 * appends without checking for duplicates, Remove drops only the first matching entry, and
 * Contains is the lookup checked while building output.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace valreza.ImportExport.DocumentContainerExport
{
    public class TablesToExport
    {
        List<TableToExport> _propertiesToExport = new List<TableToExport>();

        public bool Contains(TableToExport fieldToExport)
        {
            return _propertiesToExport.Contains(fieldToExport);
        }

        public void Remove(TableToExport fieldToExport)
        {
            _propertiesToExport.Remove(fieldToExport);
        }

        public void Add(TableToExport fieldToExport)
        {
            _propertiesToExport.Add(fieldToExport);
        }
    }
}
