namespace valreza.Recognition
{
	#region Delegates
	/// <summary>
	/// Represents the method that will handle the OcrBuildCompleted event of an OcrBuilder object.
	/// </summary>
	public delegate void OcrBuildCompletedEventHandler(object sender, OcrBuildCompletedEventArgs e);
	#endregion
}
