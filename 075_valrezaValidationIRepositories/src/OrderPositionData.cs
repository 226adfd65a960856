/*
 * Holds one line item of an order with a ValueRow reference. It carries identifiers, unit price,
 * quantity, net and gross totals, three article numbers, posting fields and GoodsBooked.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Validation.IRepositories
{
  public class OrderPositionData
  {
    /// <summary>
    /// This is the only constructor, so every instance must be created with a ValueRow argument,
    /// which may be null.
    /// </summary>
    public OrderPositionData(ValueRow valueRow)
    {
      ValueRow = valueRow;
    }

    public string ExternalClientNo { get; set; }
    public string PositionId { get; set; }
    /// <summary>
    /// PositionNumber has no storage of its own and reads and writes Bestellpositionsnummer, so the
    /// two always hold the same value.
    /// </summary>
    public string PositionNumber { get => Bestellpositionsnummer; set => Bestellpositionsnummer = value; }
    public string Bestellpositionsnummer { get; set; }
    public string OrderNumber { get; set; }

    public decimal? UnitPrice { get; set; }

    /// <summary>
    /// Totals are stored as given; nothing here multiplies UnitPrice by Quantity.
    /// </summary>
    public decimal? TotalPriceNet { get; set; }
    public decimal? TotalPriceGross { get; set; }
    public string WKZ { get; set; }
    public decimal? Quantity { get; set; }

    public string ArticleNumber1 { get; set; }

    public string ArticleNumber2 { get; set; }

    public string ArticleNumber3 { get; set; }

    public string Description { get; set; }
    public string TaxRateKey { get; set; }
    public string PostingAccount { get; set; }
    public string CostCentre { get; set; }
    public string CostObject { get; set; }
    public string Project { get; set; }
    public string PostingText { get; set; }

    public bool? GoodsBooked { get; set; }

    public IValueRow ValueRow { get; set; }

    public override string ToString()
    {
      return $"PositionNumber: {PositionId}, OrderNumber: {OrderNumber}, UnitPrice: {UnitPrice}, Quantity: {Quantity}";
    }
  }
}
