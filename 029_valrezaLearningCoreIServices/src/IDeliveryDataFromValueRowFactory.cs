/*
 * Builds delivery-note data and delivery-position data from the same IValueRow input, with one
 * method per result type.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation.FactualCheck;

namespace valreza.Learning.Core.IServices
{
    public interface IDeliveryDataFromValueRowFactory
    {
        DeliveryNoteData CreateDeliveryDataFromValueRow(IValueRow valueRow);
        DeliveryPositionData CreateDeliveryPositionDataFromValueRow(IValueRow valueRow);
    }
}
