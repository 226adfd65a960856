/*
 * Builds a SELECT of the configuration columns of the WorkStations table, optionally filtered to
 * one workflow or station name.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.Workflow.Core.Data;

namespace valreza.Workflow.Supervisor.SqlQueries
{
    public class ReadWorkstationData : SqlStmtSELECT
    {
        public ReadWorkstationData(string wfid = "")
        {
            _table_name = "WorkStations";

            _field_list            = new string[]
                                     {
                                         " Id "
                                         , " Name "
                                         , " Description "
                                         , " ProcessingStep "
                                         , " WorkflowId "
                                         , " StationType "
                                         , " ComputerName "
                                         , " Url "
                                         , " Connection "
                                         , " ServiceName "
                                         , " Type "
                                         , " RoutingConfig "
                                         , " CustomRouting "
                                     };

            // An empty or omitted wfid adds no filter, so every workstation is read; otherwise the
            // one value, with single quotes doubled, is matched against both WorkflowId and Name.
            if (!String.IsNullOrEmpty(wfid))
            {
                _where_clause = string.Format(" ( WorkflowId = '{0}' ) OR ( Name = '{0}' ) ", wfid.Replace("'", "''"));
            }

            // Rows come back grouped by ProcessingStep, and Id breaks ties between stations of the
            // same step.
            _orderby = " ProcessingStep, Id " ;
        }
    }
}
