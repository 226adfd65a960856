/*
 * Declares storage for time-log entries: adding one, reading those in a date range that match a
 * list of action types, and removing old ones.
 */
using valreza.Learning.Domain.Entities.TimeLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Data.IRepositories.TimeLog
{
    public interface ITimeLogRepository : valreza.AF.Data.Repositories.IRepository
    {
        void Insert(TimeLogEntry timeLogEntry);

        List<TimeLogEntry> GetTimeLogEntries(DateTime from, DateTime to, List<TimeLogActionType> actionTypes);

        /// <summary>
        /// Removes entries dated before the given cut-off.
        /// </summary>
        void CleanTimeLogEntries(DateTime deleteOlderThanDateTime);
    }
}
