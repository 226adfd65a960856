namespace valreza.Recognition
{
	using System;
	
	/// <summary>
	/// Sortierungsarten für Erkennungsergebnisse.
	/// </summary>
	[Serializable]
	public enum SortingType
	{
		/// <summary>
		/// Größte Breite
		/// </summary>
		MaxWidth = 0,
		/// <summary>
		/// Oberster Bereich
		/// </summary>
		TopMost = 1,
		/// <summary>
		/// Unterster Teil
		/// </summary>
		BottomMost = 2,
		/// <summary>
		/// Erstes Vorkommen
		/// </summary>
		FirstHit = 3,
		/// <summary>
		/// Ranking rules used to pick one result from several; numeric values may be stored.
		/// </summary>
		MaxRight = 4,
		MinWidth = 5,
		
		MaxValue = 6
	};
}
