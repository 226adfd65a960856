namespace valreza.Recognition
{
	#region Delegates
	/// <summary>
	/// Represents the method that will handle the LineItemsCompleted event of an LineItemsRecognizer object.
	/// </summary>
	public delegate void LineItemsCompletedEventHandler(object sender, LineItemsCompletedEventArgs e);
	#endregion
}
