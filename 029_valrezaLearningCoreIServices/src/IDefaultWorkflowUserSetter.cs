/*
 * Takes a RecognitionDocument and returns nothing, so its effect is a side effect.
 */
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices
{
    public interface IDefaultWorkflowUserSetter
    {
        void Set(RecognitionDocument document);
    }
}
