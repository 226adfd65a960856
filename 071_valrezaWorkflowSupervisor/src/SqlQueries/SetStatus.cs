/*
 * Builds an UPDATE that writes only the Status column of the Documents row whose ID matches,
 * leaving the lock, step and priorities as they are.
 */
using valreza.Workflow.Core.Data;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// sets the a given status of a given document
    /// </summary>
    public class SetStatus : SqlStmtUPDATE
    {
        public SetStatus(string docIdIn, string newStatusIn) : base()
        {
            _table_name = "Documents";

            _field_list = new string[] {
                                " Status "
            };

            _value_list = new string[] { newStatusIn };

            _where_clause = string.Format(" ID = '{0}' ", SqlEscape.Text(docIdIn));
        }
    }
}
