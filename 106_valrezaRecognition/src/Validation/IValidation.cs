using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.Validation
{
	/// <summary>
	/// Validation definitions, please see the interface for overriding out parameters.
	/// </summary>
	public interface IValidation : IRecognitionObject
	{
		/// <summary>
		/// Validates the given results and trys to improve the quality and recognition reliability by
		/// normalizing the results.
		/// </summary>
		/// <returns></returns>
		ValidationResult Validate();

		/// <summary>
		/// Read together with Improvement. Improvement is untyped, like the sorter's.
		/// </summary>
		bool ImproveAndNormalize { get; set; }
		object Improvement { get; set; }
		/// <summary>
		/// One candidate array per field after validation.
		/// </summary>
		List<RecognitionResult[]> FinalResults { get; set; }

		bool ValidatePreRecognizedResults { get; set; }
	}
}
