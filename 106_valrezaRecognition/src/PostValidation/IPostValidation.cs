namespace valreza.Recognition.PostValidation
{
	/// <summary>
	/// Describes a postprocess validation mechanism
	/// </summary>
	public interface IPostValidation
	{
		/// <summary>
		/// Validates all results after the recognition process has finished.
		/// </summary>
		void Validate();
	}
}
