using System;

namespace valreza.Learning.Domain.Entities.Tasks
{
    /// <summary>
    /// A scheduled task with its interval and the longest delay allowed.
    /// </summary>
    [Serializable]
    public class Task : EntityBase
    {
        public Task(int id)
        {
            Id = id;
        }

        public virtual string Name { get; set; }
        public virtual string Intervall { get; set; }
        public virtual TimeSpan MaxDelay { get; set; }
    }
}
