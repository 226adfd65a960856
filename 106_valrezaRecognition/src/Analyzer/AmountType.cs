namespace valreza.Recognition.Analyzer
{
	using System;
	/// <summary>
	/// Amount kinds used in analysis. Distinct from the enum of the same name in
	/// valreza.Recognition.
	/// </summary>
	[Serializable]
	public enum AmountType
	{
		Brut,
		Net,
		Vat,
		TaxRate,
		AddCost
	}

}
