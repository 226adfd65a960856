namespace valreza.Recognition
{
	#region Delegates
	/// <summary>
	/// Represents the method that will handle the OcrBuildStarted event of an OcrBuilder object.
	/// </summary>
	public delegate void OcrBuildStartedEventHandler(object sender, OcrBuildStartedEventArgs e);
	#endregion
}
