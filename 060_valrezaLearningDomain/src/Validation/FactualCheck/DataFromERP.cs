namespace valreza.Learning.Domain.Validation.FactualCheck
{
    /// <summary>
    /// Base class for required data which comes from ERP-system
    /// </summary>
    public abstract class DataFromERP
    {
        #region Properties
        /// <summary>
        /// Defines the property which represents the key for this data
        /// </summary>
        public abstract string Key { get; set; }
        #endregion
    }
}
