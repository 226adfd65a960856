/*
 * Holds the outcome of checking one field's training input. This is a reaction kind, a message id
 * that GetMessage turns into a German user text, and the user's answer. It also keeps a snapshot
 * of the field's training flags, taken from FieldElementData when the reaction is built.
 */
using valreza.Learning.Domain.ValueObjects.Training;

namespace valreza.Learning.Core.Services.Training
{
    /// <summary>
    /// How training reacts to one field's training input.
    /// </summary>
    public enum StatusReaction
    {
        None,
        Green,
        Message,
        Warning,
        UserChoice,
        Break,
        NixObjectToCheck
    }

    /// <summary>
    /// Why a <see cref="LearningStatusReaction"/> was given.
    /// </summary>
    public enum LearningStatusMessageId
    {
        None,
        NoRuleExits,
        NoFormatMatching,
        FormatConflict,
        NoCorrectSpecialFormatMatched
    }

    /// <summary>
    /// The user's answer to a reaction that asks for a choice.
    /// </summary>
    public enum LearningUserReaction
    {
        None,
        Ok,
        Cancel
    }

    /// <summary>
    /// The state of one field's training input that a reaction refers to.
    /// </summary>
    public class LearningStatusInformation
    {
        public int FieldId { get; set; }
        public bool DoTraining { get; set; }
        public bool NotTrainable { get; set; }
        public bool RecognitionError { get; set; }
        public bool NotOnDocument { get; set; }
    }

    /// <summary>
    /// Result of <see cref="LearningStatusManagement.GetReactionForLearningInput"/> for one field.
    /// </summary>
    public class LearningStatusReaction
    {
        /// <summary>
        /// Field name used by GetDetailMessage; it falls back to Fieldname when DisplayName is null
        /// or empty.
        /// </summary>
        private readonly string _fieldName;

        public LearningStatusReaction(FieldElementData fieldElementData)
        {
            _fieldName = string.IsNullOrEmpty(fieldElementData.DisplayName) ? fieldElementData.Fieldname : fieldElementData.DisplayName;
            // The id and flags are copied as values at construction, so later changes to the
            // FieldElementData are not seen through StatusInformation.
            StatusInformation = new LearningStatusInformation
            {
                FieldId = fieldElementData.FieldId,
                DoTraining = fieldElementData.DoTraining,
                NotTrainable = fieldElementData.NotTrainable,
                RecognitionError = fieldElementData.RecognitionError,
                NotOnDocument = fieldElementData.NotOnDocument
            };
        }

        /// <summary>
        /// Reaction, MessageId and UserReaction start at None, the first and zero member of each
        /// enum, until a caller sets them.
        /// </summary>
        public StatusReaction Reaction { get; set; }

        public LearningStatusMessageId MessageId { get; set; }

        public LearningUserReaction UserReaction { get; set; }

        public LearningStatusInformation StatusInformation { get; private set; }

        public string GetMessage()
        {
            // MessageId None, or any value not listed, yields an empty string.
            switch (MessageId)
            {
                case LearningStatusMessageId.NoRuleExits:
                    return "Es existiert keine Regel, auf die gelernt werden kann.";
                case LearningStatusMessageId.NoFormatMatching:
                    return "Der Wert passt zu keinem Format.";
                case LearningStatusMessageId.FormatConflict:
                    return "Der Wert passt zu mehreren Formaten.";
                case LearningStatusMessageId.NoCorrectSpecialFormatMatched:
                    return "Der Wert passt nicht zum Spezialformat.";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Example: field "Betrag" with FormatConflict gives "Betrag: Der Wert passt zu mehreren
        /// Formaten." With MessageId None the result is only the name, a colon and a space.
        /// </summary>
        public string GetDetailMessage()
        {
            return string.Format("{0}: {1}", _fieldName, GetMessage());
        }
    }
}
