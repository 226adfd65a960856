using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.Recognition.LineItems.LearningInterfaces
{
	/// <summary>
	/// This interface is required for the additional checking of the discount amount in the line items
	/// </summary>
	public interface IGetNetCash
	{
		/// <summary>
		/// The result is looked up by file name and is used to cross-check the discount amount of
		/// the line items.
		/// </summary>
		RecognitionResult GetNetCash(string fileName);
	}
}
