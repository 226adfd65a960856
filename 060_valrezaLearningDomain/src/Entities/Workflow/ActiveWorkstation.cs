using System;

namespace valreza.Learning.Domain.Entities.Workflow
{
    /// <summary>
    /// A workstation that reported in, with the processing step it works on.
    /// </summary>
    [Serializable]
    public class ActiveWorkstation : EntityBase
    {
        public virtual int InternalId { get; set; }
        public virtual string ComputerName { get; set; }
        public virtual int WorkstationId { get; set; }
        public virtual int ProcessingStep { get; set; }
    }
}
