namespace valreza.Recognition
{
	#region Delegates
	/// <summary>
	/// Represents the method that will handle the DmsFingerprintCompleted event of a DmsFingerprint object.
	/// </summary>
	public delegate void DmsFingerprintRecognitionCompletedEventHandler(object sender, DmsFingerprintRecognitionCompletedEventArgs e);
	#endregion
}
