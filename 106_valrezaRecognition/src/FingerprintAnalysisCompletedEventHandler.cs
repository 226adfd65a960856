namespace valreza.Recognition
{
	#region Delegates
	/// <summary>
	/// Represents the method that will handle the FingerprintAnalysisCompleted event of an FingerprintAnalyzer object.
	/// </summary>
	public delegate void FingerprintAnalysisCompletedEventHandler(object sender, FingerprintAnalysisCompletedEventArgs e);
	#endregion
}
