namespace valreza.Recognition
{
	#region Delegates
	/// <summary>
	/// Represents the method that will handle the LearningRecognitionStarted event of an LearningRecognizer object.
	/// </summary>
	public delegate void LearningRecognitionStartedEventHandler(object sender, LearningRecognitionStartedEventArgs e);
	#endregion
}
