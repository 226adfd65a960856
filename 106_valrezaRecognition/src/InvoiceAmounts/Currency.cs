/*
 * Serializable currency enum; Unknown is zero, followed by five named currencies.
 */
namespace valreza.Recognition.InvoiceAmounts
{
	using System;
	
	[Serializable]
	public enum Currency
	{
		Unknown,
		Usd,
		Euro,
		Yen,
		Pound,
		Chf
	}
}
