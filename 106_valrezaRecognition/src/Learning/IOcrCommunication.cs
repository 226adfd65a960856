/*
 * Contract returning a stream for a list of OCR combinations on one page, given horizontal and
 * vertical DPI as floats.
 */
namespace valreza.Recognition.Learning
{
	using System.Collections.Generic;
	using valreza.Learning.Domain.ValueObjects.Recognition;
	using valreza.AF.Common.Extensions;
	using valreza.AF.Common.PageOcr;
	using System.Drawing.Imaging;
	using System.IO;

	public interface IOcrCommunication
	{
		Stream ReadCombinations(List<OcrCombination> combinations, int page, float dpiX, float dpiY);
	}

}
