namespace valreza.CaptureThis.Common.Extensions
{
	public static class DecimalExtensions
	{
		/// <summary>
		/// Null stays null. Zero and positive values come back unchanged.
		/// </summary>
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

		/// <summary>
		/// Zero stays zero, because decimal has no negative zero to return here.
		/// </summary>
		public static decimal ToNegative(this decimal value)
		{
			if (value > 0M)
			{
				return value * (-1);
			}

			return value;
		}

	}
}
