/*
 * Declares running the custom settings for one event and processing step on a document, returning
 * a CustomSettingReaction.
 */
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices
{
    public interface ICustomSettingProcessor: IService
    {
        CustomSettingReaction RunCustomSettings(string eventName, int processingStep, DocumentContainer documentContainer);
    }
}
