/*
 * Value-type pairing of brut and net amounts with a tax rate.
 */
namespace valreza.Recognition.Analyzer
{
	public struct BrutNetCombination
	{
		public decimal BrutAmount;

		public decimal NetAmount;

		public decimal TaxRate;
	}
}
