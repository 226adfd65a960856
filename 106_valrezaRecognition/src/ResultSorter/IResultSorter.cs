/*
 * Sorts a jagged array of recognition result groups and improves a single group; points,
 * multiplier, normalization, success and improvement are carried as properties.
 */
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.ResultSorter
{
	public interface IResultSorter : IRecognitionObject
	{
		RecognitionResult[][] SortResults(RecognitionResult[][] resultsArray);

		int Points { get; set; }
		int PointMultiplicator { get; set; }
		bool ImproveAndNormalize { get; set; }
		bool Succeed { get; set; }
		object Improvement { get; set; }
		ImprovementResult Improve(RecognitionResult[] result);
	}
}
