/*
 * Extension helpers for value rows: picking the worst status row of an array and testing for a
 * missing or dummy row.
 */
using valreza.CaptureThis.Common.Recognition;

namespace valreza.CaptureThis.Common.Recognition
{
    public static class ValueRowExtension
    {
        /// <summary>
        /// The row with the worst check status (see <see cref="InternalNameSimpleCheckStatusMapper.GetWorst(System.Collections.Generic.ICollection{IValueRow})"/>).
        /// </summary>
        public static IValueRow GetWorst(this IValueRow[] valueRows)
        {
            return InternalNameSimpleCheckStatusMapper.GetWorst(valueRows);
        }

        /// <summary>
        /// True for null as well as for a row flagged IsDummy, so callers need no separate null
        /// check.
        /// </summary>
        public static bool IsNullOrDummy(this IValueRow valueRow)
        {
            return valueRow == null || valueRow.IsDummy;
        }
    }
}
