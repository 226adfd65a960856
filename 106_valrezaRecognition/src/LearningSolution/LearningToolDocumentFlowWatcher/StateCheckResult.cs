/*
 * Result of one check: the classification, which starts as Undefined, and whether the entry is
 * delayed.
 */
namespace valreza.Recognition.LearningSolution.LearningToolDocumentFlowWatcher
{
    internal class StateCheckResult
    {
        public StateCheckResultValue Value { get; set; } = StateCheckResultValue.Undefined;

        public bool IsDelayed { get; set; } = false;
    }
}
