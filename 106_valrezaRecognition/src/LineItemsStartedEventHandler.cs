namespace valreza.Recognition
{
	#region Delegates
	/// <summary>
	/// Represents the method that will handle the LineItemsStarted event of an LineItemsRecognizer object.
	/// </summary>
	public delegate void LineItemsStartedEventHandler(object sender, LineItemsStartedEventArgs e);
	#endregion
}
