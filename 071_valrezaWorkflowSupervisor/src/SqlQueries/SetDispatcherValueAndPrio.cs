/*
 * Builds an UPDATE for one document, chosen by ID, that writes Lock, Status, NextStep, Prio1 and
 * Prio2 in one statement, so a step transition and its new priorities land together.
 */
using valreza.Workflow.Core.Data;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// sets the a given lock value and a status together with the number of the next step to go to.
    /// also sets the new priority values
    /// </summary>
    public class SetDispatcherValueAndPrio : SqlStmtUPDATE
    {
        public SetDispatcherValueAndPrio(string docIdIn, int lockIn, string statusIn, int nextStepIn, int prio1, int prio2)
            : base()
        {
            _table_name = "Documents";

            _field_list = new string[] {
                " Lock ",
                "Status",
                "NextStep",
                "Prio1",
                "Prio2"
            };

            // Each value matches the field at the same index; the lock and the priorities are
            // passed as strings, while NextStep stays an int.
            _value_list = new object[]
            {
                lockIn.ToString(),
                statusIn,
                nextStepIn,
                prio1.ToString(),
                prio2.ToString()
            };

            _where_clause = string.Format(" ID = '{0}' ", SqlEscape.Text(docIdIn));

        }
    }
}
