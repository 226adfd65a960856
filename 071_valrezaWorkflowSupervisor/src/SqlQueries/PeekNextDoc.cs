/*
 * Builds a SELECT of Id and Lock for documents at a given workflow step and status, held by the
 * given station and with Lock at most the limit. Rows are ordered so the best candidate comes
 * first. Optional caller SQL, client and profile filters are appended when supplied.
 */
using System.Collections.Generic;
using valreza.Workflow.Core.Data;
using System;

namespace valreza.Workflow.Supervisor.SqlQueries
{
    public class PeekNextDoc : SqlStmtSELECTMsSql
    {
        public PeekNextDoc(string workflow, string curProfileIn, int curStepIn, string curStatusIn, int maxLoadedInstancesIn, List<int> clientIds, string sqlFilter, Guid stationId)
        {
            _table_name = "Documents";
            _field_list = new[] { " [Id], Lock " };
            // Doubled quotes keep the workflow name one literal. curStatusIn must parse as an
            // invariant-culture integer, or long.Parse throws.
            _where_clause = string.Format(" (Workflow = '{0}') AND (NextStep = {1}) AND (Status = {2}) AND (Lock <= {3}) AND ActiveStationId = '{4}'",
                (workflow ?? "").Replace("'", "''"), curStepIn, long.Parse(curStatusIn, System.Globalization.CultureInfo.InvariantCulture), maxLoadedInstancesIn, stationId);
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                _where_clause += " AND (" + sqlFilter + ")";
            }
            if (clientIds != null && clientIds.Count > 0)
            {
                // Client ids 3 and 7 give "AND (ClientId in (3,7) OR ClientId IS NULL)", so
                // documents without a client also match.
                var clientFilter = "";
                foreach (var id in clientIds)
                {
                    if (!string.IsNullOrEmpty(clientFilter))
                        clientFilter += ",";
                    clientFilter += id.ToString();
                }
                _where_clause += " AND (ClientId in (" + clientFilter + ") ";
                _where_clause += "OR ClientId IS NULL";
                _where_clause += ")";
            }
            if (!string.IsNullOrEmpty(curProfileIn))
                _where_clause += string.Format("AND (AssignedProfileName = '{0}') ", curProfileIn.Replace("'", "''"));

            _orderby = " Prio1, Prio2, SlaEndDate, CreationTime, OriginHint ";
        }
    }
}
