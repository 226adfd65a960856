/*
 * Builds rectangles from a recognition result or an OCR item, or builds whole regions, returning
 * related indices through an out list.
 */
using System.Collections.Generic;
using System.Drawing;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.Regions
{
	public interface IRegionCreator : IRecognitionObject, IShowRegion
	{
		Rectangle CreateRectangle(RecognitionResult result);
		Rectangle CreateRegion();
		List<Rectangle> CreateRegion(out List<int> relatedInices);
		bool CheckPreRecognized { get; set; }
	}
}
