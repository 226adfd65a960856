/*
 * Builds an UPDATE that moves one or more documents to a given NextStep, clearing Lock,
 * DocumentExportSource and DocumentIssue, setting Status to 1 and stamping LastChangeOn.
 */
namespace valreza.Workflow.Admin.Actions.SqlQueries
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using valreza.Workflow.Core.Data;


    public class ChangeDocumentProcessingStep : SqlStmtUPDATE
    {
        public ChangeDocumentProcessingStep(IList<string> docid_list, int new_step)
        {
            _table_name = "Documents";

            _field_list = new string[] { " NextStep ", " Lock ", " Status ", " DocumentExportSource ", " DocumentIssue ", " LastChangeOn " };
            // Values follow the field order above; DateTime.Now is the local time taken when this
            // statement object is constructed.
            _value_list = new object[] { new_step, 0, 1, "", "", DateTime.Now };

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
