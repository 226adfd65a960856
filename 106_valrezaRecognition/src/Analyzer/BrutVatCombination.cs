/*
 * Value-type pairing of brut and VAT amounts, carrying no tax rate.
 */
namespace valreza.Recognition.Analyzer
{
	public struct BrutVatCombination
	{
		public decimal BrutAmount;

		public decimal VatAmount;
	}
}
