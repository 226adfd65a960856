namespace valreza.Recognition
{
	#region Delegates
	/// <summary>
	/// Represents the method that will handle the SupplierRecognitionStarted event of an SupplierRecognizer object.
	/// </summary>
	public delegate void SupplierRecognitionStartedEventHandler(object sender, SupplierRecognitionStartedEventArgs e);	
	#endregion
}
