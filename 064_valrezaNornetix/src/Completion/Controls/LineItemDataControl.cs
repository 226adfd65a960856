/*
 * Hosts a line-item grid and a panel of sum-difference controls, and passes most of its members
 * straight through to the grid. The constructor builds the layout. Outside the designer it also
 * marks the control Prepared, registers the table shortcuts and picks the completion behaviour
 * from the profile. Load and doctype changes both run InitSumDiffFields, which adds and shows sum
 * controls for the chosen doctype's amount fields and remembers that doctype so a repeat call does
 * nothing. Enter highlights the border, raises the grid's control-enter events and focuses input;
 * Leave saves column widths and colours the border by validity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Layout;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Translation;

using DevExpress.XtraEditors.DXErrorProvider;

using Ninject;
using System.Windows.Forms;
using valreza.CompletionV2.Services;


namespace valreza.Nornetix.Completion.Controls
{
    public sealed partial class LineItemDataControl : CompletionGridControlBase, IUserControl, IShortCutControl, ILineItemCompletionControl4Validation, CanReactOnDoctypeChanged, ISelectNextControlBehaviour
    {
        /// <summary>
        /// Load and OnDoctypeChanged write their exceptions here instead of passing them to
        /// HandleException as the other handlers do.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemDataControl));

        /// <summary>
        /// Key under which FormatColumns, SaveColumnWidths and ColumnWidthChanged store column
        /// widths, so it must be set before any Enter, Leave or width change fires.
        /// </summary>
        private string _controlName;


        public override void FocusFirstControl()
        {
            // Focus returns false when the grid cannot take focus; only then does the base pick a
            // control.
            if (!lineItemDataGridView.Focus())
            {
                base.FocusFirstControl();
            }
        }


        public bool FocusInputControl()
        {
            return lineItemDataGridView.FocusInputControl();
        }

        public RecognitionSource RecognitionSource => RecognitionSource.Table;

        /// <summary>
        /// The key itself is never inspected: every key is claimed while this control or any child
        /// holds focus, and none otherwise.
        /// </summary>
        public bool CanHandleKey(KeyEventArgs keyEventArgs)
        {
            if (!ContainsFocus)
            {
                return false;
            }

            return true;
        }

        public bool ProcessIfNotFoused { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineItemDataControl"/> class.
        /// </summary>
        public LineItemDataControl()
        {
            _controlName = "LineItemDataControl";

            // InitializeComponent replaces this with a new container, which Dispose later
            // releases.
            components = null;

            InitializeComponent();
            // Set after InitializeComponent, so building the layout happens before the state is
            // recorded.
            InitializationState = InitializationState.Initializing;

            // Overrides the designer size of 826x631 with 752x344; the designer MinimumSize of
            // 600x333 still applies.
            Size = new System.Drawing.Size(752, 344);

            // In the designer only the layout is built. The state stays Initializing, and
            // no shortcuts or completion behaviour are set up.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                InitializationState = InitializationState.Prepared;

                // The designer leaves InternalNameOfField null on these four sum controls;
                // InitSumDiffFields matches controls by this name, so it must be set before Load
                // runs.
                Translate();

                sumPanel.MinimumSize = new System.Drawing.Size(600, 96);

                // Lets the grid's need-for-validation changes reach the base class through
                // OnNeedsValidationChanged.
                lineItemDataGridView.NeedsValidationChanged += completionDataGridView1_NeedsValidationChanged;

                // Each shortcut is bound to this control, a grid method and a fixed Guid; the
                // section and text are translation keys.
                var list = AF.Common.IoC_Kernel.Kernel.Instance.Get<IShortCutList>();
                var section = TranslationKeys.Wertelisten;
                var text = TranslationKeys.Werteliste_bearbeiten;
                
                list.Add(new ShortCut(Keys.F7, text, false, false, false, this,
                  lineItemDataGridView.ChangeValueList, section, new Guid("6549D474-D298-4BC1-9A41-8C2CA0420834"), false, "", ""));

                section = TranslationKeys.Positionsdaten;
                text = TranslationKeys.Zeile_entfernen;
                list.Add(new ShortCut(Keys.Delete, text, false, true, false, this,
                  lineItemDataGridView.DeleteRow, section, new Guid("412EEB32-0D16-4919-8038-55B7A16BCC0E"), false, "", ""));

                text = TranslationKeys.Zeile_hinzufügen;
                list.Add(new ShortCut(Keys.Insert, text, false, true, false, this,
                  lineItemDataGridView.InsertRow, section, new Guid("EA6EB7C6-E27B-4899-B685-590BC0D54347"), false, "", ""));

                text = TranslationKeys.Tabelle_leeren;
                // Shares Keys.Delete with the row-delete shortcut above; the two differ only in
                // the first boolean flag.
                list.Add(new ShortCut(Keys.Delete, text, true, true, false, this,
                  lineItemDataGridView.DeleteAllRows, section, new Guid("73DDC280-6574-479F-98D3-DEF1E912A98A"), false, "", ""));

                // Runs again whenever LinkedTable is set, because the result depends on the linked
                // table's internal name.
                SetCompletionBehavior();
            }
        }


        private void Translate()
        {
            // Of these names, only "NetTotal" and "Gross" are in InitSumDiffFields' list, so
            // net1DiffControl and net2DiffControl are always hidden once a doctype is chosen, as
            // is every control whose name stays null.
            netTotalSumDiffControl.InternalNameOfField = "NetTotal";
            net1DiffControl.InternalNameOfField = "Net";
            net2DiffControl.InternalNameOfField = "Net2";
            grossTotalDiffControl.InternalNameOfField = "Gross";
        }


        private void completionDataGridView1_NeedsValidationChanged(object sender, NeedsValidationChangedEventHandlerArgs args)
        {
            // Keeps an exception from the validation-state update out of the grid's event raise
            // and sends it to HandleException instead.
            try
            {
                OnNeedsValidationChanged(args.NeedsValidation);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }




    /// <summary>
    /// Gets the line item table.
    /// </summary>
    /// <value>
    /// The line item table.
    /// </value>
    public LineItemDataTable LineItemTable
        {
            get { return lineItemDataGridView.LineItemTable; }
        }

        /// <summary>
        /// Gets or sets the linked layout made by designer in Digiformatic Studio.
        /// </summary>
        /// <value>
        /// The linked layout made by designer in Digiformatic Studio.
        /// </value>
        public LineItemTable LinkedTable
        {
            get { return lineItemDataGridView.LinkedTable; }
            set
            {
                // The table is assigned first because SetCompletionBehavior reads
                // LinkedTable.InternalName to decide on read-only hiding.
                lineItemDataGridView.LinkedTable = value;
                SetCompletionBehavior();
            }
        }


        /// <summary>
        /// Create a new internal table object from designer
        /// </summary>
        /// <returns>table</returns>
        public LineItemDataTable CreateDataTable()
        {
            return lineItemDataGridView.CreateDataTable();
        }


        /// <summary>
        /// Save data to table
        /// </summary>
        /// <returns>table</returns>
        public LineItemDataTable Save()
        {
            return lineItemDataGridView.Save();
        }


        /// <summary>
        /// Write data from layout to gui
        /// </summary>
        public void ModelToRows(bool disableValidations = false)
        {
            lineItemDataGridView.ModelToRows(disableValidations);
        }


        /// <summary>
        /// Nach dem Laden des Steuerelements
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Argumente</param>
        private void LineItemDataControl_Load(object sender, EventArgs e)
        {
            try
            {
                // If this throws, the error is logged and the state stays Prepared rather than
                // becoming Initialized.
                InitSumDiffFields();

                InitializationState = InitializationState.Initialized;
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }
        }


        public void OnDoctypeChanged()
        {
            try
            {
                // The doctype cached by InitSumDiffFields makes this a no-op when the chosen
                // doctype instance has not changed.
                InitSumDiffFields();
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }
        }


        private void InitSumDiffFields()
        {
            // With no chosen doctype nothing happens and the cache is left untouched, so a later
            // call will still initialise.
            var currentDoctype = CompletionSession.Instance.ChosenDoctype;
            if (currentDoctype != null)
            {
                // Reference comparison: only a different Doctype instance triggers the rebuild and
                // the layout notification.
                if (_initializedForDoctype != currentDoctype)
                {
                    sumPanel.SuspendLayout();

                    // Snapshot taken before adding; it includes the designer controls, whose names
                    // come from the designer or from Translate.
                    var currentControlList = sumPanel.GetListOfControls<SumDiffControl>();
                    // Only fields with these seven internal names ever get a control or become
                    // visible; every other amount field is ignored.
                    List<string> UsedNameFields = new List<string>() { "Gross", "NetTotal", "TotalAvisGrossBeforeCashDiscount", "TotalAvisPositionCashDiscount", "TotalAvisGrossAfterCashDiscount", "GrossTotalWeight" ,"NetTotalWeight"};
                    // add new
                    foreach (var field in currentDoctype.ActiveFields)
                    {
                        if (field.IsAmountType())
                        {
                            if (!UsedNameFields.Contains(field.InternalName))
                            {
                                continue;
                            }
                            // A control is created only if no existing one has that name. For
                            // example, "Gross" already matches grossTotalDiffControl, whereas
                            // "TotalAvisGrossAfterCashDiscount" gets a new 141x94 control copied
                            // from the gross control's size.
                            if (currentControlList.All(x => x.InternalNameOfField != field.InternalName))
                            {
                                var ds = new SumDiffControl();
                                ds.Caption = field.DisplayName;
                                ds.InternalNameOfField = field.InternalName;
                                ds.RefName = field.InternalName;
                                ds.Size = new System.Drawing.Size(grossTotalDiffControl.Size.Width, grossTotalDiffControl.Size.Height);
                                sumPanel.Controls.Add(ds);
                            }
                        }
                    }

                    // hide
                    currentControlList = sumPanel.GetListOfControls<SumDiffControl>();
                    // The list is read again so that controls just added are included in the
                    // visibility pass.
                    foreach (var sumFieldControl in currentControlList)
                    {
                        // Visible only if the name is allowed and the doctype has an active field
                        // with that name. A control whose name is null fails the Contains check
                        // and is hidden.
                        var isVisible = UsedNameFields.Contains(sumFieldControl.InternalNameOfField) &&
                          currentDoctype.ActiveFields.Any(x => x.InternalName == sumFieldControl.InternalNameOfField);

                        if (isVisible )
                        {
                            sumFieldControl.Visible = true;
                        }
                        else
                        {
                            sumFieldControl.Visible = false;
                        }
                    }

                    sumPanel.ResumeLayout();

                    // Recorded only after the panel is rebuilt; an exception earlier leaves the
                    // old doctype cached, so the next call retries.
                    _initializedForDoctype = currentDoctype;

                    // The layout is notified only when it implements ICompletionLayout, and only
                    // once per new doctype.
                    if (CompletionSession.Instance.CurrentLayout is ICompletionLayout layout)
                    {
                        layout.OnDocumentFinallyLoaded();
                    }
                }
            }
        }


        /// <summary>
        /// Null until the first successful InitSumDiffFields; compared by reference there.
        /// </summary>
        private Doctype _initializedForDoctype = null;


        /// <summary>
        /// Gets the Guid of TableRow
        /// </summary>
        /// <returns></returns>
        public Guid CurrentSelectedRowGuid()
        {
            return lineItemDataGridView.CurrentSelectedRowGuid();
        }

        public bool AllColumnValuesEqual(string name, bool ignoreNewRow = true)
        {
            return lineItemDataGridView.AllColumnValuesEqual(name, ignoreNewRow);
        }

        /// <summary>
        /// get/set the state of needs validation
        /// </summary>
        public override bool NeedsValidation
        {
            // The flag lives on the grid, so grid-side changes and this property always agree.
            get { return lineItemDataGridView.NeedsValidation; }
            set { lineItemDataGridView.NeedsValidation = value; }
        }

        public override CompletionFieldBehavior Behavior
        {
            get { return lineItemDataGridView.Behavior; }
        }

        public bool IsInitialized
        {
            get { return lineItemDataGridView.IsInitialized; }
        }

        public void ClearSelection()
        {
            lineItemDataGridView.ClearSelection();
        }


        public bool CanLeaveControl()
        {
            // The control may be left when it needs no attention, or when the grid's Rows
            // collection holds exactly one row.
            return !ShouldBeSelected() || lineItemDataGridView.Rows.Count == 1;
        }


        /// <summary>
        /// Used by CanLeaveControl to decide whether focus may move on.
        /// </summary>
        public bool ShouldBeSelected()
        {
            // The table needs attention only when its validity is not safe and its behaviour is
            // MandatoryField or CheckField.
            return !this.Validity.IsSafe() && (Behavior == CompletionFieldBehavior.MandatoryField || Behavior == CompletionFieldBehavior.CheckField);
        }


        public CompletionTextBoxCell CurrentCompletionCell
        {
            get { return lineItemDataGridView.CurrentCompletionCell; }
        }


        /// <summary>
        /// set the behaviour for the internal grid 
        /// there are no changes by the user allowed
        /// 
        /// 
        /// </summary>
        private void SetCompletionBehavior()
        {
            // Read-only tables are hidden before the profile is consulted; the null-conditionals
            // pass a null name to IsReadOnly when there is no linked table.
            if (InternalNameTableMapper.IsReadOnly(lineItemDataGridView?.LinkedTable?.InternalName))
            {
                Behavior = CompletionFieldBehavior.HiddenField;
                return;
            }

            var profile = CompletionSession.Instance.ChosenProfile;

            // An empty default means a missing setting falls through to HiddenField below.
            var customSettings = profile.GetCustomSettingValue(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.LineItemTable_CompletionBehavior, "");

            if (!string.IsNullOrWhiteSpace(customSettings))
            {
                // Enum.TryParse is case-sensitive here: "MandatoryField" is applied, while
                // "mandatoryfield" fails and ends in HiddenField.
                if (Enum.TryParse(customSettings, out CompletionFieldBehavior behaviourOfCompletionFromCustomSettings))
                {
                    _log.InfoFormatOrConsole($"Set LineItemTable_CompletionBehavior to {behaviourOfCompletionFromCustomSettings}");

                    Behavior = behaviourOfCompletionFromCustomSettings;

                    return;
                }
            }

            Behavior = CompletionFieldBehavior.HiddenField;
        }


        /// <summary>
        /// Vor betreten der Steuerung
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Ereignisargumente</param>
        private void LineItemDataControl_Enter(object sender, EventArgs e)
        {
            try
            {
                // This highlight lasts only while the control is entered; Leave replaces it with
                // the validity colour.
                lineItemBorderPanel.BackColor = ColorsForCompletion.Highlight4Control;

                // With no engine present, registration is skipped.
                CompletionSession.Instance.SelectNextControlEngine?.SetCurrentControl(this);

                // Applies the column widths saved under _controlName by earlier Leave and
                // width-change calls.
                FormatColumns(lineItemDataGridView, _controlName);

                var events = lineItemDataGridView.CompletionEvents;
                foreach (var completionEvents in events)
                {
                    // Each registered completion-event handler gets this control and new args
                    // wrapping the grid.
                    completionEvents.OnControlEnter(this, new OnControlEnterEventArgs(lineItemDataGridView));
                }


                // Focus is moved last, after the event handlers have run.
                lineItemDataGridView.FocusInputControl();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }


        private void SetBackColorByValidationStatus()
        {
            try
            {
                // Resolved from the IoC kernel on every call rather than cached.
                var layoutForValidityStateFactory = AF.Common.IoC_Kernel.Kernel.Instance.Get<ILayoutForValidityStateFactory>();

                var stateForCompletion = layoutForValidityStateFactory.Create(Validity, Behavior);

                // Falls back to Transparent when the factory returns no state or the state has no
                // colour.
                lineItemBorderPanel.BackColor = stateForCompletion?.Color ?? System.Drawing.Color.Transparent;
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
        }


        /// <summary>
        /// Vor Verlassen der Steuerung
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Ereignisargumente</param>
        private void LineItemDataControl_Leave(object sender, EventArgs e)
        {
            try
            {
                // Widths are saved before the selection is cleared and the border is recoloured.
                SaveColumnWidths(_controlName);

                SetBackColorByValidationStatus();
                lineItemDataGridView.ClearSelection();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }


        /// <summary>
        /// Die Spaltenbreite wurde geändert
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Ereignisargumente</param>
        private void lineItemDataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // Forwards to the base width handling, keyed by _controlName like FormatColumns and
            // SaveColumnWidths.
            ColumnWidthChanged(sender, e, _controlName);
        }
    }
}
