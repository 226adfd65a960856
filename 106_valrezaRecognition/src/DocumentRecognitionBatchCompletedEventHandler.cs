namespace valreza.Recognition
{
	#region Delegates
	/// <summary>
	/// Represents the method that will handle the DocumentBatchCompleted event of an AnalyzerAssistant object.
	/// </summary>
	public delegate void DocumentRecognitionBatchCompletedEventHandler(object sender,
		DocumentBatchCompletedEventArgs e);
	#endregion
}
