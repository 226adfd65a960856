/*
 * Pairs a page number with a rectangle on that page; both stay settable after construction, and
 * ToString formats them for display.
 */
using System.Drawing;

namespace valreza.Learning.Core.IServices
{
    public class RegionContainer
    {
        public RegionContainer(int page, Rectangle region)
        {
            Page = page;
            Region = region;
        }

        public Rectangle Region { get; set; }

        public int Page { get; set; }

        public override string ToString()
        {
            return string.Format("Page: {0}, Region: {1}", Page, Region);
        }
    }
}
