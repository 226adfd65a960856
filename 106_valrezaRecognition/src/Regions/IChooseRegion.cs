/*
 * Receives a chosen rectangle together with its horizontal and vertical resolution.
 */
using System.Drawing;

namespace valreza.Recognition.Regions
{
	public interface IChooseRegion
	{
		void ChooseRegion(Rectangle region, float dpiX, float dpiY);
	}
}
