/*
 * Provides a Windows Forms cell editor for one line-item column: it takes OCR candidates, lets the
 * user pick or edit one in a combo box, and shows its region as a resizable GreenYellow rectangle
 * in the shared viewer on WorkingObject.Instance. Initialize must run first; it fills the combo
 * box, draws the highlight and asks OcrItemSelected listeners whether the selection is accepted.
 * Typing, picking an entry and dragging the rectangle each lead through SetVariables to
 * OnOcrItemSelected, and a drag is handled only on the viewer's next mouse up. The context menu
 * resolves format conflicts, toggles the mandatory flag and picks a normalization, writing the
 * result into the linked TrainedLineItemCellData and raising DataChanged or MandatoryChanged.
 * _eventController silences the control's own handlers while the code changes the combo box
 * itself.
 */
using valreza.Learning.Domain.Entities.Recognition.LineItems;
namespace valreza.LearningTool.LineItemSelection
{
    using valreza.AF.Common.Exceptionhandling.Exceptions;
    using valreza.AF.Common.Extensions;
    using valreza.AF.Common.ImageViewer;
    using valreza.AF.Common.IoC_Kernel;
    using valreza.AF.Common.Logging;
    using valreza.AF.Common.PageOcr;
    using valreza.AF.Common.Tools;
    using valreza.AF.Presentation;
    using valreza.AF.Presentation.Forms;
    using valreza.CaptureThis.Common.Presentation;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Recognition.LineItems;
    using valreza.CaptureThis.Common.Training;
    using valreza.CompletionV2.Services;
    using valreza.CompletionV2.WinForm.Controls;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.Services;
    using DatabaseSearchCacheHelper = valreza.Learning.Core.Services.DatabaseSearchCacheHelper;
    using valreza.Learning.Core.Services.Formate;
    using valreza.Learning.Domain.Entities;
    using valreza.Learning.Domain.Entities.CI;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Learning.Domain.ValueObjects.Addresses;
    using valreza.Learning.Domain.ValueObjects.CI;
    using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
    using valreza.LearningTool.LineItems.Normalization;
    using valreza.LearningTool.UI.CI.Format;
    using valreza.Translation;
    using valreza.Translation.Service;
    using Ninject;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;

    public sealed class LineItemCellControl : ControlBase
    {
        /// <summary>
        /// One logger shared by every instance; ColorControl and SolveFormatConfict write to it.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemCellControl));
        /// <summary>
        /// Working copies of the OCR candidates; index 0 is what Initialize selects, and it may be
        /// a combined item built from the complete text.
        /// </summary>
        private List<OcrItem> _ocrItems;
        private TrainedLineItemCellData _linkedCellData;
        private List<Format> _possibleFormats;
        private OcrItem _selectedOcrItem;
        private string _displayNameOfField;
        private Rectangle _selectedRegion;
        /// <summary>
        /// Result of the last format test run by SetVariables; it is kept as it was when the column
        /// is not a format field or no item is selected.
        /// </summary>
        private FormatMatchResult _formatMatchResult;
        private Field _columnField;
        /// <summary>
        /// Rectangle this control currently owns in the viewer; each new selection replaces it
        /// under a fresh GUID name, and ClearEventAndRegionFromViewer removes it.
        /// </summary>
        private HighlightRegion _currentHighLightRegion;
        /// <summary>
        /// Programmatic updates wrap themselves in DisableEvents and EnableEvents, and the combo
        /// box handlers return early while AreEventsEnabled is false, so code-driven changes are
        /// not treated as user edits.
        /// </summary>
        private readonly IEventController _eventController;
        private FieldType _fieldType;
        /// <summary>
        /// Set when the user drags the highlight rectangle; the change is handled on the next
        /// viewer mouse up rather than on every intermediate Region change.
        /// </summary>
        private bool _changedSearchRegion4Value = false;
        /// <summary>
        /// Second guard for the TextChanged handler, cleared while Initialize sets the combo box's
        /// selected item so that assignment is not written into ModifiedText.
        /// </summary>
        private bool _canChangeText = true;

        private Label fieldNameLabel;
        private ComboBox comboBoxField;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem formateBearbeitenToolStripMenuItem;
        private Label lblError;
        private ToolTip errorToolTip;
        private ToolTip infoToolTip;
        private ToolStripMenuItem pflichtfeldToolStripMenuItem;
        private ToolStripMenuItem savedNormalizationsToolStripMenuItem;
        private IContainer components = null;

        /// <summary>
        /// The viewer, the layout container and the translation calls are only reached outside the
        /// designer and Visual Studio, because those global singletons are not available there.
        /// </summary>
        public LineItemCellControl()
        {
            InitializeComponent();

            _eventController = new EventController(this, "");

            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                Translate();
                // Subscribes to a long-lived global viewer; Dispose removes this handler under the
                // same condition, so the viewer does not keep calling into a disposed control.
                WorkingObject.Instance.Viewer.MouseUp += Viewer_MouseUp;
                this.BackColor = LayoutContainer.CurrentLayoutContainer.DefaultControlBackground;
                btnCancel.Image = LayoutContainer.CurrentLayoutContainer.DeleteXIcon;
            }
        }

