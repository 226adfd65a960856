/*
 * Builds a DELETE removing every Documents row whose Status is DocumentStatus.Error, limited to
 * one workflow only when a non-empty workflow id is given.
 */
namespace valreza.Workflow.Admin.Actions.SqlQueries
{
    using System;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Data;


    public class DeleteAllBadDocumentPermanent : SqlStmtDELETE
    {
        public DeleteAllBadDocumentPermanent(string wfid = "")
        {
            _table_name = "Documents";
            _where_clause =  
                String.Format(" Status = {0} ",(int)DocumentStatus.Error);
            if (!String.IsNullOrEmpty(wfid))
                _where_clause += String.Format(" AND ( Workflow = '{0}' ) ", wfid.Replace("'", "''"));
            
        }

    }
}
