/*
 * Maps a single OCR item to a Rectangle; IRegionCreator inherits this.
 */
using System.Drawing;
using valreza.AF.Common.PageOcr;

namespace valreza.Recognition.Regions
{
	public interface IShowRegion
	{
		Rectangle CreateRectangle(OcrItem item);
	}
}
