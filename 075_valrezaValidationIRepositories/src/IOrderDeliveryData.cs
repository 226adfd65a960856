/*
 * Declares the header members that DeliveryNoteData and OrderData both implement, so callers can
 * compare amounts, currency and sender on either type.
 */
namespace valreza.Validation.IRepositories
{
 public interface IOrderDeliveryData
 {
  string SenderNumber { get; set; }
  decimal? TotalAmountNet { get; set; }
  decimal? TotalAmountGross { get; set; }
  decimal? PackagingNet { get; set; }
  decimal? PackagingAndDeliveryNet { get; set; }
  decimal? DeliveryNet { get; set; }
  decimal? AmountOfGoodsNet { get; set; }
  string CurrencyCode { get; set; }
  string MandantNo { get; set; }
 }
}
