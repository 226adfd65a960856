/*
 * Five outcomes of a state check; Undefined is the default zero.
 */
namespace valreza.Recognition.LearningSolution.LearningToolDocumentFlowWatcher
{
	internal enum StateCheckResultValue
	{
		Undefined,
		Unchanged,
		Changed,
		Expired,
		Finished
	}
}
