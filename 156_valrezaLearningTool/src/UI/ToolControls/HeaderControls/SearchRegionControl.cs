using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.LearningTool.UI.Training;

namespace valreza.LearningTool.UI.ToolControls.HeaderControls
{
    /// <summary>
    /// One region row of the address region training: the region of the document (its OCR item)
    /// and the keyword that locates it, with the trained learning field, the recognition result or
    /// the cache field that the row was filled from. A selection on the viewer fills the region
    /// first and then the keyword; a click on either input chooses which one it fills.
    /// </summary>
    public class SearchRegionControl : ControlBase, ICanShowAsReadonly
    {
        private TableLayoutPanel tableLayoutPanel1;
        private TextBox txtRegion;
        private KeywordControl keywordControl;
        private Label lblRecSourceIcon;
        private Label btnRemove;
        private ToolTip toolTip1;
        private IContainer components = null;

        private OcrItem _searchRegionOcrItem;
        private OcrItem _selectedKeywordOcrItem;
        private bool _keywordInputActive;
        private bool _loading;

        public SearchRegionControl()
        {
            InitializeComponent();

            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                LayoutContainer layout = LayoutContainer.CurrentLayoutContainer;
                if (layout?.TrashIcon_Small != null)
                {
                    btnRemove.BackgroundImage = layout.TrashIcon_Small;
                    btnRemove.BackgroundImageLayout = ImageLayout.Center;
                }
            }
        }

        public event RemoveBottonClickedEventHandler RemoveBottonClicked;
        public event InputFieldClickedEventHandler InputFieldClicked;
        public event EventHandler KeywordChanged;

        /// <summary>
        /// The region field (for example the receiver region) that the row trains.
        /// </summary>
        public Field RegionField { get; set; }

        /// <summary>
        /// The trained rule shown in the row, null for a new or only recognized row.
        /// </summary>
        public LearningField LearningField { get; set; }

        /// <summary>
        /// The recognition result shown in the row, null for a trained or new row.
        /// </summary>
        public RecognitionResult RecognisedField { get; set; }

        public CacheField CacheField { get; set; }

        /// <summary>
        /// True when the user changed the region or the keyword since the row was loaded.
        /// </summary>
        public bool Changed { get; set; }

        /// <summary>
        /// The region of the document: its OCR item, shown as text.
        /// </summary>
        public OcrItem SearchRegionOcrItem
        {
            get { return _searchRegionOcrItem; }
            set
            {
                _searchRegionOcrItem = value;
                txtRegion.Text = value?.Text ?? string.Empty;
            }
        }

        public OcrItem SelectedKeywordOcrItem => _selectedKeywordOcrItem;

        public bool IsEmpty => _searchRegionOcrItem == null;

        public bool IsTrained => LearningField != null;

        public bool IsRecognised => RecognisedField != null;

        public bool IsRecognisedByFreeform => RecognisedField != null && RecognisedField.RecognitionSource == RecognitionSource.FreeForm;

        /// <summary>
        /// A row that the user filled, neither trained nor recognized.
        /// </summary>
        public bool IsCreated => !IsEmpty && !IsTrained && !IsRecognised;

        public object FormatMatchResult => LearningField?.FormatMatchResult;

        /// <summary>
        /// Shows the keyword as the row's selected keyword without marking the row as changed.
        /// </summary>
        public void SetKeyword(OcrItem keywordOcrItem)
        {
            _loading = true;
            try
            {
                keywordControl.Clear();
                _selectedKeywordOcrItem = keywordOcrItem;
                if (keywordOcrItem != null)
                    keywordControl.AddItem(keywordOcrItem);
            }
            finally
            {
                _loading = false;
            }
        }

        /// <summary>
        /// Takes OCR items selected on the viewer. While the keyword input is active and keywords
        /// may be loaded, they are offered as keywords (the widest first); otherwise the first one
        /// becomes the region, with the selected rectangle as its region, and the keyword input
        /// comes next.
        /// </summary>
        public void LoadItems(IEnumerable<OcrItem> items, bool setChanged, Rectangle? selectedRegion, bool loadKeywords)
        {
            OcrItem[] ocrItems = items?.Where(i => i != null).ToArray();
            if (ocrItems == null || ocrItems.Length == 0) return;

            _loading = !setChanged;
            try
            {
                if (loadKeywords && _keywordInputActive)
                {
                    keywordControl.LoadItems(ocrItems);
                }
                else
                {
                    OcrItem valueItem = ocrItems[0].Clone(false);
                    if (selectedRegion.HasValue && !selectedRegion.Value.IsEmpty)
                        valueItem.Region = selectedRegion.Value;
                    SearchRegionOcrItem = valueItem;

                    if (loadKeywords && _selectedKeywordOcrItem == null)
                        _keywordInputActive = true;
                }
            }
            finally
            {
                _loading = false;
            }

            if (setChanged)
                Changed = true;

            SetColorAndIcons();
        }

