using System.Collections.Generic;
using valreza.AF.Common.PageOcr;

namespace valreza.Recognition.LineAnalyzer
{
	public interface ILineAnalyzer : IRecognitionObject
	{
		/// <summary>
		/// Analyzes the given lines and trys to divide the lines into the given categories.
		/// </summary>
		/// <param name="lines">The lines.</param>
		/// <returns></returns>
		bool Analyze(List<OcrLine> lines);
	}
}
