/*
 * Classifies line-item column types. The extension method answers true for the five column types
 * that hold amounts or quantities, and false for every other value.
 */
namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    public static class FieldtypeExtensions
    {
        /// <summary>
        /// Gibt an, ob der Spaltentyp einen Betrag oder eine Menge enthält.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsAmountType(this LineItemColumnType type)
        {
            switch (type)
            {
                case LineItemColumnType.Amount:
                    return true;
                case LineItemColumnType.Discount:
                    return true;
                case LineItemColumnType.Quantity:
                    return true;
                case LineItemColumnType.TotalPrice:
                    return true;
                case LineItemColumnType.UnitPrice:
                    return true;
                // Every column type not listed above falls through to here and counts as
                // non-amount.
                default:
                    return false;
            }
        }
    }
}
