namespace valreza.Recognition.ConfigurationForms
{
	/// <summary>
	/// Controls that can reset their input.
	/// </summary>
	public interface IClearable
	{
		/// <summary>
		/// Clears the control.
		/// </summary>
		void ClearControl();
	}
}
