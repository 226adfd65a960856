namespace valreza.Learning.Domain.Validation.FactualCheck
{
    /// <summary>
    /// Base class for order and delivery note head data which comes from ERP-system
    /// </summary>
    public abstract class OrderDeliveryData : HeadDataFromERP
    {
    }
}
