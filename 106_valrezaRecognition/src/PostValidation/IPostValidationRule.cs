using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.PostValidation
{
	/// <summary>
	/// Represents a validation rule for post validation mechanism.
	/// </summary>
	public interface IPostValidationRule : ICloneable
	{
		/// <summary>
		/// Validates the specified results.
		/// </summary>
		/// <param name="fieldResults">The list of all field results.</param>
		/// <returns></returns>
		bool Validate(List<RecognitionResult> fieldResults);

	}
}
