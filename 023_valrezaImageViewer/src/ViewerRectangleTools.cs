/*
 * Computes the viewport rectangle that keeps a target area visible, plus helpers that test whether
 * a point lies in a rectangle and build a rectangle from two corner points.
 */
using System;
using System.Drawing;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;

namespace valreza.ImageViewer
{
    public static class ViewerRectangleTools
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ViewerRectangleTools));
        public static Rectangle CreateAreaToBeDisplayed(
        int rahmen,
        Rectangle currentlyDisplayedArea,
        Point obenLinks,
        Point untenRechts,
        Rectangle sollAnzeigeBereich, bool onlyMove = false)
        {

            // Starts from the current view; unless onlyMove is set, it grows to the target plus
            // rahmen on each side, then moves so that its top and left edges line up with the
            // target's when the target is not fully inside.
            var result = currentlyDisplayedArea;

            if (!onlyMove)
            {
                if (result.Width < sollAnzeigeBereich.Width + 2 * rahmen) result.Width = sollAnzeigeBereich.Width + 2 * rahmen;
                if (result.Height < sollAnzeigeBereich.Height + 2 * rahmen) result.Height = sollAnzeigeBereich.Height + 2 * rahmen;
            }

            // Example: view (0,0,500,400), target (800,100,300,200), rahmen 20: the size stays, Y
            // stays at 0 because 0..400 contains 100..300, and X becomes 800 because 500 is less
            // than 1100, giving (800,0,500,400).
            if (result.Y > sollAnzeigeBereich.Y || result.Y + result.Height < sollAnzeigeBereich.Y + sollAnzeigeBereich.Height)
                result.Y = sollAnzeigeBereich.Y;
            if (result.X > sollAnzeigeBereich.X || result.X + result.Width < sollAnzeigeBereich.X + sollAnzeigeBereich.Width)
                result.X = sollAnzeigeBereich.X;

            var desiredRegion = CreateRectangle(obenLinks, untenRechts);
            _log.DebugFormat("{0}", desiredRegion);
            // Checks only the two corner points and only logs; the returned rectangle is not
            // changed.
            if (_log.IsErrorEnabled && !onlyMove)
            {
                var errOben = !PointInRegion(obenLinks, result);
                var errUnten = !PointInRegion(untenRechts, result);
                if (errOben || errUnten)
                {
                    _log.ErrorFormat("Sichtbare Region Passt nicht");
                }
            }

            return result;

        }

        public static bool PointInRegion(Point point, Rectangle region)
        {
            // An empty rectangle, or a point at (0,0), never counts as inside; the edges
            // themselves do count.
            if (region.IsEmpty || point.IsEmpty)
                return false;

            return
                point.X >= region.X && point.X <= region.X + region.Width &&
                point.Y >= region.Y && point.Y <= region.Y + region.Height;
        }

        /// <summary>
        /// Puts the two corners in order, so points given in any order give the same rectangle with
        /// a width and height that are not negative.
        /// </summary>
        public static Rectangle CreateRectangle(Point punkt1, Point punkt2)
        {
            int maxy = Math.Max(punkt1.Y, punkt2.Y);
            int maxx = Math.Max(punkt1.X, punkt2.X);
            int miny = Math.Min(punkt1.Y, punkt2.Y);
            int minx = Math.Min(punkt1.X, punkt2.X);
            int width = maxx - minx;
            int height = maxy - miny;
            System.Diagnostics.Debug.Assert(width >= 0);
            System.Diagnostics.Debug.Assert(height >= 0);
            return new Rectangle(minx, miny, width, height);
        }
    }
}
