using System.Collections.Generic;

namespace valreza.Recognition.Learning
{
    /// <summary>
    /// A range of keyword qualities that ScriptCreator sorts learned keywords into.
    /// </summary>
    public class KeywordQualitySpan
    {
        public KeywordQualitySpan(int id, double lowerValue, double upperValue)
        {
            Id = id;
            LowerValue = lowerValue;
            UpperValue = upperValue;
        }

        public int Id { get; set; }
        public double LowerValue { get; set; }
        public double UpperValue { get; set; }
    }

    /// <summary>
    /// The learned keywords of one quality span.
    /// </summary>
    public class KeywordGroupManager
    {
        private readonly List<LearningFieldInternal> learningFields = new List<LearningFieldInternal>();

        public List<LearningFieldInternal> LearningFields
        {
            get { return learningFields; }
        }

        public void AddLearningField(LearningFieldInternal field)
        {
            learningFields.Add(field);
        }
    }

    /// <summary>
    /// The keywords of one field that were seen often enough to stand at a fixed position.
    /// </summary>
    public class FixedFieldContainer
    {
        private readonly List<LearningFieldInternal> fields = new List<LearningFieldInternal>();

        public string Fieldname { get; set; }

        public List<LearningFieldInternal> Fields
        {
            get { return fields; }
        }
    }
}
