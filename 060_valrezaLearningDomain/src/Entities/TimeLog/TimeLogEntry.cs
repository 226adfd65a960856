using System;

namespace valreza.Learning.Domain.Entities.TimeLog
{
    /// <summary>
    /// What a user did with a document and when.
    /// </summary>
    [Serializable]
    public class TimeLogEntry : EntityBase
    {
        public virtual string ArchiveId { get; set; }
        public virtual TimeLogActionType ActionType { get; set; }
        public virtual DateTime TimeStamp { get; set; }
        public virtual int UserId { get; set; }
        public virtual string UserName { get; set; }
        public virtual string Context { get; set; }
    }
}
