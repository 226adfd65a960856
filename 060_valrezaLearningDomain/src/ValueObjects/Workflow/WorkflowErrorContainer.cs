using System;

namespace valreza.Learning.Domain.ValueObjects.Workflow
{
    /// <summary>
    /// A workflow error handed to the programmability error handler.
    /// </summary>
    [Serializable]
    public class WorkflowErrorContainer
    {
        public string ArchiveId { get; set; }
        public Exception Exception { get; set; }
    }
}
