/*
 * Exchanges completion data: GetCompletionData fills a container passed by ref, and WriteBack
 * takes the completed container.
 */
using valreza.CompletionV2.Common.Container;

namespace valreza.Learning.Core.IServices.Completion
{
    public interface ICompletionContainerService
    {
        CommonCompletionData GetCommonCompletionData();
        void GetCompletionData(ref ToCompleteDataContainer container);
        void WriteBack(CompletedDataContainer container);
    }
}
