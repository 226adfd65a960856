/*
 * Holds one line item of a delivery note as plain properties, with an optional ValueRow reference.
 * It carries identifiers linking the item to its note, order and sender, nullable decimal amounts
 * and quantity, and posting fields.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Validation.IRepositories
{
 public class DeliveryPositionData
 {
  /// <summary>
  /// Passes null to the other constructor, leaving ValueRow unset.
  /// </summary>
  public DeliveryPositionData() : this(null) { }

  public DeliveryPositionData(ValueRow valueRow)
  {
    ValueRow = valueRow;
  }

  public string PositionId { get; set; }
  public string PositionNumber { get; set; }

  public string DeliveryNoteNumber { get; set; }

  public string OrderNumber { get; set; }

  public string Sender { get; set; }

  /// <summary>
  /// TotalNet is stored apart from TotalPriceNet, and nothing here derives one from the other.
  /// </summary>
  public decimal? TotalNet { get; set; }

  public string Description { get; set; }

  public decimal? Quantity { get; set; }
  public decimal? TotalPriceNet { get; set; }
  public decimal? TotalPriceGross { get; set; }
  public string WKZ { get; set; }
  public string ExternalClientNo { get; set; }
  public string TaxRateKey { get; set; }
  public string PostingAccount { get; set; }
  public string CostCentre { get; set; }
  public string CostObject { get; set; }
  public string Project { get; set; }
  public string ArticleNo1 { get; set; }
  public string ArticleNo2 { get; set; }
  public string ArticleNo3 { get; set; }
  public string PostingText { get; set; }

  public IValueRow ValueRow { get; set; }

   /// <summary>
   /// Prints only the identifiers and the two price totals; a null amount appears as empty text.
   /// </summary>
   public override string ToString()
  {
    return $"PositionId: {PositionId}, PositionNumber: {PositionNumber}, DeliveryNoteNumber: {DeliveryNoteNumber}, OrderNumber: {OrderNumber}, TotalPriceNet: {TotalPriceNet}, TotalPriceGross: {TotalPriceGross}";
  }
}
}
