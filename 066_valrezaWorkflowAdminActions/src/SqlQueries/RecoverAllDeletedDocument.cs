/*
 * Builds an UPDATE that returns Deleted documents to Ready with Lock "0", optionally only within
 * one workflow.
 */
using valreza.Workflow.Core;
using valreza.Workflow.Core.Data;

namespace valreza.Workflow.Admin.Actions.SqlQueries
{
	public class RecoverAllDeletedDocument : SqlStmtUPDATE
	{
	    public RecoverAllDeletedDocument(string wfid ="")
	    {
	        _table_name = "Documents";
	        _field_list = new[] { " Status ", " Lock "};
	        _value_list = new object[] { DocumentStatus.Ready.ToString("D"), "0" };
	        _where_clause = $" Status = {DocumentStatus.Deleted.ToString("D")} ";

	        // With an empty or null id the WHERE clause keeps only the status test, so every
	        // workflow is affected.
	        if(!string.IsNullOrEmpty(wfid))
	        {
	            var wfidEscaped = wfid.Replace("'", "''");
	            _where_clause += $" AND ( Workflow = '{wfidEscaped}' ) ";
	        }
	    }
	}
}
