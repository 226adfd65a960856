namespace valreza.Recognition
{
	using System;
	/// <summary>
	/// Flags: keyword match strictness, combinable.
	/// </summary>
	[Flags]
	[Serializable]
	public enum RecognitionStep
	{
		/// <summary>
		/// Keywords ohne Toleranz
		/// </summary>
		SafeKeywords = 1,
		/// <summary>
		/// Unscharfe Keywords
		/// </summary>
		LikeKeywords = 2,
		SoundexKeywords = 4,
		Levensthein = 8
	}
}
