/*
 * Stores learning cache pages and retrieves one by its file name and page number.
 */
namespace valreza.DocumentClassifier.ManagerKlassen.LearningCache
{
    public interface ILearningCacheCommunication
    {
        void AddLearningCachePage(LearningCachePage page);

        LearningCachePage GetLearningCachePage(string fileName, int page);
    }
}
