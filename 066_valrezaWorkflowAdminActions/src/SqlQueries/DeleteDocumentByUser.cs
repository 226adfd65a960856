/*
 * Builds an UPDATE that marks documents deleted by setting Status to the numeric text of
 * DocumentStatus.Deleted, so the rows stay in the Documents table.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Data;

namespace valreza.Workflow.Admin.Actions.SqlQueries
{
	public class DeleteDocumentByUser : SqlStmtUPDATE
	{
		public DeleteDocumentByUser(IList<string> docid_list)
		{
			_table_name = "Documents";
			_field_list = new[] { " Status "};
			_value_list = new object[] { DocumentStatus.Deleted.ToString("D") };
		    // One id gives an equality test and several give an IN list. For example, a and b'c
		    // become Id IN ('a','b''c'), with each quote doubled so it stays inside its literal.
		    if(docid_list.Count == 1)
			    _where_clause = $" Id = '{docid_list[0]?.Replace("'", "''")}' ";
		    else
		    {
		        var ids = "'" + string.Join("','", docid_list.Select(id => id?.Replace("'", "''")).ToArray()) + "'";
		        _where_clause = $" Id IN ({ids}) ";
		    }

        }
	}
}
