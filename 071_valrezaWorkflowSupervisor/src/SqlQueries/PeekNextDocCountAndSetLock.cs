/*
 * Builds an UPDATE that claims one document. Its Top(1) subquery picks the best-ranked document
 * matching workflow, step, status and a Lock below the limit. The outer statement then sets Lock
 * to 1, records the station and stamps LastLoadOn with local time. Optional profile, SQL, client
 * and user filters narrow the subquery before its ORDER BY closes the parenthesis.
 */
using System.Collections.Generic;
using valreza.Workflow.Core.Data;
using System.Linq;
using System;

namespace valreza.Workflow.Supervisor.SqlQueries
{
    public class PeekNextDocCountAndSetLock : SqlStmtUPDATE
    {
        public PeekNextDocCountAndSetLock(string workflow, string curProfileIn,
            int curStepIn, string curStatusIn, int maxLoadedInstancesIn,
            List<int> clientIds, List<string> userFilter,
            Guid stationId, string sqlFilter, string sqlOrder)
        {
            _table_name = "Documents";
            _field_list = new[] { " Lock ", " ActiveStationId ", " LastLoadOn " };
            _value_list = new object[] { 1, stationId.ToString(), DateTime.Now };
            // The lock test here is strict (<), and the "Id in (" parenthesis stays open until the
            // final line.
            _where_clause = string.Format("Id in (select Top(1) Id from Documents where (Workflow = '{0}') AND (NextStep = {1}) AND (Status = {2}) AND (Lock < {3}) ",
                (workflow ?? "").Replace("'", "''"), curStepIn, long.Parse(curStatusIn, System.Globalization.CultureInfo.InvariantCulture), maxLoadedInstancesIn);
            if (!string.IsNullOrWhiteSpace(curProfileIn))
            {
                _where_clause += string.Format("AND (AssignedProfileName = '{0}')", curProfileIn.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                _where_clause += " AND (" + sqlFilter + ")";
            }
            if (clientIds != null && clientIds.Any())
            {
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
            
            if (userFilter != null && userFilter.Any())
            {
                var users = "";
                foreach (var user in userFilter)
                {
                    // The separator test checks the built string, not the position, so an empty
                    // first entry adds nothing and gets no separator after it.
                    if (!string.IsNullOrEmpty(users))
                        users += "','";
                    users += (user ?? "").Replace("'", "''");
                }
                // An empty entry that comes first is restored at the end: ["", "bob"] gives in
                // ('bob',''), and a lone [""] gives in ('').
                if (userFilter.Count > 1 && userFilter.FirstOrDefault() == "")
                {
                    users += "','";
                }
                else if (userFilter.Count == 1 && userFilter.FirstOrDefault() == "")
                {
                    users = "";
                }
                _where_clause += " AND (AssignedUser in ('" + users + "') OR AssignedUser IS NULL OR AssignedUser = '')";
            }

            // Extra ordering columns go between Prio2 and SlaEndDate: "Region" gives ORDER BY
            // Prio1, Prio2, Region, SlaEndDate, CreationTime, OriginHint.
            if (!string.IsNullOrEmpty(sqlOrder))
            {
                sqlOrder += ",";
            }

            _where_clause += " ORDER BY Prio1, Prio2, " + sqlOrder + " SlaEndDate, CreationTime, OriginHint )";
        }
    }
}
