/*
 * Holds one field's recognition percentage, which SupplierStatisticResult averages into its
 * RecognitionPercent.
 */
namespace valreza.CaptureThis.Common.Supplier
{
    public class FieldStatisticResult
    {
        private decimal percent;

        public decimal Percent
        {
            get { return percent; }
            set { percent = value; }
        }
    }
}
