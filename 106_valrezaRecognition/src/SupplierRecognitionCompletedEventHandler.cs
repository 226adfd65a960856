namespace valreza.Recognition
{
	#region Delegates
	/// <summary>
	/// Represents the method that will handle the SupplierRecognitionCompleted event of an SupplierRecognizer object.
	/// </summary>
	public delegate void SupplierRecognitionCompletedEventHandler(object sender, SupplierRecognitionCompletedEventArgs e);
	#endregion
}
