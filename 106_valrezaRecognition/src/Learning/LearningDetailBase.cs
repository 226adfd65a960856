/*
 * Adds nothing to RecognitionObjectBase; LearningTrace.Initialize instantiates it as its trace
 * base.
 */
using valreza.AF.Common.Recognition;

using valreza.Recognition;

namespace valreza.Recognition.Learning
{
	public class LearningDetailBase : RecognitionObjectBase
	{
	}
}
