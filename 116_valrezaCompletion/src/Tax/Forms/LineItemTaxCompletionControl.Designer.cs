using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Commands;
using valreza.AF.Presentation.Forms;
using valreza.AF.Presentation.ShortCuts;
using valreza.Buchhaltung;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.App;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Completion.Tax.Common;
using valreza.Completion.Tax.Forms;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.Base.Validations;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Layout;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Booking;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.WinForms.CaptureIntelligence.Rules;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using DevExpress.XtraEditors;
using Ninject;
using FieldBehaviour = valreza.Learning.Domain.ValueObjects.FieldBehaviour;

namespace valreza.Completion.Tax.Forms
{
    [Programmability("Buchungszeilen", 999999)]
    public sealed class LineItemTaxCompletionControl : CompletionGridControlBase, IExtendedLineItemCompletionControl, IExtendedCompletionControl,
        ICompletionControl, IResetableControl, IUserControl, IControl, IDisposable, ILineItemCompletionControl, ILineItemCompletionControl4Validation,
        ICanBeValidated, CanReactOnDoctypeChanged, IShortCutControl, ISelectNextControlBehaviour
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        private static string _controlName = $"{nameof(LineItemTaxCompletionControl)}";

        private readonly IEventController _eventController;
        private DataGridViewRow _lastSelectedRow;
        private decimal? _totalGrossFieldValue;
        private bool _splittExecuted;
        private string _konfliktInSpaltenzuordnung;

        private SimpleButton splittByCheckBoxColunnButton;
        private SimpleButton mergeByCheckBoxColunnButton;
        private Label _viewModeLabel;
        private CompletionDataGridView lineItemDataGridView;
        private Panel lineItemBorderPanel;
        private TextBox txtAmounts;
        private Label sumUpDescriptionLabel;
        private SumDiffControl netTotalDiffControl;
        private SumDiffControl net1DiffControl;
        private SumDiffControl net2DiffControl;
        private SumDiffControl net3DiffControl;
        private SumDiffControl grossTotalDiffControl;
        private Panel actionPanel;
        private Panel diffSumPanel;

        #region [form designer]

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            splittByCheckBoxColunnButton = new SimpleButton();
            mergeByCheckBoxColunnButton = new SimpleButton();
            _viewModeLabel = new Label();
            lineItemBorderPanel = new Panel();
            lineItemDataGridView = new CompletionDataGridView();
            txtAmounts = new TextBox();
            sumUpDescriptionLabel = new Label();
            netTotalDiffControl = new SumDiffControl();
            net1DiffControl = new SumDiffControl();
            net2DiffControl = new SumDiffControl();
            net3DiffControl = new SumDiffControl();
            grossTotalDiffControl = new SumDiffControl();
            actionPanel = new Panel();
            diffSumPanel = new Panel();
            lineItemBorderPanel.SuspendLayout();
            ((ISupportInitialize)lineItemDataGridView).BeginInit();
            actionPanel.SuspendLayout();
            diffSumPanel.SuspendLayout();
            SuspendLayout();
            // 
            // splittByCheckBoxColunnButton
            // 
            splittByCheckBoxColunnButton.Anchor = AnchorStyles.Bottom;
            splittByCheckBoxColunnButton.Location = new Point(671, 8);
            splittByCheckBoxColunnButton.Name = "splittByCheckBoxColunnButton";
            splittByCheckBoxColunnButton.Size = new Size(106, 32);
            splittByCheckBoxColunnButton.TabIndex = 1;
            splittByCheckBoxColunnButton.TabStop = false;
            splittByCheckBoxColunnButton.Text = "Splitten";
            splittByCheckBoxColunnButton.Click += splittByCheckBoxColunnButton_Click;
            // 
            // mergeByCheckBoxColunnButton
            // 
            mergeByCheckBoxColunnButton.Anchor = AnchorStyles.Bottom;
            mergeByCheckBoxColunnButton.Location = new Point(559, 8);
            mergeByCheckBoxColunnButton.Name = "mergeByCheckBoxColunnButton";
            mergeByCheckBoxColunnButton.Size = new Size(106, 32);
            mergeByCheckBoxColunnButton.TabIndex = 6;
            mergeByCheckBoxColunnButton.TabStop = false;
            mergeByCheckBoxColunnButton.Text = "Zusammenfassen";
            mergeByCheckBoxColunnButton.Click += mergeByCheckBoxColunnButton_Click;
            // 
            // _viewModeLabel
            // 
            _viewModeLabel.Dock = DockStyle.Top;
            _viewModeLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            _viewModeLabel.Location = new Point(0, 0);
            _viewModeLabel.Name = "_viewModeLabel";
            _viewModeLabel.Size = new Size(846, 23);
            _viewModeLabel.TabIndex = 9;
            _viewModeLabel.Text = "ViewMode";
            _viewModeLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lineItemBorderPanel
            // 
            lineItemBorderPanel.Controls.Add(lineItemDataGridView);
            lineItemBorderPanel.Dock = DockStyle.Fill;
            lineItemBorderPanel.Location = new Point(0, 23);
            lineItemBorderPanel.Name = "lineItemBorderPanel";
            lineItemBorderPanel.Size = new Size(846, 279);
            lineItemBorderPanel.TabIndex = 10;
            // 
            // lineItemDataGridView
            // 
            lineItemDataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lineItemDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            lineItemDataGridView.CurrentCompletionCell = null;
            lineItemDataGridView.EditMode = DataGridViewEditMode.EditOnKeystroke;
            lineItemDataGridView.FirstColumnToSelect = 0;
            lineItemDataGridView.LineItemTableId = -1;
            lineItemDataGridView.Location = new Point(4, 4);
            lineItemDataGridView.LocationIsFixed = false;
            lineItemDataGridView.Name = "lineItemDataGridView";
            lineItemDataGridView.NeedsValidation = false;
            lineItemDataGridView.NeedsValidationEventsEnabled = true;
            lineItemDataGridView.RowHeadersVisible = false;
            lineItemDataGridView.Size = new Size(838, 272);
            lineItemDataGridView.SkipSelectNextCellOnLookupEntry = false;
            lineItemDataGridView.TabIndex = 0;
            lineItemDataGridView.ValueChangedValidationEnabled = false;
            lineItemDataGridView.FieldValueChanged += new valreza.CompletionV2.WinForm.BaseControls.FieldValueChangedEventHandler(lineItemDataGridView_FieldValueChanged);
            lineItemDataGridView.DataSourceChanged += new EventHandler(lineItemDataGridView_DataSourceChanged);
            lineItemDataGridView.CellClick += new DataGridViewCellEventHandler(lineItemDataGridView_CellClick);
            lineItemDataGridView.CellContentClick += new DataGridViewCellEventHandler(lineItemDataGridView_CellContentClick);
            lineItemDataGridView.CellValidated += new DataGridViewCellEventHandler(lineItemDataGridView_CellValidated);
            lineItemDataGridView.CellValueChanged += new DataGridViewCellEventHandler(lineItemDataGridView_CellValueChanged);
            lineItemDataGridView.ColumnWidthChanged += new DataGridViewColumnEventHandler(lineItemDataGridView_ColumnWidthChanged);
            lineItemDataGridView.DataError += new DataGridViewDataErrorEventHandler(lineItemDataGridView_DataError);
            lineItemDataGridView.RowEnter += new DataGridViewCellEventHandler(lineItemDataGridView_RowEnter_1);
            lineItemDataGridView.RowsAdded += new DataGridViewRowsAddedEventHandler(lineItemDataGridView_RowsAdded);
            lineItemDataGridView.RowsRemoved += new DataGridViewRowsRemovedEventHandler(lineItemDataGridView_RowsRemoved);
            lineItemDataGridView.SelectionChanged += new EventHandler(lineItemDataGridView_SelectionChanged);
            lineItemDataGridView.Validated += new EventHandler(lineItemDataGridView_Validated);
            // 
            // txtAmounts
            // 
            txtAmounts.Anchor = AnchorStyles.Bottom;
            txtAmounts.Location = new Point(78, 20);
            txtAmounts.Name = "txtAmounts";
            txtAmounts.Size = new Size(475, 21);
            txtAmounts.TabIndex = 11;
            txtAmounts.TextChanged += new EventHandler(txtAmounts_TextChanged);
            txtAmounts.KeyPress += new KeyPressEventHandler(txtAmounts_KeyPress);
            // 
            // sumUpDescriptionLabel
            // 
            sumUpDescriptionLabel.Anchor = AnchorStyles.Bottom;
            sumUpDescriptionLabel.AutoSize = true;
            sumUpDescriptionLabel.Location = new Point(78, 4);
            sumUpDescriptionLabel.Name = "sumUpDescriptionLabel";
            sumUpDescriptionLabel.Size = new Size(379, 13);
            sumUpDescriptionLabel.TabIndex = 13;
            sumUpDescriptionLabel.Text = "Zeilenbeträge (getrennt durch +) eintragen um aktuelle Nettozeile zu ändern:";
            // 
            // netTotalDiffControl
            // 
            netTotalDiffControl.Caption = "Netto";
            netTotalDiffControl.Dock = DockStyle.Left;
            netTotalDiffControl.FindOcrItem = false;
            netTotalDiffControl.IgnoreInitializationFromFields = false;
            netTotalDiffControl.InternalNameOfField = null;
            netTotalDiffControl.Location = new Point(174, 6);
            netTotalDiffControl.ManualEdited = false;
            netTotalDiffControl.Name = "netTotalDiffControl";
            netTotalDiffControl.Padding = new Padding(0, 0, 6, 0);
            netTotalDiffControl.RefName = "NetTotal";
            netTotalDiffControl.Size = new Size(168, 108);
            netTotalDiffControl.TabIndex = 16;
            netTotalDiffControl.TabStop = false;
            // 
            // net1DiffControl
            // 
            net1DiffControl.Caption = "Netto 19%";
            net1DiffControl.Dock = DockStyle.Left;
            net1DiffControl.FindOcrItem = false;
            net1DiffControl.IgnoreInitializationFromFields = false;
            net1DiffControl.InternalNameOfField = null;
            net1DiffControl.Location = new Point(342, 6);
            net1DiffControl.ManualEdited = false;
            net1DiffControl.Name = "net1DiffControl";
            net1DiffControl.Padding = new Padding(0, 0, 6, 0);
            net1DiffControl.RefName = "Net1";
            net1DiffControl.Size = new Size(168, 108);
            net1DiffControl.TabIndex = 16;
            net1DiffControl.TabStop = false;
            // 
            // net2DiffControl
            // 
            net2DiffControl.Caption = "Netto 7%";
            net2DiffControl.Dock = DockStyle.Left;
            net2DiffControl.FindOcrItem = false;
            net2DiffControl.IgnoreInitializationFromFields = false;
            net2DiffControl.InternalNameOfField = null;
            net2DiffControl.Location = new Point(510, 6);
            net2DiffControl.ManualEdited = false;
            net2DiffControl.Name = "net2DiffControl";
            net2DiffControl.Padding = new Padding(0, 0, 6, 0);
            net2DiffControl.RefName = "Net2";
            net2DiffControl.Size = new Size(168, 108);
            net2DiffControl.TabIndex = 16;
            net2DiffControl.TabStop = false;
            // 
            // net3DiffControl
            // 
            net3DiffControl.Caption = "Netto 0%";
            net3DiffControl.Dock = DockStyle.Left;
            net3DiffControl.FindOcrItem = false;
            net3DiffControl.IgnoreInitializationFromFields = false;
            net3DiffControl.InternalNameOfField = null;
            net3DiffControl.Location = new Point(678, 6);
            net3DiffControl.ManualEdited = false;
            net3DiffControl.Name = "net3DiffControl";
            net3DiffControl.Padding = new Padding(0, 0, 6, 0);
            net3DiffControl.RefName = "Net3";
            net3DiffControl.Size = new Size(168, 108);
            net3DiffControl.TabIndex = 16;
            net3DiffControl.TabStop = false;
            // 
            // grossTotalDiffControl
            // 
            grossTotalDiffControl.Caption = "Brutto";
            grossTotalDiffControl.Dock = DockStyle.Left;
            grossTotalDiffControl.FindOcrItem = false;
            grossTotalDiffControl.IgnoreInitializationFromFields = false;
            grossTotalDiffControl.InternalNameOfField = null;
            grossTotalDiffControl.Location = new Point(6, 6);
            grossTotalDiffControl.ManualEdited = false;
            grossTotalDiffControl.Name = "grossTotalDiffControl";
            grossTotalDiffControl.Padding = new Padding(0, 0, 6, 0);
            grossTotalDiffControl.RefName = "GrossTotal";
            grossTotalDiffControl.Size = new Size(168, 108);
            grossTotalDiffControl.TabIndex = 16;
            grossTotalDiffControl.TabStop = false;
            // 
            // actionPanel
            // 
            actionPanel.Controls.Add(sumUpDescriptionLabel);
            actionPanel.Controls.Add(splittByCheckBoxColunnButton);
            actionPanel.Controls.Add(mergeByCheckBoxColunnButton);
            actionPanel.Controls.Add(txtAmounts);
            actionPanel.Dock = DockStyle.Bottom;
            actionPanel.Location = new Point(0, 416);
            actionPanel.Name = "actionPanel";
            actionPanel.Size = new Size(846, 50);
            actionPanel.TabIndex = 17;
            actionPanel.Visible = false;
            // 
            // diffSumPanel
            // 
            diffSumPanel.AutoScroll = true;
            diffSumPanel.AutoScrollMinSize = new Size(840, 0);
            diffSumPanel.BackColor = Color.FromArgb(0, 0, 0, 0);
            diffSumPanel.Controls.Add(net3DiffControl);
            diffSumPanel.Controls.Add(net2DiffControl);
            diffSumPanel.Controls.Add(net1DiffControl);
            diffSumPanel.Controls.Add(netTotalDiffControl);
            diffSumPanel.Controls.Add(grossTotalDiffControl);
            diffSumPanel.Dock = DockStyle.Bottom;
            diffSumPanel.Location = new Point(0, 302);
            diffSumPanel.Name = "diffSumPanel";
            diffSumPanel.Padding = new Padding(6, 6, 0, 0);
            diffSumPanel.Size = new Size(846, 96);
            diffSumPanel.TabIndex = 18;
            // 
            // LineItemTaxCompletionControl
            // 
            Appearance.BackColor = Color.FromArgb(230, 230, 230);
            Appearance.Options.UseBackColor = true;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            Controls.Add(lineItemBorderPanel);
            Controls.Add(diffSumPanel);
            Controls.Add(actionPanel);
            Controls.Add(_viewModeLabel);
            Name = "LineItemTaxCompletionControl";
            Size = new Size(846, 466);
            Load += LineItemTaxCompletionControl_Load;
            VisibleChanged += LineItemTaxCompletionControl_VisibleChanged;
            Enter += LineItemTaxCompletionControl_Enter;
            Leave += LineItemTaxCompletionControl_Leave;
            Validating += LineItemTaxCompletionControl_Validating;
            lineItemBorderPanel.ResumeLayout(false);
            ((ISupportInitialize)lineItemDataGridView).EndInit();
            actionPanel.ResumeLayout(false);
            actionPanel.PerformLayout();
            diffSumPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        public bool ProcessIfNotFoused { get; set; }

