/*
 * Builds an UPDATE that returns Error documents to Ready with Lock "0", optionally only within one
 * workflow.
 */
using valreza.Workflow.Core;
using valreza.Workflow.Core.Data;

namespace valreza.Workflow.Admin.Actions.SqlQueries
{
	public class RecoverAllBadDocument : SqlStmtUPDATE
	{
        public RecoverAllBadDocument(string wfid ="")
		{
			_table_name = "Documents";
			_field_list = new[] { " Status ", " Lock "};
            _value_list = new object[] { DocumentStatus.Ready.ToString("D"), "0" };
			// The status test uses the enum's numeric text, unquoted, matching how Status is
			// written in the _value_list.
			_where_clause = $" Status = {DocumentStatus.Error.ToString("D")} ";

            if(!string.IsNullOrEmpty(wfid))
            {
                var wfidEscaped = wfid.Replace("'", "''");
                _where_clause += $" AND ( Workflow = '{wfidEscaped}' ) ";
            }
		}
	}
}
