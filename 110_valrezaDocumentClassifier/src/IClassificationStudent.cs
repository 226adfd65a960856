/*
 * Learning contract taking knowledge-base, classification-directory and doctype-configuration
 * paths in BeginLearning, alongside LearnDocuments, EndLearning and ForgetAll.
 */
namespace valreza.DocumentClassifier
{
    public interface IClassificationStudent
    {
        void BeginLearning(string knowledgebasePath, string classificationDirectory, string doctypeConfiguration);

        void EndLearning();

        void LearnDocuments();

        void ForgetAll();
    }
}
