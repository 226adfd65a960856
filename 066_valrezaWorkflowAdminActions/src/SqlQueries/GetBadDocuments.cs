/*
 * Builds a SELECT of Id and StorageLocation for the documents of one workflow whose Status is
 * DocumentStatus.Error; a null workflow name is compared as an empty string.
 */
namespace valreza.Workflow.Admin.Actions.SqlQueries
{
    using System;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Data;


    public class GetBadDocuments : SqlStmtSELECT
    {
        public GetBadDocuments(string wf)
        {
            _table_name = "Documents";
            _field_list = new string[] { " Id, StorageLocation " };

            _where_clause = String.Format(
                " ( Workflow = '{0}' ) AND (Status = {1}) ",
                (wf ?? "").Replace("'", "''"),
                (int)DocumentStatus.Error);
        }
    }
}
