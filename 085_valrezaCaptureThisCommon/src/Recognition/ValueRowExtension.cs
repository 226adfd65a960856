using valreza.CaptureThis.Common.Recognition;

namespace valreza.CaptureThis.Common.Recognition
{
    public static class ValueRowExtension
    {
        /// <summary>
        /// True when the row is missing or is only a dummy.
        /// </summary>
        public static bool IsNullOrDummy(this IValueRow valueRow)
        {
            return valueRow == null || valueRow.IsDummy;
        }
    }
}
