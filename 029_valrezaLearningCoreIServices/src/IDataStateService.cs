/*
 * Declares a count of the documents not yet completed.
 */
using valreza.AF.Core.Services;

namespace valreza.Learning.Core.IServices
{
    public interface IDataStateService : IService
    {
        int GetNumberOfNotCompletedDocuments();
    }
}
