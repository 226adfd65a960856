using System;

namespace valreza.Learning.Domain.Entities.Recognition
{
    /// <summary>
    /// A trained field: where keyword and value were found on a trained document.
    /// </summary>
    [Serializable]
    public class LearningField : FieldTableBase
    {
        /// <summary>
        /// True for the field that trains the doctype rather than a value.
        /// </summary>
        public bool IsDoctype { get; set; }
    }
}