        public event valreza.CompletionV2.WinForm.BaseControls.FieldValueChangedEventHandler FieldValueChanged;

        public CompletionTextBoxCell CurrentCompletionCell
        {
            get { return lineItemDataGridView.CurrentCompletionCell; }
        }

        private void Translate()
        {
            _translationService.Translate(_viewModeLabel);
            netTotalDiffControl.InternalNameOfField = "NetTotal";
            net1DiffControl.InternalNameOfField = "Net";
            net2DiffControl.InternalNameOfField = "Net2";
            net3DiffControl.InternalNameOfField = "Net3";
            grossTotalDiffControl.InternalNameOfField = "Gross";
            _translationService.Translate(sumUpDescriptionLabel);
            _translationService.Translate(mergeByCheckBoxColunnButton);
            _translationService.Translate(splittByCheckBoxColunnButton);
            _konfliktInSpaltenzuordnung = base.TranslationService.Translate(TranslationKeys.Spaltenzuordnung_Konflikt) + " : {0}";
        }

        public LineItemTaxCompletionControl()
        {
            InitializeComponent();

            _eventController = new EventController(this, "");

            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                Translate();

                IShortCutList shortCutList = IoC_Kernel.Kernel.Instance.TryGet<IShortCutList>();
                if (shortCutList != null)
                {
                    string categoryLineItems = TranslationKeys.Tabellen_Buchung;
                    string functionString = TranslationKeys.Zeile_trennen;
                    shortCutList.Add(new ShortCut(Keys.F6, functionString, false, false, false, this,
                        SplittCurrentRow, categoryLineItems, new Guid("CE603CFE-9A29-4617-A959-2DD8400A5DBD"), false, "", ""));

                    functionString = TranslationKeys.Zeilen_zusammenfassen;
                    shortCutList.Add(new ShortCut(Keys.Insert, functionString, true, false, false, this,
                        MergeRows, categoryLineItems, new Guid("499A6F42-BF87-4825-A2FB-591948624CFF"), false, "", ""));

                    functionString = TranslationKeys.Zeile_entfernen;
                    shortCutList.Add(new ShortCut(Keys.Delete, functionString, false, true, false, this,
                        RemoveCurrentRow, categoryLineItems, new Guid("02FFF0A1-3199-425C-8406-66329D6F8CB1"), false, "", ""));

                    functionString = TranslationKeys.Zeile_gleich_Haben;
                    shortCutList.Add(new ShortCut(Keys.Add, functionString, false, false, false, this,
                        () => lineItemDataGridView.SetDebitCreditColumn(Keys.Add),
                        categoryLineItems, new Guid("8327B28B-197D-4E59-B1BF-C78BEBDEB1D2"), false, "", ""));

                    functionString = TranslationKeys.Zeile_gleich_Soll;
                    shortCutList.Add(new ShortCut(Keys.Subtract, functionString, false, false, false, this,
                        () => lineItemDataGridView.SetDebitCreditColumn(Keys.Subtract),
                        categoryLineItems, new Guid("D0F605E3-4B8C-4F8D-B37F-238DFAB90242"), false, "", ""));

                    functionString = TranslationKeys.Zu_Netto_springen;
                    shortCutList.Add(new ShortCut(Keys.F3, functionString, false, false, false, this,
                        JumpToNetText,
                        categoryLineItems, new Guid("E5CCAD64-0CB3-4F4A-B4E7-F9CB62948328"), false, "", ""));

                    functionString = TranslationKeys.Alle_Zeilen_zusammenfassen;
                    shortCutList.Add(new ShortCut(Keys.F4, functionString, false, false, false, this,
                        MergeAllRows,
                        categoryLineItems, new Guid("1BBA4EED-7C6E-42AE-855C-19A243C4E70B"), false, "", ""));

                    functionString = TranslationKeys.Aus_Positionsdaten_übernehmen;
                    shortCutList.Add(new ShortCut(Keys.F9, functionString, true, false, false, this,
                        () => FillWithPositionData("Invoice Line Items"),
                        categoryLineItems, new Guid("73136D59-CE7F-4D5F-97F4-25D9954947E0"), false, "", ""));

                    functionString = TranslationKeys.Tabelle_leeren;
                    shortCutList.Add(new ShortCut(Keys.Delete, functionString, true, true, false, this,
                        lineItemDataGridView.DeleteAllRows,
                        categoryLineItems, new Guid("37EC97AE-2970-47EA-912F-86ADC247AABC"), false, "", ""));
                }


                ICommandController commandController = IoC_Kernel.Kernel.Instance.TryGet<ICommandController>();
                if (commandController != null)
                {
                    commandController.AddOrReplaceCommand(new Command(ConstantCommandNames.FillTaxWithPositionData, x => FillWithPositionData("Invoice Line Items")));
                    commandController.AddOrReplaceCommand(new Command(ConstantCommandNames.FillTaxWithERPPositionData, x => FillWithPositionData("CommoditiesManagementDelivered")));
                }

                _COMPLETION_SHOW_BOOKING_DIFF_WARNING_DIALOG = CompletionSession.Instance.ChosenProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.COMPLETION_SHOW_BOOKING_DIFF_WARNING_DIALOG, DebugTools.IsDeveloperPC());
            }

            net1DiffControl.IgnoreInitializationFromFields = true;
            net2DiffControl.IgnoreInitializationFromFields = true;
            net3DiffControl.IgnoreInitializationFromFields = true;
            netTotalDiffControl.IgnoreInitializationFromFields = true;
            grossTotalDiffControl.IgnoreInitializationFromFields = true;
            Behavior = FieldBehaviour.CompletionFieldBehavior.MustBeSafe;
            InitializationState = InitializationState.Initialized;
        }

        public List<SumDiffControl> GetSumDiffControls()
        {
            List<SumDiffControl> sumDiffControlsOnLineItemCompletionControl = new List<SumDiffControl>();
            sumDiffControlsOnLineItemCompletionControl.Add(net1DiffControl);
            sumDiffControlsOnLineItemCompletionControl.Add(net2DiffControl);
            sumDiffControlsOnLineItemCompletionControl.Add(net3DiffControl);
            sumDiffControlsOnLineItemCompletionControl.Add(netTotalDiffControl);
            sumDiffControlsOnLineItemCompletionControl.Add(grossTotalDiffControl);

            return sumDiffControlsOnLineItemCompletionControl;
        }

        public bool FillWithPositionData(string dataTableToLoadFrom)
        {
            if (this.IsDisposed)
                return false;

            LineItemToBooking lineItemToBooking = new LineItemToBooking();
            lineItemToBooking.Run(this, "__GruppenId", "__SelectedRow", CompletionSession.Instance.ChosenDoctype, CompletionSession.Instance.ClientId, CompletionSession.Instance.ChosenProfile, CompletionSession.Instance.DocumentInputType, dataTableToLoadFrom);


            // durchspringen ermöglichen wenn kein Fokus.
            if (!ContainsFocus)
            {
                CompletionSession.Instance.CompletionLayoutContainer.GoToTable(true);
            }
            return true;
        }

        public override void PostValidation()
        {
            UpdateSumDiffControls();
        }

        #region [initialization]

        private bool AllowedToSplitt
        {
            get { return _viewMode == ViewMode.Splittansicht; }
        }

        public ErrorProvider ErrorProvider => lineItemDataGridView.ErrorProvider;

        public bool DocumentLoaded
        {
            get => lineItemDataGridView.DocumentLoaded;
            set => lineItemDataGridView.DocumentLoaded = value;
        }

        public void LoadData(DocumentContainer container, ErrorProvider errorProvider)
        {
            try
            {
                _eventController.DisableEvents();
                lineItemDataGridView.LoadData(container, errorProvider);
                InitializeColumns(container, false);
                ShowBeleg(initialisierung: true);
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        public void Reset()
        {
            foreach (SumDiffControl sumDiffControl in GetSumDiffControls())
            {
                sumDiffControl.ManualEdited = false;
            }

            lineItemDataGridView.Reset();
            _doesTableFieldDiffExist = false;
            _wasSelected = false;
        }


        public ValidationResult ValidateContent(ValidationExecutionReason validationExecutionReason)
        {
            ValidationResult result = lineItemDataGridView.ValidateContent(validationExecutionReason);

            ValidateInput(force: validationExecutionReason == ValidationExecutionReason.BeforSaveDocument);

            return new ValidationResult(result.Context, MustBeSafe) { Validity = Validity, Message = result.Message };
        }

        public bool MustBeSafe
        {
            get { return Behavior == FieldBehaviour.CompletionFieldBehavior.MandatoryField || Behavior == FieldBehaviour.CompletionFieldBehavior.MustBeSafe; }
        }

        #endregion

        #region [ICompletionCell]

        public void SetText(string text, object internalValue, LookupViewResultForCompletion lookupViewResult = null)
        {
            lineItemDataGridView.SetText(text, internalValue, lookupViewResult);
        }

        public void SetText(SetTextContainer setTextContainer)
        {
            lineItemDataGridView.SetText(setTextContainer);
        }

        public void SetText(string text, List<string> alternatives, object internalValue, Rectangle region = default(Rectangle), int page = 0,
            ValidityContainer validityState = null, bool disableEvents = true, bool disableValidation = false, bool fromOcrSelect = false)
        {
            lineItemDataGridView.SetText(text, alternatives, internalValue, region, page, validityState, disableEvents, disableValidation, fromOcrSelect);
        }

        public RecognitionSource RecognitionSource
        {
            get { return lineItemDataGridView.RecognitionSource; }
        }

        public bool FocusInputControl()
        {
            return lineItemDataGridView.FocusInputControl();
        }

        public string GetText()
        {
            return lineItemDataGridView.GetText();
        }

        private bool _locationIsFixed = false;

        public bool LocationIsFixed
        {
            get => _locationIsFixed;
            set
            {
                _locationIsFixed = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public valreza.Learning.Domain.Entities.Recognition.LineItems.LineItemTable LinkedTable
        {
            get { return lineItemDataGridView.LinkedTable; }
            set { lineItemDataGridView.LinkedTable = value; }
        }

        #endregion

        private void LineItemTaxCompletionControl_Load(object sender, EventArgs e)
        {

        }

        #region ValuesOfDataTable

        public void InitializeColumns(DocumentContainer documentContainer, bool showBeleg = true)
        {
            InitializationState = InitializationState.Initialized;
            _columnSettings.Clear();

            List<valreza.Learning.Domain.Entities.Recognition.Field> fields = LinkedTable.GetFields();
            var orderedFields = fields.Distinct().OrderBy(x => x.Id);

            foreach (var field in orderedFields)
            {
                if (field.InternalName == "PostingNet" || field.InternalName == "TotalPrice" || field.Name == "BuchungNetto")
                {
                    if (_columnSettings.NettoUmsatzColumn == null)
                        _columnSettings.NettoUmsatzColumn = field;
                    else
                        _log.WarnFormat(_konfliktInSpaltenzuordnung, field.Name);
                }
                else if (field.InternalName == "PostingGross" || field.InternalName == "TotalPriceGross" || field.Name == "BuchungBrutto")
                {
                    if (_columnSettings.BruttoUmsatzColumn == null)
                        _columnSettings.BruttoUmsatzColumn = field;
                    else
                        _log.WarnFormat(_konfliktInSpaltenzuordnung, field.Name);
                }
                else if (field.InternalName == "CurrencyUnit")
                {
                    if (_columnSettings.CurrencyColumn == null)
                        _columnSettings.CurrencyColumn = field;
                    else
                        _log.WarnFormat(_konfliktInSpaltenzuordnung, field.Name);
                }
                else if (field.InternalName == "PostingAccount" || field.InternalName == "ImpersonalAccount" || field.Name == "Sachkonto")
                {
                    if (_columnSettings.BuchungskontoColumn == null)
                        _columnSettings.BuchungskontoColumn = field;
                    else
                        _log.WarnFormat(_konfliktInSpaltenzuordnung, field.Name);
                }
                else if (field.InternalName == "TaxRate")
                {
                    if (_columnSettings.SteuersatzColumn == null)
                        _columnSettings.SteuersatzColumn = field;
                    else
                        _log.WarnFormat(_konfliktInSpaltenzuordnung, field.Name);
                }
                else if (field.InternalName == "TaxRateKey")
                {
                    if (_columnSettings.SteuersatzKeyColumn == null)
                        _columnSettings.SteuersatzKeyColumn = field;
                    else
                        _log.WarnFormat(_konfliktInSpaltenzuordnung, field.Name);
                }
                else if (field.InternalName == "CostObject")
                {
                    if (_columnSettings.CostObjectColumn == null)
                        _columnSettings.CostObjectColumn = field;
                    else
                        _log.WarnFormat(_konfliktInSpaltenzuordnung, field.Name);
                }
                else if (field.InternalName == "CostCentre")
                {
                    if (_columnSettings.CostCentreColumn == null)
                        _columnSettings.CostCentreColumn = field;
                    else
                        _log.WarnFormat(_konfliktInSpaltenzuordnung, field.Name);
                }
                else if (field.InternalName == "Project")
                {
                    if (_columnSettings.ProjectColumn == null)
                        _columnSettings.ProjectColumn = field;
                    else
                        _log.WarnFormat(_konfliktInSpaltenzuordnung, field.Name);
                }
                else if (field.InternalName == "PostingText" || field.InternalName == "Description" ||
                         field.Name == "Description" || field.Name == "Text" ||
                         field.Name == "Beschreibung" || field.Name == "Buchungstext")
                {
                    if (_columnSettings.BuchungstextColumn == null)
                        _columnSettings.BuchungstextColumn = field;
                    else
                        _log.WarnFormat(_konfliktInSpaltenzuordnung, field.Name);
                }
                else if (field.InternalName == "DebitAndCreditSign")
                {
                    if (_columnSettings.DebitCreditColumn == null)
                        _columnSettings.DebitCreditColumn = field;
                    else
                        _log.WarnFormat(_konfliktInSpaltenzuordnung, field.Name);
                }
            }

            _columnSettings.IsInitialized = true;

            if (!lineItemDataGridView.Columns.Contains("__GruppenId"))
                lineItemDataGridView.Columns.Add(new DataGridViewTextBoxColumn()
                {
                    Name = "__GruppenId", ValueType = typeof(Guid), Visible = Debugger.IsAttached, AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
                });

            if (!lineItemDataGridView.Columns.Contains("__SelectedRow"))
            {
                lineItemDataGridView.Columns.Add(new DataGridViewCheckBoxColumn()
                {
                    Name = "__SelectedRow", HeaderText = "", ValueType = typeof(bool), Width = 30, AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
                });
            }

            if (!lineItemDataGridView.Columns.Contains("__SplittColumn"))
            {
                lineItemDataGridView.Columns.Add(new DataGridViewButtonColumn
                {
                    Name = "__SplittColumn", Text = "+", UseColumnTextForButtonValue = true, HeaderText = "", Width = 40, AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
                });
            }
            
            if (!lineItemDataGridView.Columns.Contains("__UmsatzsteuerId"))
                lineItemDataGridView.Columns.Add(new DataGridViewTextBoxColumn()
                {
                    Name = "__UmsatzsteuerId", HeaderText = "", Visible = Debugger.IsAttached, AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
                });

            FormatColumns(lineItemDataGridView, _controlName);

            SetViewMode(ViewMode.Splittansicht);
            if (showBeleg)
                ShowBeleg(initialisierung: true);

            DocumentField documentField = documentContainer.GetResultByInternalName("Gross");
            if (documentField != null && documentField.InternalValue != null && decimal.TryParse(documentField.InternalValue.ToString(), out var brutto))
            {
                SetTotalGross(brutto);
            }
            else
            {
                SetTotalGross(null);
            }
            InitializationState = InitializationState.Completed;
            RefreshSum();
        }

        private void lineItemDataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (!_eventController.AreEventsEnabled)
                return;

            ColumnWidthChanged(sender, e, _controlName);
        }

        /// <summary>
        /// Setzen der Summe Brutto für Kontrollrechnung
        /// </summary>
        /// <param name="totalGross"></param>
        public void SetTotalGross(decimal? totalGross)
        {
            if (_totalGrossFieldValue != totalGross)
            {
                _totalGrossFieldValue = totalGross;
                CalculateAndSetDifference();
            }
        }

        #endregion

        #region [Work with Datagrid]

        /// <summary>
        /// Current application view mode.
        /// </summary>
        private ViewMode _viewMode;

        /// <summary>
        /// Current strategy to create new rows in datatable.
        /// Determines how subitems (eg: lineItemDataRow.NetValue1) 
        /// will be created.
        /// </summary>
        private readonly ColumnSettings _columnSettings = new ColumnSettings();

        /// <summary>
        /// In this variable, the original, unchanged lineItemDataTable will be stored.
        /// </summary>
        private LineItemDataTable _originalLineItems;

        private bool _rowsAddedOrRemoved;

        private const string DecimalFormat = "0.00";
        private DocumentInputType _documentInputType = 0;
        private readonly ITranslationService _translationService;

        /// <summary>
        /// Function to show the linked document in the datagrid.
        /// </summary>
        private void ShowBeleg(bool initialisierung = false)
        {
            if (initialisierung)
                _originalLineItems = lineItemDataGridView.CreateDataTable();

            // in dieser Tabelle landen Änderungen der Benutzereingaben
            LineItemDataTable newLineItems = lineItemDataGridView.LineItemTable;
            if (!newLineItems.Columns.Contains("__GruppenId"))
                newLineItems.Columns.Add("__GruppenId");

            if (!lineItemDataGridView.IsEmpty)
                lineItemDataGridView.Rows.Clear();

            switch (_viewMode)
            {
                case ViewMode.Einzelpositionsansicht:
                    {
                        if (!_splittExecuted && !_rowsAddedOrRemoved)
                        {
                            bool disableGrouping = CompletionSession.Instance.ChosenProfile.GetCustomSettingValue<bool>(
                                ProfileCustomSettingConstants
                                    .COMPLETION_DISABLE_LINEITEM_GROUPING);
                            var newLineItemDataTableMerger = new LineItemDataTableMerger("__GruppenId", "__SelectedRow");
                            newLineItemDataTableMerger.MergeDataTable(_originalLineItems,
                                newLineItems, CompletionSession.Instance.ChosenDoctype, merge: !disableGrouping);
                            newLineItemDataTableMerger.RefreshFromGroup(_originalLineItems, newLineItems);
                            newLineItems = _originalLineItems;
                        }
                        else
                        {
                            newLineItems = _originalLineItems;
                        }

                        break;
                    }
                case ViewMode.Splittansicht:
                    MergeAllRows(newLineItems, false);
                    break;
                default:
                    throw new NotSupportedException();
            }

            SetLineItemTable(newLineItems);
            SetViewMode(_viewMode);
        }

        public void SetLineItemTable(LineItemDataTable lineItemData)
        {
            try
            {
                _eventController.DisableEvents();
                lineItemDataGridView.SetLineItemTable(lineItemData);
            }
            finally
            {
                _eventController.EnableEvents();
            }

            NeedsValidation = true;
        }

        public bool MergeAllRows()
        {
            MergeAllRows(lineItemDataGridView.LineItemTable);
            return true;
        }

        /// <summary>
        /// Function group together all rows with the same NetValue and show the result.
        /// </summary>
        private void MergeAllRows(LineItemDataTable lineItemData, bool show = true)
        {
            _originalLineItems = lineItemData;
            _splittExecuted = false;
            _rowsAddedOrRemoved = false;

            //Rows löschen, um Rows wieder Initialisieren zu können ...
            if (show)
                lineItemDataGridView.Rows.Clear();

            LineItemDataTableMerger newLineItemDataTableMerger = new LineItemDataTableMerger("__GruppenId", "__SelectedRow");
            bool disableGrouping = CompletionSession.Instance.ChosenProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.COMPLETION_DISABLE_LINEITEM_GROUPING);
            newLineItemDataTableMerger.MergeDataTable(_originalLineItems, lineItemData, CompletionSession.Instance.ChosenDoctype, merge: !disableGrouping);
            newLineItemDataTableMerger.RefreshFromGroup(_originalLineItems, lineItemData);

            // das muss gefüllt bleiben ...
            TableByFieldUpdater tableByFieldUpdater = new TableByFieldUpdater();
            tableByFieldUpdater.UpdateEmptyCellsByFieldValues(lineItemData, CompletionSession.Instance.CompletionProgrammability);

            if (show)
                SetLineItemTable(lineItemData);
        }

        public bool IsMandatory => lineItemDataGridView.IsMandatory;

        public string Context => lineItemDataGridView.Context;
        #endregion

        #region  [events]

        private void lineItemDataGridView_SelectionChanged(object sender, EventArgs e)
        {
        }

        private void lineItemDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex != -1 && e.RowIndex != -1)
                {
                    if (lineItemDataGridView.Columns[e.ColumnIndex].Name == "__SelectedRow")
                    {
                        CheckForSelectionChanges();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void lineItemDataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                DataGridViewColumn column = lineItemDataGridView.Columns["__SplittColumn"];
                if (column != null && e.ColumnIndex == column.Index && e.RowIndex >= 0)
                {
                    DataGridViewRow row = lineItemDataGridView.Rows[e.RowIndex];
                    SplitRow(row);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Splits the source row into two
        /// The first will have set its values to 0,
        /// the second will have set values in dialog.
        /// </summary>
        /// <param name="sourceRow"></param>
        private void SplitRow(DataGridViewRow sourceRow)
        {
            if (sourceRow.Index < 0)
                throw new ArgumentOutOfRangeException("sourceRow", sourceRow.Index, "row.Index < 0");

            DataGridViewRow newRow = null;

            try
            {
                _eventController.DisableEvents();
                lineItemDataGridView.EventController.DisableEvents();
                lineItemDataGridView.ValueChangedValidationEnabled = false;

                // ist ein Netto Eintrag vorhanden?
                ICompletionCell cellNetValue = sourceRow.Cells[_columnSettings.NettoUmsatzColumn.Name] as ICompletionCell;
                ICompletionCell cellGrossValue = sourceRow.Cells[_columnSettings.BruttoUmsatzColumn.Name] as ICompletionCell;
                if (cellNetValue?.InternalValue == null)
                {
                    // mit Info-Dialog wieder zurück
                    MessageBoxAdapter.Show(_translationService.Translate(TranslationKeys.Netto_kein_Eintrag), _translationService.Translate(TranslationKeys.Hinweis),
                        MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    return;
                }
                if (cellGrossValue?.InternalValue == null)
                {
                    // mit Info-Dialog wieder zurück
                    MessageBoxAdapter.Show(_translationService.Translate(TranslationKeys.Brutto_kein_Eintrag), _translationService.Translate(TranslationKeys.Hinweis),
                        MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    return;
                }

                using (var frm = new SplittValueForm())
                {
                    frm.ColumnSettings = _columnSettings;

                    decimal? sourceNetto = cellNetValue.InternalDecimal;
                    decimal? sourceBrutto = cellGrossValue.InternalDecimal;

                    ICompletionCell cellTax = sourceRow.Cells[_columnSettings.SteuersatzColumn.Name] as ICompletionCell;
                    ICompletionCell cellCurrency = sourceRow.Cells[_columnSettings.CurrencyColumn.Name] as ICompletionCell;

                    frm.NettoUmsatz = sourceNetto;

                    ICompletionCell cellTaxRateKey = sourceRow.Cells[_columnSettings.SteuersatzKeyColumn.Name] as ICompletionCell;
                    if (cellTaxRateKey != null && !(cellTaxRateKey.InternalValue is string))
                        frm.TaxRateKeyRow = cellTaxRateKey.InternalValueRow;

                    ICompletionCell cellPostingAccount = null;
                    ICompletionCell cellCostCenter = null;
                    ICompletionCell cellCostObject = null;
                    ICompletionCell cellProject = null;
                    ICompletionCell cellBuchungstext = null;
                    if (_columnSettings.BuchungskontoColumn != null)
                    {
                        cellPostingAccount = sourceRow.Cells[_columnSettings.BuchungskontoColumn.Name] as ICompletionCell;
                        if (cellPostingAccount != null && !(cellPostingAccount.InternalValue is string))
                            frm.PostingAccountRow = cellPostingAccount.InternalValueRow;
                    }

                    if (_columnSettings.CostCentreColumn != null)
                    {
                        cellCostCenter = sourceRow.Cells[_columnSettings.CostCentreColumn.Name] as ICompletionCell;
                        if (cellCostCenter != null && !(cellCostCenter.InternalValue is string))
                            frm.CostCentreRow = cellCostCenter.InternalValueRow;
                    }

                    if (_columnSettings.CostObjectColumn != null)
                    {
                        cellCostObject = sourceRow.Cells[_columnSettings.CostObjectColumn.Name] as ICompletionCell;
                        if (cellCostObject != null && !(cellCostObject.InternalValue is string))
                            frm.CostObjectRow = cellCostObject.InternalValueRow;
                    }

                    if (_columnSettings.ProjectColumn != null)
                    {
                        cellProject = sourceRow.Cells[_columnSettings.ProjectColumn.Name] as ICompletionCell;
                        if (cellProject != null)
                        {
                            if (cellProject.InternalValue is string)
                            {
                                IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                                valreza.Learning.Domain.Entities.Recognition.Field fieldProject = fieldService.GetField(cellProject.FieldName);
                                IValueListService valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                                int valueListId = fieldProject.ValueListIds.First();
                                int clientId = CompletionSession.Instance.ClientId;
                                IDatabaseSearchCache databaseSearch = valueListService.CreateDatabaseSearchCache(valueListId);
                                cellProject.InternalValue = databaseSearch.GetEntryByKey(cellProject.InternalValue?.ToString() ?? "", clientId, null);
                            }

                            frm.ProjectRow = cellProject.InternalValueRow;
                        }
                    }

                    if (_columnSettings.BuchungstextColumn != null)
                    {
                        cellBuchungstext = sourceRow.Cells[_columnSettings.BuchungstextColumn.Name] as ICompletionCell;
                        if (cellBuchungstext.InternalValue != null)
                            frm.Buchungstext = cellBuchungstext.InternalValue.ToString();
                    }

                    frm.BruttoUmsatz = sourceBrutto;

                    DialogResult result = frm.ShowDialog();
                    if (result != DialogResult.OK)
                        return;

                    decimal? newNetto = frm.NettoUmsatz;
                    decimal? newBrutto = frm.BruttoUmsatz;

                    if (newNetto == null || sourceNetto == null)
                    {
                        return;
                    }
                    if (Math.Abs(newNetto.Value - sourceNetto.Value) < 0.001m)
                    {
                        // Kein Split, da kein Unterschied zur Basis
                        return;
                    }

                    DataGridViewCell gruppenId = sourceRow.Cells["__GruppenId"];

                    // ***** Die neue Row wird als Clone angelegt  ....
                    newRow = (DataGridViewRow)sourceRow.Clone();
                    sourceRow.Tag = null;
                    Debug.Assert(newRow != null, "DataGridViewRow clone is null");

                    for (int rowIndex = 0; rowIndex < sourceRow.Cells.Count; rowIndex++)
                    {
                        DataGridViewCell cell = sourceRow.Cells[rowIndex];
                        ICompletionCell completionCell = cell as ICompletionCell;
                        DataGridViewCell newCell = newRow.Cells[rowIndex];
                        if (completionCell != null)
                        {
                            ICompletionCell newCompletionCell = newCell as ICompletionCell;
                            newCompletionCell.ValueType = completionCell.ValueType;
                            newCompletionCell.Set(completionCell.TextValue,
                                completionCell.InternalValue, new List<string>(), completionCell.Validity);
                        }
                        else
                            newCell.Value = cell.Value;
                    }

                    decimal? diffSumNet = (sourceNetto - newNetto);
                    cellNetValue.Set(diffSumNet?.ToString(DecimalFormat), diffSumNet, new List<string>(), ValidityContainer.SafeByCalculation);
                    decimal? diffSumGross = (sourceBrutto - newBrutto);
                    cellGrossValue.Set(diffSumGross?.ToString(DecimalFormat) ?? string.Empty, diffSumGross, new List<string>(),
                        ValidityContainer.SafeByCalculation);

                    newRow.CreateCells(lineItemDataGridView);

                    ICompletionCell cellNetValue2 = newRow.Cells[cellNetValue.ColumnIndex] as ICompletionCell;
                    cellNetValue2.Set(newNetto.Value.ToString(DecimalFormat), newNetto.Value, new List<string>(), ValidityContainer.SafeByCalculation);
                    newRow.Tag = frm.NettoUmsatzText;
                    if (newBrutto != null)
                    {
                        ICompletionCell cellGrossValue2 = newRow.Cells[cellGrossValue.ColumnIndex] as ICompletionCell;
                        cellGrossValue2.Set(newBrutto.Value.ToString(DecimalFormat), newBrutto.Value, new List<string>(), ValidityContainer.SafeByCalculation);
                    }

                    newRow.Cells[gruppenId.ColumnIndex].Value = gruppenId.Value;
                    lineItemDataGridView.Rows.Add(newRow);

                    // Der DebitCredit Spalteninhalt der Row muss ebenfalls übernommen werden !!!
                    DataGridViewValidatedTextColumn debitCreditColumn = lineItemDataGridView.GetColumnByInternalNameOfField(new string[] {"DebitAndCreditSign"});
                    IValueRow debitCreditDataTableRow = null;
                    if (debitCreditColumn != null)
                    {
                        ICompletionCell debitCreditCell = sourceRow.Cells[debitCreditColumn.Name] as ICompletionCell;
                        debitCreditDataTableRow  =  debitCreditCell.InternalValueRow;
                    }

                    // Der Text-Spalteninhalt der Row muss ebenfalls übernommen werden !!!
                    object cellNettoValue = sourceRow.Cells[_columnSettings.NettoUmsatzColumn.Name].Value;
                    txtAmounts.Text = cellNettoValue != null ? cellNettoValue.ToString() : "";

                    lineItemDataGridView.InitializeNewRow(newRow, null, debitCreditDataTableRow);

                    // VST und die andern Spalten muss mit den Daten der gesplitteten Row gefüllt werden
                    ValidityContainer validityContainer = ValidityContainer.ValidatedByUser;
                    ICompletionCell newCellCurrency = newRow.Cells[cellCurrency.ColumnIndex] as ICompletionCell;
                    newCellCurrency.Set(cellCurrency.InternalValue, new List<string>(), validityContainer);

                    ICompletionCell newCellTaxRateKey = newRow.Cells[cellTaxRateKey.ColumnIndex] as ICompletionCell;
                    newCellTaxRateKey.Set(frm.TaxRateKeyRow, new List<string>(), validityContainer);

                    ICompletionCell newCellTaxRate = newRow.Cells[cellTax.ColumnIndex] as ICompletionCell;
                    if (newCellTaxRate != null)
                    {
                        if (frm.TaxRateKeyRow != null && frm.TaxRateKeyRow.DecimalValue != null)
                        {
                            var tmp = frm.TaxRateKeyRow.DecimalValue.Value;
                            newCellTaxRate.Set(tmp.ToString("0"), tmp, new List<string>(), ValidityContainer.SafeByDatabase);
                        }
                        else
                            newCellTaxRate.Set(null, new List<string>(), validityContainer);
                    }

                    if (cellCostCenter != null)
                    {
                        ICompletionCell newCellCostCenter = newRow.Cells[cellCostCenter.ColumnIndex] as ICompletionCell;
                        newCellCostCenter.Set(frm.CostCentreRow, new List<string>(), validityContainer);
                    }

                    if (cellCostObject != null)
                    {
                        ICompletionCell newCellCostObject = newRow.Cells[cellCostObject.ColumnIndex] as ICompletionCell;
                        newCellCostObject.Set(frm.CostObjectRow, new List<string>(), validityContainer);
                    }

                    if (cellProject != null)
                    {
                        ICompletionCell newCellProject = newRow.Cells[cellProject.ColumnIndex] as ICompletionCell;
                        newCellProject.Set(frm.ProjectRow, new List<string>(), validityContainer);
                    }

                    if (cellPostingAccount != null)
                    {
                        ICompletionCell newCellPostingAccount = newRow.Cells[cellPostingAccount.ColumnIndex] as ICompletionCell;
                        newCellPostingAccount.Set(frm.PostingAccountRow, new List<string>(), validityContainer);
                    }

                    if (cellBuchungstext != null)
                    {
                        ICompletionCell newCellBuchungstext = newRow.Cells[cellBuchungstext.ColumnIndex] as ICompletionCell;
                        newCellBuchungstext.Set(frm.Buchungstext, new List<string>(), validityContainer);
                    }
                    
                }

                _splittExecuted = true;
            }
            finally
            {
                lineItemDataGridView.ValueChangedValidationEnabled = true;
                lineItemDataGridView.EventController.EnableEvents();
                _eventController.EnableEvents();
            }

            try
            {
                lineItemDataGridView.Save();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            RefreshSum(true);
        }
        #endregion

        #region [functions: wenn einzelne Zelle im DataGrid geändert wird]

        private void lineItemDataGridView_Validated(object sender, EventArgs e)
        {
        }

        private bool refreshingSums = false;
        public void RefreshSum(bool force = false)
        {
            if (InitializationState != InitializationState.Completed || !lineItemDataGridView.IsInitialized)
                return;

            if (refreshingSums)
                return;

            if (!_eventController.AreEventsEnabled)
                return;
            if (!DocumentLoaded)
                return;

            if (!force)
            {
                if (CompletionSession.Instance.ValidationsDisabledByEvent)
                    return;
            }

            try
            {
                refreshingSums = true;
                UpdateSumDiffControls();
            }
            finally
            {
                refreshingSums = false;
            }
        }

        /// <summary>
        /// Calculate gross/netto sums of the LineItemCompletionControl.
        /// Function updates the related sumdiff controls.
        /// </summary>
        public void UpdateSumDiffControls()
        {
            try
            {
                decimal? bruttoFromDocument = GetFieldValueByInternalName("Gross");
                decimal bruttoSumFromDataGridView = CalculateGrossSum();
                grossTotalDiffControl.SetText(bruttoFromDocument, (decimal?)bruttoSumFromDataGridView);

                decimal? nettoFromDocument = GetFieldValueByInternalName("NetTotal");
                decimal nettoSumFromDataGridView = CalculateNetSum();
                netTotalDiffControl.SetText(nettoFromDocument, (decimal?)nettoSumFromDataGridView);

                decimal? netto1 = 0, netto2 = 0, netto3 = 0;

                decimal taxRate1 = 19;
                decimal taxRate2 = 7;
                decimal taxRate3 = 0;
                decimal? taxRate1Alternative = null;
                decimal? taxRate2Alternative = null;
                decimal? taxRate3Alternative = null;

                ITaxRateService taxRateService = IoC_Kernel.Kernel.Instance.Get<ITaxRateService>();
                Profile profile = CompletionSession.Instance.ChosenProfile;
                int clientId = CompletionSession.Instance.ClientId;

                TaxRateContainer t = taxRateService.GetTaxRateContainer(profile, clientId);

                if (t.TaxRate1.HasValue)
                    taxRate1 = (decimal)t.TaxRate1;

                if (t.TaxRate2.HasValue)
                    taxRate2 = (decimal)t.TaxRate2;

                if (t.TaxRate3.HasValue)
                    taxRate3 = (decimal)t.TaxRate3;

                if (t.TaxRate1Alternative.HasValue)
                    taxRate1Alternative = t.TaxRate1Alternative;

                if (t.TaxRate2Alternative.HasValue)
                    taxRate2Alternative = t.TaxRate2Alternative;

                if (t.TaxRate3Alternative.HasValue)
                    taxRate3Alternative = t.TaxRate3Alternative;

                //Steuersätze übernehmen
                if (_columnSettings.NettoUmsatzColumn != null)
                {
                    Dictionary<decimal?, decimal> result = CalculateSumForVats((IEnumerable)this.lineItemDataGridView.Rows, _columnSettings.NettoUmsatzColumn.Name, t);
                    if (result != null && result.Count > 0)
                    {
                        foreach (var v in result)
                        {
                            if (!v.Key.HasValue)
                                continue;

                            decimal taxRate = v.Key.Value;

                            if (taxRate == taxRate1 || (taxRate1Alternative != null && taxRate == taxRate1Alternative))
                            {
                                netto1 += v.Value;
                            }
                            else if (taxRate == taxRate2 || (taxRate2Alternative != null && taxRate == taxRate2Alternative))
                            {
                                netto2 += v.Value;
                            }
                            else if (taxRate == taxRate3 || (taxRate3Alternative != null && taxRate == taxRate3Alternative))
                            {
                                netto3 += v.Value;
                            }
                            else
                            {
                                string errorMessage = string.Format("Nicht unterstützer Steuersatz: {0}", taxRate);
                                _log.Error(errorMessage);
                                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(errorMessage);
                            }
                        }
                    }
                }

                decimal? net1FromDocument = GetFieldValueByInternalName("Net");
                net1DiffControl.SetText(net1FromDocument, netto1);

                decimal? net2FromDocument = GetFieldValueByInternalName("Net2");
                net2DiffControl.SetText(net2FromDocument, netto2);

                decimal? net3FromDocument = GetFieldValueByInternalName("Net3");
                net3DiffControl.SetText(net3FromDocument, netto3);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private decimal? GetFieldValueByInternalName(string internalName)
        {
            ICompletionProgrammability progProvider =
                CompletionSession.Instance.CompletionProgrammability;

            Doctype docType = CompletionSession.Instance.ChosenDoctype;
            if (docType != null)
            {
                List<valreza.Learning.Domain.Entities.Recognition.Field> internalFieldsInBookingFieldsMappingByInternalName =
                    CompletionSession.Instance.CompletionService.GetFieldsByInternalName(internalName, docType);

                var field = internalFieldsInBookingFieldsMappingByInternalName.FirstOrDefault();

                if (field != null)
                {
                    var nettoFieldResult = progProvider.GetFieldValue(field);
                    if (nettoFieldResult != null)
                    {
                        FieldCompletionController fieldAdapter = new FieldCompletionController();
                        fieldAdapter.LinkedField = field;
                        fieldAdapter.Validity = nettoFieldResult.Validity;
                        bool notNeededForSureity = fieldAdapter.MustSetText() == DarkStatus.NotNeeded;
                        if (!notNeededForSureity)
                        {
                            var v = nettoFieldResult.InternalValue;
                            if (v != null && v is decimal)
                            {
                                return v as decimal?;
                            }
                        }
                    }
                }
                else
                {
                    _log.ErrorFormat("Das Feld {0} wurde nicht gefunden!", internalName);
                }
            }

            return null;
        }

        public void RefreshTaxRateCell()
        {
            if (lineItemDataGridView.IsEmpty)
                return;

            foreach (DataGridViewRow dataGridViewRow in this.lineItemDataGridView.Rows)
            {
                if (dataGridViewRow.IsNewRow)
                    continue;

                lineItemDataGridView.SetTaxRateCell(dataGridViewRow);
            }
        }

        private int GetRowMultiplicator(DataGridViewRow row, string sign4CreditNote)
        {
            if ((
                    (_columnSettings == null)
                    ||
                    (_columnSettings.DebitCreditColumn == null))
               )
                return 1;

            ICompletionCell debitCreditCell = (ICompletionCell)row.Cells[_columnSettings.DebitCreditColumn.Name];
            if (debitCreditCell != null && debitCreditCell.InternalValue != null)
            {
                if (debitCreditCell.InternalValue is IValueRow)
                {
                    IValueRow tmp = debitCreditCell.InternalValue as IValueRow;
                    if (sign4CreditNote == tmp.Key)
                    {
                        return -1;
                    }
                }
            }

            return 1;
        }

        /// <returns></returns>
        public decimal CalculateGrossSum()
        {
            if (_columnSettings.BruttoUmsatzColumn == null)
                return 0;

            return CalculateSum(_columnSettings.BruttoUmsatzColumn.Name);
        }

        /// <returns></returns>
        public decimal CalculateNetSum()
        {
            if (_columnSettings.NettoUmsatzColumn == null)
                return 0;

            return CalculateSum(_columnSettings.NettoUmsatzColumn.Name);
        }

        private decimal CalculateSum(string columnName)
        {
            return CalculateSum(lineItemDataGridView.ListOfRows, columnName);
        }

        private decimal CalculateSum(IList<DataGridViewRow> dataGridViewRowCollection, string columnName)
        {
            DocumentInputType documentInputType = CompletionSession.Instance.DocumentInputType;
            Profile profile = CompletionSession.Instance.ChosenProfile;
            string sign4CreditNote = IoC_Kernel.Kernel.Instance.Get<ICreditDebitSignService>()
                .GetCreditDebitSignForCreditNote(documentInputType, profile);

            decimal sumOfRows = 0.0M;

            foreach (DataGridViewRow dataGridViewRow in dataGridViewRowCollection)
            {
                if (dataGridViewRow.IsNewRow)
                    continue;

                int rowMultiplicator = GetRowMultiplicator(dataGridViewRow, sign4CreditNote);
                ICompletionCell cell = dataGridViewRow.Cells[columnName] as ICompletionCell;
                if (cell != null)
                {
                    if (cell.InternalDecimal != null)
                    {
                        sumOfRows += cell.InternalDecimal.Value * rowMultiplicator;
                    }
                    else if (!string.IsNullOrWhiteSpace(cell.TextValue))
                    {
                        _log.WarnFormat("InternalValue ist leer, aber Text ist gesetzt!!");
                        decimal dTmp;
                        if (
                            decimal.TryParse(cell.TextValue.Replace(" ", "").Replace("€", ""),
                                out dTmp))
                        {
                            cell.InternalValue = dTmp;
                            sumOfRows += dTmp *
                                         rowMultiplicator;
                        }
                    }
                }
                else
                {
                    _log.WarnFormat("Column {0} not found", columnName);
                }
            }

            return sumOfRows;
        }

        public Dictionary<decimal?, decimal> CalculateSumForVats(TaxRateContainer taxRateContainer)
        {
            return CalculateSumForVats(this.lineItemDataGridView.Rows, _columnSettings.NettoUmsatzColumn.Name, taxRateContainer);
        }

        public Dictionary<decimal?, decimal> CalculateSumForVats(IEnumerable dataGridViewRowCollection, string columnName, TaxRateContainer taxRateContainer)
        {
            int defaultKeyForNullValue = -1;
            DocumentInputType documentInputType = CompletionSession.Instance.DocumentInputType;
            Profile profile = CompletionSession.Instance.ChosenProfile;
            string sign4CreditNote = IoC_Kernel.Kernel.Instance.Get<ICreditDebitSignService>()
                .GetCreditDebitSignForCreditNote(documentInputType, profile);

            Dictionary<decimal?, decimal> dict = new Dictionary<decimal?, decimal>();

            //Dictionary mit den möglichen Schlüsseln einmalig initialisieren
            var taxRatesOfContainers = taxRateContainer.GetList();
            foreach (var taxRateValue in taxRatesOfContainers)
            {
                if (taxRateValue != null)
                {
                    dict[taxRateValue] = 0.0M;
                }
            }

            foreach (DataGridViewRow dataGridViewRow in dataGridViewRowCollection)
            {
                if (dataGridViewRow.IsNewRow)
                    continue;

                int rowMultiplicator = GetRowMultiplicator(dataGridViewRow, sign4CreditNote);
                bool hadToUseDefaultValue;
                decimal? key = lineItemDataGridView.GetTaxRateValue(dataGridViewRow, lineItemDataGridView, out hadToUseDefaultValue);
                if (key == null)
                    key = defaultKeyForNullValue;
                CompletionTextBoxCell cell = dataGridViewRow.Cells[columnName] as CompletionTextBoxCell;
                if (cell != null)
                {
                    if (cell.InternalValue != null)
                    {
                        string toSum = cell.InternalValue.ToString().Replace("€", "").Trim();
                        decimal sumOfRows = 0.0M;
                        if (!string.IsNullOrWhiteSpace(toSum))
                            sumOfRows = (decimal.Parse(toSum) * rowMultiplicator);

                        if (!dict.ContainsKey(key))
                        {
                            dict.Add(key, sumOfRows);
                        }
                        else
                        {
                            dict[key] += sumOfRows;
                        }
                    }
                }
            }

            return dict;
        }

        private void lineItemDataGridView_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                SetTxtAmounts();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        #region [functions: Einzelen Zeilen im DataGrid trennen und zusammenführen]

        private void SplittRows(IEnumerable dataGridViewSelectedRowCollection)
        {
            foreach (DataGridViewRow row in dataGridViewSelectedRowCollection)
            {
                SplitRow(row);
            }

            UnselectAllRows();
        }

        /// <summary>
        /// Merges all selected rows into the first one by summing up their net and gross values.
        /// If the other cell contents differ, the user is asked whether the content of the first row should be kept.
        /// </summary>
        /// <param name="dataGridViewSelectedRowCollection"></param>
        private void MergeRows(List<DataGridViewRow> dataGridViewSelectedRowCollection)
        {
            try
            {
                _eventController.DisableEvents();
                lineItemDataGridView.EventController.DisableEvents();
                DataGridViewRow firstRow = null;
                lineItemDataGridView.ValueChangedValidationEnabled = false;

                List<DataGridViewRow> rowsToRemove = new List<DataGridViewRow>();
                decimal sumOfNettoCellsForRows =
                    CalculateSum(dataGridViewSelectedRowCollection, _columnSettings.NettoUmsatzColumn.Name);
                decimal sumOfBruttoCellsForRows =
                    CalculateSum(dataGridViewSelectedRowCollection, _columnSettings.BruttoUmsatzColumn.Name);
                bool ignoreDifferences = false;
                foreach (DataGridViewRow dataGridViewRow in dataGridViewSelectedRowCollection)
                {
                    if (dataGridViewRow.IsNewRow)
                        continue;

                    if (firstRow == null)
                        firstRow = dataGridViewRow;
                    else
                    {
                        foreach (DataGridViewCell dataGridViewCell in firstRow.Cells)
                        {
                            string columnName = dataGridViewCell.OwningColumn.Name;

                            // drei Spalten, in erster Row anzeigen, rest auf 0
                            if (columnName == _columnSettings.NettoUmsatzColumn.Name || columnName == "__LinkedId" ||
                                columnName == "__SelectedRow" || columnName == _columnSettings.BruttoUmsatzColumn.Name ||
                                columnName == "__GruppenId")
                                continue;

                            if (!ignoreDifferences && !AreValuesEqual(dataGridViewCell.Value, dataGridViewRow.Cells[dataGridViewCell.ColumnIndex].Value))
                            {
                                DialogResult result = MessageBoxAdapter
                                    .Show(_translationService.Translate(TranslationKeys.Zeilen_unterschiedlich_übernehmen,
                                            "Achtung der Inhalt der Zeilen unterscheidet sich! Soll der Inhalt aus der ersten Zeile übernommen werden?"),
                                        _translationService.Translate(TranslationKeys.Frage, "Frage"), MessageBoxButtons.OKCancel,
                                        MessageBoxIcon.Question,
                                        MessageBoxDefaultButton.Button2);

                                ignoreDifferences = result == DialogResult.OK;
                                if (!ignoreDifferences)
                                {
                                    return; // without messages
                                }
                            }
                        }

                        rowsToRemove.Add(dataGridViewRow);
                    }
                }

                if (firstRow != null && firstRow.Index >= 0)
                {
                    ICompletionCell cell = firstRow.Cells[_columnSettings.NettoUmsatzColumn.Name] as ICompletionCell;
                    cell.Set(sumOfNettoCellsForRows, new List<string>(), null);

                    ICompletionCell cell2 = firstRow.Cells[_columnSettings.BruttoUmsatzColumn.Name] as ICompletionCell;
                    cell2.Set(sumOfBruttoCellsForRows, new List<string>(), null);

                    foreach (DataGridViewRow dataGridViewRow in rowsToRemove)
                    {
                        lineItemDataGridView.Rows.Remove(dataGridViewRow);
                    }

                    UnselectAllRows();
                }
            }
            finally
            {
                lineItemDataGridView.EventController.EnableEvents();
                _eventController.EnableEvents();
                lineItemDataGridView.ValueChangedValidationEnabled = true;
            }
        }

        private bool AreValuesEqual(object valueA, object valueB)
        {
            if (valueA == null && valueB == null)
                return true;
            if (valueA is ValueRow && valueB is ValueRow)
            {
                ValueRow valueRowA = valueA as ValueRow;
                ValueRow valueRowB = valueB as ValueRow;
                return valueRowA.Key == valueRowB.Key;
            }

            return Equals(valueA, valueB);
        }

        private void UnselectAllRows()
        {
            // Umfahrung des Problems, kann nicht die DataRow abspeichern, weil die
            // Datagridview den vorhandenen Speicherplatz immer 'neu' verwaltet.
            foreach (DataGridViewRow row in lineItemDataGridView.Rows)
            {
                DataGridViewCell cell = row.Cells["__SelectedRow"];
                cell.Value = false;
            }
        }

        private void lineItemDataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            if (lineItemDataGridView.DataState == DataState.VisualisationFromData)
            {
                // Rows have been added from model.

                try
                {
                    ShowHideControlColumns();

                    if (InitializationState == InitializationState.Completed)
                    {
                        _rowsAddedOrRemoved = true;

                        RefreshSum();
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            }
        }

        private void ShowHideControlColumns()
        {
            if (lineItemDataGridView.Columns.Contains("__SelectedRow"))
                lineItemDataGridView.Columns["__SelectedRow"].Visible = lineItemDataGridView.Rows.Count > 1;

            if (lineItemDataGridView.Columns.Contains("__SplittColumn"))
                lineItemDataGridView.Columns["__SplittColumn"].Visible = lineItemDataGridView.Rows.Count > 1;
        }

        private void lineItemDataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            try
            {
                ShowHideControlColumns();
                if (InitializationState == InitializationState.Completed)
                {
                    _rowsAddedOrRemoved = true;
                    RefreshSum(true);
                }
                else
                {
                    RefreshSum();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void splittByCheckBoxColunnButton_Click(object sender, EventArgs e)
        {
            try
            {
                var rows = GetSelectedRows();
                SplittRows(rows);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void mergeByCheckBoxColunnButton_Click(object sender, EventArgs e)
        {
            try
            {
                MergeRows();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private bool MergeRows()
        {
            var rows = GetSelectedRows();
            MergeRows(rows);
            return true;
        }

        private void lineItemDataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == -1 || e.RowIndex == -1)
                    return;

                DataGridViewColumn column = lineItemDataGridView.Columns[e.ColumnIndex];
                if (column.Name == "__SelectedRow")
                {
                    CheckForSelectionChanges();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void CheckForSelectionChanges()
        {
            if (splittByCheckBoxColunnButton.Visible || mergeByCheckBoxColunnButton.Visible)
            {
                var selectedRows = GetSelectedRows();

                splittByCheckBoxColunnButton.Enabled = selectedRows.Count >= 1;
                mergeByCheckBoxColunnButton.Enabled = selectedRows.Count > 1;
            }
        }

        private List<DataGridViewRow> GetSelectedRows()
        {
            var selectedRows = new List<DataGridViewRow>(5);
            if (lineItemDataGridView.Columns.Contains("__SelectedRow"))
            {
                foreach (DataGridViewRow row in lineItemDataGridView.Rows)
                {
                    DataGridViewCell cell = row.Cells["__SelectedRow"];
                    bool tmp = false;
                    if (cell.EditedFormattedValue != null)
                    {
                        bool.TryParse(cell.EditedFormattedValue.ToString(), out tmp);
                    }

                    if (tmp)
                        selectedRows.Add(row);
                }
            }

            return selectedRows;
        }

        #endregion

        #region [functions: Änderung am ViewMode Label]

        private bool SwapViewMode()
        {
            ViewMode newViewMode = (_viewMode == ViewMode.Splittansicht) ? ViewMode.Einzelpositionsansicht : ViewMode.Splittansicht;

            if (newViewMode == ViewMode.Einzelpositionsansicht && _splittExecuted)
            {
                string message = _translationService.Translate(TranslationKeys.Verwerfen_nach_Aufteilung);
                string caption = _translationService.Translate(TranslationKeys.Achtung);
                DialogResult result = MessageBoxAdapter.Show(message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (result == DialogResult.Cancel)
                    return false;
            }

            if (newViewMode == ViewMode.Einzelpositionsansicht && _rowsAddedOrRemoved)
            {
                string caption = _translationService.Translate(TranslationKeys.Achtung);
                string message = _translationService.Translate(TranslationKeys.Verwerfen_nach_Zeilen_Bearbeitung);
                DialogResult result =
                    MessageBoxAdapter.Show(message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (result == DialogResult.Cancel)
                    return false;
            }

            SetViewMode(newViewMode);

            return true;
        }

        private void SetViewMode(ViewMode viewMode)
        {
            if (!(_viewMode == viewMode))
            {
                _viewMode = viewMode;

                _viewModeLabel.Text = _translationService.Translate(TranslationKeys.Buchungen);

                bool visible = AllowedToSplitt;
                splittByCheckBoxColunnButton.Visible = visible;
                mergeByCheckBoxColunnButton.Visible = visible;
                lineItemDataGridView.Columns["__SelectedRow"].Visible = visible;
                lineItemDataGridView.Columns["__SplittColumn"].Visible = visible;
            }
        }

        #endregion

        #region shortCuts

        private bool RemoveCurrentRow()
        {
            DataGridViewRow row = lineItemDataGridView.CurrentRow;
            if (lineItemDataGridView.CurrentCell.IsInEditMode)
                return false;

            if (row != null && !row.IsNewRow)
            {
                lineItemDataGridView.Rows.Remove(row);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Spaltet die aktuelle Zeile, in der das Control ist falls zutreffend.
        /// </summary>
        /// <returns>Ob eine Zeile gesplittet wurde.</returns>
        private bool SplittCurrentRow()
        {
            if (!AllowedToSplitt)
                return false;

            DataGridViewRow row = lineItemDataGridView.CurrentRow;
            if (row != null && !row.IsNewRow)
            {
                SplitRow(row);
                return true;
            }

            return false;
        }

        #endregion

        #region StyleFunctions

        private void lineItemDataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        #endregion

        private void LineItemTaxCompletionControl_VisibleChanged(object sender, EventArgs e)
        {
        }

        public void SetTextIfFieldIsSet(string text, object internalValue, valreza.Learning.Domain.Entities.Recognition.Field field, bool overrideExistingValues = true,
            bool clearExistingValues = false, ValidityContainer validity = null)
        {
            lineItemDataGridView.SetTextIfFieldIsSet(text, internalValue, field, overrideExistingValues, clearExistingValues, validity);
        }

        private void lineItemDataGridView_FieldValueChanged(object sender, valreza.CompletionV2.WinForm.BaseControls.FieldValueChangedEventArgs e)
        {
        }

        #region [formerly LineItemCompletionControlBase]

        bool ICompletionControl.Visible { get => Visible; set => Visible = value; }

        #region NoControlFunctions
        public bool CanHandleKey(KeyEventArgs keyEventArgs)
        {
            if (lineItemDataGridView.IsCurrentCellInEditMode )
                return true;

            return true;
        }
        #endregion
        #region BorderColorManagement

        private void SetBackColorByValidationStatus()
        {
            ILayoutForValidityStateFactory fact = IoC_Kernel.Kernel.Instance.Get<ILayoutForValidityStateFactory>();
            LayoutForValidityState state = fact.Create(Validity, Behavior);

            lineItemBorderPanel.BackColor = state != null ? state.Color : Color.Transparent;
        }

        #endregion
        #region GeneralSettingFunctions

        private void LineItemTaxCompletionControl_Leave(object sender, EventArgs e)
        {
            try
            {
                if (!CompletionSession.Instance.DocumentLoaded)
                {
                    // wenn keine Doktypen konfiguriert, schlägt hier alles fehl -- das ist ggf unnormal
                    return;
                }

                if (Environment.UserInteractive && DebugTools.IsDeveloperPC())
                {
                    DebugCTTools.WriteLine4Debug("LineItemTaxCompletionControl_Leave", true);
                }

                SaveColumnWidths(_controlName);

                SaveFieldValuesToHeaderFields();

                SetBackColorByValidationStatus();
                lineItemDataGridView.ClearSelection();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void SaveFieldValuesToHeaderFields()
        {
            AreFieldAndRowValuesEqualWithSaveToFields(atSaving: false, onleaving: true);
        }

        /// <summary>
        /// Checks the equality of the fields at the left (form control values) to the rows
        /// </summary>
        /// <param name="atSaving">Set to TRUE if the values here should be saved directly to Fields (on the start of saving)</param>
        /// <param name="onleaving">Invoked on leaving this control (at the end of saving)</param>
        /// <returns></returns>
        private bool? AreFieldAndRowValuesEqualWithSaveToFields(bool atSaving, bool onleaving)
        {
            bool? areFieldAndRowValuesEqual = AreFieldAndRowValuesEqual(atSaving, onleaving);
            if (areFieldAndRowValuesEqual == true)
            {
                LineItemDataTable tableCopy = Save();
                SaveFieldValuesToHeaderFields(tableCopy);
                //reset all manual edits after save
                List<SumDiffControl> sumDiffControlList = GetSumDiffControls();
                foreach (SumDiffControl sumDiffControl in sumDiffControlList)
                {
                    sumDiffControl.ManualEdited = false;
                }
            }

            UpdateSumDiffControls();
            return areFieldAndRowValuesEqual;
        }

        private void LineItemTaxCompletionControl_Enter(object sender, EventArgs e)
        {
            try
            {
                _wasSelected = true;
                lineItemBorderPanel.BackColor = ColorsForCompletion.Highlight4Control;

                foreach (SumDiffControl sumDiffControl in GetSumDiffControls())
                {
                    sumDiffControl.ManualEdited = false;
                }

                if (CompletionSession.Instance.SelectNextControlEngine != null)
                    CompletionSession.Instance.SelectNextControlEngine.SetCurrentControl(this);

                foreach (ICompletionEvents completionEvents in lineItemDataGridView.CompletionEvents)
                {
                    completionEvents.OnControlEnter(this, new OnControlEnterEventArgs(this));
                }

                RefreshSum(true);
                FormatColumns(lineItemDataGridView, _controlName);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void lineItemDataGridView_DataSourceChanged(object sender, EventArgs e)
        {
        }

        #endregion

        #region ListFunctions

        public void ClearSelection()
        {
            lineItemDataGridView.ClearSelection();
        }

        public List<ICompletionEvents> CompletionEvents
        {
            get { return lineItemDataGridView.CompletionEvents; }
        }

        public DocumentInputType DocumentInputType { get; set; }
        #endregion

        private void CalculateAndSetDifference()
        {
            decimal sumBrutto2 = CalculateGrossSum();
            decimal? diff = _totalGrossFieldValue - sumBrutto2;
            grossTotalDiffControl.SetText(_totalGrossFieldValue, sumBrutto2);

            bool isSave = diff.HasValue && Math.Abs(diff.Value) <= 0.01M;

            if (isSave)
            {
                Validity = lineItemDataGridView.Validity;
            }
            else
            {
                Validity = ValidityContainer.WrongByCalculation;
            }
        }

        #endregion

        /// <summary>
        /// Summen Felder werden einmal neu berechnet sobald die Controlinformation geprüft werden.
        /// </summary>
        /// <param name="force"></param>
        public override void ValidateInput(bool force = false)
        {
            lineItemDataGridView.ValidateInput(force);
            if (NeedsValidation || force)
            {
                RefreshSum(force);
            }
        }

        #region Betrag im Textfield umwandeln

        private void txtAmounts_TextChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled)
                return;

            try
            {
                // nochmal, wenn man in eine Zelle geht, dann ändert sich auch der Inhalt des Cellcontrols, ist aber falsch.
                if (_lastSelectedRow != null)
                {
                    DataGridViewRow row = _lastSelectedRow;
                    row.Tag = txtAmounts.Text;

                    // Im txtAmounts Textfeld ausgewählte Beträge berechnen und in Netto Zelle setzen!
                    decimal? solveText = Calculations4WinForms.SolveText(txtAmounts, ErrorProvider, 2);

                    if (solveText != null)
                    {
                        ICompletionCell nettoCell = (ICompletionCell)row.Cells[_columnSettings.NettoUmsatzColumn.Name];
                        nettoCell.Set(solveText.Value.ToString(DecimalFormat), solveText.Value,
                            new List<string>(), null);
                    }

                    lineItemDataGridView.BerechneBruttoSpalte(row);
                }

                RefreshSum(true);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private void lineItemDataGridView_RowEnter_1(object sender, DataGridViewCellEventArgs e)
        {
            if (!_eventController.AreEventsEnabled)
                return;

            try
            {
                _eventController.DisableEvents();
                if (e.RowIndex > -1)
                {
                    _lastSelectedRow = lineItemDataGridView.Rows[e.RowIndex];
                    SetTxtAmounts();
                }
                else
                {
                    _lastSelectedRow = null;
                }
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        private void SetTxtAmounts()
        {
            try
            {
                _eventController.DisableEvents();
                if (_lastSelectedRow != null && _lastSelectedRow.Index >= 0 && _columnSettings != null && _columnSettings.NettoUmsatzColumn != null)
                {
                    if (_lastSelectedRow.Tag != null)
                    {
                        txtAmounts.Text = _lastSelectedRow.Tag.ToString();
                    }
                    else
                    {
                        ICompletionCell cell = (ICompletionCell)_lastSelectedRow.Cells[_columnSettings.NettoUmsatzColumn.Name];
                        decimal? v = cell.InternalDecimal;
                        txtAmounts.Text = v.HasValue ? v.Value.ToString(DecimalFormat) : string.Empty;
                    }
                }
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        private bool JumpToNetText()
        {
            txtAmounts.Focus();
            txtAmounts.Select(txtAmounts.Text.Length, 0);

            return true;
        }

        private void txtAmounts_KeyPress(object sender, KeyPressEventArgs e)
        {
            // on enter
            if (e.KeyChar == '\r' || e.KeyChar == '\r')
            {
                lineItemDataGridView.Focus();
            }
        }

        #endregion

        #region CompletionData

        public LineItemDataTable CreateDataTable() => lineItemDataGridView.CreateDataTable();

        public LineItemDataTable Save() => lineItemDataGridView.Save();

        public void ModelToRows(bool disableValidations = false)
        {
            lineItemDataGridView.ModelToRows(disableValidations);
        }

        public void OnDoctypeChanged()
        {
            lineItemDataGridView.OnDoctypeChanged();
        }

        #endregion

        public Guid CurrentSelectedRowGuid() => lineItemDataGridView.CurrentSelectedRowGuid();
        public LineItemDataTable LineItemTable => lineItemDataGridView.LineItemTable;

        public void SetValueInCurrentCell(object value, string columnName)
        {
            lineItemDataGridView.SetValueInCurrentCell(value, columnName);
        }

        public bool OcrSelectEnabled => lineItemDataGridView.OcrSelectEnabled;

        public bool CanLeaveControl()
        {
            return !ShouldBeSelected() && lineItemDataGridView.Rows.Count >= 1 && AreFieldAndRowValuesEqualWithSaveToFields(false, true) != false;
        }

        public bool ShouldBeSelected()
        {
            return !lineItemDataGridView.Validity.IsSafe() &&
                   (Behavior == FieldBehaviour.CompletionFieldBehavior.MandatoryField ||
                    Behavior == FieldBehaviour.CompletionFieldBehavior.MustBeSafe);
        }

        public void SetFieldValue(int fieldId, object internalValue, ValidityContainer state = null, int rowId = -1, LookupViewResultForCompletion lookupViewResult = null)
        {
            lineItemDataGridView.SetFieldValue(fieldId, internalValue, state, rowId, null);
        }

        public object GetFieldValue(int fieldId, int rowId = -1) => lineItemDataGridView.GetFieldValue(fieldId, rowId);

        public ICompletionCell GetCell(int fieldId, int rowId = -1) => lineItemDataGridView.GetCell(fieldId, rowId);

        public int GetRowCount() => lineItemDataGridView.GetRowCount();

        public int LineItemTableId
        {
            get => lineItemDataGridView.LineItemTableId;
            set
            {
            }
        }

        public override ValidityContainer Validity
        {
            get => lineItemDataGridView.Validity;
            set => lineItemDataGridView.Validity = value;
        }

        /// <summary>
        /// Will save the given line item table (by the first row) and write field values to header fields.
        /// </summary>
        public void SaveFieldValuesToHeaderFields(LineItemDataTable table)
        {
            int defaultKeyForNullValue = -1;

            if (Environment.UserInteractive && DebugTools.IsDeveloperPC())
            {
                DebugCTTools.WriteLine4Debug("LineItemTaxCompletionControl_SaveFieldValuesToHeaderFields", true);
            }

            CompletionSession.Instance.ValidationsDisabledByEvent = true;

            bool fieldChanged = false;

            try
            {
                // Berechnung der Fieldinhalte auf Grundlage der LineItemDataTable
                // in CompletionSession.Instance.CurrentDocument liegen dann alle
                // Feldinhalt vor und von dort holt sich die Validation die Daten
                // mit GetResultByInternalName

                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();

                if (table.Rows.Count == 0)
                    return;

                //++++++++++++++++++  TAXRATE  ++++++++++++++++++++++++++++++++++++
                TaxRateContainer taxRateContainer = IoC_Kernel.Kernel.Instance.Get<ITaxRateService>()
                    .GetTaxRateContainer(CompletionSession.Instance.ChosenProfile, CompletionSession.Instance.ClientId);

                Dictionary<decimal?, decimal> dict = CalculateSumForVats(taxRateContainer);

                List<valreza.Learning.Domain.Entities.Recognition.Field> fieldsFromChosenProfile = GetRelevantFieldsForProfile();
                var fieldBrutto = fieldsFromChosenProfile.FirstOrDefault(f => f.InternalName == "Gross");
                var fieldNetTotal = fieldsFromChosenProfile.FirstOrDefault(f => f.InternalName == "NetTotal");
                var fieldVatTotal = fieldsFromChosenProfile.FirstOrDefault(f => f.InternalName == "VatTotal");
                var fieldNet1 = fieldsFromChosenProfile.FirstOrDefault(f => f.InternalName == "Net");
                var fieldVat1 = fieldsFromChosenProfile.FirstOrDefault(f => f.InternalName == "VAT");
                var fieldVatRate1 = fieldsFromChosenProfile.FirstOrDefault(f => f.InternalName == "TaxRateKey1");
                var fieldNet2 = fieldsFromChosenProfile.FirstOrDefault(f => f.InternalName == "Net2");
                var fieldVat2 = fieldsFromChosenProfile.FirstOrDefault(f => f.InternalName == "VAT2");
                var fieldVatRate2 = fieldsFromChosenProfile.FirstOrDefault(f => f.InternalName == "TaxRateKey2");
                var fieldNet3 = fieldsFromChosenProfile.FirstOrDefault(f => f.InternalName == "Net3");
                var fieldVat3 = fieldsFromChosenProfile.FirstOrDefault(f => f.InternalName == "VAT3");
                var fieldVatRate3 = fieldsFromChosenProfile.FirstOrDefault(f => f.InternalName == "TaxRateKey3");

                //++++++++++++++++++  BELEGINFORMATION  ++++++++++++++++++++++++++++++++++++
                var fieldInvoiceDate = fieldsFromChosenProfile.FirstOrDefault(f => f.InternalName == "InvoiceDate");
                var fieldInvoiceNumber = fieldsFromChosenProfile.FirstOrDefault(f => f.InternalName == "InvoiceNumber");
                var fieldCurrencyUnit = fieldsFromChosenProfile.FirstOrDefault(f => f.InternalName == "CurrencyUnit");

                LineItemDataColumn colInvoiceDate = table.GetColumnByInternalNameOrName("InvoiceDate");
                LineItemDataColumn colInvoiceNumber = table.GetColumnByInternalNameOrName("InvoiceNumber");
                LineItemDataColumn colCurrencyUnit = table.GetColumnByInternalNameOrName("CurrencyUnit");

                //++++++++++++++++++  BRUTTO  ++++++++++++++++++++++++++++++++++++
                decimal totalGross = CalculateGrossSum();

                var progProvider = CompletionSession.Instance.CompletionProgrammability;

                if (GetFieldChanged(totalGross, progProvider, fieldBrutto.InternalName))
                {
                    fieldChanged = true;
                }

                progProvider.SetFieldValue(fieldBrutto.Id, totalGross, ValidityContainer.SafeByCompletion);

                //++++++++++++++++++  NETTO  ++++++++++++++++++++++++++++++++++++
                decimal netTotal = 0.0M;

                bool net1Set = false;
                bool net2Set = false;
                bool net3Set = false;
                DocumentContainer currentDocument = CompletionSession.Instance.CurrentDocument;

                decimal precision = 0.01M;

                decimal? vatTotal = fieldVatTotal != null ? GetFieldValue(fieldVatTotal.Id) as decimal? : null;
                decimal vatSum = 0.0M;

                if (dict.Count(x => x.Value != 0M) > 1)
                {
                    AddUstg14TaxRateField(currentDocument, 0M);
                }

                bool vatTotalSumSet = false;
                foreach (var v in dict)
                {
                    decimal? net = v.Value;
                    if (net == 0M) // keine Summe notwendig
                        continue;

                    netTotal += net.Value;

                    if (v.Key != null && v.Key > defaultKeyForNullValue)
                    {
                        decimal? vatOnNet = net.CalcVatFromNet(v.Key.Value).Round(2);

                        if (vatOnNet.IsSimilar(vatTotal, precision))
                        {
                            vatOnNet = vatTotal;
                        }

                        if (vatOnNet != null)
                        {
                            vatSum += vatOnNet.Value;

                            if (net != 0M)
                            {
                                vatTotalSumSet = true;
                            }
                        }

                        if ((v.Key == taxRateContainer.TaxRate1 || v.Key == taxRateContainer.TaxRate1Alternative) && fieldNet1 != null)
                        {
                            net1Set = true;
                            if (GetFieldChanged(net, progProvider, fieldNet1.InternalName))
                            {
                                fieldChanged = true;
                            }

                            progProvider.SetFieldValue(fieldNet1.Id, net, ValidityContainer.SafeByCompletion);
                            decimal? valAct = progProvider.GetFieldValue(fieldVat1.Id) as decimal?;
                            if (!valAct.IsSimilar(vatOnNet, precision))
                                progProvider.SetFieldValue(fieldVat1.Id, vatOnNet, ValidityContainer.SafeByCompletion);

                            AddUstg14TaxRateField(currentDocument, v.Key);
                        }
                        else if ((v.Key == taxRateContainer.TaxRate2 || v.Key == taxRateContainer.TaxRate2Alternative) && fieldNet2 != null)
                        {
                            net2Set = true;
                            if (GetFieldChanged(net, progProvider, fieldNet2.InternalName))
                            {
                                fieldChanged = true;
                            }

                            progProvider.SetFieldValue(fieldNet2.Id, net, ValidityContainer.SafeByCompletion);
                            decimal? valAct = progProvider.GetFieldValue(fieldVat2.Id) as decimal?;
                            if (!valAct.IsSimilar(vatOnNet, precision))
                                progProvider.SetFieldValue(fieldVat2.Id, vatOnNet, ValidityContainer.SafeByCompletion);

                            AddUstg14TaxRateField(currentDocument, v.Key);
                        }
                        else if ((v.Key == taxRateContainer.TaxRate3 || v.Key == taxRateContainer.TaxRate3Alternative) && fieldNet3 != null)
                        {
                            net3Set = true;
                            if (GetFieldChanged(net, progProvider, fieldNet3.InternalName))
                            {
                                fieldChanged = true;
                            }

                            progProvider.SetFieldValue(fieldNet3.Id, net, ValidityContainer.SafeByCompletion);

                            if (fieldVat3 != null)
                            {
                                decimal? valAct = progProvider.GetFieldValue(fieldVat3.Id) as decimal?;
                                if (!valAct.IsSimilar(vatOnNet, precision))
                                    progProvider.SetFieldValue(fieldVat3.Id, vatOnNet, ValidityContainer.SafeByCompletion);
                            }

                            AddUstg14TaxRateField(currentDocument, v.Key);
                        }
                    }
                }

                //Steuersummenfelder leeren wenn keine Werte vorhanden
                if (!net1Set)
                {
                    if (fieldNet1 != null)
                        progProvider.SetFieldValue(fieldNet1.Id, (string)null, null);
                    if (fieldVat1 != null)
                        progProvider.SetFieldValue(fieldVat1.Id, (string)null, null);
                }

                if (!net2Set)
                {
                    if (fieldNet2 != null)
                        progProvider.SetFieldValue(fieldNet2.Id, (string)null, null);
                    if (fieldVat2 != null)
                        progProvider.SetFieldValue(fieldVat2.Id, (string)null, null);
                }

                if (!net3Set)
                {
                    if (fieldNet3 != null)
                        progProvider.SetFieldValue(fieldNet3.Id, (string)null, null);
                    if (fieldVat3 != null)
                        progProvider.SetFieldValue(fieldVat3.Id, (string)null, null);
                }

                if (dict.Count > 0 && netTotal != 0M && fieldNetTotal != null)
                {
                    progProvider.SetFieldValue(fieldNetTotal.Id, netTotal,
                        new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation));
                }

                if (vatTotal == null)
                {
                    vatTotal = vatSum;
                }
                else
                {
                    vatTotalSumSet = false; // es besteht schon ein Wert
                }

                if (dict.Count > 0 && vatTotal.HasValue && (vatTotal != 0M || vatTotalSumSet) && fieldVatTotal != null)
                {
                    progProvider.SetFieldValue(fieldVatTotal.Id, vatTotal,
                        new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation));
                }

                if (table.Rows.Count > 0)
                {
                    var row = table.Rows[0];
                    // Falls in erster Zeile Belegfelder im DataGrid gefüllt sind (wird beim Split so gemacht) dann diese Werte ins Beleg schreiben
                    if (row != null)
                    {
                        if (colInvoiceDate != null)
                        {
                            var cell = row[colInvoiceDate.ColumnName];
                            if (cell != null && cell.InternalValue != null)
                            {
                                progProvider.SetFieldValue(fieldInvoiceDate.Id, cell.InternalValue, cell.Validity);
                            }
                        }

                        if (colInvoiceNumber != null)
                        {
                            var cell = row[colInvoiceNumber.ColumnName];
                            if (cell != null && cell.InternalValue != null)
                            {
                                progProvider.SetFieldValue(fieldInvoiceNumber.Id, cell.InternalValue, cell.Validity);
                            }
                        }

                        if (colCurrencyUnit != null)
                        {
                            var cell = row[colCurrencyUnit.ColumnName];
                            if (cell != null && cell.InternalValue != null && fieldCurrencyUnit != null)
                            {
                                progProvider.SetFieldValue(fieldCurrencyUnit.Id, cell.InternalValue, cell.Validity);
                            }
                        }
                    }

                    try
                    {
                        FieldByBookingTableUpdater fieldByBookingTableUpdater = new FieldByBookingTableUpdater();
                        var dicRateByKey = fieldByBookingTableUpdater.GetTaxRateKeysPerTaxRate(table, taxRateContainer,
                            CompletionSession.Instance.ChosenProfile);

                        foreach (var rateByKey in dicRateByKey)
                        {
                            if ((rateByKey.Key == taxRateContainer.TaxRate1) ||
                                (rateByKey.Key == taxRateContainer.TaxRate1Alternative))
                            {
                                progProvider.SetFieldValue(fieldVatRate1.Id, rateByKey.Value, null);
                            }
                            else if ((rateByKey.Key == taxRateContainer.TaxRate2) ||
                                     (rateByKey.Key == taxRateContainer.TaxRate2Alternative))
                            {
                                progProvider.SetFieldValue(fieldVatRate2.Id, rateByKey.Value, null);
                            }
                            else if ((rateByKey.Key == taxRateContainer.TaxRate3) ||
                                     (rateByKey.Key == taxRateContainer.TaxRate3Alternative))
                            {
                                progProvider.SetFieldValue(fieldVatRate3.Id, rateByKey.Value, null);
                            }
                            else
                            {
                                string errorMessage = string.Format("Unsupported TaxRate: {0}", rateByKey.Key);
                                _log.Error(errorMessage);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }

                try
                {
                    if (progProvider.InitializationState == InitializationState.Completed)
                    {
                        var ctrlResult = progProvider.GetCompletionControl("RuleEngineResultContainerControl");
                        if (ctrlResult != null)
                        {
                            (ctrlResult as RuleEngineResultContainerControl).ValidateInput(true);
                        }
                        else
                        {
                            var ctrlFormalCheck = progProvider.GetCompletionControl("FormalCheckContainerControl");
                            if (ctrlFormalCheck != null)
                            {
                                (ctrlFormalCheck as FormalCheckContainerControl).ValidateInput(true);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }

                stopwatch.Stop();
                _log.DebugFormat("SaveFieldValuesToHeaderFields: {0}",
                    HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopwatch.Elapsed));
            }
            finally
            {
                CompletionSession.Instance.ValidationsDisabledByEvent = false;
            }

            if (fieldChanged)
            {
                lineItemDataGridView.ForceNeedsValidation();
            }
        }

        private static bool GetFieldChanged(object internalValueToCheck, ICompletionProgrammability prog, string internalName)
        {
            var fieldChanged = false;
            var fieldResult = prog.GetFieldResult(internalName);
            if (fieldResult == null ||
                fieldResult.InternalValue == null ||
                !((object)fieldResult.InternalValue).Equals(internalValueToCheck))
            {
                fieldChanged = true;
            }

            return fieldChanged;
        }

        private void AddUstg14TaxRateField(DocumentContainer documentContainer, decimal? taxRate)
        {
            string fieldName = "SteuerSatzUstg14";

            if (documentContainer != null && !documentContainer.FieldCollection.ContainsKey(fieldName))
            {
                if (taxRate == null)
                {
                    taxRate = 0.0M;
                }

                DocumentField documentField = new DocumentField(-1, fieldName, "")
                {
                    Validity = ValidityContainer.SafeByCompletion,
                    Page = 1,
                    Region = Rectangle.Empty,
                    Text = taxRate.Value.ToString(DecimalFormat),
                    InternalValue = taxRate.Value,
                    InternalFieldName = fieldName
                };
                documentContainer.FieldCollection.Add(documentField.FieldName, documentField);
            }
        }

        private List<valreza.Learning.Domain.Entities.Recognition.Field> GetRelevantFieldsForProfile()
        {
            IProfileService profileServ = IoC_Kernel.Kernel.Instance.Get<IProfileService>();

            Profile profile = CompletionSession.Instance.ChosenProfile;

            List<valreza.Learning.Domain.Entities.Recognition.Field> fieldsFromChosenProfile = profileServ.GetRelevantFieldsForProfile(profile);

            return fieldsFromChosenProfile;
        }

        public void ResetManualGrossHistory()
        {
            lineItemDataGridView.ResetManualGrossHistory();
        }

        private bool? _doesTableFieldDiffExist = false;
        private readonly bool _COMPLETION_SHOW_BOOKING_DIFF_WARNING_DIALOG;
        private bool _wasSelected = false;
        private DateTime _lastTableDiffQuestionDate = DateTime.MinValue;

        public bool? AreFieldAndRowValuesEqual(bool atSaving, bool onleaving)
        {
            if (_COMPLETION_SHOW_BOOKING_DIFF_WARNING_DIALOG)
            {
                if (_lastTableDiffQuestionDate.AddSeconds(1) <= DateTime.Now)
                {
                    if (lineItemDataGridView.RowCount > 1 && _wasSelected)
                    {
                        _doesTableFieldDiffExist = false;
                        IUserSettingService userSettingService = IoC_Kernel.Kernel.Instance.Get<IUserSettingService>();
                        bool differentValuesDialogShown = userSettingService.GetAppSettingValueForUser<bool>(CompletionSession.Instance.User.Id, AppSettingConstants.DO_NOT_SHOW_BOOKING_DIFF_WARNING_DIALOG);
                        if (!differentValuesDialogShown)
                        {
                            string[] customSettingValues = CompletionSession.Instance.ChosenProfile.GetCustomSettingValues(ProfileCustomSettingConstants.COMPLETION_SHOW_BOOKING_DIFF_WARNING_DIALOG_FOR_FIELDS, new string[] { });
                            if (customSettingValues.Length == 0)
                            {
                                customSettingValues = new string[] { "GrossTotal" };
                            }

                            decimal lowThreshold = 0.01M;
                            decimal highThreshold = 0.99M;

                            ICollection<ISumDiffControl> allSumDiffControls = ControlTools.GetListOfControls<ISumDiffControl>(this);
                            bool showNotification = false;
                            StringBuilder message = new StringBuilder();
                            message.AppendLine(_translationService.Translate(TranslationKeys.Betragsunterschiede) + ":");
                            foreach (ISumDiffControl sumDiffControl in allSumDiffControls.Where(s => s.Difference != null))
                            {
                                if (customSettingValues.Any() && !customSettingValues.Contains(sumDiffControl.RefName))
                                    continue;

                                var difference = sumDiffControl.Difference;
                                if (difference != null)
                                {
                                    if ((atSaving && (difference >= lowThreshold)) ||
                                        (!atSaving && (difference >= lowThreshold && lowThreshold < highThreshold)))
                                    {
                                        message.AppendLine(string.Format("= {0} " + _translationService.Translate(TranslationKeys.bei, "bei") + " {1}", difference, sumDiffControl.Caption));
                                        showNotification = true;
                                    }
                                }
                            }

                            message.AppendLine();
                            message.AppendLine(_translationService.Translate(TranslationKeys.Buchungszeilen_übernehmen_überarbeiten, "Möchten Sie die Summe der Buchungszeilen als Feldbeträge übernehmen oder überarbeiten?"));

                            if (showNotification)
                            {
                                var result = frmMessageBox.Show(message.ToString(), "", CustomMessageBoxIcon.Question, string.Empty,
                                    _translationService.Translate(TranslationKeys.Übernehmen, "Übernehmen"), out bool useOn,
                                    _translationService.Translate(TranslationKeys.Ignorieren, "Ignorieren"), "",
                                    _translationService.Translate(TranslationKeys.Überarbeiten, "Überarbeiten"),
                                    _translationService.Translate(TranslationKeys.Buchungszeile_als_Feldbetrag, "Zukünftig immer die Summe der Buchungzeilen als Feldbeträge übernehmen!"));

                                if (useOn)
                                {
                                    userSettingService.SetAppSettingValueForUser(CompletionSession.Instance.User.Id, AppSettingConstants.DO_NOT_SHOW_BOOKING_DIFF_WARNING_DIALOG, useOn);
                                }

                                _lastTableDiffQuestionDate = DateTime.Now;

                                switch (result)
                                {
                                    case CustomDialogResult.ButtonX1:
                                        //Save value by Table
                                        _doesTableFieldDiffExist = false;
                                        break;
                                    case CustomDialogResult.ButtonX2:
                                    case CustomDialogResult.ButtonX3:
                                        _doesTableFieldDiffExist = null;
                                        break;
                                    case CustomDialogResult.ButtonX4:
                                        //Save value by Completion
                                        _doesTableFieldDiffExist = true;
                                        break;
                                }

                                if (_doesTableFieldDiffExist == true)
                                {
                                    if (!CompletionSession.Instance.SelectNextControlEngine.SelectAndShowControl(lineItemDataGridView))
                                    {
                                        Select();
                                    }

                                    if (!Focused)
                                        Focus();

                                    CompletionSession.Instance.SelectNextControlEngine.IgnoreNextEventsForXSeconds(1);
                                }
                            }
                        }
                    }
                }
            }

            if (_doesTableFieldDiffExist == null)
                return null;

            return !_doesTableFieldDiffExist;
        }

        private void LineItemTaxCompletionControl_Validating(object sender, CancelEventArgs e)
        {
        }

        public bool AllColumnValuesEqual(string name, bool ignoreNewRow = true) => lineItemDataGridView.AllColumnValuesEqual(name, ignoreNewRow);

        private enum ViewMode
        {
            Undefined = 0,
            Splittansicht = 1,
            Einzelpositionsansicht = 2,
        }
    }
}
