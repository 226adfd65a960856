/*
 * Recognition object with four Improve overloads taking a result array, a list of arrays, one
 * result or nothing, each returning an ImprovementResult.
 */
namespace valreza.Recognition.Improvements
{
	using valreza.CaptureThis.Common.Recognition;

	public interface IImprove : IRecognitionObject
	{
		ImprovementResult Improve(RecognitionResult[] result);
		
		ImprovementResult Improve(System.Collections.Generic.List<RecognitionResult[]> result);
		
		ImprovementResult Improve(RecognitionResult result);

		ImprovementResult Improve();
	}
}
