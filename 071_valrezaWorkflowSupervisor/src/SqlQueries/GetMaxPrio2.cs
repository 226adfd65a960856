/*
 * Builds a SELECT that returns the single highest Prio2 among Documents rows with the given
 * NextStep by taking the top row ordered by Prio2 descending; a null step matches NextStep = ''.
 */
using System;
using valreza.Workflow.Core.Data;

namespace valreza.Workflow.Supervisor.SqlQueries
{
    public class GetMaxPrio2 : SqlStmtSELECTMsSql
    {
        public GetMaxPrio2(string nextStep)
        {
            _table_name = "Documents";

            _field_list = new string[]
            {
                " Prio2 "
            };

            _top_count = 1;

            string escapedNextStep = nextStep?.Replace("'", "''");

            _where_clause = $" NextStep = '{escapedNextStep}' ";

            _orderby = $" Prio2 DESC ";
        }
    }
}
