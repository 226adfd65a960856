namespace valreza.Recognition
{
	#region Delegates
	/// <summary>
	/// Represents the method that will handle the FingerprintRecognitionStarted event of an FingerprintRecognizer object.
	/// </summary>
	public delegate void FingerprintRecognitionStartedEventHandler(object sender, FingerprintRecognitionStartedEventArgs e);	
	#endregion
}
