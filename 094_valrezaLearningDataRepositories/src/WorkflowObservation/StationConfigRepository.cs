/*
 * Builds one WorkflowFullConfigData from every row of the WorkStations table, grouped by
 * processing step. GetWorkflowStationConfigData runs the query under an instance lock, and
 * GetConfigs turns each row into a WorkstationConfigData through CreateFromReader. The results are
 * then grouped into a dictionary keyed by ProcessingStep. The wfid argument is used only for
 * logging and as the result's Id; it does not filter the query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core;

namespace valreza.Learning.Data.Repositories.WorkflowObservation
{
    public class StationConfigRepository : RepositoryBase, IStationConfigRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(StationConfigRepository));
        /// <summary>
        /// This lock object belongs to one instance, so concurrent calls on the same repository run
        /// one at a time while separate instances do not block each other.
        /// </summary>
        private readonly object _thisLock = new object();
        public StationConfigRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        public WorkflowFullConfigData GetWorkflowStationConfigData(string wfid)
        {
            lock (_thisLock)
            {
                // Checking IsDebugEnabled first skips formatting the message when debug logging is
                // off.
                if (_log.IsDebugEnabled)
                    _log.DebugFormat("GetWorkflowConfigData({0})", wfid);

                WorkflowFullConfigData workflowFullConfigData = new WorkflowFullConfigData();

                Dictionary<int, List<WorkstationConfigData>> configDataByStep = new Dictionary<int, List<WorkstationConfigData>>();
                List<WorkstationConfigData> workflowConfigs = new List<WorkstationConfigData>();

                const string SELECT = "SELECT * FROM WorkStations ORDER BY ProcessingStep;";
                string sql = Database.AdjustSqlCommandForOracle(SELECT, DBConnection.Connection);

                try
                {
                    using (IDbCommand cmd = Statics.GetCommand(sql, this.DBConnection))
                    {
                        using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                        {
                            // get workstations
                            workflowConfigs = GetConfigs(reader);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }

                // group configs by processing step value
                foreach (WorkstationConfigData workstationConfigData in workflowConfigs)
                {
                    // The query orders by ProcessingStep and rows are added in reader order, so
                    // each step's list keeps that order. For rows with steps 1, 1, 2 the result is
                    // {1: [first, second], 2: [third]}, and steps without rows have no key.
                    if (!configDataByStep.ContainsKey(workstationConfigData.ProcessingStep))
                    {
                        configDataByStep.Add(workstationConfigData.ProcessingStep, new List<WorkstationConfigData>());
                    }

                    configDataByStep[workstationConfigData.ProcessingStep].Add(workstationConfigData);
                }

                workflowFullConfigData.Id = wfid;
                workflowFullConfigData.ProcessingConfigDataByStep = configDataByStep;

                return workflowFullConfigData;
            }
        }

        private List<WorkstationConfigData> GetConfigs(IDataReader reader)
        {
            List<WorkstationConfigData> configs = new List<WorkstationConfigData>();

            // Rows whose Type is empty come back as null and are skipped, so the list can be
            // shorter than the number of rows read.
            while (reader.Read())
            {
                WorkstationConfigData newWorkstationConfigData = CreateFromReader(reader);
                if (newWorkstationConfigData != null)
                {
                    configs.Add(newWorkstationConfigData);
                }
            }

            return configs;
        }

        /// <summary>
        /// Reads at most one row. It returns the mapping of the first row, or null when there is no
        /// row or when that first row has an empty Type.
        /// </summary>
        private WorkstationConfigData GetConfig(IDataReader reader)
        {
            while (reader.Read())
            {
                WorkstationConfigData newWorkstationConfigData = CreateFromReader(reader);
                return newWorkstationConfigData;
            }

            return null;
        }

        private WorkstationConfigData CreateFromReader(IDataReader reader)
        {
            WorkstationConfigData data = new WorkstationConfigData();

            //type must always be set
            var strType = reader.GetFromReader<string>("Type");

            // A row without a Type is discarded by returning null before any other column is read.
            if (string.IsNullOrEmpty(strType))
            {
                return null;
            }

            // Enum.Parse here is case-sensitive and throws on a name that is not a StationType2
            // member. Inside GetWorkflowStationConfigData that exception is logged and rethrown.
            data.Type = (StationType2)Enum.Parse(typeof(StationType2), strType);
            data.Id = reader.GetFromReader<string>("Id");
            data.Name = reader.GetFromReader<string>("Name");
            // ProcessingStep is read as an int because it becomes the grouping key, while Id is
            // read as a string.
            data.ProcessingStep = reader.GetFromReader<int>("ProcessingStep");
            data.Description = reader.GetFromReader<string>("Description");
            data.WorkflowId = reader.GetFromReader<string>("WorkflowId");
            data.Computer = reader.GetFromReader<string>("ComputerName");
            data.Url = reader.GetFromReader<string>("Url");
            data.Connection = reader.GetFromReader<string>("Connection");
            data.ServiceName = reader.GetFromReader<string>("ServiceName");
            data.StationType = reader.GetFromReader<string>("StationType");
            data.RoutingConfig = reader.GetFromReader<string>("RoutingConfig");
            data.CustomRouting = reader.GetFromReader<string>("CustomRouting");

            return data;
        }
    }
}