        /// <summary>
        /// Replaces the designer's German menu captions with translated text; the format menu text
        /// gets the ellipsis key appended.
        /// </summary>
        private void Translate()
        {
            this.TranslationService.Translate(fieldNameLabel);

            this.formateBearbeitenToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Formate_Bearbeiten) + TranslationKeys.PunktPunktPunkt;
            this.savedNormalizationsToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Normalisieren);
            this.pflichtfeldToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Pflichtfeld);
        }

        private void Viewer_MouseUp(object sender, EventArgs e)
        {
            MouseUpFromViewer();
        }

        #region Properties

        /// <summary>
        /// Returns 0 when Initialize has not supplied a column field.
        /// </summary>
        public int FieldId
        {
            get
            {
                return ColumnField == null ? 0 : ColumnField.Id;
            }
        }

        /// <summary>
        /// Der Benutzerinterface-Name des Feldes
        /// </summary>
        public string DisplayNameOfField
        {
            get
            {
                return this._displayNameOfField;
            }
        }

        public List<OcrItem> OCRItems
        {
            get
            {
                return _ocrItems;
            }
        }

        /// <summary>
        /// The setter only reacts to a real change, so assigning the same item again does not raise
        /// the fixed-value hint a second time.
        /// </summary>
        public OcrItem SelectedOcrItem
        {
            get
            {
                return this._selectedOcrItem;
            }

            private set
            {
                if (this._selectedOcrItem != value)
                {
                    this._selectedOcrItem = value;
                    this.OnSelectedOcrItemChanged();
                }
            }
        }

        public bool IsFixedValue { get; set; }

        public bool IsUndefined { get; set; }

        public int TextOffset { get; set; }

        public int PageNo { get; set; }


        public TrainedLineItemCellData LinkedCellData
        {
            get
            {
                return _linkedCellData;
            }
            set
            {
                this._linkedCellData = value;
            }
        }


        public Rectangle SelectedRegion
        {
            get
            {
                return this._selectedRegion;
            }
            set
            {
                this._selectedRegion = value;
            }
        }

        public bool IsMultiLine { get; set; }

        public string SelectedText { get; set; }

        public string OriginalText { get; set; }

        public FormatMatchResult FormatMatchResult
        {
            get { return _formatMatchResult; }
        }

        public Field ColumnField
        {
            get { return _columnField; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Loads the control for one cell and returns false when an OcrItemSelected listener aborts
        /// the first selection, in which case the viewer highlight has already been removed. The
        /// whole body runs with events disabled, and the finally block re-enables them on every
        /// exit, including the early false return and exceptions. An empty ocrItems sequence leaves
        /// the combo box empty and skips selection and highlighting. The arguments isMandatory and
        /// linkedCellData.Mandatory can differ; the menu check follows the argument and
        /// IsMandatoryCell follows the linked cell.
        /// </summary>
        public bool Initialize(int columnId, string displayNameOfField, IEnumerable<OcrItem> ocrItems, string completeText, bool isFixedValue, bool isUndefined, bool isMandatory, TrainedLineItemCellData linkedCellData, IEnumerable<Format> possibleFormats, Field columnField, FieldType fieldType)
        {
            try
            {
                // When DisableNonMandatoryCellFeature is true, the menu item shows only for
                // undefined cells; otherwise it is always visible.
                pflichtfeldToolStripMenuItem.Visible = isUndefined || TrainedLineItemCellData.DisableNonMandatoryCellFeature == false; //Nichtpflichtfelder nur für Undefinierte Felder erlauben. 
                // This runs before events are disabled, and the CheckedChanged handler does not
                // consult the event controller, so a change of the check state here already raises
                // MandatoryChanged.
                pflichtfeldToolStripMenuItem.Checked = isMandatory;
                this._eventController.DisableEvents();

                // Only formats whose provider is marked for training are kept; a null argument
                // leaves the previous list in place.
                if (possibleFormats != null)
                    _possibleFormats = possibleFormats.Where(c => c.FormatProvider.IsFormatForTraining == true).ToList();
                _columnField = columnField;

                _linkedCellData = linkedCellData;
                IsFixedValue = isFixedValue;
                IsUndefined = isUndefined;
                this.IsMandatoryCell = isMandatory;
                this._fieldType = fieldType;

                if (linkedCellData != null)
                {
                    // The stored cell's flag wins over the isMandatory argument for
                    // IsMandatoryCell.
                    IsMandatoryCell = linkedCellData.Mandatory;
                }

                this._displayNameOfField = displayNameOfField;

                this.AdjustSize(_displayNameOfField);

                this.fieldNameLabel.Text = _displayNameOfField;
                this.infoToolTip.SetToolTip(fieldNameLabel, _displayNameOfField);
                _ocrItems = new List<OcrItem>();

                //OCR-Items klonen, damit Änderungen in der CellControl nicht in den Rohdaten vorgenommen werden
                //Und den completeText den Auswählbarenm OCRItems hinzufügen
                foreach (var item in ocrItems)
                {
                    _ocrItems.Add(item.Clone(false));
                }

                comboBoxField.Items.Clear();
                if (_ocrItems.Any())
                {
                    // The complete text becomes an extra candidate at the top of the list, placed
                    // on the first item's page and line, with the region that
                    // _ocrItems.ToRectangle() yields.
                    if (!string.IsNullOrEmpty(completeText))
                    {
                        var completOcrItem = new OcrItem();
                        completOcrItem.Text = completeText;
                        var item1 = _ocrItems.First();
                        completOcrItem.Page = item1.Page;
                        completOcrItem.Line = item1.Line;
                        completOcrItem.Region = _ocrItems.ToRectangle();
                        // The combined candidate is added only when its region matches no single
                        // item's region; with a match, that item already covers the same area and
                        // a duplicate entry would appear. Its InnerItems keep only those items
                        // that have exactly one inner item.
                        var regionIsDiffer = true;
                        foreach (var item in _ocrItems)
                        {

                            if (item.Region == completOcrItem.Region)
                                regionIsDiffer = false;
                        }

                        if (regionIsDiffer)
                        {
                            completOcrItem.InnerItems = _ocrItems.Where(c => c.InnerItems.Count == 1).ToList();
                            _ocrItems.Insert(0, completOcrItem);
                        }
                    }
                    // Candidates whose OCR text equals the stored OriginalValue show the trained
                    // Value instead, so a correction saved earlier reappears in the list.
                    if (_ocrItems != null && _ocrItems.Any() && linkedCellData != null)
                    {
                        var ocrItems2Change = _ocrItems.Where(c => c.Text == linkedCellData.OriginalValue);
                        foreach (var ocrItem2Change in ocrItems2Change)
                        {
                            ocrItem2Change.Text = linkedCellData.Value;
                        }
                    }
                    InitializeComboBox();

                    Rectangle regionFromRow = Rectangle.Empty;


                    // Events are already disabled here; the flag also blocks the TextChanged path
                    // so this assignment does not overwrite ModifiedText.
                    this._canChangeText = false;

                    comboBoxField.SelectedItem = _ocrItems.ElementAt(0);
                    this._canChangeText = true;

                    // The first candidate is always preselected, and the setter may show the
                    // fixed-value hint before anything is drawn.
                    this.SelectedOcrItem = _ocrItems.ElementAt(0);
                    this.SelectedRegion = Rectangle.Empty;

                    // A stored region from the linked cell is preferred over the OCR item's own
                    // region, both for SelectedRegion and for the highlight drawn below.
                    if (linkedCellData != null)
                    {
                        this.SelectedRegion = linkedCellData.Region;
                    }
                    else
                    {
                        this.SelectedRegion = _selectedOcrItem.Region;
                    }

                    // Computes SelectedText, the format match result and the other derived values
                    // before listeners are asked to accept the selection.
                    this.SetVariables();

                    // Removes any rectangle left from an earlier initialization before a new one
                    // is drawn.
                    this.ClearEventAndRegionFromViewer();
                    if (_selectedOcrItem != null)
                    {
                        regionFromRow = _selectedOcrItem.Region;
                    }
                    if (linkedCellData != null && linkedCellData.Region != Rectangle.Empty)
                    {
                        regionFromRow = linkedCellData.Region;
                    }

                    // Nothing is drawn when neither the item nor the linked cell has a region.
                    if (regionFromRow != Rectangle.Empty && _selectedOcrItem != null)
                    {
                        var key = Guid.NewGuid().ToString();
                        this._currentHighLightRegion = new HighlightRegion(key, regionFromRow, Color.GreenYellow, this._selectedOcrItem.Page);
                        _currentHighLightRegion.RegionInTwips = true;
                        // Unsubscribing before subscribing keeps a single handler on the region
                        // even if this code path runs twice for the same object.
                        _currentHighLightRegion.PropertyChanged -= currentHighLightRegion_PropertyChanged;
                        _currentHighLightRegion.PropertyChanged += currentHighLightRegion_PropertyChanged;
                        // The rectangle is marked as given in twips, and the viewer draws it as
                        // sizable, so the user can drag it to redefine the cell's region.
                        WorkingObject.Instance.Viewer.DrawSizableRectangle(this._currentHighLightRegion, false);
                    }

                    // fromMouseUp is false here, so an abort clears the selection inside
                    // OnOcrItemSelected, and the highlight is then removed as well.
                    if (!this.OnOcrItemSelected(regionFromRow, false))
                    {
                        this.ClearEventAndRegionFromViewer();
                        return false;
                    }
                }

                // Runs even when there were no candidates, so the warning icon reflects whatever
                // _formatMatchResult currently holds.
                this.ColorControl();
            }
            finally
            {
                this._eventController.EnableEvents();
            }

            return true;
        }

        /// <summary>
        /// Only changes of the Region property count; other property notifications from the
        /// highlight are ignored.
        /// </summary>
        void currentHighLightRegion_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == "Region")
                {
                    this._changedSearchRegion4Value = true;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Handler wenn Mausklick im Viewer
        /// </summary>
        private void MouseUpFromViewer()
        {
            if (_changedSearchRegion4Value)
            {
                this.OnOcrItemSelected(_currentHighLightRegion.Region, true);
                this._changedSearchRegion4Value = false;
            }
        }

        /// <summary>
        /// Widens the control for long names at 11 pixels per character plus 60 and never shrinks
        /// it. Example: a 10-character name gives 10 × 11 + 60 = 170, larger than the designer
        /// width of 129, so the width becomes 170; a 5-character name gives 115 and the current
        /// width stays.
        /// </summary>
        private void AdjustSize(string displayName)
        {
            int calculatedWidth = displayName.Length * 11 + 60;

            calculatedWidth = Math.Max(this.Size.Width, calculatedWidth);

            this.Size = new Size(calculatedWidth, this.Size.Height);
        }

        /// <summary>
        /// BeginUpdate and EndUpdate batch the adds so the combo box repaints once for the whole
        /// list.
        /// </summary>
        private void InitializeComboBox()
        {
            comboBoxField.BeginUpdate();

            foreach (var item in _ocrItems)
            {
                comboBoxField.Items.Add(item);
            }

            comboBoxField.EndUpdate();
        }

        private void comboBoxField_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        #endregion Methods

        #region Events

        public event CloseButtonClickedEventHandler CloseButtonClicked;

        public event OcrItemSelectedEventHandler OcrItemSelected;

        public event SelectedRegionChangedEventHandler SelectedRegionChanged;

        public event EventHandler MandatoryChanged;

        public event EventHandler DataChanged;


        public FieldType FieldType
        {
            get
            {
                return this._fieldType;
            }
            set
            {
                this._fieldType = value;
            }
        }

        /// <summary>
        /// Raised after the mandatory menu item changes, including the programmatic change made in
        /// Initialize.
        /// </summary>
        private void OnMandatoryChanged()
        {
            if (MandatoryChanged != null)
            {
                MandatoryChanged(this, new EventArgs());
            }

        }
        /// <summary>
        /// Raised after a format is chosen in the conflict dialog or a normalization is picked,
        /// both of which change the linked cell data.
        /// </summary>
        private void OnDataChanged()
        {
            if (DataChanged != null)
            {
                DataChanged(this, new EventArgs());
            }

        }
        /// <summary>
        /// Asks listeners to accept a selection and returns whether it stands. With no subscribers,
        /// or without AbortSelection, the region is stored in SelectedRegion and true is returned.
        /// On abort from code or the combo box, the selection, region and derived values are reset
        /// with events disabled, so clearing the combo box does not re-enter the TextChanged
        /// handler. On abort from a drag, the rectangle is moved back to the last accepted
        /// SelectedRegion and redrawn.
        /// </summary>
        public bool OnOcrItemSelected(Rectangle lastSelectedRegion, bool fromMouseUp)
        {
            if (OcrItemSelected != null)
            {
                OcrItemSelectedEventArgs args = new OcrItemSelectedEventArgs(_displayNameOfField, _selectedOcrItem, lastSelectedRegion, fromMouseUp);
                OcrItemSelected(this, args);
                if (args.AbortSelection)
                {
                    if (!fromMouseUp)
                    {
                        try
                        {
                            _eventController.DisableEvents();

                            // Wichtig, wenn eine Auswahl abgebrochen wurde STATT einer vollständigen Initialisierung
                            this.SelectedOcrItem = null;
                            this.SelectedRegion = Rectangle.Empty;
                            this.SetVariables();

                            comboBoxField.SelectedItem = null;
                        }
                        finally
                        {
                            _eventController.EnableEvents();
                        }
                        return false;
                    }
                    else
                    {
                        //Von Mausklick im Viewer
                        this._currentHighLightRegion.Region = SelectedRegion;

                        WorkingObject.Instance.Viewer.ClearRegionByName(this._currentHighLightRegion.Name);
                        WorkingObject.Instance.Viewer.DrawSizableRectangle(this._currentHighLightRegion, false);
                        return false;
                    }
                }
            }
            // Only accepted selections update SelectedRegion, which makes it the fallback an
            // aborted drag returns to.
            this.SelectedRegion = lastSelectedRegion;
            return true;
        }

        public void OnCloseButtonClicked()
        {
            if (this.CloseButtonClicked != null)
            {
                // Listeners receive the field name and current item so they can remove the
                // matching cell.
                CloseButtonClickedEventArgs args = new CloseButtonClickedEventArgs(this._displayNameOfField, this._selectedOcrItem);
                this.CloseButtonClicked(this, args);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.OnCloseButtonClicked();
        }

        /// <summary>
        /// Turns user typing into an edit of the selected item's ModifiedText, leaving its OCR Text
        /// unchanged, and then re-runs the format test and the selection check. Code-driven text
        /// changes are filtered out by the event controller and by _canChangeText.
        /// </summary>
        private void comboBoxField_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_eventController.AreEventsEnabled)
                    return;
                if (_selectedOcrItem != null && _canChangeText)
                {
                    _selectedOcrItem.ModifiedText = comboBoxField.Text;

                    SetVariables();

                    // The caret position is saved because refreshing the items resets the edit
                    // text selection.
                    int i = comboBoxField.SelectionStart;
                    try
                    {
                        _eventController.DisableEvents();
                        // Calls the non-public ComboBox.RefreshItems through reflection to rebuild
                        // the list entries from the items after the edit. Events are disabled
                        // around it so the TextChanged it causes does not recurse into this
                        // handler.
                        typeof(ComboBox).InvokeMember("RefreshItems", System.Reflection.BindingFlags.Instance | BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod, null, comboBoxField, new object[] { });
                    }
                    finally
                    {
                        _eventController.EnableEvents();
                    }
                    // The caret is restored only when it was past the first character; at position
                    // 0 it stays wherever the refresh put it.
                    if (i > 0)
                    {
                        comboBoxField.Select(i, 0);
                    }
                    // An edited text keeps the item's original region, so listeners see the same
                    // area with new text.
                    Rectangle region = _selectedOcrItem != null ? _selectedOcrItem.Region : Rectangle.Empty;
                    OnOcrItemSelected(region, false);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void comboBoxField_SelectedValueChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows a hint when a fixed-value cell gets an item whose MinLine differs from its
        /// MaxLine; the message is formatted with a line break as its argument.
        /// </summary>
        private void OnSelectedOcrItemChanged()
        {
            if (this.SelectedOcrItem != null && this.IsFixedValue && (this.SelectedOcrItem.MinLine != this.SelectedOcrItem.MaxLine))
            {
                var message = string.Format(this.TranslationService.Translate(TranslationKeys.Statische_Regel_Aufteilung), Environment.NewLine);
                var caption = this.TranslationService.Translate(TranslationKeys.Hinweis);

                MessageBoxAdapter.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }
        #endregion Events

        #region ValueObjects

        #endregion ValueObjects

        #region Control

        /// <summary>
        /// Handles a pick from the list: the item's region replaces the selection, the old
        /// rectangle is removed and a new one is drawn and listened to, and then listeners are
        /// asked to accept. WinForms raises SelectionChangeCommitted only for user changes, not for
        /// assignments to SelectedItem.
        /// </summary>
        private void comboBoxField_SelectionChangeCommitted(object sender, EventArgs e)
        {
            try
            {
                if (!_eventController.AreEventsEnabled) return;

                this.SelectedOcrItem = comboBoxField.SelectedItem as OcrItem;
                this.SelectedRegion = Rectangle.Empty;
                if (SelectedOcrItem != null)
                {
                    this.SelectedRegion = _selectedOcrItem.Region;
                }

                this.ClearEventAndRegionFromViewer();

                if (_selectedOcrItem != null)
                {
                    // Each pick gets a new GUID name, so ClearRegionByName for the next selection
                    // targets only this rectangle.
                    this._currentHighLightRegion = new HighlightRegion(Guid.NewGuid().ToString(), this.SelectedRegion, Color.GreenYellow, this._selectedOcrItem.Page);
                }

                _currentHighLightRegion.PropertyChanged += currentHighLightRegion_PropertyChanged;
                WorkingObject.Instance.Viewer.DrawSizableRectangle(this._currentHighLightRegion, false);

                this.SetVariables();

                this.OnOcrItemSelected(this.SelectedRegion, false);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Entfernt errignis und den vom Control registrierten Bereich
        /// </summary>
        private void ClearEventAndRegionFromViewer()
        {
            if (this._currentHighLightRegion != null)
            {
                this._currentHighLightRegion.PropertyChanged -= currentHighLightRegion_PropertyChanged;
                WorkingObject.Instance.Viewer.ClearRegionByName(this._currentHighLightRegion.Name);
            }
        }

        /// <summary>
        /// Shows the warning icon when the standard match result has a conflict or no format
        /// results, with a tooltip naming the cause. When the result is not a
        /// StandardFormatMatchResult, including null, the icon is hidden and the format menu item
        /// is disabled. Exceptions are only logged, so a display failure never interrupts
        /// selection.
        /// </summary>
        private void ColorControl()
        {
            try
            {
                ITranslationService translationService = base.TranslationService;
                this.errorToolTip.RemoveAll();
                StandardFormatMatchResult standardFormatMatchResult = this.FormatMatchResult as StandardFormatMatchResult;
                if (standardFormatMatchResult != null)
                {
                    if (standardFormatMatchResult.HasFormatConflict || standardFormatMatchResult.FormatResults.Count == 0)
                    {
                        lblError.Image = Properties.Resources.icon_warning;
                        if (standardFormatMatchResult.HasFormatConflict)
                        {
                            errorToolTip.SetToolTip(lblError, translationService.Translate(TranslationKeys.Format_Konflikt, "Es ist ein Format Konflikt vorhanden.") + Environment.NewLine + translationService.Translate(TranslationKeys.Mehrere_Formate, "Mehrere Formate mit einem unterschiedlichen Ergebnis haben getroffen."));
                        }
                        else
                        {
                            errorToolTip.SetToolTip(lblError, translationService.Translate(TranslationKeys.Ungültiges_Format, "Es konnte kein gültiges Format ermittelt werden."));
                        }
                    }
                    else
                    {
                        lblError.Image = null;
                    }

                    if (standardFormatMatchResult.FormatResults.Count == 0 || standardFormatMatchResult.HasFormatConflict)
                    {
                        this.formateBearbeitenToolStripMenuItem.Enabled = true;
                    }
                    else
                    {
                        this.formateBearbeitenToolStripMenuItem.Enabled = true;
                    }
                }
                else
                {
                    this.formateBearbeitenToolStripMenuItem.Enabled = false;
                    this.lblError.Image = null;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Recomputes everything derived from the selected item: SelectedText, the format match
        /// result, IsMultiLine, PageNo, OriginalText and TextOffset, then refreshes the warning
        /// display. With no selection, the values stay reset to empty text, page 0 and offset -1.
        /// </summary>
        private void SetVariables()
        {
            TextOffset = 0;
            SelectedText = "";
            IsMultiLine = false;
            PageNo = 0;
            TextOffset = -1;
            if (_selectedOcrItem != null)
            {
                SelectedText = _selectedOcrItem.ModifiedText;
                if (ColumnField != null)
                {
                    List<Format> formats = _possibleFormats;

                    int clientId = TrainingSession.Instance.ClientId;
                    Learning.Domain.Entities.Profiles.Profile profile = WorkingObject.Instance.ChosenProfile;

                    string ocrText = SelectedText;
                    // A stored normalization is applied only to the text given to the format test;
                    // SelectedText keeps the text as shown.
                    if (this.LinkedCellData != null && this.LinkedCellData.NormalizationContainerId != 0)
                    {
                        var normalizationService = Kernel.Instance.Get<INormalizationService>();
                        ocrText = normalizationService.ApplyNormalization(LinkedCellData.NormalizationContainerId, SelectedText);
                    }

                    bool isFormatField = ColumnField.IsFormatField();
                    bool isSpecialFormatField = ColumnField.IsSpecialFormatField();

                    if (isFormatField || isSpecialFormatField)
                    {
                        if (isFormatField)
                        {
                            // Formats attached to the linked cell, for example by
                            // SolveFormatConfict, replace the column's training formats for format
                            // fields. Special format fields always test against _possibleFormats.
                            if (this.LinkedCellData != null && this.LinkedCellData.AttachedFormats != null && this.LinkedCellData.AttachedFormats.Any())
                            {
                                formats = this.LinkedCellData.AttachedFormats.Select(x => x.RelatedFormat).ToList();
                            }
                            _formatMatchResult = FormatTesterForTraining.GetFormatMatchResult(ocrText, ColumnField, formats, null, null, profile, clientId);
                        }
                        else if (isSpecialFormatField)
                        {
                            _formatMatchResult = FormatTesterForTraining.GetFormatMatchResult(ocrText, ColumnField, formats, null, null, profile, clientId);
                        }
                    }
                }

                // A carriage return in the text marks the value as multi-line.
                IsMultiLine = SelectedText.IndexOf('\r') > -1;
                PageNo = _selectedOcrItem.Page;
                OriginalText = _selectedOcrItem.Text;
                // Gives where the edited text starts inside the OCR text, or -1 if unchanged or
                // not found. Example: Text "Total 12.50" edited to "12.50" gives 6.
                TextOffset = _selectedOcrItem.Text.Equals(_selectedOcrItem.ModifiedText) ? -1 : _selectedOcrItem.Text.IndexOf(_selectedOcrItem.ModifiedText);

                ColorControl();
            }
        }

        private void comboBoxField_DropDown(object sender, EventArgs e)
        {
        }

        private void lblError_Click(object sender, EventArgs e)
        {
            EditFormatConflict();
        }

        private void formateBearbeitenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EditFormatConflict();
        }

        /// <summary>
        /// Opens the conflict dialog only when a column, a match result and a linked cell exist and
        /// the result is a StandardFormatMatchResult. ColorControl runs in finally so the icon
        /// reflects the outcome even after an exception.
        /// </summary>
        private void EditFormatConflict()
        {
            try
            {
                if (ColumnField == null) return;
                if (FormatMatchResult == null) return;
                if (LinkedCellData == null) return;

                StandardFormatMatchResult standardFormatMatchResult = FormatMatchResult as StandardFormatMatchResult;
                if (standardFormatMatchResult != null)
                    this.SolveFormatConfict(LinkedCellData, standardFormatMatchResult, ColumnField);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                ColorControl();
            }
        }

        /// <summary>
        /// Shows the format selector modally, scoped to the column's first field type and to the
        /// column itself; FieldTypes must not be empty, since First throws otherwise. On OK with a
        /// chosen format, the match result is rewritten to that single manual choice without
        /// conflict, and the linked cell's attached formats are replaced by it, so the next
        /// SetVariables tests only that format. DataChanged is raised on any OK, even with no
        /// format chosen; Cancel only logs a warning.
        /// </summary>
        private void SolveFormatConfict(TrainedLineItemCellData trainedLineItemCellData, StandardFormatMatchResult formatMatchResult, Field columnField)
        {
            using (var frm = new frmConfig())
            {
                FieldType fieldType = columnField.FieldTypes.First();

                CiDbContentContainer contentContainer = new CiDbContentContainer() { FieldTypeId = fieldType.Id };

                CiDbContentContainer fieldContainer = new CiDbContentContainer() { FieldId = columnField.Id };

                FormatSelector fs = new FormatSelector();

                fs.Initialize(formatMatchResult, formatMatchResult.CompletionInternalValue, formatMatchResult.InputText, formatMatchResult.CompletionInternalValue?.ToString() ?? "", contentContainer, fieldContainer, columnField);

                frm.SetControl(fs);

                frm.ShowDialog();

                if (frm.DialogResult == DialogResult.OK)
                {
                    FormatResult chosenFormat = fs.ChosenFormat;
                    if (chosenFormat != null)
                    {
                        formatMatchResult.FormatResults = new List<FormatResult>();
                        formatMatchResult.ManualChosenFormat = true;
                        formatMatchResult.FormatResults.Add(chosenFormat);
                        formatMatchResult.InternalValueEqual = chosenFormat.Success;
                        formatMatchResult.HasFormatConflict = false;

                        if (trainedLineItemCellData != null)
                        {
                            if (trainedLineItemCellData.AttachedFormats == null)
                                trainedLineItemCellData.AttachedFormats = new List<FormatAttached>();

                            // The list is cleared first, so the cell ends up with exactly the one
                            // chosen format.
                            trainedLineItemCellData.AttachedFormats.Clear();
                            if (!trainedLineItemCellData.AttachedFormats.Any(x => x.RelatedFormatId == chosenFormat.Format.Id))
                            {
                                FormatAttached fa = new FormatAttached(chosenFormat.Format);
                                trainedLineItemCellData.AttachedFormats.Add(fa);
                            }
                        }

                        _log.Info(string.Format("Format for {0} set to {1}!", columnField.DisplayName, chosenFormat));
                    }
                    else
                    {
                        _log.Error("Format for " + columnField.DisplayName + " not set! (Format is Null)");
                    }

                    OnDataChanged();
                }
                else
                {
                    _log.Warn("Format for " + columnField.DisplayName + " not set! (Canceled)");
                }
            }
        }

        public override string ToString()
        {
            return string.Format("{0}, DisplayNameOfField: {1}, SelectedText: {2}", base.ToString(), _displayNameOfField, SelectedText);
        }


        #endregion

        /// <summary>
        /// Detaches from the global viewer and removes this control's rectangle under the same
        /// condition the constructor used to attach, before the designer components are disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.DesignMode && !DebugTools.IsVisualStudio)
            {
                ClearEventAndRegionFromViewer();
                WorkingObject.Instance.Viewer.MouseUp -= Viewer_MouseUp;
            }

            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Set from Initialize and the mandatory menu item; MandatoryChanged tells listeners to
        /// read it again.
        /// </summary>
        public bool IsMandatoryCell { get; set; }

        /// <summary>
        /// CheckOnClick toggles the item, and this handler copies the new state into
        /// IsMandatoryCell and the linked cell, if any.
        /// </summary>
        private void plfichtfeldToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                this.IsMandatoryCell = this.pflichtfeldToolStripMenuItem.Checked;
                if (_linkedCellData != null)
                {
                    _linkedCellData.Mandatory = this.IsMandatoryCell;
                }
                this.OnMandatoryChanged();
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }

        }

        /// <summary>
        /// Needs a linked cell, otherwise a SimpleMessageException carrying a translated message
        /// goes to HandleException. The dialog starts from the current text and normalization; on
        /// OK the new container id is stored, and SetVariables re-runs the format test with it
        /// before DataChanged is raised.
        /// </summary>
        private void savedNormalizationsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.LinkedCellData == null)
                {
                    var translationService = Kernel.Instance.Get<ITranslationService>();
                    var message = translationService.Translate(TranslationKeys.Keine_Zelle_ausgewählt, "Keine Zelle ausgewählt");
                    throw new SimpleMessageException(message);
                }

                int normalizationContainerId = this.LinkedCellData.NormalizationContainerId;

                using (var dialog = new FrmNormalizationSelection(this.SelectedText, normalizationContainerId, false))
                {
                    dialog.ShowDialog();
                    if (dialog.DialogResult == DialogResult.OK)
                    {
                        this.LinkedCellData.NormalizationContainerId = dialog.SelectedNormalizationContainerId;
                        this.SetVariables();
                        this.OnDataChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Only value-list and address fields open a search form, listing cache entries for the
        /// current client and chosen profile.
        /// </summary>
        private void fieldNameLabel_Click(object sender, EventArgs e)
        {
            try
            {
                if (ColumnField.IsValueList || ColumnField.IsAddressType())
                {
                    DatabaseSearchCacheHelper helper = new DatabaseSearchCacheHelper();
                    int clientId = TrainingSession.Instance.GetClientId();
                    var clientIdList = new List<int> { clientId };
                    // The client id list is passed by ref, so the helper may replace it, and the
                    // form gets the list as returned.
                    IDatabaseSearchCacheList cacheList = helper.GetDatabaseSearchCache(this.ColumnField, ref clientIdList, WorkingObject.Instance.ChosenProfileId);
                    if (cacheList != null)
                    {
                        // The form is shown modeless and owned by this control, starting with the
                        // linked cell's value as search text.
                        DatabaseSearchFormWithGrid form = DatabaseSearchFormWithGrid.Create(cacheList, clientIdList, CompletionSession.Instance.Viewer, null, false, (DatabaseSearchCacheFilter)null, (Field)null);
                        form.StoreOrLoadSizeAndLocation = true;
                        var value = this.LinkedCellData?.Value;
                        form.SearchText = value;
                        form.Field = this.ColumnField;
                        form.Show(this);
                    }

                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Designer layout: the label and the cancel button on the top row, the combo box and the
        /// warning label below, all sharing one context menu. The width is bounded to 131 to 400
        /// and the height fixed at 50 through MinimumSize and MaximumSize.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.fieldNameLabel = new Label();
            this.comboBoxField = new ComboBox();
            this.contextMenuStrip = new ContextMenuStrip(this.components);
            this.formateBearbeitenToolStripMenuItem = new ToolStripMenuItem();
            this.pflichtfeldToolStripMenuItem = new ToolStripMenuItem();
            this.savedNormalizationsToolStripMenuItem = new ToolStripMenuItem();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.lblError = new Label();
            this.errorToolTip = new ToolTip(this.components);
            this.infoToolTip = new ToolTip(this.components);
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // fieldNameLabel
            // 
            this.fieldNameLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.fieldNameLabel.AutoEllipsis = true;
            this.fieldNameLabel.Location = new Point(2, 2);
            this.fieldNameLabel.Name = "fieldNameLabel";
            this.fieldNameLabel.Size = new Size(102, 19);
            this.fieldNameLabel.TabIndex = 0;
            this.fieldNameLabel.Text = "Spalte";
            this.fieldNameLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.fieldNameLabel.Click += new EventHandler(this.fieldNameLabel_Click);
            // 
            // comboBoxField
            // 
            this.comboBoxField.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboBoxField.ContextMenuStrip = this.contextMenuStrip;
            this.comboBoxField.FlatStyle = FlatStyle.Popup;
            this.comboBoxField.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxField.FormattingEnabled = true;
            this.comboBoxField.Location = new Point(2, 25);
            this.comboBoxField.Name = "comboBoxField";
            this.comboBoxField.Size = new Size(102, 21);
            this.comboBoxField.TabIndex = 1;
            this.comboBoxField.DropDown += new EventHandler(this.comboBoxField_DropDown);
            this.comboBoxField.SelectedIndexChanged += new EventHandler(this.comboBoxField_SelectedIndexChanged);
            this.comboBoxField.SelectionChangeCommitted += new EventHandler(this.comboBoxField_SelectionChangeCommitted);
            this.comboBoxField.SelectedValueChanged += new EventHandler(this.comboBoxField_SelectedValueChanged);
            this.comboBoxField.TextChanged += new EventHandler(this.comboBoxField_TextChanged);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new ToolStripItem[] {
                this.formateBearbeitenToolStripMenuItem,
                this.pflichtfeldToolStripMenuItem,
                this.savedNormalizationsToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip1";
            this.contextMenuStrip.Size = new Size(187, 70);
            // 
            // formateBearbeitenToolStripMenuItem
            // 
            this.formateBearbeitenToolStripMenuItem.Name = "formateBearbeitenToolStripMenuItem";
            this.formateBearbeitenToolStripMenuItem.Size = new Size(186, 22);
            this.formateBearbeitenToolStripMenuItem.Text = "Formate bearbeiten...";
            this.formateBearbeitenToolStripMenuItem.Click += new EventHandler(this.formateBearbeitenToolStripMenuItem_Click);
            // 
            // pflichtfeldToolStripMenuItem
            // 
            this.pflichtfeldToolStripMenuItem.Checked = true;
            this.pflichtfeldToolStripMenuItem.CheckOnClick = true;
            this.pflichtfeldToolStripMenuItem.CheckState = CheckState.Checked;
            this.pflichtfeldToolStripMenuItem.Name = "pflichtfeldToolStripMenuItem";
            this.pflichtfeldToolStripMenuItem.Size = new Size(186, 22);
            this.pflichtfeldToolStripMenuItem.Text = "Pflichtfeld";
            this.pflichtfeldToolStripMenuItem.CheckedChanged += new EventHandler(this.plfichtfeldToolStripMenuItem_CheckedChanged);
            // 
            // savedNormalizationsToolStripMenuItem
            // 
            this.savedNormalizationsToolStripMenuItem.Name = "savedNormalizationsToolStripMenuItem";
            this.savedNormalizationsToolStripMenuItem.Size = new Size(186, 22);
            this.savedNormalizationsToolStripMenuItem.Text = "Normalisieren";
            this.savedNormalizationsToolStripMenuItem.Click += new EventHandler(this.savedNormalizationsToolStripMenuItem_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnCancel.ContextMenuStrip = this.contextMenuStrip;
            this.btnCancel.ImageOptions.Image = Properties.Resources.Cancel;
            this.btnCancel.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.TopLeft;
            this.btnCancel.Location = new Point(106, 2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(21, 21);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // lblError
            // 
            this.lblError.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblError.ContextMenuStrip = this.contextMenuStrip;
            this.lblError.Image = Properties.Resources.icon_warning;
            this.lblError.Location = new Point(106, 25);
            this.lblError.Name = "lblError";
            this.lblError.Size = new Size(21, 21);
            this.lblError.TabIndex = 5;
            this.lblError.Click += new EventHandler(this.lblError_Click);
            // 
            // LineItemCellControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.ContextMenuStrip = this.contextMenuStrip;
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.comboBoxField);
            this.Controls.Add(this.fieldNameLabel);
            this.MaximumSize = new Size(400, 50);
            this.MinimumSize = new Size(131, 50);
            this.Name = "LineItemCellControl";
            this.Size = new Size(129, 48);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
