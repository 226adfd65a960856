/*
 * Builds a SELECT of the Name and Value columns from StationConfigSettings for every row of the
 * given station id, which is quote-escaped before it is placed in the filter.
 */
using valreza.Workflow.Core.Data;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// provides the query to get the the configuration for one station
    /// </summary>
    public class ReadConfigDataForStation : SqlStmtSELECTMsSql
    {
        public ReadConfigDataForStation(string stationIdIn) : base()
        {
            _table_name = " StationConfigSettings ";

            _field_list = new string[] {
                "Name", "Value"
            };

            _where_clause = string.Format(" StationId = '{0}' ", SqlEscape.Text(stationIdIn));
        }
    }
}
