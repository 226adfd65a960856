namespace valreza.Recognition {

	using System;
	
	/// <summary>
	/// Ausrichtung der Ergebnisse.
	/// </summary>
	[Serializable]
	public enum Oriantation {
		/// <summary>
		/// Ausrichtung nach oben.
		/// </summary>
		ToTop = 0,
		/// <summary>
		/// Ausrichtung nach unten.
		/// </summary>
		ToBottom = 1
	}
}
