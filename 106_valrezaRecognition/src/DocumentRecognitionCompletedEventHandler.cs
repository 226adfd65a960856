namespace valreza.Recognition
{
	#region Delegates
	/// <summary>
	/// Represents the method that will handle the DocumentRecognitionCompleted event of an AnalyzerAssistant object.
	/// </summary>
	public delegate void DocumentRecognitionCompletedEventHandler(object sender, DocumentRecognitionCompletedEventArgs e);
	#endregion
}
