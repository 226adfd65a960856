/*
 * Keeps a set of named highlight rectangles and lets the user resize them by dragging their edges
 * with the left mouse button. A host calls ProcessMouseDown, ProcessMouseMove and ProcessMouseUp
 * in that order; a down press records which region and which edge lie under the pointer, each
 * pressed move rewrites that region's rectangle and redraws it, and the release clears the grab.
 * Unpressed moves only change the cursor to show whether an edge is under the pointer. Viewer,
 * ValrezaViewer and Control must be set before these handlers or Clear run.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using valreza.ImageViewer.ExternalViewer;

namespace valreza.ImageViewer
{
    public class RegionManager
    {
        /// <summary>
        /// Keyed by HighlightRegion.Name, so two regions with the same name cannot coexist.
        /// </summary>
        private readonly Dictionary<string, HighlightRegion> _regions = new Dictionary<string, HighlightRegion>();
        /// <summary>
        /// Key of the region grabbed by the last left-button press; empty or null while nothing is
        /// grabbed.
        /// </summary>
        private string _lastSelectedRegion = string.Empty;
        /// <summary>
        /// Edge grabbed together with _lastSelectedRegion; None blocks resizing even if a region
        /// key is stored.
        /// </summary>
        private BorderType _lastSelectedBorderType = BorderType.None;

        #region Properies

        public ExternalViewer.ExternalViewer Viewer { get; set; }
        public ValrezaViewer ValrezaViewer { get; set; }
        public Control Control { get; set; }

        /// <summary>
        /// Returns the live dictionary, so changes made by callers act directly on this manager's
        /// state.
        /// </summary>
        public Dictionary<string, HighlightRegion> Regions
        {
            get { return _regions; }
        }

        #endregion Properies

        #region Public

        /// <summary>
        /// Fügt der Collection "Regions" eine weitere Region hinzu
        /// </summary>
        public string AddRegion(HighlightRegion region)
        {

            // The indexer replaces any existing region with the same name instead of throwing.
            _regions[region.Name] = region; return region.Name;
        }

        /// <summary>
        /// Findet heraus, ob die Mausposition einer Region am Rand entspricht und gibt den key der Regions-Collection zurück.
        /// Zusätztlich wird die Art der Border zurückgegeben.
        /// </summary>
        public string GetRegionKeyForMousePosition(Point pointInTwips, out BorderType borderType)
        {
            string result = null;
            borderType = BorderType.None;
            if (_regions.Any())
            {
                // Tolerance passed to IsSimilar, in the same units as the region rectangles and
                // the point.
                const int toleranceBetweenBorderAndMouse = 114;//prüfe ob Position an border passt
                // Candidates for a horizontal edge: the top or bottom edge is within tolerance of
                // Y and X lies inside the region's horizontal span; they are ranked by distance to
                // the bottom edge only.
                IOrderedEnumerable<KeyValuePair<string, HighlightRegion>> possiblebottoms = _regions.Where(v => (v.Value.Region.Bottom.IsSimilar(pointInTwips.Y, toleranceBetweenBorderAndMouse) && IsOnLineVertical(v.Value.Region, pointInTwips.X)) || (v.Value.Region.Top.IsSimilar(pointInTwips.Y, toleranceBetweenBorderAndMouse) && IsOnLineVertical(v.Value.Region, pointInTwips.X))).OrderBy(v => v.Value.Region.Bottom.GetDistance(pointInTwips.Y));
                // Candidates for a vertical edge, built the same way from the left and right edges
                // and ranked by distance to the right edge.
                IOrderedEnumerable<KeyValuePair<string, HighlightRegion>> possibleRights = _regions.Where(v => (v.Value.Region.Right.IsSimilar(pointInTwips.X, toleranceBetweenBorderAndMouse) && IsOnLineHorizontal(v.Value.Region, pointInTwips.Y)) || (v.Value.Region.Left.IsSimilar(pointInTwips.X, toleranceBetweenBorderAndMouse) && IsOnLineHorizontal(v.Value.Region, pointInTwips.Y))).OrderBy(v => v.Value.Region.Right.GetDistance(pointInTwips.X));

                // When both kinds match, the closer edge wins: with a horizontal distance of 50
                // and a vertical one of 20 the top/bottom candidate is chosen; equal distances
                // give no region.
                if (possiblebottoms.Any() && possibleRights.Any())
                {
                    KeyValuePair<string, HighlightRegion> resultTop = possiblebottoms.ElementAt(0);
                    KeyValuePair<string, HighlightRegion> resultRight = possibleRights.ElementAt(0);
                    var distanceHorizontal = resultRight.Value.Region.Right.GetDistance(pointInTwips.X);
                    var distanceVertical = resultTop.Value.Region.Bottom.GetDistance(pointInTwips.Y);

                    if (distanceHorizontal > distanceVertical) result = resultTop.Key;
                    else if (distanceHorizontal < distanceVertical) result = resultRight.Key;
                    else result = null;
                }
                else if (possiblebottoms.Any()) result = possiblebottoms.ElementAt(0).Key;
                else if (possibleRights.Any()) result = possibleRights.ElementAt(0).Key;

                // The edge is determined again for the chosen region only, so a null or blank key
                // leaves borderType at None.
                if(!string.IsNullOrWhiteSpace(result)) borderType = GetBorderType(pointInTwips, result, toleranceBetweenBorderAndMouse);
            }
            
            return result;
        }
        /// <summary>
        /// Inclusive test that p lies between the rectangle's left and right edges.
        /// </summary>
        private bool IsOnLineVertical(Rectangle rectangle, int p)
        {
            if (rectangle.Left > p) return false;
            if (rectangle.Right < p) return false;
            return true;
        }

        /// <summary>
        /// Inclusive test that p lies between the rectangle's top and bottom edges.
        /// </summary>
        private bool IsOnLineHorizontal(Rectangle rectangle, int p)
        {
            if (rectangle.Top > p) return false;
            if (rectangle.Bottom < p) return false;
            return true;
        }

        /// <summary>
        /// Checks right, left, bottom, top in that order, so near a corner the vertical edges take
        /// precedence.
        /// </summary>
        private BorderType GetBorderType(Point pointInTwips, string regionKey, int tolerance)
        {
            HighlightRegion region = Regions[regionKey];
            if (region.Region.Right.IsSimilar(pointInTwips.X, tolerance)) return BorderType.Right;
            if (region.Region.Left.IsSimilar(pointInTwips.X, tolerance)) return BorderType.Left;
            if (region.Region.Bottom.IsSimilar(pointInTwips.Y, tolerance)) return BorderType.Bottom;
            if (region.Region.Top.IsSimilar(pointInTwips.Y, tolerance)) return BorderType.Top;
            return BorderType.None;
        }

        /// <summary>
        /// Steuert das verhalten der Regioins-Verwaltung bei MouseDown
        /// </summary>
        public void ProcessMouseDown(MouseButtons mouseButtons, Point pointInTwips)
        {
            // Reset first so a press with any other button leaves no edge grabbed, which also
            // stops pressed moves from resizing.
            _lastSelectedBorderType = BorderType.None;
            if (mouseButtons != MouseButtons.Left) return;
            // Stores the region key and edge that ProcessMouseMove uses while the button stays
            // down.
            _lastSelectedRegion = GetRegionKeyForMousePosition(pointInTwips, out _lastSelectedBorderType);
            if (string.IsNullOrEmpty(_lastSelectedRegion))
            {
                Control.Cursor = Cursors.Default;
            }
            else if (_lastSelectedBorderType == BorderType.Left || _lastSelectedBorderType == BorderType.Right)
            {
                Control.Cursor = Cursors.SizeWE;
            }
            else if (_lastSelectedBorderType == BorderType.Top || _lastSelectedBorderType == BorderType.Bottom)
            {
                Control.Cursor = Cursors.SizeNS;
            }

        }

        /// <summary>
        /// Steuert das verhalten der Regioins-Verwaltung bei MouseUp
        /// </summary>
        public bool ProcessMouseUp()
        {
            // Returns true when a left press had grabbed a region, then clears the grab for the
            // next press.
            _lastSelectedBorderType = BorderType.None;
            var result = !string.IsNullOrEmpty(_lastSelectedRegion);
            _lastSelectedRegion = string.Empty;
            return result;
        }

        /// <summary>
        /// Steuert das verhalten der Regioins-Verwaltung bei MouseMove
        /// </summary>
        public void ProcessMouseMove(Point currentMousePosition, bool mousePressed)
        {
            if (mousePressed)
            {
                // The cursor is reset on every pressed move, even while a region is being resized.
                Control.Cursor = Cursors.Default;
                if (string.IsNullOrEmpty(_lastSelectedRegion)) return;
                if (_lastSelectedBorderType == BorderType.None) return;
                // Resizing must happen before ChangeRegion, which redraws from the updated
                // dictionary entry.
                GetNewRegion(_lastSelectedBorderType, _lastSelectedRegion, currentMousePosition);
                ChangeRegion(_lastSelectedRegion);
            }
            else
            {
                BorderType borderType;
                // The region key is not used here; only the edge type decides the cursor.
                var region = GetRegionKeyForMousePosition(currentMousePosition, out borderType);

                if (borderType == BorderType.Left || borderType == BorderType.Right)
                {
                    Control.Cursor = Cursors.SizeWE;
                }
                else if (borderType == BorderType.Top || borderType == BorderType.Bottom)
                {
                    Control.Cursor = Cursors.SizeNS;
                }
                else
                {
                    Control.Cursor = Cursors.Default;
                }
            }
        }

        #endregion Public

        #region Private

        /// <summary>
        /// Zeichnee die geänderte Region neu
        /// </summary>
        private void ChangeRegion(string regionName)
        {
            // Removes the old drawing by name before the resized rectangle is drawn again.
            Viewer.RemoveRegionByName(regionName);

            if (_regions.ContainsKey(_lastSelectedRegion)) {
                HighlightRegion region = _regions[_lastSelectedRegion];
                // Entries with the same Id are removed from ValrezaViewer's selection list; ToList
                // is taken first so removing does not alter the sequence being enumerated.
                var lt = ValrezaViewer._lastSelectedRegions.Where(c => c.Id == region.Id).ToList();
                if(lt.Any())
                {
                    foreach (var r in lt)
                    {
                        ValrezaViewer._lastSelectedRegions.Remove(r);
                    }

                }
            }
            // Throws if regionName is not in _regions.
            ValrezaViewer.DrawSizableRectangle(_regions[regionName], false);

            Viewer.ClearRect();
            Viewer.Refresh();
        }

        /// <summary>
        /// Berechnet die geänderte Region. Die aktuelle Mousepostion und die zuletzt selektierte Region werden als
        /// Parameter in die Methode übergeben. 
        /// </summary>
        private void GetNewRegion(BorderType lastSelectedBorderType, string lastSelectedRegion, Point pointInTwips)
        {
            // Assigns a new Region to the stored entry, keeping the edge opposite to the dragged
            // one fixed.
            HighlightRegion currentRegion = _regions[lastSelectedRegion];//gemerkte Region

            if (lastSelectedBorderType == BorderType.Left)
            {
                // Example: X=1000, width 2000 (right edge 3000), mouse X=1200 gives X=1200 and
                // width 1800.
                currentRegion.Region = new Rectangle(pointInTwips.X, currentRegion.Region.Y, currentRegion.Region.Right - pointInTwips.X, currentRegion.Region.Height);
            }
            else if (lastSelectedBorderType == BorderType.Right)
            {
                // Example: X=1000, mouse X=3500 gives width 2500 with X unchanged.
                currentRegion.Region = new Rectangle(currentRegion.Region.X, currentRegion.Region.Y, pointInTwips.X - currentRegion.Region.Left, currentRegion.Region.Height);
                System.Diagnostics.Debug.WriteLine(currentRegion.Region);
            }
            else if (lastSelectedBorderType == BorderType.Top)
            {
                // The new top comes from the mouse Y and the height is chosen so that the bottom
                // stays where it was.
                currentRegion.Region = new Rectangle(currentRegion.Region.X, pointInTwips.Y, currentRegion.Region.Width, currentRegion.Region.Bottom - pointInTwips.Y);
            }
            else if (lastSelectedBorderType == BorderType.Bottom)
            {
                // The new height runs from the unchanged top down to the mouse Y.
                currentRegion.Region = new Rectangle(currentRegion.Region.X, currentRegion.Region.Y, currentRegion.Region.Width, pointInTwips.Y - currentRegion.Region.Top);
            }

        }

        /// <summary>
        /// Removes every entry in ValrezaViewer's selection list whose Id matches a managed region,
        /// then empties the dictionary.
        /// </summary>
        public void Clear()
        {
            foreach (var highlightRegion in _regions) {
                var lt = ValrezaViewer._lastSelectedRegions.Where(c => c.Id == highlightRegion.Value.Id).ToList();
                if (lt.Any()) {
                    foreach (var r in lt) {
                        ValrezaViewer._lastSelectedRegions.Remove(r);
                    }

                }
            }
            _regions.Clear();
        }

        #endregion Private
    }
}
