namespace valreza.Recognition.ConfigurationForms
{
	#region Delegates
	/// <summary>
	/// Represents the method that will handle the ChangedConfigurationEventHandler event of a IConfigurationControl.
	/// </summary>
	public delegate void ChangedConfigurationEventHandler(object sender, ChangedConfigurationEventArgs e);
	#endregion
}
