using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.TimeLog;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.TimeLog
{
    /// <summary>
    /// Stores time log entries and reads them back.
    /// </summary>
    public interface ITimeLogService : IService
    {
        /// <summary>
        /// Inserts the <see cref="TimeLogEntry"/> if helpImprove is set to true, and if the insert was forced or if
        /// <see cref="DocumentContainer.HasErrorsInDataProcessing"/> is false
        /// </summary>
        /// <param name="timeLogEntry"></param>
        /// <param name="helpImprove"></param>
        /// <param name="forceInsert"></param>
        void TryInsert(TimeLogEntry timeLogEntry, bool helpImprove, bool forceInsert = false);

        /// <summary>
        /// When helpImprove is set this will only insert the <see cref="TimeLogEntry"/>
        /// </summary>
        /// <param name="timeLogEntry"></param>
        void Insert(TimeLogEntry timeLogEntry);

        /// <summary>
        /// Returns entries in the time range whose action type is in actionTypes.
        /// </summary>
        List<TimeLogEntry> GetTimeLogEntries(DateTime from, DateTime to, List<TimeLogActionType> actionTypes);
    }
}
