/*
 * Builds a SELECT of the Id column from WorkStations where Name equals the given name; the
 * brackets quote the column names and the name is quote-escaped.
 */
using valreza.Workflow.Core.Data;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// gets the Id of a workstation given by it's name
    /// </summary>
    public class GetWorkstationIdByName : SqlStmtSELECTMsSql
    {
        public GetWorkstationIdByName(string stationNameIn) : base()
        {
            _table_name = " WorkStations ";

            _field_list = new string[] {
                " [Id] "
            };

            _where_clause = string.Format(" [Name] = '{0}' ", SqlEscape.Text(stationNameIn));

        }
    }
}
