/*
 * Repository contract to Load CompletionComputerLocalUserSettings by string id and Save them back;
 * the interface declares no Dispose.
 */
using valreza.CaptureThis.Common.Completion;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    public interface ICompletionComputerLocalUserSettingsRepository : IRepository {
        CompletionComputerLocalUserSettings Load(string id);
        void Save(CompletionComputerLocalUserSettings completionComputerLocalUserSettings);
    }
}
