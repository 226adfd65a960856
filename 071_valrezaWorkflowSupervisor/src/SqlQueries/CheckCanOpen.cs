/*
 * Builds a SELECT of Lock from Documents for one document ID that returns a row only while the
 * document is at the given step and status and its Lock is below the given limit.
 */
using System;
using System.Globalization;
using valreza.Workflow.Core.Data;

namespace valreza.Workflow.Supervisor.SqlQueries
{
    public class CheckCanOpen : SqlStmtSELECTMsSql
    {
        public CheckCanOpen(string docIdIn, string curStepIn, string curStatusIn, string maxLoadedInstancesIn)
        {
            _table_name = "Documents";

            _field_list            = new string[]
                                     {
                                         " Lock "
                                     };

            // int.Parse throws on a non-numeric step, status or limit; a limit of "3" lets Lock
            // values up to 2 match.
            _where_clause = string.Format(CultureInfo.InvariantCulture, " (ID = '{0}') AND (NextStep = {1}) AND (Status = {2}) AND (Lock < {3})", 
                docIdIn?.Replace("'", "''"),
                int.Parse(curStepIn, NumberStyles.Integer, CultureInfo.InvariantCulture),
                int.Parse(curStatusIn, NumberStyles.Integer, CultureInfo.InvariantCulture),
                int.Parse(maxLoadedInstancesIn, NumberStyles.Integer, CultureInfo.InvariantCulture));
        }
    }
}
