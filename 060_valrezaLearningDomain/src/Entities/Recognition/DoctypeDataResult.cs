using System;

namespace valreza.Learning.Domain.Entities.Recognition
{
    /// <summary>
    /// A learned field of a fingerprint together with the document type it was learned for.
    /// </summary>
    [Serializable]
    public class DoctypeDataResult
    {
        public int DoctypeId { get; set; }
        public int LearningFieldId { get; set; }
    }
}
