/*
 * Builds a SELECT of workflow rows, reading every workflow when no name or id is given.
 */
using valreza.Workflow.Core.Data;

namespace valreza.Workflow.Admin.Actions.SqlQueries
{
	public class ReadWorkflowData : SqlStmtSELECT
	{
		public ReadWorkflowData(string name_or_id ="")
		{
			_table_name = "Workflows";

			_field_list = new[] { " Id ", " Name ", " Description ", " Status ", "Storage"};

			// Build where clause
			if(!string.IsNullOrEmpty(name_or_id))
            {
                // The single value is matched against both Id and Name, with quotes doubled to
                // keep it inside each literal.
                var nameOrIdEscaped = name_or_id.Replace("'", "''");
                _where_clause = $" ( Id = '{nameOrIdEscaped}' ) OR ( Name = '{nameOrIdEscaped}' ) ";
            }
		}
	}
}
