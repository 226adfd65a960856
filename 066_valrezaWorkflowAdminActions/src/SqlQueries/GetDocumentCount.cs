/*
 * Builds COUNT(*) queries over the Documents rows of one workflow, optionally narrowed by
 * NextStep, by Status, or by both; each overload writes its own complete where clause, and a null
 * workflow name is compared as an empty string.
 */
namespace valreza.Workflow.Admin.Actions.SqlQueries
{
    using System;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Data;


    public class GetDocumentCount : SqlStmtSELECT
    {
        public GetDocumentCount(string wf)
        {
            _table_name = "Documents";
            _field_list = new string[] { " COUNT(*) " };

            _where_clause = String.Format(
                " ( Workflow = '{0}' )  ",
                (wf ?? "").Replace("'", "''"));
       }

        public GetDocumentCount(string wf,int step)
        {
            _table_name = "Documents";
            _field_list = new string[] { " COUNT(*) " };

            _where_clause = String.Format(
                "  ( Workflow = '{0}' ) AND ( NextStep = {1} )  ",
                (wf ?? "").Replace("'", "''"), step);
        }

        public GetDocumentCount(string wf, int step, DocumentStatus status)
        {
            _table_name = "Documents";
            _field_list = new string[] { " COUNT(*) " };

            // For example wf "a'b", step 3 and DocumentStatus.Error give ( Workflow = 'a''b' ) AND
            // ( NextStep = 3 ) AND ( STATUS = n ), where n is the enum's integer value.
            _where_clause = String.Format(
                "  ( Workflow = '{0}' ) AND ( NextStep = {1} ) AND ( STATUS = {2} ) ",
                (wf ?? "").Replace("'", "''"), step,(int)status);
        }

        public GetDocumentCount(string wf, DocumentStatus status)
        {
            _table_name = "Documents";
            _field_list = new string[] { " COUNT(*) " };

            _where_clause = String.Format(
                "  ( Workflow = '{0}' ) AND ( STATUS = {1} ) ",
                (wf ?? "").Replace("'", "''"),(int)status);
        }

    }
}
