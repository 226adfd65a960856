/*
 * Holds a page index with the orientation it should have and the orientation it currently has, and
 * formats all three for logging or display.
 */
namespace valreza.ImageViewer
{
    public class PageOrientation
    {
        public PageOrientation(int pageToRotate, int orientation)
        {
            Page = pageToRotate;
            ExpectedOrientation = orientation;
        }

        /// <summary>
        /// Fixed by the constructor; both orientations stay writable.
        /// </summary>
        public int Page { get; private set; }
        public int ExpectedOrientation { get; set; }
        public int CurrentOrientation { get; set; }

        public override string ToString()
        {
            return string.Format("Page: {0}, ExpectedOrientation: {1}, CurrentOrientation: {2}", Page, ExpectedOrientation, CurrentOrientation);
        }
    }
}
