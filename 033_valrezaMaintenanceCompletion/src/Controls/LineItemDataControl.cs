/*
 * A WinForms completion control for line items. A CompletionDataGridView fills the middle, an
 * input field for the gross amount sits above it, and four sum-difference controls sit in a panel
 * below. Nearly every member passes straight through to the grid, so the grid owns the rows, the
 * linked table, the validation flag and the field behaviour. The constructor lays out the children
 * and forwards the grid's NeedsValidationChanged to the base class. Unless
 * DebugTools.IsVisualStudio is true, it also registers F7, Delete and Insert shortcuts bound to
 * grid actions and hooks viewer highlighting. Initialize must then be called with the doctype so
 * the top field is linked to the Gross field.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Events;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Translation;
using Ninject;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace valreza.Maintenance.Completion.Controls
{
    public class LineItemDataControl : CompletionControlBase, ILineItemCompletionControl,
        IShortCutControl
    {
        private System.ComponentModel.IContainer components = null;
        private CompletionDataGridView gridView;
        private Panel sumPanel;
        private SumDiffControl sumDiffControl11;
        private SumDiffControl sumDiffControl10;
        private SumDiffControl sumDiffControl5;
        private Panel panel1;
        private InputFieldControl inputFieldTotal;
        private SumDiffControl sumDiffControlGross;

        /// <summary>
        /// Focus returns false when the grid cannot take focus, for example while hidden or
        /// disabled, and in that case the base class picks another control.
        /// </summary>
        public override void FocusFirstControl()
        {
            if(!gridView.Focus())
                base.FocusFirstControl();
        }

        public override bool SearchForSubControls
        {
            get { return true; }
        }

        #region Properties

        public RecognitionSource RecognitionSource
        {
            get { return RecognitionSource.InputScreen; }
        }

        public bool AllColumnValuesEqual(string name, bool ignoreNewRow = true) => gridView.AllColumnValuesEqual(name, ignoreNewRow);

        public LineItemDataTable CreateDataTable() => gridView.CreateDataTable();

        #endregion

        #region IShortCutControl Implementation

        /// <summary>
        /// Once the control contains focus, both remaining branches return true, so the result
        /// rests only on ContainsFocus and the edit-mode test does not change it.
        /// </summary>
        public bool CanHandleKey(KeyEventArgs keyEventArgs)
        {
            if (!ContainsFocus)
                return false;
            if (gridView.IsCurrentCellInEditMode)
                return true;

            return true;
        }

        public bool ProcessIfNotFoused { get; set; }

        public CompletionTextBoxCell CurrentCompletionCell { get { return gridView.CurrentCompletionCell; } }

        #endregion

        public LineItemDataControl()
        {
            this.InitializeComponent();

            this.gridView.NeedsValidationChanged += completionDataGridView1_NeedsValidationChanged;
            // Only the gross sum control is told to find an OCR item, and it is also the one
            // highlighted in gridView_DrawRegionsOnViewer.
            sumDiffControlGross.FindOcrItem = true;

            // Everything in this block is skipped when DebugTools.IsVisualStudio is true, which
            // leaves the control with no shortcuts, no skip-on-lookup setting and no highlight
            // handler.
            if (!DebugTools.IsVisualStudio)
            {
                gridView.SkipSelectNextCellOnLookupEntry = true;
                var shortcutList = Kernel.Instance.Get<IShortCutList>();
                var categoryVariableValueLists = TranslationKeys.Wertelisten;
                var description = TranslationService.Translate(TranslationKeys.Werteliste_bearbeiten, "Werteliste für aktuelle Auswahl bearbeiten");
                // Each shortcut passes this control as its owner, a grid method as its action, a
                // category key and its own literal Guid. F7 passes false for all three flags,
                // while Delete and Insert set the second one to true.
                shortcutList.Add(new ShortCut(Keys.F7, description, false, false, false, this, gridView.ChangeValueList, categoryVariableValueLists, new Guid("8D9BE292-B782-4EAC-9E29-0F32D9FBC499")));

                var categoryValbeNorompletionFunctions = TranslationKeys.Positionsdaten;
                description = TranslationService.Translate(TranslationKeys.Zeile_entfernen, "Zeile entfernen");
                shortcutList.Add(new ShortCut(Keys.Delete, description, false, true, false, this, gridView.DeleteRow, categoryValbeNorompletionFunctions, new Guid("03F9F614-8B57-4930-BBB3-372953948A6F")));

                // Unlike the two descriptions above, this one is the translation key itself and
                // does not go through TranslationService.Translate.
                description = TranslationKeys.Zeile_hinzufügen;
                shortcutList.Add(new ShortCut(Keys.Insert, description, false, true, false, this, gridView.InsertRow, categoryValbeNorompletionFunctions, new Guid("B4EA7DB6-2639-438D-8D3D-4D1C4DC0837C")));

                gridView.DrawRegionsOnViewer += gridView_DrawRegionsOnViewer;
            }
        }

        /// <summary>
        /// The event arguments are ignored; every draw request from the grid just makes the gross
        /// sum control highlight its region.
        /// </summary>
        private void gridView_DrawRegionsOnViewer(object sender, DrawRegionsOnViewerEventArgs e)
        {
            sumDiffControlGross.HighlightRegion();
        }

        #region Overrides

        /// <summary>
        /// Single throws when ActiveFields holds no entry or more than one entry with InternalName
        /// Gross. A null ActiveFields leaves inputFieldTotal unlinked.
        /// </summary>
        public override void Initialize(Doctype doctype)
        {
            base.Initialize(doctype);
            var activeFields = doctype.ActiveFields;
            if(activeFields != null)
                this.inputFieldTotal.LinkedField = activeFields.Single(x => x.InternalName == "Gross");
        }

        #endregion

        /// <summary>
        /// Exceptions thrown while raising this control's own event go to HandleException instead
        /// of travelling back into the grid that raised the change.
        /// </summary>
        private void completionDataGridView1_NeedsValidationChanged(object sender,
            NeedsValidationChangedEventHandlerArgs args)
        {
            try
            {
                OnNeedsValidationChanged(args.NeedsValidation);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #region Not used functions

        #region needed for interface conversion, but not used

        public LineItemDataTable LineItemTable
        {
            get { return gridView.LineItemTable; }
        }

        public LineItemTable LinkedTable
        {
            get { return gridView.LinkedTable; }
            set { gridView.LinkedTable = value; }
        }

        public LineItemDataTable Save()
        {
            return gridView.Save();
        }

        public void ModelToRows(bool disableValidations = false)
        {
            gridView.ModelToRows(disableValidations);
        }

        #endregion

        #endregion

        #region CanReactOnDoctypeChanged

        public void OnDoctypeChanged()
        {
            gridView.OnDoctypeChanged();
        }

        #endregion

        #region ILineItemCompletionControl

        public Guid CurrentSelectedRowGuid()
        {
            return gridView.CurrentSelectedRowGuid();
        }

        #endregion

        #region Property

        /// <summary>
        /// The flag has no storage of its own here; both reads and writes go to the grid.
        /// </summary>
        public override bool NeedsValidation
        {
            get { return gridView.NeedsValidation; }
            set { gridView.NeedsValidation = value; }
        }

        public bool IsInitialized
        {
            get { return gridView.IsInitialized; }
        }

        #endregion Property

        #region IHasSelectionBehaviour

        public void ClearSelection()
        {
            this.gridView.ClearSelection();
        }

        /// <summary>
        /// For example, a MandatoryField grid whose Validity is not safe may be left only while
        /// Rows.Count is exactly 1, so with two rows this returns false. With a safe Validity or an
        /// OptionalField behaviour it returns true whatever the row count.
        /// </summary>
        public bool CanLeaveControl()
        {
            return !ShouldBeSelected() || gridView.Rows.Count == 1;
        }

        /// <summary>
        /// Validity comes from this control while Behavior comes from the grid, and both conditions
        /// must hold.
        /// </summary>
        public bool ShouldBeSelected()
        {
            return !this.Validity.IsSafe()
                    && (Behavior == CompletionFieldBehavior.MandatoryField
                        || Behavior == CompletionFieldBehavior.MustBeSafe);
        }

        public CompletionFieldBehavior Behavior
        {
            get { return gridView.Behavior; }
        }
        #endregion IHasSelectionBehaviour

        #region control methods

        public override void ValidateInput(bool force = false)
        {
            base.ValidateInput(force);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Children are added in the order gridView, sumPanel, panel1. WinForms docks in reverse
        /// order of the Controls collection, so panel1 (Top) and sumPanel (Bottom) claim their
        /// strips first and gridView (Fill) takes the rest. The sum controls' RefName values Net1,
        /// Net2, Net3 and Gross pair with the captions Netto 19%, Netto 7%, Netto 0% and Brutto.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.sumPanel = new Panel();
            this.sumDiffControl11 = new SumDiffControl();
            this.sumDiffControl10 = new SumDiffControl();
            this.sumDiffControl5 = new SumDiffControl();
            this.gridView = new CompletionDataGridView();
            this.panel1 = new Panel();
            this.inputFieldTotal = new InputFieldControl();
            this.sumDiffControlGross = new SumDiffControl();
            this.sumPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // sumPanel
            // 
            this.sumPanel.AutoScroll = true;
            this.sumPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.sumPanel.Controls.Add(this.sumDiffControlGross);
            this.sumPanel.Controls.Add(this.sumDiffControl11);
            this.sumPanel.Controls.Add(this.sumDiffControl10);
            this.sumPanel.Controls.Add(this.sumDiffControl5);
            this.sumPanel.Dock = DockStyle.Bottom;
            this.sumPanel.Location = new Point(0, 389);
            this.sumPanel.Name = "sumPanel";
            this.sumPanel.Size = new Size(855, 90);
            this.sumPanel.TabIndex = 26;
            // 
            // sumDiffControl11
            // 
            this.sumDiffControl11.Caption = "Netto 7%";
            this.sumDiffControl11.IgnoreInitializationFromFields = false;
            this.sumDiffControl11.InternalNameOfField = null;
            this.sumDiffControl11.Location = new Point(150, 4);
            this.sumDiffControl11.ManualEdited = false;
            this.sumDiffControl11.Name = "sumDiffControl11";
            this.sumDiffControl11.RefName = "Net2";
            this.sumDiffControl11.Size = new Size(141, 84);
            this.sumDiffControl11.TabIndex = 40;
            this.sumDiffControl11.TabStop = false;
            // 
            // sumDiffControl10
            // 
            this.sumDiffControl10.Caption = "Netto 19%";
            this.sumDiffControl10.IgnoreInitializationFromFields = false;
            this.sumDiffControl10.InternalNameOfField = null;
            this.sumDiffControl10.Location = new Point(3, 4);
            this.sumDiffControl10.ManualEdited = false;
            this.sumDiffControl10.Name = "sumDiffControl10";
            this.sumDiffControl10.RefName = "Net1";
            this.sumDiffControl10.Size = new Size(141, 84);
            this.sumDiffControl10.TabIndex = 39;
            this.sumDiffControl10.TabStop = false;
            // 
            // sumDiffControl5
            // 
            this.sumDiffControl5.Caption = "Netto 0%";
            this.sumDiffControl5.IgnoreInitializationFromFields = false;
            this.sumDiffControl5.InternalNameOfField = null;
            this.sumDiffControl5.Location = new Point(297, 4);
            this.sumDiffControl5.ManualEdited = false;
            this.sumDiffControl5.Name = "sumDiffControl5";
            this.sumDiffControl5.RefName = "Net3";
            this.sumDiffControl5.Size = new Size(141, 84);
            this.sumDiffControl5.TabIndex = 34;
            this.sumDiffControl5.TabStop = false;
            // 
            // gridView
            // 
            this.gridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridView.CurrentCompletionCell = null;
            this.gridView.Dock = DockStyle.Fill;
            this.gridView.FirstColumnToSelect = 0;
            this.gridView.LineItemTableId = -1;
            this.gridView.Location = new Point(0, 46);
            this.gridView.LocationIsFixed = false;
            this.gridView.Name = "gridView";
            this.gridView.NeedsValidation = false;
            this.gridView.NeedsValidationEventsEnabled = true;
            this.gridView.Size = new Size(855, 343);
            this.gridView.TabIndex = 3;
            this.gridView.ValueChangedValidationEnabled = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.inputFieldTotal);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(855, 46);
            this.panel1.TabIndex = 27;
            // 
            // inputFieldTotal
            // 
            this.inputFieldTotal.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldTotal.Caption = "Bruttobetrag";
            this.inputFieldTotal.FieldName = null;
            this.inputFieldTotal.Location = new Point(6, 6);
            this.inputFieldTotal.LocationIsFixed = false;
            this.inputFieldTotal.Name = "inputFieldTotal";
            this.inputFieldTotal.ProcessIfNotFoused = false;
            this.inputFieldTotal.RecSourceVisible = false;
            this.inputFieldTotal.Size = new Size(271, 36);
            this.inputFieldTotal.TabIndex = 31;
            this.inputFieldTotal.TextBoxWidth = 171;
            // 
            // sumDiffControlGross
            // 
            this.sumDiffControlGross.Caption = "Brutto";
            this.sumDiffControlGross.IgnoreInitializationFromFields = false;
            this.sumDiffControlGross.InternalNameOfField = null;
            this.sumDiffControlGross.Location = new Point(453, 3);
            this.sumDiffControlGross.ManualEdited = false;
            this.sumDiffControlGross.Name = "sumDiffControlGross";
            this.sumDiffControlGross.RefName = "Gross";
            this.sumDiffControlGross.Size = new Size(141, 84);
            this.sumDiffControlGross.TabIndex = 41;
            this.sumDiffControlGross.TabStop = false;
            // 
            // LineItemDataControl
            // 
            this.Appearance.BackColor = Color.FromArgb(230, 230, 230);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.gridView);
            this.Controls.Add(this.sumPanel);
            this.Controls.Add(this.panel1);
            this.Name = "LineItemDataControl";
            this.Size = new Size(855, 479);
            this.sumPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private static readonly
            valreza.AF.Common.Logging.ILog _log =
                valreza.AF.Common.Logging.LogManager.GetLogger(typeof (LineItemDataControl));
    }
}
