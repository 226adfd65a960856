using System;

namespace valreza.Learning.Domain.ValueObjects.Workflow
{
    /// <summary>
    /// Which documents of a supplier (or sender group) go back from the completion step to the
    /// recognition step.
    /// </summary>
    [Serializable]
    public class MoveDocumentsToRecognitionConfig
    {
        public int RecognitionStep { get; set; }
        public int CompletionStep { get; set; }
        public int ParentSenderGroupId { get; set; }
        public int SupplierId { get; set; }
        public bool MoveEmptySendersToo { get; set; }
    }
}
