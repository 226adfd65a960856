/*
 * Holds the header values of one delivery note as nullable properties, with an optional link to
 * the ValueRow they came from. It implements IOrderDeliveryData, so delivery notes and orders can
 * be handled through the same amount, currency, sender and MandantNo members.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.Validation.FactualCheck;

namespace valreza.Validation.IRepositories
{
    public class DeliveryNoteData : OrderDeliveryData, IOrderDeliveryData
    {
        /// <summary>
        /// Chains to the ValueRow constructor with null, so ValueRow starts null until it is
        /// assigned.
        /// </summary>
        public DeliveryNoteData() : this(null) { }

        public DeliveryNoteData(ValueRow valueRow)
        {
            ValueRow = valueRow;
        }

        /// <summary>
        /// Key is its own stored value here. In OrderData it reads and writes OrderNumber, but here
        /// setting DeliveryNoteNumber leaves Key unchanged.
        /// </summary>
        public override string Key { get; set; }

        public string DeliveryNoteNumber { get; set; }
        public string MandantNo { get; set; }
        public string SenderNumber { get; set; }
        public string OrderNo { get; set; }
        public decimal? TotalAmountNet { get; set; }
        public decimal? TotalAmountGross { get; set; }
        public decimal? AmountOfGoodsNet { get; set; }
        public decimal? DeliveryNet { get; set; }
        public decimal? PackagingNet { get; set; }
        public decimal? PackagingAndDeliveryNet { get; set; }
        public string CurrencyCode { get; set; }
        public bool? HasComplaint { get; set; }

        public IValueRow ValueRow { get; set; }

        public override string ToString()
        {
            return
                $"OrderNo {OrderNo}, DeliveryNoteNumber: {DeliveryNoteNumber}, SenderNumber: {SenderNumber}, TotalAmountNet: {TotalAmountNet}, TotalAmountGross: {TotalAmountGross} MandantNo: {MandantNo}, ";
        }
    }
}
