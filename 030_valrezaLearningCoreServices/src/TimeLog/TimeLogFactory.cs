/*
 * Builds time log entries tagged with an archive id, the local time and the current user's full
 * name. The archive id comes from a constructor, the ArchiveId setter or Setup, and must be
 * non-empty before Create is called.
 */
using System;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices.TimeLog;
using valreza.Learning.Domain.Entities.TimeLog;

namespace valreza.Learning.Core.Services.TimeLog
{
    public class TimeLogFactory : ITimeLogFactory
    {
        private string _archiveId;
        public string ArchiveId
        {
            get { return _archiveId; }
            set { _archiveId = value; }
        }

        public TimeLogFactory()
            : this("")
        {
        }

        public TimeLogFactory(string archiveId)
        {
            _archiveId = archiveId;
        }

        /// <summary>
        /// Throws OperationCanceledException when the archive id is null or empty, which is the
        /// case after the parameterless constructor; each call stamps a new entry with
        /// DateTime.Now, which is local time rather than UTC.
        /// </summary>
        public TimeLogEntry Create(TimeLogActionType actionType)
        {
            if (String.IsNullOrEmpty(_archiveId))
                throw new OperationCanceledException("Use Setup first!");

            var entry = new TimeLogEntry();
            entry.ActionType = actionType;
            entry.TimeStamp = DateTime.Now;
            entry.ArchiveId = _archiveId;
            entry.UserName = EnvironmentTools.FullUserName;
            return entry;   
        }

        public ITimeLogFactory Setup(string archiveId)
        {
            _archiveId = archiveId;
            return this;
        }
    }
}
