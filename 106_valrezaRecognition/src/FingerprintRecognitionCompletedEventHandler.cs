namespace valreza.Recognition
{
	#region Delegates
	/// <summary>
	/// Represents the method that will handle the FingerprintRecognitionCompleted event of an FingerprintRecognizer object.
	/// </summary>
	public delegate void FingerprintRecognitionCompletedEventHandler(object sender, FingerprintRecognitionCompletedEventArgs e);
	#endregion
}
