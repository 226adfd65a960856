/*
 * Exposes one service call, RunConversation, which takes no arguments and returns nothing.
 */
using valreza.AF.Core.Services;

namespace valreza.Learning.Core.IServices.Converter
{
    public interface IConversationService : IService
    {
        void RunConversation();
    }
}
