/*
 * Recognition object that reports a boolean outcome for one OCR item.
 */
namespace valreza.Recognition.CodeAnalyzer
{
	using valreza.AF.Common.PageOcr;

	public interface ICodeAnalyzer : IRecognitionObject
	{
		bool GetResults(OcrItem item);
	}
}
