using System;

namespace valreza.Learning.Domain.Entities.QA
{
    [Serializable]
    public class CompletionAndTrainingSettingContainer
    {
        /// <summary>
        /// Behaviour of the field's value lists in completion (bitmask).
        /// </summary>
        public ValueListBehavior ValueListBehavior { get; set; }
    }
}
