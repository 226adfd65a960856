/*
 * Pairs an OCR item with a decimal amount in a mutable holder whose text form is only the amount.
 */
using valreza.AF.Common.PageOcr;

namespace valreza.Recognition.LineItems.LineItemRules
{
    public class ItemAmountCombination
    {
        OcrItem item;

        decimal value;

        public ItemAmountCombination(OcrItem item, decimal value)
        {
            this.item = item;
            this.value = value;
        }

        public OcrItem Item
        {
            get { return item; }
            set { item = value; }
        }

        public decimal Value
        {
            get { return value; }
            // The setter's implicit value parameter hides the field, so this.value is needed to
            // assign the field.
            set { this.value = value; }
        }

        public override string ToString()
        {
            // Concatenation formats the decimal with the current culture and keeps its scale, so
            // 12.50m prints as "12.50".
            return value + "";
        }
    }
}
