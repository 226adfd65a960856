/*
 * Extension and helper methods over ValidityState; Min and Max pick the lower or higher state by
 * the enum's underlying numeric order.
 */
namespace valreza.CaptureThis.Common.Recognition
{
	public static class ValidityStateAnalyzer
	{
		public static bool IsSafe(this ValidityState validityState)
		{
			return validityState == ValidityState.Valid || validityState == ValidityState.Valid;
		}

		public static ValidityState Min(ValidityState a, ValidityState b)
		{
            return a < b ? a : b;
		}

        public static ValidityState Max(ValidityState a, ValidityState b)
        {
            return a > b ? a : b;
        }
	}
}
