/*
 * Recognition object exposing a single parameterless boolean condition check.
 */
namespace valreza.Recognition.Conditions
{
	public interface ICondition : IRecognitionObject
	{
		bool CheckCondition();
	}
}
