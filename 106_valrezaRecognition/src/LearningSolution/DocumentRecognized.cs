#region Using References
#endregion
namespace valreza.Recognition.LearningSolution
{
	/// <summary>
	/// Handler for document recognized.
	/// </summary>
	/// <param name="sender">originator.</param>
	/// <param name="args">arguments.</param>
	public delegate void DocumentRecognizedEventHandler(object sender, OnDocumentRecognizedArgs args);
}
