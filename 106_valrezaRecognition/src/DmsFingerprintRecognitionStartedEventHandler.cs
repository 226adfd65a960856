namespace valreza.Recognition
{
	#region Delegates
	/// <summary>
	/// Represents the method that will handle the DmsFingerprintStarted event of a DmsFingerprint object.
	/// </summary>
	public delegate void DmsFingerprintRecognitionStartedEventHandler(object sender, DmsFingerprintRecognitionStartedEventArgs e);
	#endregion
}
