namespace valreza.Learning.Domain.Validation.FactualCheck
{
    /// <summary>
    /// Interface for all classes, which implements the access to the factual cheking order/delivery logic.
    /// </summary>
    /// <autosummary/>
    public interface IOrderDeliveryData
    {
        /// <summary>
        /// Holds the sender number used in the <see cref="FactualCheckProvider.OrderDeliveryMatches"/> method.
        /// </summary>
        string SenderNumber { get; set; }

        /// <summary>
        /// Holds the sender number used in the <see cref="FactualCheckProvider.OrderDeliveryMatches"/> method.
        /// </summary>
        string SenderNumber2 { get; set; }

        /// <summary>
        /// The total amount of the delivery net.
        /// </summary>
        decimal? TotalAmountNet { get; set; }

        /// <summary>
        /// The total amount of the delivery gross.
        /// </summary>
        decimal? TotalAmountGross { get; set; }

        /// <summary>
        /// Holds the packaging costs net.
        /// </summary>
        decimal? PackagingNet { get; set; }

        /// <summary>
        /// Holds the packaging and delivery costs net.
        /// </summary>
        decimal? PackagingAndDeliveryNet { get; set; }

        /// <summary>
        /// Holds the delivery costs net.
        /// </summary>
        decimal? DeliveryNet { get; set; }

        /// <summary>
        /// Holds the amount of goods net.
        /// </summary>
        decimal? AmountOfGoodsNet { get; set; }

        /// <summary>
        /// Hold the currency code.
        /// </summary>
        string CurrencyCode { get; set; }

        /// <summary>
        /// Holds the manadant number used in the <see cref="FactualCheckProvider.OrderDeliveryMatches"/> method.
        /// </summary>
        string MandantNo { get; set; }
    }
}
