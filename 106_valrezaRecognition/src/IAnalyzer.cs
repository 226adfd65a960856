/*
 * Recognition object adding a parameterless boolean Analyze beside the inherited overload.
 */
namespace valreza.Recognition
{
	public interface IAnalyzer : IRecognitionObject
	{
		bool Analyze();
	}
}
