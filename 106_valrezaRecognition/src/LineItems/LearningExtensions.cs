using System.Drawing;

namespace valreza.Recognition.LineItems
{
    /// <summary>
    /// Places learned regions on the current document
    /// </summary>
    public static class LearningExtensions
    {
        /// <summary>
        /// Moves a learned region by the offset between where its anchor was learned and where the
        /// anchor was found on this document.
        /// </summary>
        /// <param name="learnedAnchor">Region of the anchor when it was learned</param>
        /// <param name="learnedRegion">Region to move, learned together with the anchor</param>
        /// <param name="foundAnchor">Region of the anchor on this document</param>
        public static Rectangle FitTogether(this Rectangle learnedAnchor, Rectangle learnedRegion, Rectangle foundAnchor)
        {
            return new Rectangle(learnedRegion.X + (foundAnchor.X - learnedAnchor.X), learnedRegion.Y + (foundAnchor.Y - learnedAnchor.Y),
                learnedRegion.Width, learnedRegion.Height);
        }
    }
}
