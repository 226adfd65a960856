namespace valreza.Recognition.ConfigurationForms
{
	using System;

	#region Delegates
	/// <summary>
	/// Represents the method that will handle the checked state change of a check box.
	/// </summary>
	public delegate void CheckBoxCheckedEventHandler(object sender, EventArgs e);
	#endregion
}
