/*
 * Builds a DELETE removing every Documents row with Status DocumentStatus.Deleted; a null or empty
 * wfid leaves out the workflow condition, so rows of all workflows match.
 */
namespace valreza.Workflow.Admin.Actions.SqlQueries
{
    using System;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Data;


    public class DeleteAllDeletedDocumentPermanent : SqlStmtDELETE
    {
        public DeleteAllDeletedDocumentPermanent(string wfid = "")
        {
            _table_name = "Documents";

            _where_clause =
                String.Format(" Status = {0} ", (int)DocumentStatus.Deleted);

            if (!String.IsNullOrEmpty(wfid))
                _where_clause += String.Format(" AND ( Workflow = '{0}' ) ", wfid.Replace("'", "''"));

            
        }

    }
}
