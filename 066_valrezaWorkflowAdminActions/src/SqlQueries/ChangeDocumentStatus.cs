/*
 * Builds an UPDATE that sets Status to the given string and LastChangeOn to the local construction
 * time for one or more document ids.
 */
namespace valreza.Workflow.Admin.Actions.SqlQueries
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using valreza.Workflow.Core.Data;


    public class ChangeDocumentStatus : SqlStmtUPDATE
    {
        public ChangeDocumentStatus(IList<string> docid_list, string new_status)
        {
            _table_name = "Documents";
            _field_list = new string[] { " Status ", " LastChangeOn " };
            _value_list = new object[] { new_status, DateTime.Now };

            var safe_ids = docid_list.Select(id => (id ?? "").Replace("'", "''")).ToList();
            // A single id gives Id = 'x'; several give Id IN ('x','y'), and an empty list gives Id
            // IN ('').
            if (docid_list.Count == 1)
                _where_clause = String.Format(" Id = '{0}' ", safe_ids[0]);
            else
            {
                var str = "'" + String.Join("','", safe_ids.ToArray()) + "'";
                _where_clause = String.Format(" Id IN ({0}) ", str);
            }
        }
    }
}
