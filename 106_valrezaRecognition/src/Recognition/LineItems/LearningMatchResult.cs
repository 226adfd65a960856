/*
 * A mutable holder pairing a matched OCR item with its computed region on the image, two
 * intersection distances and three flags. It has no logic of its own; callers set and read its
 * values.
 */
using System.Drawing;
using valreza.AF.Common.PageOcr;

namespace valreza.Recognition.Recognition.LineItems
{
	public class LearningMatchResult
	{
		private OcrItem item;
		private Rectangle computedRegionOnImage;
		private int intersectionDistance;
		private bool isGood;
		/// <summary>
		/// Starts at -1, while IntersectionDistance starts at 0 and the flags start false.
		/// </summary>
		private int headerIntersectionDistance = -1;

		public OcrItem Item
		{
			get { return item; }
			set { item = value; }
		}

		public Rectangle ComputedRegionOnImage
		{
			get { return computedRegionOnImage; }
			set { computedRegionOnImage = value; }
		}

		public int IntersectionDistance
		{
			get { return intersectionDistance; }
			set { intersectionDistance = value; }
		}

		public int HeaderIntersectionDistance
		{
			get { return headerIntersectionDistance; }
			set { headerIntersectionDistance = value; }
		}

		public bool IsGood
		{
			get { return isGood; }
			set { isGood = value; }
		}

		public bool RegexMatched { get; set; }

		public bool IsStatic { get; set; }
	}
}
