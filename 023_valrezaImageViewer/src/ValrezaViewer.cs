/*
 * Builds a WinForms document viewer control around an inner viewer component and wires up its
 * toolbar, menus, shortcuts and region handling. The constructor runs in a fixed order. It
 * initializes the designer controls, translates labels, and creates and docks the inner viewer
 * chosen from the "ViewerType" app setting. At runtime only, it then applies layout colors and
 * icons, binds shortcuts and sets read-only mode. Finally it hands the viewer to a RegionManager
 * and fills the rotation-angle box. Most public properties read or write either the fields
 * declared here or the inner viewer, so the viewer must exist before any of them are used.
 */
using valreza.AF.Common;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Quick;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Workflow;
using valreza.ImageViewer.ExternalViewer;
using valreza.ImageViewer.V14;
using valreza.Imaging.Tools;
using valreza.Learning.Core.IServices;
using valreza.Translation;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace valreza.ImageViewer
{
    public sealed partial class ValrezaViewer : ControlBase, IValrezaViewer
    {
        #region DECLARATIONS

        /// <summary>
        /// Set to a new Guid once per instance and never reassigned.
        /// </summary>
        private readonly Guid _viewerId = Guid.NewGuid();
        /// <summary>
        /// Assigned only in CreateAndAddViewer, which throws if it stays null, so it is non-null
        /// once the constructor returns; Zoom, DpiX and DpiY dereference it directly.
        /// </summary>
        private ExternalViewer.ExternalViewer viewer;
        /// <summary>
        /// Readonly, so it can only be assigned in the constructor, which does so after the runtime
        /// setup block.
        /// </summary>
        private readonly RegionManager _regionManager;

        private bool _showDebugTools = false;
        /// <summary>
        /// Static, so one logger is shared by all instances; it is assigned only in the runtime
        /// branch of the constructor.
        /// </summary>
        private static ILog _log;
        private string _fileName;
        /// <summary>
        /// Backing field for the read-only PageCount property; nothing in this file writes it.
        /// </summary>
        private int pageCount;
        private int _lastSelectedPage;
        private const int clickTolerance = 5;
        private bool _hideViewer;
        private bool _isPdfFile;
        private bool _mousePressed = false;
        private object gridEdit;
        private int gridTolerance = 20;
        private Point _downPoint = new Point(0, 0);
        private Point upPoint = new Point(0, 0);
        private Point gridUpPoint = new Point(0, 0);
        private Point _gridDownPoint = new Point(0, 0);
        private Grid grid;
        private Cursor tmpCursor;
        private List<OcrItem> completionItems = null;
        private readonly List<HighlightRegion> _activeRegions;
        private DrawRectangleSettings _lastDrawRectangleSettings;
        private bool _convertTwips = true;
        private bool drawGrid = false;
        private bool _isReadOnly = false;
        private bool _isZoomFixed;
        private ImageSource _imageSource;
        /// <summary>
        /// Two-level lookup: the outer string key selects an inner dictionary that maps an int key
        /// to a PageOrientation.
        /// </summary>
        private readonly Dictionary<string, Dictionary<int, PageOrientation>> _orientationCache = new Dictionary<string, Dictionary<int, PageOrientation>>();
        private readonly IEventManager _eventManager;
        private string _archiveId;
        private const int _viewerScrollJumpValue = 100;
        /// <summary>
        /// Created only in the runtime branch of the constructor, so it stays null in the designer.
        /// </summary>
        private TmpFileForViewerFactory _currentTmpImage = null;
        /// <summary>
        /// Starts as Rectangle.Empty, which has zero location and size.
        /// </summary>
        private Rectangle drawnRegion = Rectangle.Empty;

        //Beim scrollen mit dem Mausrad und der Strg Taste, kann der Bereich der Zoommode festgelegt werden.
        private bool _setMouseWheelZoomMode = false;

        /// <summary>
        /// Available rectangles:
        /// 1. The result from a receipt place (From Viewer)
        /// </summary>
        public List<HighlightRegion> _lastSelectedRegions;

        public MultiPageResultReader _ocrResults;
        public MultiPageResultReaderQuick _ocrResultsQuick;
        private bool _disableDrawing;
        private bool _enableLoadFileFunctions;
        private bool _enableOpenFileWithExternalViewerFunction;
        private Point _downPointOnViewer;
        private List<Point> _anonymisierung = new List<Point>();
        private string _anonymisierungRegion = "";
        /// <summary>
        /// Readonly, so every lock taken on it uses the same object for the lifetime of the
        /// instance.
        /// </summary>
        private readonly object _lock = new object();
        private Rectangle _lastDisplayedArea;
        private bool _rotateAllPages = false;
        /// <summary>
        /// These public fields start as an empty string, null and an empty list, not null, so
        /// callers can read them before any search runs.
        /// </summary>
        public string _lastOcrSearchText = "";
        public IOcrItem _selectedOcrItemBySearch = null;
        public List<string> searchHistory = new List<string>();
        private bool _ocrFunctionsEnabled = true;
        private bool _changePageButtonClicked = false;
        #endregion DECLARATIONS

        #region SETUP

        /// <summary>
        /// The order of steps matters: designer controls, then translation, then the inner viewer,
        /// then runtime setup, then the region manager and rotation box.
        /// </summary>
        public ValrezaViewer()
        {
            // Must run first, because Translate, CreateAndAddViewer and the rest of setup use
            // designer-created controls such as viewerPanel and tbPages.
            InitializeComponent();
            // Translation and the runtime setup block are skipped in design mode and when
            // DebugTools.IsVisualStudio is true.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                Translate();
            }
            // CreateAndAddViewer must run before the next line, which dereferences viewer; if no
            // viewer type matches, its exception escapes the constructor because it is outside the
            // try.
            CreateAndAddViewer();

            // Overrides the EnableMenu = true that CreateAndAddViewer sets, so the final value is
            // false.
            viewer.EnableMenu = false; //Standardmenü abschalten. Wir nutzen unsere eigene Implementierung

            // Assigned outside the runtime branch and the try, so it is non-null even in design
            // mode or when setup fails.
            _activeRegions = new List<HighlightRegion>();
            // Any exception in runtime setup is logged and swallowed, so the constructor still
            // configures the layout, region manager and rotation box; the catch falls back to a
            // fresh logger because _log may not be assigned yet when the failure occurs.
            try
            {
                if (!DesignMode && !DebugTools.IsVisualStudio)
                {
                    tbPages.Enabled = true;
                    tbPages.ReadOnly = false;

                    // Evaluated once here; it is true when LearningSettings is resolvable with
                    // IsDebug set, or on a developer PC.
                    var showDebugTools = ShowDebugTools();
                    // Goes through the property setter, so OnOcrFunctionsEnabled(true) is called
                    // as part of construction.
                    EnableOcrFunctions = true;
                    EnableOpenFileWithExternalViewerFunction = true;

                    formularDetailsAnzeigenToolStripMenuItem.Visible = showDebugTools;
                    developerEntriesToolStripMenuItem.Visible = showDebugTools;
                    searchTextToolStripMenuItem.Visible = true;

                    txtCoords.Enabled = showDebugTools;
                    txtCoords.Visible = showDebugTools;
                    txtCoords.Text = "";

                    BindShortcuts();

                    // Readonly and assigned only here, so it remains null when the runtime branch
                    // is skipped or an earlier line throws.
                    _eventManager = AF.Common.IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                    _currentTmpImage = new TmpFileForViewerFactory();

                    // Assigned only after Translate and BindShortcuts have already run.
                    _log = LogManager.GetLogger(typeof(ValrezaViewer));

                    #region Farbe, Kontrast, Ikons

                    // Without a current layout container, the designer's default colors and icons
                    // stay in place.
                    if (LayoutContainer.CurrentLayoutContainer != null)
                    {
                        BackColor = LayoutContainer.CurrentLayoutContainer.DefaultPanelBackground;
                        btZoomOut.BackgroundImage = LayoutContainer.CurrentLayoutContainer.ViewerZoomOutIcon;
                        btZoomIn.BackgroundImage = LayoutContainer.CurrentLayoutContainer.ViewerZoomInIcon;
                        btBestFit.BackgroundImage = LayoutContainer.CurrentLayoutContainer.ViewerBestFitIcon;
                        btViewFit.BackgroundImage = LayoutContainer.CurrentLayoutContainer.ViewerViewFitIcon;
                        btRotateLeft.BackgroundImage = LayoutContainer.CurrentLayoutContainer.ViewerRotateLeftIcon;
                        btRotateRight.BackgroundImage = LayoutContainer.CurrentLayoutContainer.ViewerRotateRightIcon;
                        btPreviousPage.BackgroundImage = LayoutContainer.CurrentLayoutContainer.ViewerPrevPageIcon;
                        btNextPage.BackgroundImage = LayoutContainer.CurrentLayoutContainer.ViewerNextPageIcon;
                        btSave.BackgroundImage = LayoutContainer.CurrentLayoutContainer.ViewerSaveIcon;

                        // Layout is set on every CaptureThisIconButton found by GetListOfControls
                        // on headPanel; for example, under a layout named "NScale" each one
                        // becomes 32 by 25 pixels.
                        var buttons = headPanel.GetListOfControls<CaptureThisIconButton>();
                        foreach (var button in buttons)
                        {
                            button.BackgroundImageLayout = ImageLayout.Center;
                            if (LayoutContainer.CurrentLayoutContainer.Name == "NScale")
                            {
                                button.Size = new Size(32, 25);
                            }
                        }

                        menuStrip1.BackColor = LayoutContainer.CurrentLayoutContainer.DefaultControlBackground;
                        // This covers only direct child controls of menuStrip1; the menu strip's
                        // own BackColor is set on the line above.
                        foreach (System.Windows.Forms.Control control in menuStrip1.Controls)
                        {
                            control.BackColor = LayoutContainer.CurrentLayoutContainer.DefaultControlBackground;
                        }

                    }

                    #endregion Farbe, Kontrast, Ikons

                    // Ninject's Get throws when no binding can be resolved; here that exception is
                    // caught and logged by the surrounding try.
                    AF.Common.IoC_Kernel.Kernel.Instance.Get<CaptureThis.Common.Presentation.Layout.ILayoutUpdater>().Update(this);
                    // Goes through the setter, which hides btSave.
                    IsReadOnly = true;

                    CheckZoomSizeAndFitToControl();
                    
                }
            }
            catch (Exception ex)
            {
                (_log ?? LogManager.GetLogger(typeof(ValrezaViewer))).Error(ex);
            }

            #region ConfigureViewerControl

            // Outside the try and the design-mode check, so it runs in every case: the All layout
            // when a debugger is attached, otherwise Default.
            if (Debugger.IsAttached)
                this.SetViewerControlLayout(ViewerControlLayout.All);
            else
                this.SetViewerControlLayout(ViewerControlLayout.Default);

            #endregion ConfigureViewerControl

            ProcessIfNotFoused = true;

            // Control, Viewer and ValrezaViewer are set right after construction. viewer is
            // already created at this point, so the manager never sees a null viewer from this
            // constructor.
            _regionManager = new RegionManager();

            _regionManager.Control = this;
            _regionManager.Viewer = this.viewer;
            _regionManager.ValrezaViewer = this;

            // Items are added in this order, so index 0 is 90°; RotationValue is a float, so 0.5f
            // and 0.1f are stored exactly as given.
            cbRotationAngle.Items.Add(new ComboBoxItemRotationAngle { DisplayValue = "90°", RotationValue = 90 });
            cbRotationAngle.Items.Add(new ComboBoxItemRotationAngle { DisplayValue = "10°", RotationValue = 10 });
            cbRotationAngle.Items.Add(new ComboBoxItemRotationAngle { DisplayValue = "5°", RotationValue = 5 });
            cbRotationAngle.Items.Add(new ComboBoxItemRotationAngle { DisplayValue = "1°", RotationValue = 1 });
            cbRotationAngle.Items.Add(new ComboBoxItemRotationAngle { DisplayValue = "0,5°", RotationValue = 0.5f });
            cbRotationAngle.Items.Add(new ComboBoxItemRotationAngle { DisplayValue = "0,1°", RotationValue = 0.1f });
            // WinForms binds these member names by reflection, so they must match the property
            // names of ComboBoxItemRotationAngle.
            this.cbRotationAngle.DisplayMember = "DisplayValue";
            this.cbRotationAngle.ValueMember = "RotationValue";
            // Selects the first item added, the 90° step.
            cbRotationAngle.SelectedIndex = 0;
        }

        /// <summary>
        /// Ausblenden der Menüeinträge wenn auf dem PC aus dem Source-Code gebaut wird oder wenn die Anwendung im Debug-Modus gestartet wird.
        /// Entscheidung wird getroffen von der Einstellung in der DevelopmentEnvironment-Datei.
        /// </summary>
        private static bool ShowDebugTools()
        {
            // Ninject's TryGet returns null instead of throwing when LearningSettings cannot be
            // resolved, which is why the result is null-checked.
            var learningSettings = Ninject.ResolutionExtensions.TryGet<LearningSettings>(valreza.AF.Common.IoC_Kernel.Kernel.Instance);
            // && binds tighter than ||, so a developer PC yields true even when no settings are
            // resolved.
            return (learningSettings != null && learningSettings.IsDebug
                    || (AF.Common.Tools.DebugTools.IsDeveloperPC()));
        }

        /// <summary>
        /// The setter re-applies control visibility on every assignment, even when the value does
        /// not change.
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                _isReadOnly = value;
                ToggleVisableStateOfControlsByIsReadOnly();
            }

        }

        /// <summary>
        /// Only btSave depends on read-only mode: it is hidden when IsReadOnly is true.
        /// </summary>
        private void ToggleVisableStateOfControlsByIsReadOnly()
        {
            btSave.Visible = !IsReadOnly;
        }

        /// <summary>
        /// Every call sits in one try, so the first exception stops all later controls from being
        /// translated.
        /// </summary>
        private void Translate()
        {
            try
            {
                TranslationService.Translate(btZoomOut);
                TranslationService.Translate(this.btSave);

                TranslationService.Translate(btZoomIn);

                TranslationService.Translate(btBestFit);

                TranslationService.Translate(btViewFit);

                TranslationService.Translate(headPanel);

                TranslationService.Translate(btRotateRight);

                TranslationService.Translate(btRotateLeft);

                TranslationService.Translate(tbPages);

                TranslationService.Translate(btPreviousPage);

                TranslationService.Translate(chkZoomOption);

                TranslationService.Translate(bottomPanel);

                TranslationService.Translate(txtCoords);

                TranslationService.Translate(btNextPage);

                TranslationService.Translate(txtFilename);

                TranslationService.Translate(contextMenuStrip1);

                TranslationService.Translate(zeileHinzufügenToolStripMenuItem);

                TranslationService.Translate(spalteHinzufügenToolStripMenuItem);

                TranslationService.Translate(löschenToolStripMenuItem);

                TranslationService.Translate(menuStrip1);

                TranslationService.Translate(einstellungenToolStripMenuItem);

                TranslationService.Translate(seitendurchlaufToolStripMenuItem);

                TranslationService.Translate(hoheQualitätToolStripMenuItem);

                TranslationService.Translate(erzeugeTabelleToolStripMenuItem);

                TranslationService.Translate(autoFocusToolStripMenuItem);

                TranslationService.Translate(autoFocusManuellToolStripMenuItem);

                TranslationService.Translate(magnifierToolStripMenuItem);

                TranslationService.Translate(messageLabel);

                TranslationService.Translate(extrasToolStripMenuItem);

                TranslationService.Translate(rechteckZeichnenToolStripMenuItem);

                // Unlike most lines, this translates the item's current Text as a key and assigns
                // the result back, instead of passing the control itself.
                oCRAnzeigenToolStripMenuItem.Text = TranslationService.Translate(oCRAnzeigenToolStripMenuItem.Text);

                TranslationService.Translate(oCRTextToolStripMenuItem);

                TranslationService.Translate(showPictureInfoToolStripMenuItem);

                TranslationService.Translate(openImageToolStripMenuItem);

                openExternalToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Dokument_StandardAnwendung);

                TranslationService.Translate(developerEntriesToolStripMenuItem);

                TranslationService.Translate(moveUpToolStripMenuItem);

                TranslationService.Translate(moveDownToolStripMenuItem);

                TranslationService.Translate(drawRectanglePerMouseToolStripMenuItem);

                TranslationService.Translate(bildUndOCRSpeichernToolStripMenuItem);

                TranslationService.Translate(contextMenuStrip2);

                TranslationService.Translate(bildEntfernenToolStripMenuItem);

                TranslationService.Translate(anonymisierungEntfernenToolStripMenuItem);

                TranslationService.Translate(viewerPanel);

                TranslationService.Translate(headlineButtonPanel);

                TranslationService.Translate(oCRZeilenAnzeigenToolStripMenuItem);

                TranslationService.Translate(immerAlleSeitenDrehenToolStripMenuItem);

                TranslationService.Translate(searchTextToolStripMenuItem);

                // This assigns the same key as the earlier assignment to
                // openExternalToolStripMenuItem.Text, so the earlier value is replaced by an
                // identical one.
                openExternalToolStripMenuItem.Text = TranslationService.Translate(Translation.TranslationKeys.Dokument_StandardAnwendung);
                fixPageToolStripMenuItem.Text = TranslationService.Translate(Translation.TranslationKeys.Seite_fixieren);
                fixZoomToolStripMenuItem.Text = TranslationService.Translate(Translation.TranslationKeys.Zoom_fixieren);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Checks for an IShortCutList binding before TryGet, and then also null-checks the result,
        /// so no shortcut is added when the list cannot be resolved.
        /// </summary>
        private void BindShortcuts()
        {
            if (AF.Common.IoC_Kernel.Kernel.Instance.GetBindings(typeof(IShortCutList)).Any())
            {
                var shortCutList = AF.Common.IoC_Kernel.Kernel.Instance.TryGet<IShortCutList>();
                if (shortCutList != null)
                {
                    string name = "";

                    #region Tastenkombinationen

                    // All three shortcuts share this context key and this control as owner.
                    var contextIdentifier = TranslationKeys.Dokumentansicht;
                    //OCR-Ansicht zuschalten bzw. abschalten
                    name = TranslationKeys.OCR_Text_anzeigen;
                    shortCutList.Add(new ShortCut(Keys.T, name, true, true, false, this, () => this.ShowOcrText(null), contextIdentifier, new Guid("A87C77D0-96DA-43CE-9518-F202211E66A7"), false, "", ""));

                    #region ShowImageFromImageSources

                    name = TranslationKeys.OCR_Bild_anzeigen;
                    shortCutList.Add(new ShortCut(Keys.O, name, true, true, false, this, () => this.ShowImageFromImageSource(ImageSource.Ocr), contextIdentifier, new Guid("7A81A137-4541-439E-8286-5C4CB6FF46A8"), false, "", ""));

                    name = TranslationKeys.Dokument_Bild_anzeigen;
                    shortCutList.Add(new ShortCut(Keys.I, name, true, true, false, this, () => this.ShowImageFromImageSource(ImageSource.Image), contextIdentifier, new Guid("E8A7CDDA-6C2C-4635-9223-9626C1B4FFC3"), false, "", ""));

                    #endregion ShowImageFromImageSources

                    #endregion Tastenkombinationen
                }
            }
        }

        // Gibt den ViewerType laut Konfigurationsdatei zurück
        private static ViewerType GetViewerTypeFromAppConfig()
        {
            // AppSettings returns null when the key is missing, and IsNullOrWhiteSpace then leads
            // to ViewerType.None.
            var viewerTypeValue = System.Configuration.ConfigurationManager.AppSettings["ViewerType"];
            if (!String.IsNullOrWhiteSpace(viewerTypeValue))
            {
                // try convert config value string to ViewerType
                ViewerType viewerType;
                // Enum.TryParse is case-sensitive in this overload. For example, "GDPictureV14"
                // parses, but "gdpicturev14" fails and yields None. A numeric string parses even
                // if it names no defined member.
                if (Enum.TryParse<ViewerType>(viewerTypeValue, out viewerType))
                {
                    // return value
                    return viewerType;
                }
            }

            // return "not set" / none
            return ViewerType.None;
        }

        /// <summary>
        /// Falls back to GDPictureV14 when the setting is missing or cannot be parsed; for example,
        /// no "ViewerType" key gives None and therefore GDPictureV14.
        /// </summary>
        private static ViewerType GetViewerTypeToCreate()
        {
            var viewerTypeFromAppConfig = GetViewerTypeFromAppConfig();

            return viewerTypeFromAppConfig != ViewerType.None ? viewerTypeFromAppConfig : ViewerType.GDPictureV14;
        }

        /// <summary>
        /// Initializes the GdPicture license, then instantiates the viewer for the resolved type.
        /// The PageDisplayed handler is attached before the viewer is stored in the field.
        /// </summary>
        private void CreateAndAddViewer()
        {
            // init/enable gdpicture license
            GdPictureLicenseHelper.InitializeGdPictureLicense();

            // prepare and set "real" viewer
            var type = GetViewerTypeToCreate();
            // Only GDPictureV14 has a case, so any other parsed value, including a numeric one,
            // leaves viewer null and leads to the exception below.
            switch (type)
            {
                case ViewerType.GDPictureV14:
                    var viewerV14 = new ViewerV14();
                    viewerV14.PageDisplayed += viewer_PageDisplayed;
                    viewer = viewerV14;
                    break;
            }

            // An OperationCanceledException is thrown; because CreateAndAddViewer is called
            // outside the constructor's try, it aborts construction of the control.
            if (viewer == null)
            {
                CaptureThis.Common.Tools.DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("viewer not set!");

                throw new OperationCanceledException("viewer not set!");
            }

            //bind viewer control events
            viewer.RegisterKey();
            // RegisterKey and Initialize run before any property is set on the viewer.
            viewer.Initialize();
            viewer.BackColor = SystemColors.ButtonShadow;
            viewer.ContinuousViewMode = true;
            viewer.DisplayQuality = DisplayQuality.eDQ_Best;
            viewer.Dock = DockStyle.Fill;
            // Overwritten with false by the constructor right after this method returns.
            viewer.EnableMenu = true;
            viewer.Gamma = 1F;
            viewer.Location = new Point(0, 28);
            viewer.MouseMode = MouseMode.MouseModeAreaSelection;
            viewer.MouseWheelMode = MouseWheelMode.MouseWheelModeZoom;
            // The viewer's Name is translated only when a TranslationService is available;
            // otherwise it keeps its default.
            if (this.TranslationService != null)
            {
                viewer.Name = this.TranslationService.Translate(TranslationKeys.Viewer);
            }
            // With Dock set to Fill, the parent panel's layout sizes and positions the viewer, so
            // these bounds are only initial values.
            viewer.Size = new Size(800, 333);
            viewer.TabIndex = 8;
            viewer.Zoom = 0.001;

            // Keyboard and mouse events are routed to this control's handlers before the viewer is
            // added to viewerPanel.
            viewer.KeyDown += viewer_KeyDown;
            viewer.KeyUp += viewer_KeyUp;
            viewer.MouseDown += viewer_MouseDown;
            viewer.MouseMove += viewer_MouseMove;
            viewer.MouseUp += viewer_MouseUp;

            // The viewer becomes visible only once it is added to viewerPanel here.
            viewerPanel.Controls.Add(viewer);
        }

        #region IValrezaViewer_impl

        /// <summary>
        /// These attributes hide the property from the designer, the editor, data binding and
        /// designer serialization.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
        public Rectangle LastSelectedScreenRegion { get; set; }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
        public bool ConvertTwips
        {
            get
            {
                return _convertTwips;
            }
            set
            {
                if (_convertTwips != value)
                {
                    _convertTwips = value;
                }
            }
        }

        /// <summary>
        /// If the viewer reports a fractional resolution, the cast drops the fraction rather than
        /// rounding; for example, 299.7 becomes 299. DpiY does the same.
        /// </summary>
        public int DpiX
        {
            get
            {
                return (int)viewer.HorizontalResolution;
            }
        }

        public int DpiY
        {
            get
            {
                return (int)viewer.VerticalResolution;
            }
        }

        /// <summary>
        /// Getter only: callers cannot set the page count through this property.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PageCount
        {
            get
            {
                return pageCount;
            }
        }

        /// <summary>
        /// A plain flag with no side effect when set.
        /// </summary>
        public bool DisableDrawing
        {
            get { return _disableDrawing; }
            set { _disableDrawing = value; }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
        public string ArchiveId
        {
            get
            {
                return _archiveId;
            }
            set
            {
                _archiveId = value;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                if (_fileName != value)
                {
                    _fileName = value;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsZoomFixed
        {
            get
            {
                return _isZoomFixed;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double Zoom
        {
            get
            {
                return viewer.Zoom;
            }
            set
            {
                viewer.Zoom = value;
            }
        }

        /// <summary>
        /// The magnifier's state is the Checked state of its menu item, not a separate field.
        /// </summary>
        public bool IsMagnifierEnabled => magnifierToolStripMenuItem.Checked;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EnableOcrFunctions
        {
            get { return _ocrFunctionsEnabled; }
            set 
            { 
                _ocrFunctionsEnabled = value;
                OnOcrFunctionsEnabled(value);
            }
        }
        #endregion IValrezaViewer_impl

        #endregion SETUP

        #region Controls

        /// <summary>
        /// These fields hold the designer-created controls that InitializeComponent creates and
        /// that the constructor and Translate use.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private CaptureThisIconButton btZoomIn;
        private CaptureThisIconButton btZoomOut;
        private CaptureThisIconButton btBestFit;
        private CaptureThisIconButton btViewFit;
        private System.Windows.Forms.Panel headPanel;
        private CaptureThisIconButton btRotateRight;
        private CaptureThisIconButton btRotateLeft;
        private System.Windows.Forms.TextBox tbPages;
        private CaptureThisIconButton btPreviousPage;
        private DevExpress.XtraEditors.CheckEdit chkZoomOption;
        private System.Windows.Forms.Panel bottomPanel;
        private System.Windows.Forms.Label txtCoords;
        private CaptureThisIconButton btNextPage;
        private System.Windows.Forms.Label txtFilename;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem zeileHinzufügenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem spalteHinzufügenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem löschenToolStripMenuItem;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem einstellungenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem seitendurchlaufToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hoheQualitätToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem erzeugeTabelleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem autoFocusToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem autoFocusManuellToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem magnifierToolStripMenuItem;
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.ToolTip fullMessageToolTip;
        private System.Windows.Forms.ToolStripMenuItem extrasToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rechteckZeichnenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oCRAnzeigenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oCRTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showPictureInfoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openImageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fixZoomToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fixPageToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem developerEntriesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem moveUpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem moveDownToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem drawRectanglePerMouseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem bildUndOCRSpeichernToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip2;
        private System.Windows.Forms.ToolStripMenuItem bildEntfernenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem anonymisierungEntfernenToolStripMenuItem;
        private System.Windows.Forms.Panel viewerPanel;
        private System.Windows.Forms.FlowLayoutPanel headlineButtonPanel;
        private System.Windows.Forms.ToolTip _ocrTooltip;
        private System.Windows.Forms.ToolStripMenuItem oCRZeilenAnzeigenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem versionsinformationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem immerAlleSeitenDrehenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem searchTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openExternalToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem drawRegionsToolStripMenuItem;
        private CaptureThisIconButton btSave;
        private System.Windows.Forms.ComboBox cbRotationAngle;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStripMenuItem formularDetailsAnzeigenToolStripMenuItem;
        private DevExpress.XtraTab.XtraTabControl tabsDocumentFiles;
        private DevExpress.XtraTab.XtraTabPage tabDefaultDocumentFile;
        private System.Windows.Forms.Panel pnlViewerComponent;
        private System.Windows.Forms.RichTextBox rtbXmlViewer;

        #endregion Controls
    }
}
