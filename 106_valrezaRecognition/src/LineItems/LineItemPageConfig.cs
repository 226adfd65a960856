/*
 * Settings holder for one page of line-item recognition: a header finder, the page number, a
 * region rectangle and a top header-finder line, with no logic of its own.
 */
using System.Drawing;

namespace valreza.Recognition.LineItems
{
	public class LineItemPageConfig
	{

		private LineItemHeaderFinder headerFinder;

		private int page;

		private Rectangle region;

		public LineItemHeaderFinder HeaderFinder
		{
			get
			{
				return this.headerFinder;
			}
			set
			{
				this.headerFinder = value;
			}
		}

		public int Page
		{
			get
			{
				return this.page;
			}
			set
			{
				this.page = value;
			}
		}

		public Rectangle Region
		{
			get
			{
				return this.region;
			}
			set
			{
				this.region = value;
			}
		}

		public int TopHeaderFinderLine
		{
			get;
			set;
		}

		public LineItemPageConfig()
		{
		}
	}
}
