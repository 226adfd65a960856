/*
 * Builds an UPDATE that writes Lock, Status and NextStep of one Documents row, chosen by its
 * escaped ID, in a single statement and leaves the priorities untouched.
 */
using valreza.Workflow.Core.Data;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    ///  sets the a given lock value and a status together with the number of the next step to go to.
    /// </summary>
    public class SetLockvalueStatusAndNextstep : SqlStmtUPDATE
    {
        public SetLockvalueStatusAndNextstep(string docIdIn, int lockIn, string statusIn, int nextStepIn)
                                : base()
        {
            _table_name = "Documents";

            _field_list = new string[] {
                " Lock ",
                "Status",
                "NextStep"
            };

            // The order must match the field list: the lock as text, then the status string, then
            // the step number.
            _value_list = new object[]
            {
                lockIn.ToString(),
                statusIn,
                nextStepIn
            };

            _where_clause = string.Format(" ID = '{0}' ", SqlEscape.Text(docIdIn));

        }
    }
}
