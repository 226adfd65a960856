/*
 * Builds an UPDATE on the Documents table that sets Lock for one or more document ids; unlocking
 * with "0" also sets ResetCounter to 0.
 */
namespace valreza.Workflow.Admin.Actions.SqlQueries
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using valreza.Workflow.Core.Data;


    public class ChangeDocumentLock : SqlStmtUPDATE
    {
        public ChangeDocumentLock(IList<string> docid_list, string new_lock_value)
        {
            _table_name = "Documents";

            if (new_lock_value == "0")
            {
                _field_list = new string[] { " Lock ", " ResetCounter " };
                _value_list = new string[] { new_lock_value, "0" };

            }
            else 
            {
                _field_list = new string[] { " Lock " };
                _value_list = new string[] { new_lock_value };
            }

            // Each id has its single quotes doubled so it fits inside a quoted SQL literal, e.g.
            // a'b becomes a''b; a null id becomes an empty string.
            var safe_ids = docid_list.Select(id => (id ?? "").Replace("'", "''")).ToList();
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
