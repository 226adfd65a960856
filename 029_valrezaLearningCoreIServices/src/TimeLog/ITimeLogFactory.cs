using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.TimeLog;
using System;

namespace valreza.Learning.Core.IServices.TimeLog
{
    /// <summary>
    /// Creates time log entries for one document, tied to its archive id.
    /// </summary>
    public interface ITimeLogFactory
    {
        /// <summary>
        /// Current archiveId of <see cref="valreza.Workflow.Core.DocumentContainer"/>.
        /// </summary>
        string ArchiveId { get; set; }

        /// <summary>
        /// Create a time log with additional information.
        /// </summary>
        /// <param name="actionType">The <see cref="TimeLogActionType"/>.</param>
        TimeLogEntry Create(TimeLogActionType actionType);

        /// <summary>
        /// Sets the archive id and returns the factory so calls can be chained.
        /// </summary>
        ITimeLogFactory Setup(String currentArchiveId);
    }
}
