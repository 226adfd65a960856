/*
 * Implements ITimeLogRepository for the web-connected setup by dropping inserts. Insert returns
 * without storing anything, while cleaning and reading entries throw NotImplementedException.
 */
using System.Collections.Generic;
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories.TimeLog;
using valreza.Learning.Domain.Entities.TimeLog;

namespace valreza.Learning.Data.Repositories.Web
{
    public class TimeLogRepositoryWeb : RepositoryBase, ITimeLogRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TimeLogRepositoryWeb));

        public TimeLogRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #region Methods

        /// <summary>
        /// The entry is never read, so callers can log without an exception, even with a null
        /// argument.
        /// </summary>
        public void Insert(TimeLogEntry timeLogEntry)
        {
            //Intentionally transaction not possible in OfflineClient with Webservice
        }

        #endregion

        public void CleanTimeLogEntries(DateTime deleteOlderThanDateTime)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This throws for any time range or action types, so nothing passed to Insert could be
        /// read back through this class.
        /// </summary>
        public List<TimeLogEntry> GetTimeLogEntries(DateTime from, DateTime to, List<TimeLogActionType> actionTypes)
        {
            throw new NotImplementedException();
        }
    }
}
