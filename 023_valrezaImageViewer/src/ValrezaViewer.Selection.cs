/*
 * Turns a mouse release on the image viewer into an OCR text selection, a single-click item
 * lookup, a table-grid edit or an anonymization mark, and reports the outcome through the events
 * declared here. viewer_MouseUp drives the flow: GetSelectedRectangle reads the dragged rectangle,
 * AdjustRegionForPdf and GetDpi rescale PDF coordinates into OCR page scale, and the rectangle is
 * matched against either the full or the quick OCR results before ReportItems and ChoosedRegion
 * are raised. Press and release points are shared through fields: screen points in _downPoint and
 * upPoint, document points in _gridDownPoint and gridUpPoint. The Page setter clamps page numbers
 * and honours FixPage unless NextPage or PreviousPage sets _changePageButtonClicked around the
 * assignment. Every DrawRectangle overload ends in the five-argument version, which checks region
 * pages and then calls DrawRectangleCore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Quick;
using valreza.AF.Presentation.ShortCuts;
using static valreza.CaptureThis.Common.Extensions.GetOcrItemCombinationHelper;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CompletionV2.Services;
using valreza.ImageViewer.ExternalViewer;
using valreza.Translation;

namespace valreza.ImageViewer
{
    public sealed partial class ValrezaViewer : ControlBase, IShortCutControl, IImageviewer
    {
        /// <summary>
        /// The branches are tried in a fixed order: area selection, single-click lookup in full
        /// OCR, single-click lookup in quick OCR, then grid drawing. Anonymization handling follows
        /// as a separate step whichever branch ran. The outer finally runs OnMouseUp on every path,
        /// including the early returns and caught exceptions.
        /// </summary>
        private void viewer_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                try
                {
                    // With no page displayed the handler returns before _mousePressed is reset,
                    // but the finally block still raises OnMouseUp.
                    if (Page <= 0)
                    {
                        return;
                    }

                    _mousePressed = false;

                    // A right click fits the page and returns at once, unless a grid is being
                    // drawn or anonymization mode is active. In those cases the right-button
                    // branches further down (grid context menu, anonymization menu) run instead.
                    if (e.Button == MouseButtons.Right && drawGrid == false && this.ViewerSettings2.AnonymizationMode == false)
                    {
                        Fit();
                        return;
                    }

                    _log.InfoFormat("viewer_MouseUp: {0}", e);
                    // If the region manager reports the release as handled, no selection, grid or
                    // anonymization step runs.
                    if (_regionManager.ProcessMouseUp())
                    {
                        return;
                    }
                    // upPoint holds screen coordinates for menus and click tolerance, while
                    // gridUpPoint holds document coordinates for grid and region hit tests;
                    // SetLastSelectedScreenRegion reads upPoint, so it has to be called after this
                    // assignment.
                    upPoint = Cursor.Position;
                    var gridUpPointScreen = new Point(viewer.GetMouseLeftInDocument(),
                        viewer.GetMouseTopInDocument());
                    gridUpPoint = gridUpPointScreen;

                    SetLastSelectedScreenRegion();

                    var region = GetSelectedRectangle();

                    // A plain click leaves no dragged rectangle, so a 1x1 region is built at the
                    // press point converted to document coordinates; this lets a click still
                    // satisfy the non-zero size check of the area-selection branch below.
                    if (region == Rectangle.Empty && _downPointOnViewer.IsEmpty == false)
                    {

                        int left = 0;
                        int top = 0;
                        viewer.CoordViewerToDocument(_downPointOnViewer.X, _downPointOnViewer.Y, ref left, ref top);
                        int width = 1;
                        int height = 1;
                        // The click point gets the same PDF rescaling as GetSelectedRectangle, so
                        // both paths give coordinates in one scale.
                        if (_isPdfFile)
                        {
                            AdjustRegionForPdf(ref left, ref top, ref width, ref height);
                        }

                        region = new Rectangle
                        {
                            X = left,
                            Y = top,
                            Width = width,
                            Height = height
                        };
                    }

                    // The rubber-band rectangle is cleared only after its coordinates have been
                    // read by GetSelectedRectangle above.
                    viewer.ClearRect();

                    // Area selection needs the viewer in area-selection mode, a non-zero region (a
                    // dragged rectangle or the 1x1 click fallback) and no grid being drawn.
                    if (viewer.MouseMode == MouseMode.MouseModeAreaSelection && region.Width != 0 && region.Height != 0 &&
                        drawGrid == false)
                    {
                        #region select region

                        var twipsConverted = false;

                        // ReportRec receives the region in document pixels together with the page
                        // DPI, before any twips conversion is applied.
                        var coll = GetIOcrPageCollection();

                        if (coll != null)
                        {
                            var instance = coll.GetPage(Page);
                            if (ReportRec != null && instance != null)
                            {
                                ReportRec.Invoke(region, instance.DpiX, instance.DpiY);
                            }
                        }

                        // After this step region is in twips; twipsConverted travels with the
                        // report so listeners know which unit the region uses.
                        if (ConvertTwips)
                        {
                            region = ConvertToTwips(Page, region);
                            twipsConverted = true;
                        }

                        if (txtCoords.Enabled)
                        {
                            var translated = TranslationService.Translate(TranslationKeys.RegionInTwips, "Region: {0} in Twips");
                            txtCoords.Text = String.Format(translated, region);
                        }
                        else
                        {
                            txtCoords.Text = "";
                        }
                        

                        var cSession = CompletionSession.Instance;
                        // When the selected field is a region field, the hits are not expanded
                        // into combinations and the raw items inside the rectangle are reported.
                        var isRegion = cSession.CurrentSelectedField != null &&
                                       valreza.CaptureThis.Common.Recognition.InternalNameFieldMapper.IsRegionField(cSession.CurrentSelectedField.InternalName);


                        // Full OCR results take precedence; the quick results are used only when
                        // no full results are loaded.
                        if (_ocrResults != null)
                        {
                            var p = _ocrResults.GetPage(Page);
                            if (p != null)
                            {
                                var text = p.GetTextAtScaledRectangle(region);

                                OcrItem[] results = null;
                                OcrItem ocrItem = null;
                                try
                                {
                                    results = OcrItemByKlickFinder.GetOcrItems(p, region);


                                    // The search square is 400 units wide and centred on the
                                    // region's top-left corner, not its centre; for a region at
                                    // (1000, 500) the square is (800, 300, 400, 400).
                                    var cursoRange = 400;
                                    Rectangle cursorArea = new Rectangle(region.X - cursoRange / 2, region.Y - cursoRange / 2, cursoRange, cursoRange);


                                    OcrItem[] possibleItems = OcrItemByKlickFinder.GetOcrItems(p, cursorArea);

                                    if (possibleItems.Any())
                                    {
                                        // Among the items near the cursor, the one covering the
                                        // largest share of the search square is kept as the
                                        // candidate item.
                                        ocrItem = GetOcrItemFromOcrItemsByRectangle(possibleItems, cursorArea);
                                    }



                                    if (isRegion == false)
                                    {
                                        // Outside region fields, the hits are replaced by the
                                        // combinations GetOcrItemCombinations builds from them,
                                        // with the arguments true and 1000.
                                        var listResults = results.GetOcrItemCombinations(true, 1000);
                                        results = listResults.ToArray();

                                    }


                                    // When nothing lies inside the rectangle but an item lies near
                                    // the cursor, that item becomes the only result, and its text
                                    // and region replace the selection, so the reported region
                                    // matches the item's bounds.
                                    if (!results.Any() && ocrItem != null)
                                    {
                                        results = new OcrItem[]
                                        {
                                            ocrItem,
                                        };

                                        text = ocrItem.Text;
                                        region = ocrItem.Region;

                                    }
                                    else if (string.IsNullOrWhiteSpace(text))
                                    {
                                        //try for a single ocrItem inside the region
                                        if (ocrItem != null && string.IsNullOrWhiteSpace(ocrItem.Text) == false)
                                        {
                                            text = ocrItem.Text;
                                        }
                                        //try for any results, but the longest text
                                        else if (results.Any())
                                        {
                                            ocrItem = results.Where(x => x.Text != null).OrderByDescending(x => x.Text.Length).First();

                                            text = ocrItem.Text;
                                        }
                                    }


                                }
                                catch (Exception ex)
                                {
                                    _log.Error(ex);
                                }


                                // The full-OCR report passes the items in the first array and the
                                // chosen single item; the quick-item array stays null.
                                OnReportItems(results, null, Page, region, text, ocrItem, twipsConverted);
                            }
                        }
                        else if (_ocrResultsQuick != null)
                        {
                            var p = _ocrResultsQuick.GetPage(Page);
                            if (p != null)
                            {
                                var text = p.GetTextAtRectangle(region);
                                OcrItemQuick[] results = null;
                                OcrItemQuick ocrItem = null;
                                try
                                {
                                    results = OcrItemByKlickFinder.GetOcrItemQuicks(p, region);


                                    // The quick path uses a smaller square: a region at (1000,
                                    // 500) is searched in (900, 400, 200, 200).
                                    var cursoRange = 200;
                                    Rectangle cursorArea = new Rectangle(region.X - cursoRange / 2, region.Y - cursoRange / 2, cursoRange, cursoRange);


                                    OcrItemQuick[] possibleItems = OcrItemByKlickFinder.GetOcrItemQuicks(p, cursorArea);

                                    if (possibleItems.Any())
                                    {
                                        ocrItem = GetOcrItemFromOcrItemsByRectangle(possibleItems, cursorArea);
                                    }



                                    if (isRegion == false)
                                    {
                                        // The maximum number of combinations comes from
                                        // _viewerScrollJumpValue; multiline combinations are
                                        // allowed, but joined without a newline.
                                        var comibinationSettings = new OcrItemCombinationSettings();
                                        comibinationSettings.MaxCombinations = _viewerScrollJumpValue;
                                        comibinationSettings.AllowMultiline = true;
                                        comibinationSettings.UseNewLineForMultiline = false;

                                        var listResults = results.GetOcrItemCombinations(comibinationSettings);
                                        results = listResults.ToArray();
                                    }


                                    // Unlike the full-OCR path, the selection region is not
                                    // replaced by the item's region here; the highlight rectangle
                                    // is derived from the results further down.
                                    if (!results.Any() && ocrItem != null)
                                    {
                                        results = new OcrItemQuick[]
                                        {
                                            ocrItem,
                                        };

                                        text = ocrItem.Text;

                                    }

                                    // This check runs even after the fallback above, and here the
                                    // nearby item's text is taken without testing it for blank.
                                    if (string.IsNullOrWhiteSpace(text))
                                    {
                                        //try for a single ocrItem inside the region
                                        if (ocrItem != null)
                                        {
                                            text = ocrItem.Text;
                                        }
                                        //try for any results, but the longest text
                                        else if (results.Any())
                                        {
                                            ocrItem = results.Where(x => x.Text != null).OrderByDescending(x => x.Text.Length).First();

                                            text = ocrItem.Text;
                                        }
                                    }


                                }
                                catch (Exception ex)
                                {
                                    _log.Error(ex);
                                }

                                // The reported region is built from the result items' own regions
                                // instead of the dragged rectangle, and it is Rectangle.Empty when
                                // there are no results.
                                var highlighRect = GetRegionForOcrItems(results);

                                OnReportItems(null, results, Page, highlighRect, text, null, twipsConverted);

                            }
                        }
                        else
                        {
                            // With no OCR data loaded, only the page and region are reported, with
                            // null items and text.
                            OnReportItems(null, null, Page, region, null, null, twipsConverted);
                        }
                        // ChoosedRegion is raised after ReportItems on every area-selection path,
                        // whichever OCR source was used.
                        OnChoosedRegion();

                        #endregion
                    }
                    else if (OcrResults != null && Page > 0 && Page <= OcrResults.PageCount)
                    {
                        #region ucbSelection

                        var o = OcrResults.GetPage(Page);

                        if (o != null)
                        {
                            var mouseLeft = viewer.GetMouseLeftInDocument();
                            var mouseTop = viewer.GetMouseTopInDocument();

                            // The reported region is a zero-size rectangle at the mouse position
                            // in document coordinates, converted to twips when ConvertTwips is
                            // set.
                            var regionInDoc = new Rectangle(new Point(mouseLeft, mouseTop), new Size(0, 0));


                            bool twipsConvertVal = false;
                            if (ConvertTwips)
                            {
                                twipsConvertVal = true;
                                regionInDoc = regionInDoc.PixelToTwips(o.DpiX, o.DpiY);
                            }

                            // The item is looked up at the origin of the selected region (the
                            // dragged rectangle or the 1x1 click fallback), not at regionInDoc.
                            var ocrItem = o.GetItemAtScaledPoint(new Point(region.X, region.Y));

                            if (ocrItem != null && string.IsNullOrEmpty(ocrItem.Text) == false)
                            {
                                OnReportItems(new[] { ocrItem }, null, Page, regionInDoc, ocrItem.Text, ocrItem, twipsConvertVal);
                            }
                        }

                        #endregion
                    }
                    else if (OcrResultsQuick != null && Page > 0 && Page <= OcrResultsQuick.PageCount)
                    {
                        #region ucbSelection

                        // This mirrors the full-OCR click branch for quick results; the
                        // single-item argument of the report stays null because it takes a full
                        // OcrItem.
                        var o = OcrResultsQuick.GetPage(Page);

                        if (o != null)
                        {
                            var mouseLeft = viewer.GetMouseLeftInDocument();
                            var mouseTop = viewer.GetMouseTopInDocument();

                            var regionInDoc = new Rectangle(new Point(mouseLeft, mouseTop), new Size(0, 0));

                            bool twipsConvertVal = false;
                            if (ConvertTwips)
                            {
                                twipsConvertVal = true;
                                regionInDoc = regionInDoc.PixelToTwips(o.DpiX, o.DpiY);
                            }

                            var ocrItem = o.GetItemAtScaledPoint(new Point(region.X, region.Y));

                            if (ocrItem != null && string.IsNullOrEmpty(ocrItem.Text) == false)
                            {
                                OnReportItems(null, new[] { ocrItem }, Page, regionInDoc, ocrItem.Text, null, twipsConvertVal);
                            }
                        }

                        #endregion
                    }
                    else if (drawGrid)
                    {
                        gridEdit = null;
                        var downPoint = _gridDownPoint;
                        // The first release after drawing creates the grid; for PDFs its rectangle
                        // is rebuilt from the document press and release points with Min and Abs,
                        // so dragging in any direction works: down (300, 200) and up (100, 50)
                        // give (100, 50, 200, 150).
                        if (grid == null)
                        {
                            if (!_isPdfFile)
                                grid = new Grid(region);
                            else
                                grid = new Grid(
                                    new Rectangle(Math.Min(downPoint.X, gridUpPoint.X),
                                        Math.Min(downPoint.Y, gridUpPoint.Y), Math.Abs(downPoint.X - gridUpPoint.X),
                                        Math.Abs(downPoint.Y - gridUpPoint.Y)));
                            if (_isPdfFile)
                            {
                                // PDF cells are added in inches by dividing document coordinates
                                // by the viewer resolution; for example 300 at a resolution of 150
                                // becomes 2 inches.
                                float left = downPoint.X / (float)viewer.HorizontalResolution;
                                float top = downPoint.Y / (float)viewer.VerticalResolution;
                                float height = Math.Abs(gridUpPoint.X - downPoint.X) / (float)viewer.HorizontalResolution;
                                float width = Math.Abs(gridUpPoint.Y - downPoint.Y) / (float)viewer.VerticalResolution;

                                viewer.AddRegionInches("Cell1", left, top, height,
                                    width, ForegroundMixMode.Transparent, Color.LightGray);
                            }
                            else
                                viewer.AddRegion("Cell1", region.Left, region.Top, region.Width, region.Height,
                                ForegroundMixMode.Transparent, Color.LightGray);

                            // Switching to cursor mode stops following releases from entering the
                            // area-selection branch.
                            viewer.MouseMode = MouseMode.Cursor;


                        }
                        else
                        {
                            // Only a right click strictly inside the grid bounds (edges excluded)
                            // opens the grid menu.
                            if (e.Button == MouseButtons.Right && gridUpPoint.X < grid.Region.Left + grid.Region.Width &&
                                gridUpPoint.X > grid.Region.Left && gridUpPoint.Y < grid.Region.Top + grid.Region.Height &&
                                gridUpPoint.Y > grid.Region.Top)
                            {
                                // On a border only the delete entry is shown, labelled for a
                                // column or a row according to the border's type; inside a cell
                                // only the add-row and add-column entries are shown.
                                if (grid.IsOnBorder(gridUpPoint) != null)
                                {
                                    löschenToolStripMenuItem.Visible = true;
                                    if (grid.IsOnBorder(gridUpPoint).GetType() == typeof(GridColumn))
                                        löschenToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Spalte_loeschen);
                                    else if (grid.IsOnBorder(gridUpPoint).GetType() == typeof(GridRow))
                                        löschenToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Zeile_Loeschen);
                                    zeileHinzufügenToolStripMenuItem.Visible = false;
                                    spalteHinzufügenToolStripMenuItem.Visible = false;
                                }
                                else
                                {
                                    löschenToolStripMenuItem.Visible = false;
                                    zeileHinzufügenToolStripMenuItem.Visible = true;
                                    spalteHinzufügenToolStripMenuItem.Visible = true;
                                }
                                contextMenuStrip1.Show(upPoint);
                            }
                        }
                    }

                    // A right click in anonymization mode enables a remove entry for each active
                    // region on the current page that contains the point: names starting with
                    // "Anonym" enable the anonymization entry and all other names enable the image
                    // entry.
                    if (e.Button == MouseButtons.Right && this.ViewerSettings2.AnonymizationMode)
                    {
                        bildEntfernenToolStripMenuItem.Enabled = false;
                        anonymisierungEntfernenToolStripMenuItem.Enabled = false;
                        foreach (var item in _activeRegions)
                        {
                            if (item.Page == viewer.CurrentPage && PointInRegion(gridUpPoint, item))
                            {
                                if (item.Name.StartsWith("Anonym")) anonymisierungEntfernenToolStripMenuItem.Enabled = true;
                                else bildEntfernenToolStripMenuItem.Enabled = true;
                            }
                        }
                        // The menu opens only when at least one remove entry has been enabled.
                        if (bildEntfernenToolStripMenuItem.Enabled || anonymisierungEntfernenToolStripMenuItem.Enabled) contextMenuStrip2.Show(upPoint);
                    }
                    else if (this.ViewerSettings2.AnonymizationMode && ClickTolerance(upPoint, _downPoint) && IsLegalAnonymizationPoint(_gridDownPoint))
                    {
                        var point = _gridDownPoint;
                        _anonymisierung.Add(point);

                        // The cross is a 10x10 square centred on the press point; a point at (400,
                        // 300) gives (395, 295, 10, 10).
                        var crossRegion = Rectangle.Empty;
                        crossRegion.X = point.X - 5;
                        crossRegion.Y = point.Y - 5;
                        crossRegion.Width = 10;
                        crossRegion.Height = 10;

                        if (ConvertTwips)
                        {
                            crossRegion = ConvertToTwips(viewer.CurrentPage, crossRegion);


                        }
                        // The name combines the running mark count with _anonymisierungRegion, so
                        // each cross gets a distinct region name.
                        var crossHightlightRegion = new HighlightRegion("Cross" + _anonymisierung.Count + "-" + _anonymisierungRegion,
                            crossRegion, Color.Gray, viewer.CurrentPage);

                        crossHightlightRegion.RegionInTwips = true;

                        // Overlap mode keeps the highlights that are already drawn instead of
                        // clearing them.
                        DrawRectangle(crossHightlightRegion, PaintMode.Overlap);

                        DrawAnonymisierung();
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and then passed to HandleException with false.
                    _log.Error(ex);
                    HandleException(ex, false);
                }
            }
            finally
            {
                OnMouseUp();
            }
        }


        /// <summary>
        /// Returns the item whose region covers the largest share of the search square. Ties keep
        /// the earlier item because the comparison is strict, and an empty array returns null
        /// because the loop never runs. For example, items covering 10% and 35% of the square
        /// return the 35% item.
        /// </summary>
        private static T GetOcrItemFromOcrItemsByRectangle<T>(T[] inCursorRange, Rectangle cursorArea) where T : class, IOcrItem
        {
            //maximum of scores
            var firstOcrItem = inCursorRange.FirstOrDefault();
            foreach (var item in inCursorRange)
            {
                var intersectionPercentage = cursorArea.GetIntersectionPercentage(item.ItemRegion);
                // The current best's percentage is recomputed on each pass instead of being
                // cached.
                var firstIntersectionPercentage = cursorArea.GetIntersectionPercentage(firstOcrItem.ItemRegion);
                if (intersectionPercentage > firstIntersectionPercentage)
                {
                    firstOcrItem = item;
                }
            }
            return firstOcrItem;
        }




        /// <summary>
        /// Builds the highlight rectangle for quick results by starting from the first item's
        /// region and passing every item's region to ConnectRectangles; a null or empty array gives
        /// Rectangle.Empty.
        /// </summary>
        private static Rectangle GetRegionForOcrItems(OcrItemQuick[] results)
        {
            Rectangle useRect = Rectangle.Empty;
            if (results != null && results.Any())
            {
                useRect = results.First().Region;
                useRect = useRect.ConnectRectangles(results.Select(x => x.Region));
            }

            return useRect;
        }

        /// <summary>
        /// Gets the current rectangle of selected area.
        /// </summary>
        /// <returns></returns>
        private Rectangle GetSelectedRectangle()
        {
            int left = 0;
            int top = 0;
            int width = 0;
            int height = 0;
            // The viewer returns the rubber-band rectangle in document coordinates; viewer_MouseUp
            // treats an all-zero result as "no rectangle dragged".
            viewer.GetRectCoordinatesOnDocument(ref left, ref top, ref width, ref height);

            if (_isPdfFile)
            {
                // For PDFs the rectangle is rescaled so its coordinates match the OCR page scale
                // used by the lookups.
                AdjustRegionForPdf(ref left, ref top, ref width, ref height);
            }



            Rectangle region = new Rectangle
            {
                X = left,
                Y = top,
                Width = width,
                Height = height
            };

            return region;
        }

        private void SetLastSelectedScreenRegion()
        {
            // Press and release may be in any order, so the corners are normalised: down (500,
            // 400) and up (300, 450) give (300, 400, 200, 50).
            var left = Math.Min(upPoint.X, _downPoint.X);
            var right = Math.Max(upPoint.X, _downPoint.X);
            var top = Math.Min(upPoint.Y, _downPoint.Y);
            var bottom = Math.Max(upPoint.Y, _downPoint.Y);

            LastSelectedScreenRegion = new Rectangle(left, top, right - left, bottom - top);
        }

        //When viewing PDFs the viewer may return different dimensions for regions that are scaled differently
        //this function adjusts them to match our scaling
        private void AdjustRegionForPdf(ref int left, ref int top, ref int width, ref int height)
        {
            // Each value is multiplied by the page DPI divided by the viewer resolution, and the
            // cast truncates the result; left 100 with dpiX 300 and resolution 72 becomes 416. The
            // step is skipped when either resolution is zero, which avoids a division by zero.
            // When GetDpi falls back to the viewer resolution the factor is 1.
            if (viewer.HorizontalResolution != 0 && viewer.VerticalResolution != 0)
            {
                int dpiX, dpiY;

                GetDpi(out dpiX, out dpiY);
                left = (int)(left * dpiX / viewer.HorizontalResolution);
                top = (int)(top * dpiY / viewer.VerticalResolution);
                width = (int)(width * dpiX / viewer.HorizontalResolution);
                height = (int)(height * dpiY / viewer.VerticalResolution);
            }
        }

        /// <summary>
        /// Takes the DPI from the OCR page for the current page. If there is no collection, no
        /// page, or either value is zero, both values are replaced together by the viewer's
        /// resolution.
        /// </summary>
        private void GetDpi(out int dpiX, out int dpiY)
        {
            dpiX = 0;
            dpiY = 0;
            var coll = GetIOcrPageCollection();

            if (coll != null)
            {

                var instance = coll.GetPage(Page);
                if (instance != null)
                {
                    dpiX = instance.DpiX;
                    dpiY = instance.DpiY;
                }
            }

            if (dpiX == 0 || dpiY == 0)
            {
                dpiX = (int)viewer.HorizontalResolution;
                dpiY = (int)viewer.VerticalResolution;
            }
        }

        private void GdImageViewer_VisibleChanged(object sender, EventArgs e)
        {
            // The flag is set on every visibility change, whether the control is shown or hidden.
            _hideViewer = true;
        }

        private bool RegionExists(HighlightRegion region)
        {
            try
            {
                foreach (var item in _activeRegions)
                {
                    // A region matches only on equal name, rectangle and colour; a region with
                    // Page 0 matches an entry on any page.
                    if (item.Name == region.Name && item.Region == region.Region && item.RegionColor == region.RegionColor && (item.Page == region.Page || region.Page == 0))
                        return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown to the caller.
                _log.Error(ex);
                throw;
            }
        }

        private String getRegionIDbyName(String bezeichner)
        {
            try
            {
                foreach (var item in _activeRegions)
                {
                    // Returns the Name of the first active region whose viewer-side region name,
                    // looked up by Id, equals the argument; the string "0" is returned when none
                    // matches.
                    if (bezeichner == viewer.GetRegionName(item.Id)) return item.Name;
                }

                return "0";
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }







        #region Events

        /// <summary>
        /// Raised from mouse-up selections with the items found, page, region, text and twips flag.
        /// </summary>
        public event ReportOCRItemEventHandler ReportItems;

        public event ChangedPageEventHandler ChangedPage;

        public event LoadedImageEventHandler LoadedImage;

        public event ClosedImageEventHandler ClosedImage;

        public event ChoosedRegionEventHandler ChoosedRegion;

        /// <summary>
        /// Raised during area selection before twips conversion, with the page DPI, and only when
        /// the OCR page collection has the current page.
        /// </summary>
        public event ReportRecEventHandler ReportRec;

        private void OnReportItems(OcrItem[] ocrItems, OcrItemQuick[] itemsQuick,
            int page, Rectangle region, string text, OcrItem ocrItem, bool regionInTwips)
        {
            if (ReportItems != null)
            {
                // The null check means a selection made with no subscriber is dropped silently.
                ReportItems(this,
                    new ReportOcrItemEventArgs(ocrItems, itemsQuick, page, region, text, ocrItem, regionInTwips));
            }
        }

        private void OnChoosedRegion()
        {
            if (ChoosedRegion != null)
            {
                ChoosedRegion(this, new EventArgs());
            }
        }

        private void OnChangedPage(int newPage)
        {
            // The page label is refreshed before listeners are notified, so handlers see the
            // updated text.
            SetCurrentPageText();
            if (ChangedPage != null)
            {
                ChangedPage(this, new ChangedPageEventArgs(newPage));
            }
        }

        private void SetCurrentPageText()
        {
            // The label shows current and total pages, for example "3/12".
            tbPages.Text = viewer.CurrentPage + "/" + viewer.PageCount;
        }

        private void OnLoadedImage(string fileName)
        {
            SetCurrentPageText();
            if (LoadedImage != null)
            {
                LoadedImage(this, new LoadedImageEventArgs(fileName));
            }
        }
        private void OnClosedImage(String filename)
        {
            if (ClosedImage != null)
            {
                // The event carries the stored _fileName field.
                ClosedImage(this, new ClosedImageEventArgs(_fileName));
            }
        }
        #endregion

        #region Navigation Methods

        /// <summary>
        /// Gets or sets active page
        /// <br/>
        /// The following conditions are checked and a destination page is corrected if necessary according to it respectively<br/>
        /// 0 less than page  .. if page is 0 or less, page is set to 1<br/>
        /// page less than pagecount .. if page is greater than pagecount page is set to pagecount<br/>
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Page
        {
            get
            {
                return viewer.CurrentPage;
            }
            set
            {
                // The value is clamped into 1..PageCount: 0 becomes 1, and 15 with 12 pages
                // becomes 12. When FixPage is set, only NextPage and PreviousPage can change the
                // page, and the page is not redisplayed if it is already shown.
                var page = value;
                page = Math.Max(page, 1);
                page = Math.Min(viewer.PageCount, page);
                if ((FixPage == false || _changePageButtonClicked) && viewer.CurrentPage != page)
                {
                    viewer.DisplayPage(page);
                }
            }
        }

        public bool FixPage { get; set; }

        public void NextPage()
        {
            // The flag is set only around the increment, so FixPage is bypassed for this call
            // alone; on the last page the clamp leaves the page unchanged.
            _changePageButtonClicked = true;
            Page++;
            _changePageButtonClicked = false;
        }

        public void PreviousPage()
        {
            // The same flag bracket as NextPage; on page 1 the clamp keeps the page at 1.
            _changePageButtonClicked = true;
            Page--;
            _changePageButtonClicked = false;
        }
        public void SetCreateTableAvailability(bool tableMode)
        {

            try
            {
                // The menu entry is enabled and shown together, and the mode is also stored in
                // ViewerSettings2.
                erzeugeTabelleToolStripMenuItem.Enabled = tableMode;
                erzeugeTabelleToolStripMenuItem.Visible = tableMode;
                ViewerSettings2.CreateTableMode = tableMode;

            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

        }
        #endregion

        #region DrawRectangle
        /// <summary>
        /// Draws all given Rectangles and marks one of them as active if enabled
        /// </summary>
        /// <param name="regions">The regions to draw.</param>
        /// <param name="paintMode">PaintMode (overlap or clear)</param>
        /// <param name="onlyCurrentPage">Determines whether regions should be displayed on all pages or just on the current page</param>
        /// <param name="focusRegion">Should the region be focused</param>
        /// <param name="tryCurrentPage">Should you try to set the given regions' Page property to the current page if it's 0</param>
        public void DrawRectangle(ICollection<HighlightRegion> regions, PaintMode paintMode, bool onlyCurrentPage,
            bool focusRegion, bool tryCurrentPage)
        {
            var useClear = paintMode == PaintMode.Clear;

            if (regions.Count != 0)
            {
                foreach (var trg in regions)
                {
                    // Regions without a page are assigned the current page in place, which changes
                    // the caller's objects.
                    if (trg.Page < 1) //page not set? use current page
                        trg.Page = viewer.CurrentPage;
                    else
                    {
                        // One region with a page beyond PageCount aborts the whole call, so none
                        // of the regions is drawn, including valid ones.
                        if (trg.Page > viewer.PageCount || trg.Page < 0)
                        {
                            if (_log.IsWarnEnabled)
                                _log.Warn("Fehler bei DrawRectangle: Seitenkorrektur bei Regionen schiefgelaufen");
                            return;//dont draw incorrected regions
                        }
                    }
                }
                // A copy of the collection is handed to DrawRectangleCore, with false as its fifth
                // argument.
                DrawRectangleCore(
                    new List<HighlightRegion>(regions), useClear,
                    onlyCurrentPage, focusRegion, false, tryCurrentPage);
            }
            else
            {
                // An empty collection removes all regions in clear mode and does nothing in
                // overlap mode.
                if (useClear)
                    RemoveAllRegions(false);
            }
        }

        /// <summary>
        /// clear mode + active
        /// </summary>
        /// <param name="regions"></param>
        public void DrawRectangle(ICollection<HighlightRegion> regions)
        {
            // Uses clear mode across all pages; the three-argument overload supplies focusRegion
            // true.
            DrawRectangle(regions, PaintMode.Clear, false);
        }

        /// <summary>
        /// Draws the rectangle.
        /// </summary>
        /// <param name="region">The region.</param>
        /// <param name="paintMode">The color mode.</param>
        public void DrawRectangle(HighlightRegion region, PaintMode paintMode, bool onlyCurrentPage)
        {
            DrawRectangle(new List<HighlightRegion>() { region }, paintMode, onlyCurrentPage);
        }

        /// <summary>
        /// Draws the rectangle for the given regions on the given pages. If page value is not set it is assumed as current page.
        /// </summary>
        /// <param name="highlightRegions">The regions to draw.</param>
        /// <param name="paintMode">The color mode.</param>
        /// <param name="onlyCurrentPage">If true, Only draws the rectangle on current page and ignores other pages. Inactive otherwise.</param>
        public void DrawRectangle(ICollection<HighlightRegion> highlightRegions, PaintMode paintMode, bool onlyCurrentPage)
        {
            // Focuses the region by default and does not pass tryCurrentPage.
            DrawRectangle(highlightRegions, paintMode, onlyCurrentPage, true, false);
        }

        /// <summary>
        /// Draws the rectangle for the given regions on the given pages. If page value is not set it is assumed as current page.
        /// </summary>
        /// <param name="highlightRegions">The regions to draw.</param>
        /// <param name="clearExistingRegions">The color mode.</param>
        /// <param name="onlyCurrentPage">If true, Only draws the rectangle on current page and ignores other pages. Inactive otherwise.</param>
        public void DrawRectangle(ICollection<HighlightRegion> highlightRegions, PaintMode clearExistingRegions, bool onlyCurrentPage, bool focusRegion)
        {
            // The clearExistingRegions argument is a PaintMode passed on as the paint mode;
            // tryCurrentPage is false.
            DrawRectangle(highlightRegions, clearExistingRegions, onlyCurrentPage, focusRegion, false);
        }

        public void DrawRectangle(HighlightRegion region, PaintMode paintMode)
        {
            // Wraps the single region in a list and draws it on all pages.
            DrawRectangle(new List<HighlightRegion>() { region }, paintMode, false);
        }

        public void DrawRectangle(HighlightRegion region)
        {
            // Draws a single region in clear mode, replacing the existing highlights.
            DrawRectangle(new List<HighlightRegion>() { region }, PaintMode.Clear, false);
        }


        #endregion
    }
}
