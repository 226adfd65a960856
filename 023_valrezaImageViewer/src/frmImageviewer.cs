/*
 * Form that hosts a ValrezaViewer, keeps the window title in step with the loaded file and page,
 * and relays OCR selections. The constructor translates the title and, outside design mode and
 * Visual Studio, hooks keyboard handling for paging, a developer control tree and registered
 * shortcuts. Load subscribes once to the viewer's page and image events, which both call
 * SetFormText. When the viewer reports OCR items, the text under the region is copied to the
 * clipboard and the event is re-raised as ReportOcrItems.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common.Presentation;
using valreza.Translation;
using valreza.Translation.Service;

using System;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Ninject;

namespace valreza.ImageViewer {

    public partial class frmImageviewer : FormBase {

        private bool _eventsSet;
        private static readonly ILog _log = LogManager.GetLogger(typeof(frmImageviewer));
        /// <summary>
        /// When false, SetFormText leaves the window title untouched.
        /// </summary>
        private bool setFormText = true;
        public delegate void ReportOcrItemsEventHandler(object sender, ReportOcrItemEventArgs e);
        public ValrezaViewer valrezaViewer;

        public bool AlwaysSetFormText {
            get => setFormText;
            set => setFormText = value;
        }

        public IImageviewer Viewer => valrezaViewer;

        public event ReportOcrItemsEventHandler ReportOcrItems;

        /// <summary>
        /// Joins the OCR strings found in the region on the viewer's current page, one per line,
        /// and copies them; an empty region or missing OCR results skip the copy, but subscribers
        /// are still notified.
        /// </summary>
        private void OnReportOcrItems(ReportOcrItemEventArgs e) {
            // kopiere TXT in Zwischenablage
            if (e.Region != Rectangle.Empty && valrezaViewer.OcrResults != null) {
                var items = valrezaViewer.OcrResults.GetItemsAtRectangle(e.Region, valrezaViewer.Page);
                var sb = new StringBuilder();
                foreach (string item in items) {
                    sb.AppendLine(item);
                }
                // Passing true keeps the text on the clipboard after the application exits.
                Clipboard.SetDataObject(sb.ToString(), true);
            }
            if (ReportOcrItems != null) {
                ReportOcrItems(this, e);
            }
        }

        private void Translate() {
            ITranslationService translationService = Kernel.Instance.Get<ITranslationService>();
            Text = translationService.Translate(TranslationKeys.Form_OCR_Ansicht, Text);
        }

        private string fileName = "";
        public frmImageviewer() {
            InitializeComponent();
            Translate();

            if (!DesignMode && !DebugTools.IsVisualStudio) {
                // KeyPreview lets the form see key presses before the focused child control does.
                KeyPreview = true;
                KeyDown += frmImageviewer_KeyDown;
                PreviewKeyDown += frmImageviewer_PreviewKeyDown;
                BackColor = LayoutContainer.CurrentLayoutContainer.DefaultPanelBackground;
            }
        }

        /// <summary>
        /// Marking Page Up and Page Down as input keys makes them reach KeyDown instead of being
        /// handled as dialog navigation keys.
        /// </summary>
        private void frmImageviewer_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
            try {
                if (e.KeyCode == Keys.Prior) {
                    e.IsInputKey = true;
                } else if (e.KeyCode == Keys.Next) {
                    e.IsInputKey = true;
                }
            } catch (Exception ex) {
                HandleException(ex);
            }
        }

        private void frmImageviewer_KeyDown(object sender, KeyEventArgs e) {
            try {
                if (e.KeyCode == Keys.Prior) {
                    // zurück blättern
                    if (Viewer != null) {
                        Viewer.Page--;
                    }
                } else if (e.KeyCode == Keys.Next) {
                    // vorwärts blättern
                    if (Viewer != null) {
                        Viewer.Page++;
                    }
                } else if (e.Control && e.KeyCode == Keys.F10) {
                    // zeige Winforms Baumstruktur, nicht für Entwickler in Produktiv- (deployment:Release) und Kundensystemen

                    // es wird trotzdem noch geprüft ob VS gestartet wurde
                    if (Debugger.IsAttached || DebugTools.IsDeveloperPC() || DebugTools.IsValrezaPC()) {
                        AF.Presentation.ControlHelper.ControlTreeForm.ShowControlsDetails(this, false);
                    }
                }

                // besondere Tastenkombinationen
                if (!DebugTools.IsVisualStudio) {
                    // TryGet yields null when no shortcut list is registered, so the handling is
                    // skipped; this runs for every key, including the paging keys.
                    IShortCutList shortCutList = Kernel.Instance.TryGet<IShortCutList>();
                    shortCutList?.Handle(e, this);
                }
            } catch (Exception ex) {
                HandleException(ex);
            }
        }

        private void valrezaViewer_LoadedImage(object sender, LoadedImageEventArgs e) {
            try {
                // Kept so FileName and the title reflect the last loaded image.
                fileName = e.FileName;
                SetFormText();
            } catch (Exception ex) {
                HandleException(ex);
            }
        }

        public string FileName => fileName;

        private void valrezaViewer_ChangedPage(object sender, ChangedPageEventArgs e) {
            try {
                SetFormText();
            } catch (Exception ex) {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Fenstertitel setzen
        /// </summary>
        private void SetFormText() {
            if (setFormText) {
                ITranslationService translationService = Kernel.Instance.Get<ITranslationService>();
                // Example: file invoice.tif on page 3, with the translation returning Page, gives
                // the title invoice Page:3.
                Text = System.IO.Path.GetFileNameWithoutExtension(fileName) + " " + translationService.Translate(TranslationKeys.Seite_EN, "Page") + ":" + valrezaViewer.Page.ToString();
            }
        }

        /// <summary>
        /// Dokument laden
        /// </summary>
        public void LoadImage(string xmlFile) {
            // Looks for a TIFF next to the XML file first and falls back to a PDF of the same name
            // without checking that it exists, so scan.xml becomes scan.tif, or scan.pdf when no
            // scan.tif is present; empty or null paths do nothing.
            if (!string.IsNullOrEmpty(xmlFile)) {
                string imagePath = System.IO.Path.ChangeExtension(xmlFile, ".tif");
                if (!System.IO.File.Exists(imagePath)) {
                    imagePath = System.IO.Path.ChangeExtension(imagePath, ".pdf");
                }
                valrezaViewer.ShowImage(imagePath);
            }
        }

        private void frmImageviewer_Load(object sender, EventArgs e) {
            try {
                // The flag and the remove-before-add pairs keep each handler attached once even if
                // Load fires again.
                if (!_eventsSet) {
                    valrezaViewer.ChangedPage -= valrezaViewer_ChangedPage;
                    valrezaViewer.ChangedPage += valrezaViewer_ChangedPage;
                    valrezaViewer.LoadedImage -= valrezaViewer_LoadedImage;
                    valrezaViewer.LoadedImage += valrezaViewer_LoadedImage;
                    _eventsSet = true;
                }
            } catch (Exception ex) {
                HandleException(ex);
            }
        }

        private void frmImageviewer_FormClosing(object sender, FormClosingEventArgs e) {
        }

        private void valrezaViewer1_ReportOCRItem(object sender, ReportOcrItemEventArgs e) {
            try {
                // Forwards a fresh copy of the arguments with this form as sender, passing an
                // empty string in place of one constructor argument.
                OnReportOcrItems(new ReportOcrItemEventArgs(e.Items, e.ItemsQuick, e.Page, e.Region, "", e.Item, e.RegionInTwips));
            } catch (Exception ex) {
                HandleException(ex);
            }
        }

        public void ShowImage(string imagePath, int page) {
            valrezaViewer.ShowImage(imagePath, page);
        }
    }
}