        /// <summary>
        /// Colours the row by its state: trained on this document, recognized (with the icon and
        /// text of the recognition source), or none.
        /// </summary>
        public void SetColorAndIcons()
        {
            LayoutContainer layout = LayoutContainer.CurrentLayoutContainer;
            if (layout == null) return;

            toolTip1.SetToolTip(lblRecSourceIcon, string.Empty);
            lblRecSourceIcon.Image = null;

            Color color = layout.ColorsForTraining_None;
            if (IsEmpty)
            {
                color = layout.ColorsForTraining_None;
            }
            else if (Changed || IsCreated)
            {
                color = layout.ColorsForTraining_TrainedOnThisDocument;
            }
            else if (IsTrained)
            {
                color = layout.ColorsForTraining_TrainedOnThisDocument;
                lblRecSourceIcon.Image = layout.T_Source_16_Current_Document;
            }
            else if (IsRecognised)
            {
                RecognitionSourceHelper.GetColorIconAndText(RecognisedField, out color, out Image image, out string text);
                lblRecSourceIcon.Image = image;
                toolTip1.SetToolTip(lblRecSourceIcon, text);
            }

            txtRegion.BackColor = color;
            keywordControl.SetColor(color);
        }

        /// <summary>
        /// Empties the row: region, keyword and the rule, result and cache field it was filled from.
        /// </summary>
        public void Clear()
        {
            _loading = true;
            try
            {
                SearchRegionOcrItem = null;
                _selectedKeywordOcrItem = null;
                keywordControl.Clear();
            }
            finally
            {
                _loading = false;
            }

            LearningField = null;
            RecognisedField = null;
            CacheField = null;
            Changed = false;
            _keywordInputActive = false;
            SetColorAndIcons();
        }

        public void EnableAndClear()
        {
            Clear();
            Enabled = true;
            keywordControl.EnableAndClear();
        }

        /// <summary>
        /// The height the row needs for the lines of its region text, within its minimum and
        /// maximum size.
        /// </summary>
        public int GetHeight()
        {
            int lines = Math.Max(1, txtRegion.Lines.Length);
            int height = lines * txtRegion.Font.Height + 12;
            height = Math.Max(height, MinimumSize.Height);
            if (MaximumSize.Height > 0)
                height = Math.Min(height, MaximumSize.Height);
            return height;
        }

        /// <summary>
        /// Opens the document that the row's rule was trained on.
        /// </summary>
        public void GoToTrainedDocument()
        {
            try
            {
                if (LearningField != null)
                    TrainingGoToHelper.GoToLearningFieldDocument(LearningField);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        public void ShowAsReadonly(bool showAsReadonly)
        {
            txtRegion.ReadOnly = showAsReadonly;
            btnRemove.Enabled = !showAsReadonly;
            keywordControl.ShowAsReadonly(showAsReadonly);
        }

        private void keywordControl_OcrItemSelected(object sender, OcrItemSelectedEventArgs e)
        {
            _selectedKeywordOcrItem = keywordControl.GetSelectedItem();
            if (!_loading)
                Changed = true;
            KeywordChanged?.Invoke(this, EventArgs.Empty);
        }

        private void keywordControl_RemoveBottonClicked(object sender, RemoveButtonClickedEventArgs e)
        {
            _selectedKeywordOcrItem = null;
            Changed = true;
            KeywordChanged?.Invoke(this, EventArgs.Empty);
        }

        private void txtRegion_MouseUp(object sender, MouseEventArgs e)
        {
            _keywordInputActive = false;
            InputFieldClicked?.Invoke(this, new InputFieldClickedEventArgs());
            OnMouseClick(e);
        }

        private void keywordControl_Enter(object sender, EventArgs e)
        {
            _keywordInputActive = true;
            InputFieldClicked?.Invoke(this, new InputFieldClickedEventArgs());
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            RemoveBottonClicked?.Invoke(this, new RemoveButtonClickedEventArgs());
        }

        private void lblRecSourceIcon_DoubleClick(object sender, EventArgs e)
        {
            GoToTrainedDocument();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblRecSourceIcon = new System.Windows.Forms.Label();
            this.txtRegion = new System.Windows.Forms.TextBox();
            this.keywordControl = new valreza.LearningTool.UI.ToolControls.HeaderControls.KeywordControl();
            this.btnRemove = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableLayoutPanel1.Controls.Add(this.lblRecSourceIcon, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtRegion, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.keywordControl, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnRemove, 3, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(275, 100);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblRecSourceIcon
            // 
            this.lblRecSourceIcon.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblRecSourceIcon.Name = "lblRecSourceIcon";
            this.lblRecSourceIcon.Size = new System.Drawing.Size(20, 20);
            this.lblRecSourceIcon.TabIndex = 0;
            this.lblRecSourceIcon.DoubleClick += new System.EventHandler(this.lblRecSourceIcon_DoubleClick);
            // 
            // txtRegion
            // 
            this.txtRegion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtRegion.Multiline = true;
            this.txtRegion.Name = "txtRegion";
            this.txtRegion.ReadOnly = true;
            this.txtRegion.TabIndex = 1;
            this.txtRegion.MouseUp += new System.Windows.Forms.MouseEventHandler(this.txtRegion_MouseUp);
            // 
            // keywordControl
            // 
            this.keywordControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.keywordControl.Name = "keywordControl";
            this.keywordControl.Size = new System.Drawing.Size(100, 20);
            this.keywordControl.TabIndex = 2;
            this.keywordControl.OcrItemSelected += new OcrItemSelectedEventHandler(this.keywordControl_OcrItemSelected);
            this.keywordControl.RemoveBottonClicked += new RemoveBottonClickedEventHandler(this.keywordControl_RemoveBottonClicked);
            this.keywordControl.Enter += new System.EventHandler(this.keywordControl_Enter);
            // 
            // btnRemove
            // 
            this.btnRemove.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRemove.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(23, 20);
            this.btnRemove.TabIndex = 3;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // SearchRegionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "SearchRegionControl";
            this.Size = new System.Drawing.Size(275, 100);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
