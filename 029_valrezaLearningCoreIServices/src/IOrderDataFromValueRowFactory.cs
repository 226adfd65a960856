/*
 * Declares how one IValueRow is turned into either OrderData or OrderPositionData.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation.FactualCheck;

namespace valreza.Learning.Core.IServices
{
    public interface IOrderDataFromValueRowFactory
    {
        OrderData CreateOrderDataFromValueRow(IValueRow valueRow);
        OrderPositionData CreateOrderPositionDataFromValueRow(IValueRow valueRow);
    }
}
