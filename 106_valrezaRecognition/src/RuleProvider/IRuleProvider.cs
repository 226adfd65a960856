/*
 * Validates either recognition results or raw OCR items and returns a boolean; the rule type and
 * the pre-recognized check are properties.
 */
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.ValbeNor.Recognition.RuleProvider;

namespace valreza.Recognition.RuleProvider
{
	public interface IRuleProvider : IRecognitionObject
	{
		bool Validate(RecognitionResult[] results);
		bool Validate(OcrItem[] items);
		RuleTypes RuleType { get; set; }
		bool CheckPreRecognized { get; set; }
	}
}
