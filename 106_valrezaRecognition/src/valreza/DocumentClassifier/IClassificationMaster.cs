/*
 * Classifies a document given as a multi-page OCR reader or a string; LoadMatrix takes a matrix
 * file, optionally with a settings file.
 */
namespace valreza.DocumentClassifier
{
	using valreza.AF.Common.PageOcr;
	using valreza.CaptureThis.Common.Classification;

	public interface IClassificationMaster
	{
		IClassificationResult Classify(MultiPageResultReader document);

		IClassificationResult Classify(string document);


		void LoadMatrix(string matrixFile, string settingsFile);

		void LoadMatrix(string matrixFile);
	}
}
