using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
#if !NET7_0
#endif

using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common.Constants;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.ImageViewer;
using valreza.ImageViewer.ExternalViewer;
using valreza.Translation;
using valreza.Workflow.Core;
using ViewerSettings2 = valreza.ImageViewer.ViewerSettings2;
using valreza.SplitThis.Configuration;
using DevExpress.XtraEditors;

namespace valreza.ImageViewer
{
    public sealed partial class ValrezaViewer : ControlBase, IValrezaViewer, IShortCutControl
    {

        public void ClearRegionByName(string regionName)
        {
            try
            {
                if (_disableDrawing) return;
                viewer.RemoveRegionByName(regionName);
                _regionManager.Regions.Remove(regionName);
                if(_activeRegions != null)
                {
                    foreach (var activeRegion in _activeRegions.ToArray())
                    {
                        if(activeRegion.Name == regionName)
                        {
                            _activeRegions.Remove(activeRegion);
                        }
                    }
                }
                if(_lastSelectedRegions != null)
                {
                    foreach(var lastSelectedRegion in _lastSelectedRegions.ToArray())
                    {
                        if(lastSelectedRegion.Name == regionName)
                        {
                            _lastSelectedRegions.Remove(lastSelectedRegion);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        public void ClearRegionByName(string[] bezeichner)
        {
            if (_disableDrawing) return;
            foreach (string name in bezeichner)
            {
                ClearRegionByName(name);
            }
        }

        public void ClearRegions()
        {
            RemoveAllRegions(false);
        }

        public bool RegionsExist(int page)
        {
            bool returnValue;
            try
            {
                returnValue = _activeRegions.Any(item => item.Page == page);
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }

            return returnValue;
        }

        public void SetFileNameLabel(string name)
        {
            txtFilename.Text = name;
        }

        public bool RegionExistiert(HighlightRegion region)
        {
          
            HighlightRegion tmp = new HighlightRegion();
            tmp.Name = region.Name;
            tmp.Page = region.Page;
            tmp.RegionColor = region.RegionColor;
            if (ConvertTwips && (!region.RegionInTwips.HasValue || !region.RegionInTwips.Value))
            {
                tmp.Region = region.Region.TwipsToPixel(viewer.HorizontalResolution, viewer.VerticalResolution);
                tmp.RegionInTwips = true;
            }
            else
            {
                tmp.Region = region.Region;
                tmp.RegionInTwips = ConvertTwips;
            }
            return _activeRegions.Any(reg => reg.Region == tmp.Region && reg.Name == tmp.Name&& reg.Page==tmp.Page&& reg.RegionColor==tmp.RegionColor);
        }

        public HighlightRegion GetRegion(string name)
        {
            foreach(var region in _activeRegions)
            {
                if(region.Name==name)
                {
                    return region;
                }
            }
            return null;

        }

        public HighlightRegion GetRegion(Rectangle region)
        {
            foreach (var activeRegion in _activeRegions)
            {
                if (activeRegion.Region==region)
                {
                    if (ConvertTwips && (!activeRegion.RegionInTwips.HasValue || !activeRegion.RegionInTwips.Value))
                    {
                        activeRegion.Region = ConvertToTwips(activeRegion.Page,activeRegion.Region);
                        activeRegion.RegionInTwips = ConvertTwips;
                    }
                
                    return activeRegion;
                }
                
            }

            return null;

        }

        public void SetRegionColor(string name, Color color)
        {
            foreach (HighlightRegion region in _activeRegions)
            {
                if (region.Name == name)
                {
                    viewer.SetRegionColor(region.Id, color);
                }
            }
         
        }

        public void ViewUp()
        {
            var visibleArea = GetDisplayedArea();
            visibleArea.Y = Math.Max(visibleArea.Y - _viewerScrollJumpValue, 0);
            ZoomToRegion(visibleArea);
        }

        public void ViewDown()
        {
            var visibleArea = GetDisplayedArea();
            visibleArea.Y = Math.Min(visibleArea.Y + _viewerScrollJumpValue, viewer.PageHeight);
            ZoomToRegion(visibleArea);
        }

        public bool ViewArea(int number)
        {
            int width = viewer.PageWidth;
            int height = viewer.PageHeight;
            Rectangle visibleArea = new Rectangle(0, 0, width, height);
            switch (number)
            {
                case 7:
                    visibleArea = new Rectangle(0,0,width/3,height/3);
                    break;
                case 8:
                    visibleArea = new Rectangle(width/3, 0, width/3, height/3);
                    break;
                   case 9:

                    visibleArea = new Rectangle((width/3)*2, 0, width/3, height/3);
                    break;
                case 4:
                    visibleArea = new Rectangle(0, height/3, width/3, height/3);
                    break;
                case 5:
                    visibleArea = new Rectangle(width/3, height/3, width/3, height/3);
                    break;
                case 6:
                    visibleArea = new Rectangle((width/3)*2, height/3, width/3, height/3);
                    break;
                case 1:
                    visibleArea = new Rectangle(0, (height/3)*2, width/3, height/3);

                    break;
                case 2:
                    visibleArea = new Rectangle(width/3, (height/3)*2, width/3, height/3);
                    break;
                   case 3:
                    visibleArea = new Rectangle((width/3)*2, (height/3)*2, width/3, height/3);
                    break;
                default:
                    return false;
            }



            ZoomToRegion(visibleArea);
            return true;
        }

        public bool FitPageWidth()
        {
            viewer.SetZoom(ZoomSetting.FitPageWidth);
            viewer.Focus();
            return true;
        }

        public bool FitPageFull()
        {
            viewer.SetZoom(ZoomSetting.FitPage);
            viewer.Focus();
            return true;

        }

        private void SetVScrollBarPosition(int pos)
        {
            _log.InfoFormat("SetViewerPos to: {0}", pos);
            viewer.SetVScrollBarPosition(pos);
        }


        public void ViewBottom()
        {
            
            SetVScrollBarPosition(viewer.GetVScrollBarMaxPosition());
            
        }

        public void ViewTop()
        {
            SetVScrollBarPosition(0);  
            
            
        }


        private void zeileHinzufügenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                int row = grid.GetRowByPoint(gridUpPoint).Index;
                grid.Insert(row, new GridRow());
                foreach (GridRow gridRow in grid.Rows)
                {                  
                    foreach (GridCell gridCell in gridRow)
                    {
                        Color gridColor;
                        if ((gridCell.ParentRow.Index + gridCell.ParentColumn.Index) % 2 == 1)
                            gridColor = Color.Gray;
                        else
                            gridColor = Color.LightGray;
                        if (gridRow.Index > row)
                        {                         
                            viewer.RemoveRegionByName(gridCell.RegionName);
                            if(!_isPdfFile)
                                viewer.AddRegion(gridCell.RegionName, gridCell.Region.Left, gridCell.Region.Top, gridCell.Region.Width, gridCell.Region.Height, 
                              ForegroundMixMode.REPLACE, gridColor);
                            else
                            {
                                var xInch = gridCell.Region.X / viewer.HorizontalResolution;
                                var yInch = gridCell.Region.Y / viewer.VerticalResolution;
                                var widthInch = gridCell.Region.Width / viewer.HorizontalResolution;
                                var heightInch = gridCell.Region.Height / viewer.VerticalResolution;
                                viewer.AddRegionInches(gridCell.RegionName, xInch, yInch, widthInch, heightInch,
                                    ForegroundMixMode.REPLACE, gridColor);
                            }
                            
                        }
                        else if (gridRow.Index == row)
                        {
                            if(!_isPdfFile)
                              viewer.AddRegion(gridCell.RegionName, gridCell.Region.Left, gridCell.Region.Top, gridCell.Region.Width, gridCell.Region.Height,
                               ForegroundMixMode.REPLACE, gridColor);
                            else
                            {
                                var xInch = gridCell.Region.X / viewer.HorizontalResolution;
                                var yInch = gridCell.Region.Y / viewer.VerticalResolution;
                                var widthInch = gridCell.Region.Width / viewer.HorizontalResolution;
                                var heightInch = gridCell.Region.Height / viewer.VerticalResolution;
                                viewer.AddRegionInches(gridCell.RegionName, xInch, yInch, widthInch, heightInch,
                                    ForegroundMixMode.REPLACE, gridColor);
                            }
                        }
                        
                    }
                }
                viewer.Refresh();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw ex;
            }
           
        }

        private void spalteHinzufügenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                int column = grid.GetColumnByPoint(gridUpPoint).Index;
                grid.Insert(column, new GridColumn());
                foreach (GridColumn gridColumn in grid.Columns)
                {                 
                    foreach (GridCell gridCell in gridColumn)
                    {
                        Color gridColor;
                        if ((gridCell.ParentColumn.Index + gridCell.ParentRow.Index) % 2 == 1)
                            gridColor = Color.Gray;
                        else
                            gridColor = Color.LightGray;
                        if (gridColumn.Index > column)
                        {
                            viewer.RemoveRegionByName(gridCell.RegionName);
                            
                              if(!_isPdfFile)
                              viewer.AddRegion(gridCell.RegionName, gridCell.Region.Left, gridCell.Region.Top, gridCell.Region.Width, gridCell.Region.Height,
                               ForegroundMixMode.REPLACE, gridColor);
                            else 
                            {
                                var xInch = gridCell.Region.X / viewer.HorizontalResolution;
                                var yInch = gridCell.Region.Y / viewer.VerticalResolution;
                                var widthInch = gridCell.Region.Width / viewer.HorizontalResolution;
                                var heightInch = gridCell.Region.Height / viewer.VerticalResolution;
                                viewer.AddRegionInches(gridCell.RegionName, xInch, yInch, widthInch, heightInch,
                                    ForegroundMixMode.REPLACE, gridColor);
                            }
                        }
                        else if (gridColumn.Index == column)
                        {
                            if(!_isPdfFile)
                                viewer.AddRegion(gridCell.RegionName, gridCell.Region.Left, gridCell.Region.Top, gridCell.Region.Width, gridCell.Region.Height,
                                ForegroundMixMode.REPLACE, gridColor);
                            else
                            {
                                var xInch = gridCell.Region.X / viewer.HorizontalResolution;
                                var yInch = gridCell.Region.Y / viewer.VerticalResolution;
                                var widthInch = gridCell.Region.Width / viewer.HorizontalResolution;
                                var heightInch = gridCell.Region.Height / viewer.VerticalResolution;
                                viewer.AddRegionInches(gridCell.RegionName, xInch, yInch, widthInch, heightInch,
                                    ForegroundMixMode.REPLACE, gridColor); 
                            }
                        }
                        
                    }
                }
                viewer.Refresh();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw ex;
            }
         }

        private void löschenToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void seitendurchlaufToolStripMenuItem_Click(object sender, EventArgs e)
        {
            viewer.ContinuousViewMode = this.seitendurchlaufToolStripMenuItem.Checked;
            viewer.Focus();
        }

        private void hoheQualitätToolStripMenuItem_Click(object sender, EventArgs e)
        {

            if (this.hoheQualitätToolStripMenuItem.Checked)
                viewer.DisplayQuality = DisplayQuality.NORMAL;
            else
                viewer.DisplayQuality = DisplayQuality.FAST;

            viewer.Focus();
        }

        private void erzeugeTabelleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (!drawGrid)
                {
                    this.erzeugeTabelleToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Tabelle_abschließen, "Tabelle abschließen");
                    viewer.EnableMenu = false;
                }
                    
