namespace valreza.Recognition
{
	using valreza.Learning.Domain.ValueObjects.Recognition;
	using System;
	using System.Xml.Serialization;
	
	/// <summary>
	/// Möglichkeiten einen Betrag zu bestimmen.
	/// </summary>
	[Serializable]
	public enum AmountType
	{
		/// <summary>
		/// Bruttobetrag.
		/// </summary>
		BrutAmount,
		/// <summary>
		/// Nettobetrag.
		/// </summary>
		NetAmount,
		/// <summary>
		/// Mehrwertsteuerbetrag.
		/// </summary>
		VatAmount,
		/// <summary>
		/// Zusatzkost.
		/// </summary>
		AddCost,
		/// <summary>
		/// Discount 
		/// </summary>
		Discount
	}
}
