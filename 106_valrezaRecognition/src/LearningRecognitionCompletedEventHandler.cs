namespace valreza.Recognition
{
	#region Delegates
	/// <summary>
	/// Represents the method that will handle the LearningRecognitionCompleted event of an LearningRecognizer object.
	/// </summary>
	public delegate void LearningRecognitionCompletedEventHandler(object sender, LearningRecognitionCompletedEventArgs e);
	#endregion
}
