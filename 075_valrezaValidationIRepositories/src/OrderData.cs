/*
 * Holds the header values of one order with an optional ValueRow reference. It implements
 * IOrderDeliveryData with the same amount, currency, sender and MandantNo members as
 * DeliveryNoteData, and adds GoodsBooked and one Ansprechpartner field.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.Validation.FactualCheck;

namespace valreza.Validation.IRepositories
{
    public class OrderData : OrderDeliveryData, IOrderDeliveryData
    {
        /// <summary>
        /// Passes null on, leaving ValueRow unset.
        /// </summary>
        public OrderData() : this(null) { }

        public OrderData(ValueRow valueRow)
        {
            ValueRow = valueRow;
        }

        public string OrderNumber { get; set; }
        public string SenderNumber { get; set; }
        public decimal? TotalAmountNet { get; set; }
        public decimal? TotalAmountGross { get; set; }
        public bool? GoodsBooked { get; set; }

        public decimal? PackagingNet { get; set; }

        public decimal? PackagingAndDeliveryNet { get; set; }

        public decimal? DeliveryNet { get; set; }

        public decimal? AmountOfGoodsNet { get; set; }

        public string CurrencyCode { get; set; }

        public string MandantNo { get; set; }

        public string Ansprechpartner1 { get; set; }

        public IValueRow ValueRow { get; set; }

        public override string ToString()
        {
            return $"OrderNumber: {OrderNumber}, SenderNumber: {SenderNumber}, TotalAmountNet: {TotalAmountNet}, TotalAmountGross: {TotalAmountGross}";
        }
        /// <summary>
        /// Key is an alias for OrderNumber. Setting Key to "A-1" sets OrderNumber to "A-1", and
        /// changing OrderNumber changes what Key returns.
        /// </summary>
        public override string Key
        {
            get => OrderNumber;
            set => OrderNumber = value;
        }
    }
}
