namespace valreza.Recognition
{
	#region Delegates
  /// <summary>
  /// Represents the method that will handle the DocumentRecognitionCompletedInternal event of an internal DocumentAnalyzer object.
  /// </summary>
  public delegate void DocumentRecognitionCompletedInternalEventHandler(object sender, DocumentRecognitionCompletedEventArgs e);
  #endregion
}
