using System;

namespace valreza.Learning.Domain.Entities.Tasks
{
    /// <summary>
    /// One run of a task, from start to stop.
    /// </summary>
    [Serializable]
    public class TaskProtokoll : EntityBase
    {
        public TaskProtokoll(int id)
        {
            Id = id;
        }

        public virtual int TaskId { get; set; }
        public virtual DateTime StartDate { get; set; }
        public virtual DateTime StopDate { get; set; }
    }
}
