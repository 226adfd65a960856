using System;
using System.Collections.Generic;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Domain.ValueObjects.Training.FieldConflict
{
    /// <summary>
    /// Kinds of conflict between the trained keyword rules of one field.
    /// </summary>
    public enum FieldConflictCategory
    {
        None,
        MultipleKeywords,
        SameKeywordOtherValueRegion
    }

    /// <summary>
    /// One rule that takes part in a conflict, with the text shown to the user.
    /// </summary>
    [Serializable]
    public class RuleConflictInfo
    {
        public FieldConflictCategory ErrorCategory { get; set; }
        public string ErrorCategoryDisplayText { get; set; }
        public string HintForUser { get; set; }
        public string Message { get; set; }
        public string Keyword { get; set; }
        public int LearningFieldId { get; set; }
        public LearningField LearningField { get; set; }
    }

    /// <summary>
    /// The conflicting rules of one field.
    /// </summary>
    [Serializable]
    public class RuleConflictsForField
    {
        public string InternalNameOfField { get; set; }
        public Field Field { get; set; }
        public List<RuleConflictInfo> RuleConflictInfos { get; set; } = new List<RuleConflictInfo>();
    }

    /// <summary>
    /// Thrown by the field conflict check with every conflicting field, keyed by internal field name.
    /// </summary>
    public class FieldTrainingConflictException : ExceptionBase
    {
        public FieldTrainingConflictException(string caption, string message, ExceptionHandlingDefaultActions defaultAction)
            : base(message, null, defaultAction)
        {
            Caption = caption;
        }

        public string Caption { get; private set; }

        public Dictionary<string, RuleConflictsForField> RuleConflictsPerInternalNameOFields { get; set; } = new Dictionary<string, RuleConflictsForField>();
    }
}
