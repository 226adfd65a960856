/*
 * Lets the user pick one of several OCR text candidates for a line item column, tests the picked
 * text against the column field's formats and shows a warning icon with a tooltip when that test
 * fails. Initialize copies the OCR items, may put a combined entry in front, fills the combo box,
 * selects the first entry and raises OcrItemSelected. Later picks and typed edits go through
 * SelectionChangeCommitted or TextChanged into SetVariables, which refreshes the public selection
 * properties and the match result before ColorControl updates the icon. OcrItemSelected handlers
 * can abort a selection, which clears it, and the context menu lets the user choose a format by
 * hand, replacing the stored match result.
 */
using valreza.Learning.Domain.Entities.Recognition.LineItems;
namespace valreza.LearningTool.LineItemSelection
{
    using valreza.AF.Common.Extensions;
    using valreza.AF.Common.PageOcr;
    using valreza.AF.Common.Tools;
    using valreza.CaptureThis.Common.Presentation;
    using valreza.CaptureThis.Common.Training;
    using valreza.Learning.Core.Services.Formate;
    using valreza.Learning.Domain.Entities.CI;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Learning.Domain.ValueObjects.CI;
    using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
    using valreza.LearningTool.UI.CI.Format;
    using valreza.Translation;
    using DevExpress.XtraEditors;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    public partial class LineItemColumnControl : ControlBase
    {
        /// <summary>
        /// Holds the combo box candidates in display order. Index 0 is the combined entry whenever
        /// Initialize added one.
        /// </summary>
        private List<OcrItem> _ocrItems;

        private TrainedLineItemCellData _linkedCellData;

        /// <summary>
        /// Only formats whose provider reports IsFormatForTraining are kept. When Initialize
        /// receives null the earlier list stays, which is null on the first call, and it is passed
        /// as is to the format tester.
        /// </summary>
        private List<Learning.Domain.Entities.CI.Format> _possibleFormats;

        private OcrItem _selectedOcrItem;

        private string _displayNameOfField;

        /// <summary>
        /// Changed only by SetVariables for format or special format fields and by a manual format
        /// choice, so for other fields it can still hold a result from an earlier call.
        /// </summary>
        private FormatMatchResult _formatMatchResult;

        private Field _columnField;

        private void Translate()
        {
            TranslationService.Translate(this.fieldNameLabel);
            formateBearbeitenToolStripMenuItem.ToolTipText = TranslationService.Translate(TranslationKeys.Formate_Bearbeiten) + TranslationKeys.PunktPunktPunkt;
        }

        public LineItemColumnControl()
        {
            this.InitializeComponent();
            // Skips translation in the designer and when DebugTools.IsVisualStudio is true, so the
            // label keeps its designer text there.
            if (this.DesignMode == false && DebugTools.IsVisualStudio == false)
            {
                this.Translate();
            }

        }

        public int FieldId
        {
            get
            {
                // Returns 0 until Initialize has set a column field.
                return this.ColumnField == null ? 0 : this.ColumnField.Id;
            }
        }

        public string DisplayNameOfField
        {
            get { return _displayNameOfField; }
        }

        public OcrItem SelectedOcrItem
        {
            get { return _selectedOcrItem; }
        }

        public TrainedLineItemCellData LinkedCellData
        {
            get { return _linkedCellData; }
        }

        public bool IsFixedValue { get; set; }

        public bool IsUndefined { get; set; }

        public int TextOffset { get; set; }

        public Int32 PageNo { get; set; }

        public Rectangle SelectedRegion { get; set; }

        public bool IsMultiLine { get; set; }

        public string SelectedText { get; set; }

        public string OriginalText { get; set; }
        
        public FormatMatchResult FormatMatchResult { get { return _formatMatchResult; } }

        public Field ColumnField { get { return _columnField; } }

        public void Initialize(int columnId, string displayNameOfField, OcrItem[] ocrItems, string completeText
            , bool isFixedValue, bool undefined, TrainedLineItemCellData linkedCellData
            , List<Learning.Domain.Entities.CI.Format> possibleFormats
            , Field columnField)
        {
            // A null list leaves the earlier filtered list in place instead of clearing it.
            if (possibleFormats != null)
                _possibleFormats = possibleFormats.Where(c => c.FormatProvider.IsFormatForTraining).ToList();
            _columnField = columnField;
            _linkedCellData = linkedCellData;
            this.IsFixedValue = isFixedValue;
            this.IsUndefined = undefined;
            _displayNameOfField = displayNameOfField;
            this.AdjustSize(_displayNameOfField);
            this.fieldNameLabel.Text = _displayNameOfField;
            this.infoToolTip.SetToolTip(this.fieldNameLabel, _displayNameOfField);
            _ocrItems = new List<OcrItem>();
            // The control keeps what Clone(false) returns for each item rather than the caller's
            // array. A null array makes this foreach throw.
            foreach (OcrItem f in ocrItems)
            {
                _ocrItems.Add(f.Clone(false));
            }
            this.comboBoxField.Items.Clear();

            // With no OCR items the combo box stays empty, nothing is selected and no event is
            // raised. Only ColorControl runs, using whatever match result is already stored.
            if (_ocrItems.Any())
            {
                if (string.IsNullOrEmpty(completeText) == false)
                {
                    //Add a "pseudo ocr" item containing all lines added to the front of the list
                    OcrItem ocrItem = new OcrItem();
                    ocrItem.Text = completeText;
                    OcrItem first = _ocrItems.First();
                    ocrItem.Page = first.Page;
                    ocrItem.Line = first.Line;
                    // The combined entry gets the text of all lines, the page and line of the
                    // first item, and the rectangle that ToRectangle computes from all items.
                    ocrItem.Region = _ocrItems.ToRectangle();
                    bool needAdd = true;
                    // If an existing item already has exactly that region, for example a single
                    // item, the combined entry would repeat it and is not added.
                    foreach (OcrItem o in _ocrItems)
                    {
                        if (o.Region == ocrItem.Region) //"pseudo OcrItem" gibt es schon
                            needAdd = false;
                    }
                    if (needAdd)
                    {
                        
                        // The combined entry's inner items are only those items that themselves
                        // have exactly one inner item.
                        ocrItem.InnerItems = _ocrItems.Where(c => c.InnerItems.Count == 1).ToList();
                        _ocrItems.Insert(0, ocrItem);
                    }
                }

                this.InitializeComboBox();
                // The previous region is read before the selection changes so that the
                // OcrItemSelected handlers receive it. On a first call nothing is selected and
                // they get Rectangle.Empty.
                Rectangle originalRegion = Rectangle.Empty;
                if (_selectedOcrItem != null)
                {
                    originalRegion = _selectedOcrItem.Region;
                }
                // Setting SelectedItem changes the combo text and fires TextChanged while
                // _selectedOcrItem still points to the old item. The flag stops that handler from
                // writing the new text into the old item's ModifiedText.
                _canChangeText = false;
                this.comboBoxField.SelectedItem = _ocrItems.ElementAt(0);
                _canChangeText = true;
                _selectedOcrItem = _ocrItems.ElementAt(0);
                this.SetVariables();
                OnOcrItemSelected(originalRegion);
            }
            ColorControl();
        }

        private void AdjustSize(string displayName)
        {
            // Adds 11 pixels per character plus 60. A 10 character name gives 10 * 11 + 60 = 170,
            // and Math.Max means the control only grows, never shrinks.
            int fieldNameLength = displayName.Length * 11 + 60;
            fieldNameLength = Math.Max(this.Size.Width, fieldNameLength);
            this.Size = new Size(fieldNameLength, this.Size.Height);
        }

        private void InitializeComboBox()
        {
            foreach (OcrItem ocrItem in _ocrItems)
            {
                comboBoxField.Items.Add(ocrItem);
            }
        }

        private void comboBoxField_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        public event CloseButtonClickedEventHandler CloseButtonClicked;

        public event OcrItemSelectedEventHandler OcrItemSelected;

        /// <summary>
        /// If a handler sets AbortSelection, the selection and the combo item are cleared and
        /// SetVariables resets the public properties. SetVariables skips ColorControl when nothing
        /// is selected, so the icon keeps its last state.
        /// </summary>
        public virtual void OnOcrItemSelected(Rectangle lastSelectedRegion)
        {
            if (OcrItemSelected != null)
            {
                OcrItemSelectedEventArgs e = new OcrItemSelectedEventArgs(_displayNameOfField, _selectedOcrItem, lastSelectedRegion, false);
                this.OcrItemSelected(this, e);
                if (e.AbortSelection)
                {
                    _selectedOcrItem = null;
                    this.comboBoxField.SelectedItem = null;
                    this.SetVariables();
                }
            }
        }

        public virtual void OnCloseButtonClicked()
        {
            if (CloseButtonClicked != null)
            {
                this.CloseButtonClicked(this, new CloseButtonClickedEventArgs(_displayNameOfField, _selectedOcrItem));
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.OnCloseButtonClicked();
        }

        private bool _canChangeText = true;

        /// <summary>
        /// Typed text becomes the selected item's ModifiedText, and the format test runs again on
        /// every change.
        /// </summary>
        private void comboBoxField_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_selectedOcrItem != null && _canChangeText)
                {
                    _selectedOcrItem.ModifiedText = this.comboBoxField.Text;
                    this.SetVariables();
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
        /// SelectedItem may be null or not an OcrItem, in which case the selection becomes null and
        /// SetVariables only resets the properties.
        /// </summary>
        private void comboBoxField_SelectionChangeCommitted(object sender, EventArgs e)
        {
            try
            {
                Rectangle originalRegion = Rectangle.Empty;
                if (_selectedOcrItem != null)
                {
                    originalRegion = _selectedOcrItem.Region;
                }
                _selectedOcrItem = this.comboBoxField.SelectedItem as OcrItem;
                this.SetVariables();
                OnOcrItemSelected(originalRegion);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Clears old error tooltips first, then shows the warning for a standard result with a
        /// format conflict or no format results. For a special result it shows the warning when
        /// IsOK() is not true. Without any result the icon is removed and the menu item is
        /// disabled.
        /// </summary>
        private void ColorControl()
        {
            this.errorToolTip.RemoveAll();
            StandardFormatMatchResult standardFormatMatchResult = _formatMatchResult as StandardFormatMatchResult;
            if (standardFormatMatchResult != null)
            {
                if (standardFormatMatchResult.HasFormatConflict || standardFormatMatchResult.FormatResults.Count == 0)
                {
                    this.lblError.Image = Properties.Resources.icon_warning;
                    if (standardFormatMatchResult.HasFormatConflict)
                    {
                        // When both conditions hold, the conflict message is shown rather than the
                        // invalid format message.
                        this.errorToolTip.SetToolTip(this.lblError, TranslationService.Translate(TranslationKeys.Format_Konflikt) + Environment.NewLine + TranslationService.Translate(TranslationKeys.Mehrere_Formate));
                    }
                    else
                    {
                        this.errorToolTip.SetToolTip(this.lblError, TranslationService.Translate(TranslationKeys.Ungültiges_Format));
                    }
                }
                else
                {
                    this.lblError.Image = null;
                }

                // For standard results the format menu item ends up enabled in both branches.
                // Special results leave its Enabled state as it was.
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
                SpecialFormatMatchResult specialFormatMatchResult = _formatMatchResult as SpecialFormatMatchResult;
                if (specialFormatMatchResult != null)
                {
                    if (specialFormatMatchResult.IsOK() != true)
                    {
                        this.lblError.Image = Properties.Resources.icon_warning;
                        this.errorToolTip.SetToolTip(this.lblError, TranslationService.Translate(TranslationKeys.Ungültiges_Format));
                    }
                    else
                    {
                        this.lblError.Image = null;
                    }
                }
                else
                {
                    this.formateBearbeitenToolStripMenuItem.Enabled = false;
                    this.lblError.Image = null;
                }
            }
        }

        /// <summary>
        /// First resets all public properties, ending with TextOffset = -1, so with nothing
        /// selected every value is a default.
        /// </summary>
        private void SetVariables()
        {
            this.TextOffset = 0;
            this.SelectedText = "";
            this.SelectedRegion = Rectangle.Empty;
            this.IsMultiLine = false;
            this.PageNo = 0;
            TextOffset = -1;
            if(_selectedOcrItem != null)
            {
                this.SelectedRegion = _selectedOcrItem.Region;
                this.SelectedText = _selectedOcrItem.ModifiedText;
                // The match result is refreshed only for format or special format fields. This
                // also replaces a format the user chose by hand through the context menu.
                if (ColumnField != null && (ColumnField.IsFormatField() || ColumnField.IsSpecialFormatField()))
                {
                    Profile chosenProfile = WorkingObject.Instance.ChosenProfile;
                    int clientId = TrainingSession.Instance.ClientId;
                    // The format test uses the profile from the WorkingObject singleton and the
                    // client id from the TrainingSession singleton, so both must be set before a
                    // selection is made.
                    FormatMatchResult formatMatchResult = FormatTesterForTraining.GetFormatMatchResult(this.SelectedText, this.ColumnField, this._possibleFormats, null, null, chosenProfile, clientId);
                    _formatMatchResult = formatMatchResult;
                }
                // Text counts as multi-line when it contains a carriage return.
                this.IsMultiLine = SelectedText.IndexOf('\r') > -1;
                this.PageNo = _selectedOcrItem.Page;
                this.OriginalText = _selectedOcrItem.Text;
                // The offset is where the edited text begins inside the OCR text, for example Text
                // "Total 12,50" with ModifiedText "12,50" gives 6. Unchanged text gives -1, and
                // edited text that is not a substring also gives -1 through IndexOf.
                this.TextOffset = !_selectedOcrItem.Text.Equals(_selectedOcrItem.ModifiedText)
                                      ? _selectedOcrItem.Text.IndexOf(_selectedOcrItem.ModifiedText)
                                      : -1;

                ColorControl();
            }
        }

        private void comboBoxField_DropDown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Works only with a standard match result. It passes the column's first field type id and
        /// the field id to FormatSelector inside an frmConfig dialog.
        /// </summary>
        private void formateBearbeitenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                StandardFormatMatchResult standardFormatMatchResult = _formatMatchResult as StandardFormatMatchResult;
                if (standardFormatMatchResult == null) { return; }

                using (frmConfig form = new frmConfig())
                {
                    CiDbContentContainer ciDbContentContainer = new CiDbContentContainer();
                    ciDbContentContainer.FieldTypeId = this.ColumnField.FieldTypes.FirstOrDefault().Id;
                    CiDbContentContainer ciDbContentContainer2 = new CiDbContentContainer();
                    ciDbContentContainer2.FieldId = this.ColumnField.Id;
                    FormatSelector formatKram = new FormatSelector();
                    formatKram.Initialize(standardFormatMatchResult, standardFormatMatchResult.CompletionInternalValue, standardFormatMatchResult.InputText, "", ciDbContentContainer, ciDbContentContainer2, this.ColumnField);

                    form.SetControl(formatKram);
                    form.ShowDialog();

                    // After OK with a chosen format, the result is reduced to that one format,
                    // marked as chosen by hand and cleared of conflicts, so ColorControl removes
                    // the warning.
                    if (form.DialogResult == DialogResult.OK)
                    {
                        FormatResult chosenFormat = formatKram.ChosenFormat;
                        if (chosenFormat != null)
                        {
                            standardFormatMatchResult.FormatResults = new List<FormatResult>();
                            standardFormatMatchResult.ManualChosenFormat = true;
                            standardFormatMatchResult.FormatResults.Add(chosenFormat);
                            standardFormatMatchResult.InternalValueEqual = chosenFormat.Success;
                            standardFormatMatchResult.HasFormatConflict = false;
                            this.ColorControl();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }

        public override string ToString()
        {
            // Joins the base text with the field's display name and the selected text.
            return string.Format("{0}, DisplayNameOfField: {1}, SelectedText: {2}", base.ToString(), _displayNameOfField, SelectedText);
        }
    }
}
