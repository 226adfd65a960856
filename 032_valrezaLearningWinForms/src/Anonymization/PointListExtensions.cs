using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace valreza.Learning.WinForms.Anonymization
{
    /// <summary>
    /// Orders the points of a region outline into a path that can be filled as one polygon.
    /// </summary>
    public static class PointListExtensions
    {
        /// <summary>
        /// Starts at the first point and goes on to the nearest point not yet taken, until all
        /// points are taken.
        /// </summary>
        public static List<Point> SortByDistance(this List<Point> points)
        {
            var rest = new List<Point>(points);
            var sorted = new List<Point>(points.Count);
            if (rest.Count == 0) return sorted;
            var current = rest[0];
            rest.RemoveAt(0);
            sorted.Add(current);
            while (rest.Count > 0)
            {
                var from = current;
                current = rest.OrderBy(point => (long)(point.X - from.X) * (point.X - from.X) + (long)(point.Y - from.Y) * (point.Y - from.Y)).First();
                rest.Remove(current);
                sorted.Add(current);
            }
            return sorted;
        }
    }
}
