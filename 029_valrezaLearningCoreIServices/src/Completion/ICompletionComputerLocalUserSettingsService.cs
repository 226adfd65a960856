/*
 * Loads local user completion settings by a string id and saves a settings object back through the
 * service framework.
 */
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Completion;

namespace valreza.Learning.Core.IServices.Completion
{
    public interface ICompletionComputerLocalUserSettingsService : IService
    {
        CompletionComputerLocalUserSettings Load(string id);
        void Save(CompletionComputerLocalUserSettings completionComputerLocalUserSettings);
    }
}
