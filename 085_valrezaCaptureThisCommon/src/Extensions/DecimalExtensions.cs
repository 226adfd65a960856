/*
 * Sign and zero helpers for decimals and recognition results; each nullable overload passes null
 * through and otherwise delegates to the non-nullable one.
 */
namespace valreza.CaptureThis.Common.Extensions
{
	public static class DecimalExtensions
	{
		public static bool IsNullOrZero(this decimal? value)
		{
			return value == null || value.Value == 0m;
		}

		/// <summary>
		/// True without a result or value, or when the internal value is a number equal to zero.
		/// </summary>
		public static bool IsNullOrZero(this valreza.CaptureThis.Common.Recognition.ISimpleRecognitionResult result)
		{
			// A null result or a null InternalValue counts as zero; a value that cannot be
			// converted, such as non-numeric text, gives false rather than true.
			if (result?.InternalValue == null) return true;
			try
			{
				return System.Convert.ToDecimal(result.InternalValue, System.Globalization.CultureInfo.InvariantCulture) == 0m;
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		public static decimal? ToPositive(this decimal? value)
		{
			if (value.HasValue)
			{
				value = value.Value.ToPositive();
			}

			return value;
		}

		public static decimal ToPositive(this decimal value)
		{
			if (value < 0M)
			{
				return value * (-1);
			}

			return value;
		}

		public static decimal? ToNegative(this decimal? value)
		{
			if (value.HasValue)
			{
				value = value.Value.ToNegative();
			}

			return value;
		}

		public static decimal ToNegative(this decimal value)
		{
			// Zero and negatives are returned unchanged, so -3 stays -3 and 3 becomes -3;
			// ToPositive mirrors this for negatives.
			if (value > 0M)
			{
				return value * (-1);
			}

			return value;
		}

	}
}
