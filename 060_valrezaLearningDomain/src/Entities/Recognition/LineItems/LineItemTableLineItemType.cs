namespace valreza.Learning.Domain.Entities.Recognition.LineItems
{
    /// <summary>
    /// Mapping LineItemTable - LineItemType
    /// </summary>
    public class LineItemTableLineItemType : EntityBase
    {
        #region Properties

        /// <summary>
        /// LineItemTable-ID
        /// </summary>
        public int LineItemTableId { get; set; }

        /// <summary>
        /// LineItemType-ID
        /// </summary>
        public int LineItemTypeId { get; set; }

        #endregion Properties
    }
}
