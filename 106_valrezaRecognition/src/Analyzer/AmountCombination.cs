/*
 * Value-type grouping of brut, VAT and net amounts with a tax rate, all decimals.
 */
namespace valreza.Recognition.Analyzer
{
	public struct AmountCombination
	{
		public decimal BrutAmount;

		public decimal VatAmount;

		public decimal TaxRate;

		public decimal NetAmount;
	}
}
