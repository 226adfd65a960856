namespace valreza.Recognition
{
	#region Delegates
	/// <summary>
	/// Represents the method that will handle the DocumentRecognitionStarted event of an AnalyzerAssistant object.
	/// </summary>
	public delegate void DocumentRecognitionStartedEventHandler(object sender, DocumentRecognitionStartedEventArgs e);
	#endregion
}
