/*
 * Builds one UPDATE that claims the next document: the WHERE clause holds a Top(1) subquery that
 * picks the first matching row, and the SET part writes Lock 1, the claiming station and the load
 * time to that row. Matching follows PickNextDoc, but it has no station test and a strict lock
 * limit, and it adds an assigned-user filter and an extra sort key, so the choice and the claim
 * happen in one statement.
 */
using valreza.Workflow.Core.Data;
using System;
using System.Collections.Generic;
using System.Linq;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// Picks next document, counts all remaining, and set the lock atomically with SQL.
    /// </summary>
    public class PickNextDocCountAndSetLock : SqlStmtUPDATE
    {
        public PickNextDocCountAndSetLock(string workflow, string curProfileIn, int curStepIn, List<Core.DocumentStatus> curStatusIn,
            int maxLoadedInstancesIn, List<int> clientIds, List<string> userFilter, Guid stationId, string sqlFilter, string sqlOrder,
            bool orderByExportCheckTimestampOnly, DateTime lastCheck) : base()
        {
            _table_name = "Documents";

            _field_list = new string[]
            {
                " Lock ",
                " ActiveStationId ",
                " LastLoadOn "
            };

            // Values pair with the fields by index; LastLoadOn takes this process's local clock at
            // construction time.
            _value_list = new object[]
            {
                1,
                stationId.ToString(),
                DateTime.Now
            };

            string firstAble = "";
            if (orderByExportCheckTimestampOnly)
            {
                string lastCheckSQL = string.Format("{0}-{1}-{2} {3}:{4}:{5}", lastCheck.Year, lastCheck.Month, lastCheck.Day, lastCheck.Hour, lastCheck.Minute, lastCheck.Second);
                // Starts with AND so it can sit between the lock test and the status group; it
                // stays empty when export ordering is off.
                firstAble = "AND (ExportCheckTimestamp <= CONVERT(DATETIME, '" + lastCheckSQL + "', 120) ) ";
            }


            // The lock test is strict: a limit of 1 admits only rows with Lock 0.
            _where_clause = string.Format(
                "Id in (select Top(1) Id from Documents where (Workflow = '{0}') AND (NextStep = {1}) AND (Lock < {2}) {3} AND (",
                SqlEscape.Text(workflow), curStepIn, maxLoadedInstancesIn, firstAble);


            if (curStatusIn.Count == 1)
            {
                _where_clause += "Status = " + (curStatusIn).First().ToString("D");
            }
            else if (curStatusIn.Count > 1)
            {
                _where_clause += "Status IN (";
                for (int i = 0; i < curStatusIn.Count; i++)
                {
                    if (i > 0)
                    {
                        _where_clause += ",";
                    }
                    _where_clause += curStatusIn[i].ToString("D");
                }
                _where_clause += ")";
            }

            _where_clause += ") ";

            // profile
            if (!string.IsNullOrWhiteSpace(curProfileIn))
            {
                _where_clause += string.Format("AND (AssignedProfileName = '{0}')", SqlEscape.Text(curProfileIn));
            }

            //filter
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                _where_clause += " AND (" + sqlFilter + ")";
            }

            // client Ids
            if (clientIds != null && clientIds.Any())
            {
                string newClientIds = "";
                foreach (int c in clientIds)
                {
                    if (!string.IsNullOrEmpty(newClientIds))
                        newClientIds += ",";
                    newClientIds += c.ToString();
                }

                _where_clause += " AND (ClientId in (" + newClientIds + ") ";
                _where_clause += "OR ClientId IS NULL";
                _where_clause += ")";
            }

            // userFilter
            if (userFilter != null && userFilter.Any())
            {
                // Escaped names are joined with ',' so that the ('...') wrapper yields a quoted
                // list: a and b give ('a','b').
                var newUserFilter = "";
                foreach (var userName in userFilter)
                {
                    if (!string.IsNullOrEmpty(newUserFilter))
                        newUserFilter += "','";
                    newUserFilter += SqlEscape.Text(userName);
                }

                // if no admin and no user name is set: show only unassigned documents
                if (userFilter.Count > 1 && userFilter.FirstOrDefault() == "")
                {
                    // Trace for ["", "a"]: the loop gives a, this line adds ',' and the test
                    // becomes AssignedUser in ('a','').
                    newUserFilter += "','";
                }
                // if user doesn't have any right:
                // show no documents
                else if(userFilter.Count == 1 && userFilter.FirstOrDefault() == "")
                {
                    // The resulting test is AssignedUser in ('') plus the NULL and empty checks,
                    // so only rows without an assigned user pass.
                    newUserFilter = "";
                }
                _where_clause += " AND (AssignedUser in ('" + newUserFilter + "') OR AssignedUser IS NULL OR AssignedUser = '')";
            }

            // Sort order
            if (!string.IsNullOrEmpty(sqlOrder))
            {
                // The trailing comma slots the extra keys in before CreationTime: Name gives ORDER
                // BY Prio1, Prio2, Name, CreationTime.
                sqlOrder += ",";
            }

            if (orderByExportCheckTimestampOnly)
            {
                // The ORDER BY sits inside the subquery, where Top(1) uses it to decide which row
                // is claimed; the last parenthesis closes the Id in (.
                _where_clause += " ORDER BY ExportCheckTimestamp ASC )";
            }
            else
            {
                _where_clause += " ORDER BY Prio1, Prio2, " + sqlOrder + " CreationTime )";
            }
        }
    }
}
