/*
 * Writes time log entries and reads them back by date range and action type. Each call opens its
 * own unit of work from ServiceBase and gets the repository from RepositoryFactory. Errors are
 * logged and rethrown, so callers still receive the original exception.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices.TimeLog;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories.TimeLog;
using valreza.Learning.Domain.Entities.TimeLog;

namespace valreza.Learning.Core.Services.TimeLog
{
    public class TimeLogService : ServiceBase.ServiceBase, ITimeLogService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TimeLogService));

        public void TryInsert(TimeLogEntry timeLogEntry, bool helpImprove, bool forceInsert)
        {
            if (timeLogEntry == null) throw new ArgumentNullException("timeLogEntry");

            // An entry is stored only when helpImprove or forceInsert is true: (false, true)
            // inserts and (false, false) returns without writing. The null check runs first, so a
            // null entry throws even when nothing would be stored.
            if (!helpImprove && !forceInsert)
            {
                return;
            }

            Insert(timeLogEntry);
        }

        public void Insert(TimeLogEntry timeLogEntry)
        {
            if (timeLogEntry == null) throw new ArgumentNullException("timeLogEntry");

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<ITimeLogRepository>(uow);
                    repo.Insert(timeLogEntry);
                    // Commit runs only after the repository insert returns; if the insert throws,
                    // Commit is skipped and the exception goes to the catch below.
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<TimeLogEntry> GetTimeLogEntries(DateTime from, DateTime to, List<TimeLogActionType> actionTypes)
        {
            if (actionTypes == null) throw new ArgumentNullException("actionTypes");

            try
            {
                // A read-only unit of work serves this query, and Commit is still called before
                // the repository's list is returned.
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    var repo = RepositoryFactory.Get<ITimeLogRepository>(uow);
                    var result = repo.GetTimeLogEntries(from, to, actionTypes);
                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
    }
}
