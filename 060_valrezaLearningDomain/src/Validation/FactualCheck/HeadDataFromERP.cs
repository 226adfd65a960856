namespace valreza.Learning.Domain.Validation.FactualCheck
{
    /// <summary>
    /// Base class for required data which comes from ERP-system
    /// </summary>
    public abstract class HeadDataFromERP : DataFromERP
    {
    }
}