                else
                {
                    erzeugeTabelleToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Erzeuge_Tabelle, "Erzeuge Tabelle");
                    viewer.EnableMenu = true;
                    if(grid!=null)
                    {
                        foreach(GridColumn gridColumn in grid.Columns)
                        {
                            foreach (GridCell gridCell in gridColumn)
                            {
                                viewer.RemoveRegionByName(gridCell.RegionName);
                            }
                        }
                        viewer.Refresh();
                        grid = null;
                    }
                    
                }
                DrawGrid = !DrawGrid;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw ex;
            }
        }

        private void autoFocusToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            this.ViewerSettings2.EnableAutoFocus = this.autoFocusToolStripMenuItem.Checked;
        }

        private void autoFocusManuellToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ZoomToVisibleRegions();

        }

        private void lupeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (magnifierToolStripMenuItem.Checked)
                {
                    magnifierToolStripMenuItem.Checked = false;
                    viewer.MouseMode = MouseMode.Cursor;
                }
                else
                {
                    magnifierToolStripMenuItem.Checked = true;
                    viewer.MouseMode = MouseMode.MouseModeMagnifier;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void DrawRectangleCore(List<HighlightRegion> regions, bool clearExistingRegions, bool onlyCurrentPage, bool focusRegion, bool isRegionResizeable=false, bool tryCurrentPage=false)
        {
            if (_disableDrawing)
            {
                return;
            }
            
            if (IsZoomViewer)
            {
                focusRegion = true;
                if(Zoom<1.5)
                {
                    Zoom = 2;
                }
                
            }
          bool regionChanged =   _lastSelectedRegions==null||!AreRegionsEqual(_lastSelectedRegions,regions);
            if (!focusRegion && !regionChanged )
            {
                return;
            }

            try
            {
                _log.DebugFormat("DrawRectangleCore: {0}", Name);
                _lastSelectedRegions = regions;
                if (clearExistingRegions)
                {
                    RemoveAllRegions(false);
                }


                foreach (HighlightRegion db in regions)
                {
                    if (onlyCurrentPage && db.Page != Page) continue;
                    try
                    {
                        var isResizeable = isRegionResizeable || 
                                           db.IsResizeable.GetValueOrDefault() == true;
                        if (db.Region.Width > 0 && db.Region.Height > 0 &&
                            ( !RegionExists(db) || isResizeable ))
                        {
                            Rectangle rectangleToDraw = CreateRectangleToDraw(db);
                            _log.DebugFormat("DrawRectangle: {0} DX:{1} DY:{2}", rectangleToDraw, viewer.HorizontalResolution, viewer.VerticalResolution);
                            int id;
                            if (_isPdfFile)
                            {
                                var ocrPages = GetIOcrPageCollection();
                                if (ocrPages != null)
                                {
                                    var ocrPage = ocrPages.GetPage(db.Page);
                                    if (ocrPage != null)
                                    {
                                        rectangleToDraw.X = (int) (rectangleToDraw.X * viewer.HorizontalResolution /
                                                                   ocrPage.DpiX);
                                        rectangleToDraw.Y = (int) (rectangleToDraw.Y * viewer.VerticalResolution /
                                                                   ocrPage.DpiY);
                                        rectangleToDraw.Width =
                                            (int) (rectangleToDraw.Width / (float) ocrPage.DpiX *
                                                   viewer.HorizontalResolution);
                                        rectangleToDraw.Height = (int) (rectangleToDraw.Height /
                                                                        (float) ocrPage.DpiY *
                                                                        viewer.VerticalResolution);
                                    }
                                }

                                var xInch = rectangleToDraw.X / viewer.HorizontalResolution;
                                var yInch = rectangleToDraw.Y / viewer.VerticalResolution;
                                var widthInch = rectangleToDraw.Width / viewer.HorizontalResolution;
                                var heightInch = rectangleToDraw.Height / viewer.VerticalResolution;
                                var msg =
                                    $"DrawRectangle(PDF): L:{xInch} T:{yInch} W:{widthInch} H:{heightInch}";
                                _log.DebugFormat(msg);

                                id = viewer.AddRegionInches(db.Name, xInch, yInch, widthInch, heightInch, ForegroundMixMode.REPLACE,
                                    db.RegionColor);


                            }
                            else
                            {
                                rectangleToDraw = AdjustRegionToPageLimits(rectangleToDraw);


                                id = viewer.AddRegion(db.Name, rectangleToDraw.X, rectangleToDraw.Y,
                                    rectangleToDraw.Width, rectangleToDraw.Height, ForegroundMixMode.REPLACE,
                                    db.RegionColor);
                            }

                            if (String.IsNullOrEmpty(db.Name))
                            {
                                db.Name = String.Format("{0}", id);
                                viewer.SetRegionName(id, db.Name);
                            }

                            db.Id = id;
                            if (isResizeable)
                            {
                                if (DebugTools.IsDeveloperPC())
                                {
                                    _log.DebugFormat("Resizeable Region {0} ({1})", db.Name, db.Region);
                                }

                                if (db.RegionInTwips.HasValue && !db.RegionInTwips.Value)
                                {
                                    db.Region = ConvertToTwips(db.Page, db.Region);
                                    db.RegionInTwips = true;
                                }
                                _regionManager.AddRegion(db);

                            }

                            if (_convertTwips)
                                db.RegionInTwips = true;



                            viewer.SetRegionPage(id, db.Page);
                            if(!_activeRegions.Contains(db))
                                _activeRegions.Add(db);
                            else
                                _log.Error("Fehler bei der Regionsverwaltung! Eine Region sollte mehrfach hinzugefügt werden (Bitte Bescheid sagen, das sollte eigentlich nicht passieren)");
                        }
                    }
                    catch (Exception e)
                    {
                        _log.ErrorFormatOrConsole(e.Message);
                        if (DebugTools.IsDeveloperPC())
                        {
                            HandleException(e);
                        }
                    }
                }



            }
            catch (Exception e)
            {
                _log.ErrorFormatOrConsole(e.Message);
                if (DebugTools.IsDeveloperPC())
                {
                    HandleException(e);
                }

            }
            finally
            {
                try
                {

                    if (regionChanged) viewer.Refresh();

                    if (focusRegion && regions.Count > 0)
                    {
                        if (ViewerSettings2 != null && ViewerSettings2.EnableAutoFocus)
                        {
                            ZoomToVisibleRegions();
                        }
                        else
                        {
                            ZoomToVisibleRegions(regions, tryCurrentPage);
                        }
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }

            }
            


        }

        private static bool AreRegionsEqual(List<HighlightRegion> lastSelectedRegions, List<HighlightRegion> currentRegions)
        {
            if (lastSelectedRegions.Count != currentRegions.Count) return false;
            for (var index = 0; index < lastSelectedRegions.Count; index++)
            {
                var previous = lastSelectedRegions[index];
                var current = currentRegions[index];
                if (previous.Region != current.Region) return false;
                if (previous.Id != current.Id) return false;
                if (previous.Name != current.Name) return false;
                if (previous.RegionColor != current.RegionColor) return false;
                if (previous.Page != current.Page) return false;
                if (previous.VisibleSortOrder!=current.VisibleSortOrder) return false;
                if (previous.MustBeVisible != current.MustBeVisible) return false;
                if (previous.RegionInTwips != current.RegionInTwips) return false;

            }

            return true;
        }

        private Rectangle AdjustRegionToPageLimits(Rectangle rectangleToDraw)
        {
            if (rectangleToDraw.Left > viewer.PageWidth || rectangleToDraw.Top > viewer.PageHeight)
            {
                _log.WarnFormat("Region außerhalb des Bildes");
                rectangleToDraw = Rectangle.Empty;
            }
            else
            {
                if (rectangleToDraw.Bottom > viewer.PageHeight)
                {
                    _log.WarnFormat("Region Höhe zu Groß! {0}>{1}", rectangleToDraw.Bottom, viewer.PageHeight);
                    rectangleToDraw.Height = viewer.PageHeight - rectangleToDraw.Y;
                }

                if (rectangleToDraw.Right > viewer.PageWidth)
                {
                    _log.WarnFormat("Region Breite zu Groß! {0}>{1}", rectangleToDraw.Right, viewer.PageWidth);
                    rectangleToDraw.Width = viewer.PageWidth - rectangleToDraw.X;
                }
            }

            return rectangleToDraw;
        }

        private Rectangle CreateRectangleToDraw(HighlightRegion highlightRegion)
        {
            Rectangle rectangleToDraw;
            if (ConvertTwips && (!highlightRegion.RegionInTwips.HasValue || highlightRegion.RegionInTwips.Value))
            {
                rectangleToDraw = ConvertFromTwips(highlightRegion.Page, highlightRegion.Region);
            }
            else
            {
                rectangleToDraw = new Rectangle(highlightRegion.Region.X, highlightRegion.Region.Y, highlightRegion.Region.Width, highlightRegion.Region.Height);
            }

            return rectangleToDraw;
        }

        private void btPreviousPage_Click(object sender, EventArgs e)
        {

            PreviousPage();
            viewer.Focus();
        }

        private void btNextPage_Click(object sender, EventArgs e)
        {
            NextPage();
            viewer.Focus();
        }

        private void viewer_KeyDown(object sender, KeyEventArgs e)
        {
            ToggleZoomOption(e);
        }

        private void viewer_KeyUp(object sender, KeyEventArgs e)
        {
            ToggleZoomOption(e);
        }

        private void ToggleZoomOption(KeyEventArgs e)
        {
            var prev = chkZoomOption.Checked;
            if (e.KeyCode == Keys.ShiftKey && e.Shift && !e.Control && !e.Alt)
            {
                chkZoomOption.Checked = !prev;
            }

        }

        private void chkZoomOption_CheckedChanged(object sender, EventArgs e)
        {
            try {
                SetMouseMode(chkZoomOption.Checked);

            } catch (Exception ex) {
                _log.Error(ex);
                throw;
            }
        }

        public void SetMouseMode(bool setMouseWheelZoom)
        {
            if (setMouseWheelZoom && !_setMouseWheelZoomMode)
            {
                viewer.MouseWheelMode = MouseWheelMode.MouseWheelModeZoom;
                viewer.MouseMode = MouseMode.MouseModeDefault;
                _setMouseWheelZoomMode = true;
            }
            else if (!setMouseWheelZoom && _setMouseWheelZoomMode)
            {
                viewer.MouseWheelMode = MouseWheelMode.MouseWheelModeVerticalScroll;
                if (!drawGrid)
                    viewer.MouseMode = MouseMode.Cursor;
                else
                    viewer.MouseMode = MouseMode.MouseModeAreaSelection;
                _setMouseWheelZoomMode = false;
            }
        }

        private void panel1_Click(object sender, EventArgs e)
        {
            viewer.Focus();
        }

        private void viewer_PageDisplayed(object sender, EventArgs e)
        {
            try
            {
                _isPdfFile = viewer.IsPdfFile();
                SetPageTextBoxText();
                if (_lastSelectedPage!=viewer.CurrentPage)
                {
                    var previousPage = _lastSelectedPage;
                    _lastSelectedPage = viewer.CurrentPage;
                    _log.DebugFormat("Changed Page from {0} to {1}",previousPage,viewer.CurrentPage);
                    OnChangedPage(Page);
                    CheckOrientation();
                    if (ViewerSettings2 == null) ViewerSettings2 = new ViewerSettings2();
                    if (ViewerSettings2.EnableAutoFocus && !IsZoomFixed) ZoomToVisibleRegions();
                
                }

    
            
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        private void SetPageTextBoxText()
        {
            tbPages.Text = String.Format("{0}/{1}", viewer.CurrentPage, viewer.PageCount);
        }

        private void LoadGridSettings()
        {
            if (drawGrid)
            {
                viewer.MouseMode = MouseMode.Cursor;
                gridTolerance = 20;
            }
            else
            {
                viewer.MouseMode = MouseMode.Cursor;
            }
        }

        public Size GetImageResolution(bool withDPI = true)
        {
            Size size;
            if (viewer == null)
                size = new Size();
            else if (withDPI)
                size = new Size(viewer.PageWidth * DpiX, viewer.PageHeight * DpiY);
            else
                size = new Size(viewer.PageWidth, viewer.PageHeight);
            return size;
        }


        public void CreateDummyFile(List<HighlightRegion> regis)
        {
            if (regis == null) throw new ArgumentNullException(nameof(regis));
            int maxCount = Enumerable.Max(regis.Select(element=>element.Page).Concat(new[] { 0 }));

            if (maxCount == 0) return;
            string newTmpFile = _currentTmpImage.GetNewTMPFile();
            var bitmaps = new List<Bitmap>();
            var gfxs = new List<Graphics>();
            int width = 2480;
            int height = 3507;
            for (int i = 0; i < maxCount; i++)
            {
                var bitmap = new Bitmap(width, height);
                bitmaps.Add(bitmap);
                var gfx = Graphics.FromImage(bitmap);
                gfx.Clear(Color.White);
                gfxs.Add(gfx);
            }
            foreach (var reg in regis)
            {
                var rectangle = new Rectangle(reg.Region.Location, reg.Region.Size);
                if (ConvertTwips)
                {
                    rectangle = reg.Region.TwipsToPixel(300, 300);
                }
                if(rectangle.Height<1|| rectangle.Width<1)
                {

                    continue;
                }
                Font textSize = GetFontToFitTextInRectangle(reg.Name, rectangle, "Arial");
                gfxs[reg.Page-1].DrawRectangle(new Pen(Color.Black), rectangle);
                gfxs[reg.Page-1].DrawString(reg.Name, textSize, new SolidBrush(Color.Black), rectangle.X,
                    rectangle.Y);
            }
            viewer.CreateDummyFile(bitmaps, maxCount, newTmpFile, 300);
            ShowImage(newTmpFile);

        }

        private Font GetFontToFitTextInRectangle(string text, Rectangle rectangle, string fontFamilyName)
        {
            Font font = new Font(fontFamilyName, 50, GraphicsUnit.Pixel);
            var increment = 0.1f;
            using (var Graphics = System.Drawing.Graphics.FromImage(new Bitmap(1, 1)))
            {
                SizeF textSize = MeasureText(Graphics, text, font, rectangle.Size);
                while (textSize.Height > rectangle.Height || textSize.Width > rectangle.Width)
                {
                    font = new Font(font.FontFamily, font.Size - increment);
                    textSize = MeasureText(Graphics, text, font, rectangle.Size);
                }
            }

            return font;
        }

    }
}
