/*
 * Value-type pairing of VAT and net amounts with a tax rate.
 */
namespace valreza.Recognition.Analyzer
{
	public struct NetVatCombination
	{
		public decimal VatAmount;
		
		public decimal NetAmount;
		
		public decimal TaxRate;
	}
}
