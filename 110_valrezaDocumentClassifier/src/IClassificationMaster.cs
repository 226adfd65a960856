/*
 * Classifies either an OCR multi-page result or a document given as a string. It also loads a
 * matrix file, with or without a separate settings file.
 */
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Classification;

namespace valreza.DocumentClassifier
{
    public interface IClassificationMaster
    {
        IClassificationResult Classify(MultiPageResultReader document);

        IClassificationResult Classify(string document);

        void LoadMatrix(string matrixFile, string settingsFile);

        void LoadMatrix(string matrixFile);
    }
}
