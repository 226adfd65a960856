/*
 * Magnifier control that shows an enlarged cut-out of a page of an IImageviewer in a stretched
 * PictureBox. ShowRectangle renders each page once at a file-type zoom factor and caches it in
 * _bilder. It fits the requested region to the picture box's aspect ratio with AdjustRegion,
 * outlines the original region in yellow on a copy for automatic regions, and displays the cropped
 * copy. The cache is emptied by Reset when a viewer is assigned, by the viewer's ClosedImage
 * event, and when an entry is null.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices.Completion;
using valreza.Translation;
using valreza.Translation.Service;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

using Ninject;

namespace valreza.ImageViewer {

    public partial class ZoomViewControl : ControlBase, IZoomViewCompletion {

        private const bool _highlightRegions = true;
        /// <summary>
        /// Page number to bitmap rendered at the zoom factor; ShowRectangle fills the entry before
        /// AdjustRegion and HighlightRegion read it.
        /// </summary>
        private Dictionary<int, Bitmap> _bilder;
        private bool _isManualSelectedRegion;
        private IImageviewer _viewer;
        private static readonly ILog _log = LogManager.GetLogger(typeof(frmZoomView));
        private volatile object _lock = new object();
        private PictureBox zoomPictureBox;
        private System.ComponentModel.IContainer components = null;

        public ZoomViewControl() {
            InitializeComponent();
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public IImageviewer Viewer {
            get => _viewer;
            // Clears the shown image and the previous viewer's cached pages before taking the new
            // one; a null value just leaves the control empty.
            set {
                _viewer = value;
                Reset();
                if (_viewer != null) _viewer.ClosedImage += viewer_ClosedImage;
            }
        }

        /// <summary>
        /// Gibt an ob die Region manuell oder automatisch gezeichnet wird
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public bool IsManualSelectedRegion {
            get => _isManualSelectedRegion;
            set => _isManualSelectedRegion = value;
        }

        /// <summary>
        /// Zeigt den Ausschnitt auf den spezifizierten Pixelbereich in der Vorschau
        /// </summary>
        public void ShowRectangle(Rectangle rectangleRegion, int page, bool isManualSelectedRegion) {
            ITranslationService translationservice = Kernel.Instance.Get<ITranslationService>();
            // Empty rectangles, pages below 1 (logged as a warning) and a viewer without a file
            // name are ignored.
            if (rectangleRegion.IsEmpty) return;
            if (page < 1) {
                _log.Warn("Page is smaller than 1");
                return;
            }
            if (string.IsNullOrEmpty(_viewer.FileName)) return;

            // A failure while rendering or cropping goes to HandleException and leaves the
            // previous image on screen.
            try {
                _isManualSelectedRegion = isManualSelectedRegion;

                if (_viewer.ConvertTwips) rectangleRegion = rectangleRegion.TwipsToPixel((float)_viewer.DpiX, (float)_viewer.DpiY);

                Rectangle region;

                // Ausschnitt formatfüllend skalieren
                if (!isManualSelectedRegion) {
                    // Automatic regions are grown with the Enlarge extension before fitting;
                    // manual selections are used exactly as given.
                    region = rectangleRegion.Enlarge(1.5, 2, 15000, 10000);
                } else {
                    region = rectangleRegion;
                }

                double zoomFactor = GetZoomFactor(_viewer.FileName);

                // A null cached bitmap forces the whole cache to be disposed and rebuilt.
                bool mustReinit = MustReInit();

                if (mustReinit) DisposeImages();
                if (_bilder == null) _bilder = new Dictionary<int, Bitmap>();

                Rectangle adjustedRegion;
                // Each page is rendered once per cache lifetime, at the zoom factor in effect when
                // it was first requested.
                if (!_bilder.ContainsKey(page)) {
                    var bitmap = _viewer.GetPageAsBitmap(page, zoomFactor);
                    _bilder.Add(page, bitmap);
                }

                adjustedRegion = AdjustRegion(region, page, zoomFactor);

                if (!adjustedRegion.IsEmpty) {
                    // Working on a clone keeps the yellow outline out of the cached page bitmap.
                    using (Bitmap bitmapToShow = (Bitmap)_bilder[page].Clone()) {
                        // Bereich in das Bild malen
                        if (!IsManualSelectedRegion) {
                            // The outline uses the un-enlarged rectangle, so it marks the exact
                            // region inside the larger cut-out.
                            HighlightRegion(rectangleRegion, page, bitmapToShow, zoomFactor);
                        }
                        // The old image is disposed only after the PictureBox holds the new one,
                        // so it never paints a disposed image.
                        Image oldImage = zoomPictureBox.Image;
                        zoomPictureBox.Image = bitmapToShow.Clone(adjustedRegion, PixelFormat.Format16bppArgb1555);
                        oldImage?.Dispose();
                    }
                }
            } catch (Exception ex) {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Lupenanzeige neu laden
        /// </summary>
        public void LoadRegion() {
        }

        /// <summary>
        /// Zeigt ausgestanzte Rechtecke an
        /// </summary>
        private void HighlightRegion(Rectangle rectangleRegion, int page, Bitmap bitmapToShow, double zoomFactor) {
            try {
                Rectangle regionToShow = AdjustRegion(rectangleRegion, page, zoomFactor);
                // Widens the outline by a tenth of the control width on each side; a
                // 418-pixel-wide control adds 41 pixels left and right.
                int width = Width / 10;
                regionToShow.X -= width;
                regionToShow.Width += width * 2;
                using (Graphics graphics = Graphics.FromImage(bitmapToShow)) {
                    Pen pen = new Pen(new SolidBrush(Color.Yellow), 2);
                    graphics.DrawRectangle(pen, regionToShow);
                    graphics.Flush();
                    graphics.Save();
                }
            } catch (OutOfMemoryException ex) {
                _log?.Warn(ex);
            } catch (Exception ex) {
                _log?.Error(ex);
            }
        }

        /// <summary>
        /// Löscht die Vorschau der ausgewählten Region
        /// </summary>
        public void ClearRegion() {
            zoomPictureBox.Image = null;
        }

        /// <summary>
        /// Vorschau zurücksetzen
        /// </summary>
        public void Reset() {
            ClearRegion();
            DisposeImages();
        }

        private void viewer_ClosedImage(object sender, ClosedImageEventArgs e) {
            try {
                DisposeImages();
            } catch (Exception ex) {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Alle Bilder löschen
        /// </summary>
        public void DisposeImages() {
            if (_bilder != null) {
                // A new dictionary is assigned after the loop because the collection cannot change
                // while being enumerated; a null cache stays null.
                foreach (KeyValuePair<int, Bitmap> bild in _bilder) {
                    if (bild.Value != null) {
                        bild.Value.Dispose();
                    }
                }
                _bilder = new Dictionary<int, Bitmap>();
            }
        }

        /// <summary>
        /// Überprüft die Angaben der Selektierten Region. Gültigen Postionen werden gesetzt.
        /// </summary>
        private Rectangle AdjustRegion(Rectangle region, int page, double zoomFactor) {
            // Fits the region to the picture box's aspect ratio around its centre, scales it by
            // the zoom factor and clamps it inside the cached page so Bitmap.Clone gets a valid
            // rectangle. Example: a 418x87 box (ratio about 4.80) and a 100x50 region at X 200
            // (ratio 2) take the widening branch: centre X 250, width 240, X 130; zoom 2 then
            // gives X 260, width 480, height 100.
            lock (_lock) {
                double PBsizefactor = zoomPictureBox.Width / (double)zoomPictureBox.Height;
                double Imgsizefactor = (double)region.Width / region.Height;
                if (PBsizefactor < Imgsizefactor)
                {
                    // Region wider than the box: keep the vertical centre and set the height to
                    // width divided by the box ratio.
                    region.Y = region.Y + region.Height / 2;
                    region.Height = (int)(region.Width / PBsizefactor);
                    region.Y = region.Y - region.Height / 2;
                }
                else if (PBsizefactor > Imgsizefactor)
                {
                    // Region taller than the box: keep the horizontal centre and widen it to
                    // height times the box ratio.
                    region.X = region.X + region.Width / 2;
                    region.Width = (int)(region.Width * PBsizefactor / Imgsizefactor);
                    region.X = region.X - region.Width / 2;
                }

                // Vergrößerungsfaktor muss wieder raus.
                region.X = (int)(region.X * zoomFactor);
                region.Y = (int)(region.Y * zoomFactor);
                region.Width = (int)(region.Width * zoomFactor);
                region.Height = (int)(region.Height * zoomFactor);

                // A rectangle that is all zeros after scaling returns Rectangle.Empty, and
                // ShowRectangle then leaves the display unchanged.
                if (region.IsEmpty) return Rectangle.Empty;

                // Quellregion für den Ausstanz (Bitmap.Clone) darf nicht größer als der Quell-Bitmap sein.
                if (region.Width > _bilder[page].Width) region.Width = _bilder[page].Width;
                // Quellregion für den Ausstanz (Bitmap.Clone) darf nicht größer als der Quell-Bitmap sein.
                if (region.Height > _bilder[page].Height) region.Height = _bilder[page].Height;
                // Startposition des Ausstanzes darf nicht im negativen sein.
                if (region.X < 1) region.X = 1;
                // Startposition des Ausstanzes darf nicht im negativen sein.
                if (region.Y < 1) region.Y = 1;
                // Ausstanz min. 1px
                if (region.Width < 1) region.Width = 1;
                // Ausstanz min. 1px
                if (region.Height < 1) region.Height = 1;
                // Quellregion des Ausstanzes(Bitmap.Clone) (Startposition + Breite) darf Bitdmapbreite nicht überschreiten
                if (region.X + region.Width > _bilder[page].Width) region.X = _bilder[page].Width - region.Width;
                // Quellregion des Ausstanzes(Bitmap.Clone) (Startposition + Höhe) darf Bitmaphöhe nicht überschreiten
                if (region.Y + region.Height > _bilder[page].Height) region.Y = _bilder[page].Height - region.Height;
                // Size limits are applied before the position shifts, so on a 1000-pixel-wide
                // bitmap X 900 with width 480 ends at X 520 and the cut-out stays inside.
                return region;
            }
        }

        /// <summary>
        /// PDFs are rendered at 2x and everything else at 1.2x; the suffix check is case-sensitive,
        /// so a name ending in .PDF gets 1.2.
        /// </summary>
        private double GetZoomFactor(string fileName) {
            const double zoomFactorPdf = 2;
            const double zoomFactorTiff = 1.2;
            double zoomFactor;
            if (fileName?.EndsWith(".pdf") == true) {
                zoomFactor = zoomFactorPdf;
            } else {
                zoomFactor = zoomFactorTiff;
            }
            return zoomFactor;
        }

        /// <summary>
        /// True only when the cache exists and holds a null bitmap; a null cache returns false.
        /// </summary>
        private bool MustReInit() {
            bool result = false;

            // wurde der Images schon mal generiert
            if (_bilder != null) {
                if (_bilder.Values.Any((Bitmap bitmap) => bitmap == null)) {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Under Visual Studio exceptions are swallowed without logging; elsewhere they are logged
        /// at error level if that level is enabled.
        /// </summary>
        protected void HandleException(Exception ex) {

            // bitte nicht in Debug anzeigen!!
            if (DebugTools.IsVisualStudio) return;

            if (_log.IsErrorEnabled) _log.Error(ex);
        }

        private void frmZoomView_FormClosing(object sender, FormClosingEventArgs e) {
            DisposeImages();
        }

        protected override void Dispose(bool disposing) {
            // Only designer components are disposed here; cached page bitmaps are released through
            // Reset, DisposeImages or the ClosedImage event.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmZoomView));
            this.zoomPictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.zoomPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // zoomPictureBox
            // 
            this.zoomPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zoomPictureBox.Location = new System.Drawing.Point(0, 0);
            this.zoomPictureBox.Name = "zoomPictureBox";
            this.zoomPictureBox.Size = new System.Drawing.Size(418, 87);
            this.zoomPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.zoomPictureBox.TabIndex = 0;
            this.zoomPictureBox.TabStop = false;
            // 
            // frmZoomView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(418, 87);
            this.Controls.Add(this.zoomPictureBox);
            this.Name = "frmZoomView";
            this.Text = "Lupe";
            ((System.ComponentModel.ISupportInitialize)(this.zoomPictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        string IForm.Name => base.Name;

        string IForm.AccessibleName => base.AccessibleName;

        bool IForm.Disposing => base.Disposing;

        bool IForm.IsDisposed => base.IsDisposed;

        void IForm.Show() => base.Show();

        Control.ControlCollection IForm.Controls => base.Controls;

        void IForm.Hide() => base.Hide();

        // The control closes and shows the form that holds it (frmZoomView).
        void IForm.Close() => FindForm()?.Close();

        /// <summary>
        /// Returns DialogResult.None when the control is not hosted in a form.
        /// </summary>
        DialogResult IForm.ShowDialog() => FindForm()?.ShowDialog() ?? DialogResult.None;
    }
}
