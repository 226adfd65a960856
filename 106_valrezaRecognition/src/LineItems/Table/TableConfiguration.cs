using System;

namespace valreza.Recognition.Learning.Table
{
    /// <summary>
    /// Settings of a line item table, stored serialized in TableConfig: which columns the amount
    /// validation and the creation of missing totals use.
    /// </summary>
    [Serializable]
    public class TableConfiguration
    {
        /// <summary>
        /// The rows are validated by their amounts (column sum and price calculation)
        /// </summary>
        public bool AmountValidation { get; set; }

        public AmountValidationConfiguration AmountValidationConfig { get; set; }

        /// <summary>
        /// Missing totals of a row are calculated
        /// </summary>
        public bool CreateTotal { get; set; }

        public TotalCreationConfiguration TotalCreationConfiguration { get; set; }
    }

    /// <summary>
    /// Columns and field of the amount validation of a table
    /// </summary>
    [Serializable]
    public class AmountValidationConfiguration
    {
        public string QuantityColumn { get; set; }

        public string UnitPriceColumn { get; set; }

        public string TotalPriceColumn { get; set; }

        public string DiscountColumn { get; set; }

        /// <summary>
        /// The document field that the sum of the total prices must match
        /// </summary>
        public string NetAmountField { get; set; }
    }

    /// <summary>
    /// Columns from which a missing total is calculated
    /// </summary>
    [Serializable]
    public class TotalCreationConfiguration
    {
        public string TotalColumn { get; set; }

        public string NetColumn { get; set; }
    }
}
