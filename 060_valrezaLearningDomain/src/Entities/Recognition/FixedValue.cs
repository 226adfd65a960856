using System;

namespace valreza.Learning.Domain.Entities.Recognition
{
	
	/// <summary>
	/// Fester Feldwert
	/// </summary>
	[Serializable]
	public class FixedValue
	{
		/// <summary>
		/// Feld
		/// </summary>
		public int FieldId { get; set; }
		
		/// <summary>
		/// FP
		/// </summary>
		public int FingerprintId { get; set; }

		/// <summary>
		/// Wert
		/// </summary>
		public string Value { get; set; }
	}
}
