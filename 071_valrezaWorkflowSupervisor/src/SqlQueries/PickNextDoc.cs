/*
 * Builds a SELECT of Id and Lock for documents a station may pick next, matching workflow, step,
 * lock limit, the station's Guid and allowed statuses, then optional filter, client and profile
 * clauses; rows are ordered by ExportCheckTimestamp alone or by Prio1, Prio2 and CreationTime.
 */
using valreza.Workflow.Core.Data;
using System;
using System.Collections.Generic;
using System.Linq;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// Picks next doc
    /// </summary>
    public class PickNextDoc : SqlStmtSELECTMsSql
    {
        public PickNextDoc(string workflow, string curProfileIn, int curStepIn,
                                  List<Workflow.Core.DocumentStatus> curStatusIn, int maxLoadedInstancesIn, List<int> clientIds, string sqlFilter, 
                                  Guid stationId, bool orderByExportCheckTimestampOnly, DateTime lastCheck
                                  ) : base()
        {
            _table_name = "Documents";

            _field_list = new string[] {
                " [Id], Lock "
            };

            _where_clause = "";

            if (orderByExportCheckTimestampOnly)
            {
                // The clause compares using CONVERT style 120; the fields are not zero padded and
                // fractions of a second are dropped, so 10:05:07.9 compares as 10:05:07.
                string lastCheckSQL = string.Format("{0}-{1}-{2} {3}:{4}:{5}", lastCheck.Year, lastCheck.Month, lastCheck.Day, lastCheck.Hour, lastCheck.Minute, lastCheck.Second);
                _where_clause = "(ExportCheckTimestamp <= CONVERT(DATETIME, '" + lastCheckSQL + "', 120) ) AND ";
            }

            // The lock test is inclusive: a limit of 2 admits rows whose Lock is 0, 1 or 2.
            _where_clause += string.Format(
                " (Workflow = '{0}') AND (NextStep = {1}) AND (Lock <= {2}) AND ActiveStationId = '{3}' AND (",
                SqlEscape.Text(workflow), curStepIn, maxLoadedInstancesIn, stationId);

            // Statuses go in as numbers via format D: one status gives Status = n, and several
            // give a list such as Status IN (1,4).
            if (curStatusIn.Count == 1)
            {
                _where_clause += "Status = " + curStatusIn.First().ToString("D");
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

            // Closes the group opened at the end of the format string, so the status test stays
            // together before later ANDs.
            _where_clause += ") ";

            //filter
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The parentheses keep any OR inside the filter from widening the earlier
                // conditions.
                _where_clause += " AND (" + sqlFilter + ")";
            }

            // client Ids
            if (clientIds != null && clientIds.Count > 0)
            {
                // Ids 3 and 7 give ClientId in (3,7); rows with no ClientId pass as well.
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

            // profile
            if (!string.IsNullOrEmpty(curProfileIn))
                _where_clause += string.Format("AND (AssignedProfileName = '{0}') ", SqlEscape.Text(curProfileIn));


            // Sort order
            if (orderByExportCheckTimestampOnly)
            {
                _orderby = " ExportCheckTimestamp ASC ";
            }
            else
            {
                _orderby = " Prio1, Prio2, CreationTime ";
            }
        }
    }
}
