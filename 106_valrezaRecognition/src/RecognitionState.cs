namespace valreza.Recognition
{
	using System;

	/// <summary>
	/// Verschiedene Status einer Erkennung.
	/// </summary>
	[Serializable]
	public enum RecognitionState
	{
		/// <summary>
		/// Start der Erkennung.
		/// </summary>
		Started = 0,
		/// <summary>
		/// 10 Prozent.
		/// </summary>
		Percent10 = 10,
		/// <summary>
		/// 20 Prozent.
		/// </summary>
		Percent20 = 20,
		/// <summary>
		/// 30 Prozent.
		/// </summary>
		Percent30 = 30,
		/// <summary>
		/// 40 Prozent.
		/// </summary>
		Percent40 = 40,
		/// <summary>
		/// 50 Prozent.
		/// </summary>
		Percent50 = 50,
		/// <summary>
		/// 60 Prozent.
		/// </summary>
		Percent60 = 60,
		/// <summary>
		/// 70 Prozent.
		/// </summary>
		Percent70 = 70,
		/// <summary>
		/// 80 Prozent.
		/// </summary>
		Percent80 = 80,
		/// <summary>
		/// 90 Prozent.
		/// </summary>
		Percent90 = 90,
		/// <summary>
		/// 100 Prozent.
		/// </summary>
		Percent100 = 100,
		/// <summary>
		/// Fehler beu der Erkennung.
		/// </summary>
		Error = 110,
		/// <summary>
		/// Unbekannter Fehler.
		/// </summary>
		Unknown = 120
	}
}
