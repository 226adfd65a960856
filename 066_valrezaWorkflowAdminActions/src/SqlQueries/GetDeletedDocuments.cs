/*
 * Builds a SELECT of Id and StorageLocation for documents of one workflow with Status
 * DocumentStatus.Deleted; the name's single quotes are doubled and null becomes an empty string.
 */
namespace valreza.Workflow.Admin.Actions.SqlQueries
{
    using System;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Data;


    public class GetDeletedDocuments : SqlStmtSELECT
    {
        public GetDeletedDocuments(string wf)
        {
            _table_name = "Documents";
            _field_list = new string[] { " Id, StorageLocation " };

            _where_clause = String.Format(
                " ( Workflow = '{0}' ) AND (Status = {1}) ",
                (wf ?? "").Replace("'", "''"),
                (int)DocumentStatus.Deleted);   
        }
    }
}
