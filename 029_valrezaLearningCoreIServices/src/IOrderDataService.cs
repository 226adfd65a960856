/*
 * Declares one operation that fills positions on the current RecognitionDocument by order number.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices
{
    public interface IOrderDataService : IService
    {
        void FillPositionsByOrderNoFromERP(RecognitionDocument currentDocument);
    }
}
