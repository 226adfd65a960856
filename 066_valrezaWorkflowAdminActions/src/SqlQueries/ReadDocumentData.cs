/*
 * Builds a SELECT over one workflow's documents, with the column aliases
 * CreateDocumentViewDataRowSource reads: Prio combines the two priority columns, and
 * DocumentNumber and Supplier are empty literals.
 */
using valreza.Workflow.Core.Data;

namespace valreza.Workflow.Admin.Actions.SqlQueries
{
	public class ReadDocumentData : SqlStmtSELECT
	{
		public ReadDocumentData(string wf, string last_time)
		{
			_table_name = "Documents";

			_field_list = new[] { " Id ", " Name ", " NextStep ", " Status ",
				                  " Convert(Varchar(1), Prio1) + '/' + Convert(Varchar(5), Prio2) AS Prio ",
				                  " CreationTime ", " DocType ", " DocCustomType ", " AssignedProfileName ",
				                  " '' AS DocumentNumber ", " '' AS Supplier " };

			// Doubles single quotes so the workflow name stays inside its quoted literal. A null
			// name becomes an empty literal through the null-conditional operator.
			var wfEscaped = wf?.Replace("'", "''");
			_where_clause = $" ( Workflow = '{wfEscaped}' ) ";
		}
	}
}
