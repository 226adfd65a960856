/*
 * Internal contract with a single parameterless LearnUnsupervised method.
 */
namespace valreza.DocumentClassifier.UnsupervisedLearning
{
    interface ILearningUnsupervised
    {
        void LearnUnsupervised();
    }
}
