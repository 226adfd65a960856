/*
 * Implements IStationConfigRepository in the web data layer on top of RepositoryBase. Its single
 * lookup, GetWorkflowStationConfigData, throws NotImplementedException for any workflow id, so no
 * station configuration is ever returned.
 */
using System;
using System.Data.SqlClient;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Workflow.Core.Domain;

namespace valreza.Learning.Data.Repositories.Web.WorkflowObservation
    {
    public partial class StationConfigRepositoryWeb : RepositoryBase, IStationConfigRepository
        {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DoctypeRepositoryWeb));

        private readonly object _thisLock = new object();

        public StationConfigRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
            {}

        public WorkflowFullConfigData GetWorkflowStationConfigData(string wfid)
        {
            throw new NotImplementedException();
        }
        }
    }
