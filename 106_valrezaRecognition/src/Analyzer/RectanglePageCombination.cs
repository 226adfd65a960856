/*
 * Pairs a page number with a rectangle on that page; as a value type, copies never share state.
 */
using System;
using System.Drawing;

namespace valreza.Recognition.Analyzer
{
	[Serializable()]
	public struct RectanglePageCombination
	{
		int page;
		Rectangle region;

		public RectanglePageCombination(int page, Rectangle region)
		{
			this.page = page;
			this.region = region;
		}

		public int Page { get => page; set => page = value; }
		public Rectangle Region { get => region; set => region = value; }
	}
}
