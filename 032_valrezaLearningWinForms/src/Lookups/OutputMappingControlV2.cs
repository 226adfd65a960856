/*
 * A row control that edits one lookup-table output mapping: it shows the target field's name,
 * hosts a value editor built by ValueControlCreator, and writes edits back into the OutputMapping
 * before raising OutputMappingChanged. LoadMapping must run before UpdateOutputMapping,
 * SetConflict, InitializeFromTraining or the delete click, because they all use the editor and the
 * mapping it sets. A shared event controller is switched off around loads and other code-driven
 * updates, so handlers ignore anything raised during them. Text reported by the image viewer goes
 * into the editor only while this row holds focus. The delete click deactivates the mapping, hands
 * it to the owning group control and disposes the row.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.WinForms.Lookups.V2;
using valreza.AF.Common;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Presentation;
using valreza.CompletionV2.Services;
using valreza.Translation;
using Ninject;
using Point = System.Drawing.Point;

namespace valreza.Learning.WinForms.Lookups
{
    public partial class OutputMappingControlV2 : ControlBase
    {
        /// <summary>
        /// Editor for OutputValue, created in LoadMapping. It is null until then, and only
        /// FocusControl checks for that.
        /// </summary>
        private valreza.Learning.WinForms.Lookups.ValueControls.IValueControl _valueControl;
        /// <summary>
        /// Gates the handlers here: while events are disabled, ValueChanged, OnOutputMappingChanged
        /// and the delete click all return early.
        /// </summary>
        private readonly IEventController _eventController;
        private OutputMapping _outputMapping;

        internal OutputMapping OutputMapping => _outputMapping;
        /// <summary>
        /// Passed to the display-name loader when a field's DisplayName equals its Name.
        /// </summary>
        private int _lookupTableId;

        public ICompletionProgrammability CompletionProgrammability { get; set; }

        /// <summary>
        /// Owning group; may be null, which the delete path checks before using it.
        /// </summary>
        private OutputMappingGroupControl _outputMappingGroupControl { get; set; }

        public void Translate()
        {
            lblTextThen.Text = TranslationService.Translate(TranslationKeys.Dann, "Dann");
        }

        public bool LblTextThenVisible
        {
            get
            {
                return lblTextThen.Visible;
            }
            set
            {
                lblTextThen.Visible = value;
            }
        }


        public OutputMappingControlV2(OutputMappingGroupControl outputMappingGroupControl, bool onLoading, int tabIndex)
        {
            // Outside the designer and Visual Studio only; otherwise InitializeComponent never
            // runs and every field stays unset.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                _outputMappingGroupControl = outputMappingGroupControl;
                Dock = DockStyle.Top;
                TabIndex = tabIndex;
                _eventController = new EventController(this, "");
                InitializeComponent();
                if (CompletionSession.Instance.Viewer != null)
                {
                    var viewerAsImageViewer = CompletionSession.Instance.Viewer as IImageviewer;
                    if (viewerAsImageViewer != null)
                    {
                        // Removing before adding keeps this instance from being subscribed twice.
                        // The Disposed handler detaches it so the viewer stops calling a disposed
                        // row.
                        viewerAsImageViewer.ReportItems -= OutputMappingControl_ReportItems;
                        viewerAsImageViewer.ReportItems += OutputMappingControl_ReportItems;
                        Disposed += (s, e) => viewerAsImageViewer.ReportItems -= OutputMappingControl_ReportItems;
                    }
                }
                Translate();
                // Replaces the designer's delete icon with the current layout's trash image.
                this.pnlDelete.BackgroundImage = LayoutContainer.CurrentLayoutContainer.Trash_Blue_24;
            }
        }

        internal void LoadMapping(OutputMapping outputMapping, bool firstControl, int profileId, int lookupTableId, ICompletionProgrammability completionProgrammability)
        {
            try
            {
                // Setting the editor's value during load must not write back to the mapping or
                // raise a change. The finally re-enables events even if loading throws.
                _eventController.DisableEvents();
                _outputMapping = outputMapping;
                CompletionProgrammability = completionProgrammability;
                LblTextThenVisible = firstControl;
                Translate();

                _lookupTableId = lookupTableId;

                // Each call creates, subscribes and adds a new editor; no earlier one is removed
                // here.
                _valueControl = ValueControls.ValueControlCreator.Create(ConditionType.None, null, _outputMapping, profileId, null);
                _valueControl.ValueChanged += _valueControl_ValueChanged;

                var control = ValueControls.ValueControlCreator.SetLayout(_valueControl);
                Controls.Add(control);
                control.Show();
                control.BringToFront();

                // The row is sized to the editor plus 3 px, e.g. a 30 px editor gives a 33 px row.
                Height = control.Height + 3;
                // Pushes the stored OutputValue into the new editor and fills the field label.
                UpdateOutputMapping();
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        private void _valueControl_ValueChanged(object sender, ValueControls.ValueChangedEventArgs e)
        {
            try
            {
                // Skips changes raised while loading or during code-driven updates.
                if (!_eventController.AreEventsEnabled) return;
                _outputMapping.OutputValue = e.InternalValue;
                // Disabled during the resize so any events it triggers are ignored.
                _eventController.DisableEvents();
                var ctrl = sender as ValueControls.MultiLineTextboxControl;
                SuspendLayout();
                // Only a multiline textbox resizes the row (e.g. 60 px text gives 63 px); other
                // editors keep the current height.
                Height = (ctrl != null) ? ctrl.Height + 3 : Height; //fit in inserted text
                ResumeLayout(true);
            }
            finally
            {
                _eventController.EnableEvents();
            }

            // Called after the finally so events are enabled again; OnOutputMappingChanged returns
            // early while they are disabled.
            OnOutputMappingChanged();
        }

        public event OutputMappingChangedEventHandler OutputMappingChanged;

        private void OnOutputMappingChanged()
        {
            if (!_eventController.AreEventsEnabled) return;
            if (OutputMappingChanged != null)
            {
                OutputMappingChanged(this, new OutputMappingChangedEventArgs());
            }
        }

        public void SetConflict(bool conflict, string rules)
        {
            // Needs LoadMapping first, since _valueControl is used without a null check.
            _valueControl.SetConflict(conflict);
            lblConflict.Text = rules;
            this.lblConflict.Visible = conflict;
        }

        private void tableLayoutPanel1_Enter(object sender, EventArgs e)
        {
            OnEnter(e);
        }

        private void panelTop1_Click(object sender, EventArgs e)
        {
            // Clicks on the layout panels forward Enter only when this control itself lacks focus.
            if (Focused) return;
            OnEnter(e);
        }


        internal void UpdateOutputMapping()
        {
            
            try
            {
                _eventController.DisableEvents();
                // Events are disabled, so any ValueChanged this raises is not treated as a user
                // edit.
                _valueControl.SetValue(_outputMapping.OutputValue, CheckType.Unused, false);



                var fieldSrv = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var displayName = "N/A";
                // The label shows "N/A" without a FieldId, otherwise the field's DisplayName. If
                // that equals the raw Name, a non-blank name from the loader for this lookup table
                // replaces it, e.g. Name "Amount" and DisplayName "Amount" becomes whatever the
                // loader returns.
                if (_outputMapping.FieldId.HasValue)
                {
                    Field field = fieldSrv.GetField(_outputMapping.FieldId.Value);

                    displayName = field.DisplayName;
                    if (field.DisplayName.Equals(field.Name))  
                    { 
                        var displayNameLoader = IoC_Kernel.Kernel.Instance.Get<IDisplayNameForFieldIdLoader>();
                        var p_Field = displayNameLoader.GetDisplayName(_outputMapping.FieldId.Value, _lookupTableId);
                        if (!string.IsNullOrWhiteSpace(p_Field))
                        {
                            displayName = p_Field;
                        }
                    }
                }

                lblOutputField.Text = displayName;
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        private void OutputMappingControl_ReportItems(object sender, ReportOcrItemEventArgs e)
        {
            try
            {
                // Drawing stays off while the text is handled and is restored in the finally, even
                // on failure.
                CompletionSession.Instance.Viewer.DisableDrawing = true;
                if (ParentForm != null && !ParentForm.ContainsFocus) ParentForm.Focus();
                // Every row subscribes to the same viewer, so only the focused row takes the
                // reported text.
                if (ContainsFocus)
                {
                    _valueControl.SetValue(e.Text, CheckType.Unused, true);
                }
            }
            finally
            {
                CompletionSession.Instance.Viewer.DisableDrawing = false;
            }
        }

        internal void InitializeFromTraining(OnLookupTableForTrainingChosenEventArgs e)
        {
            // FieldId.Value throws InvalidOperationException when the mapping has no field. An
            // empty result leaves the current value unchanged.
            var inserted = new FillLookupTextFromTraining().GetValueFromCompletedField(e, _outputMapping.FieldId.Value, CompletionProgrammability);
            if (!string.IsNullOrEmpty(inserted))
            {
                _outputMapping.OutputValue = inserted;
                _valueControl.SetValue(_outputMapping.OutputValue, CheckType.Unused, false);
            }
            Translate();
        }

        public event EventHandler RemoveButtonClicked;

        private void OnRemoveButtonClicked()
        {
            if (RemoveButtonClicked != null)
            {
                RemoveButtonClicked(this, new EventArgs());
            }
        }

        public void FocusControl()
        {
            if(_valueControl != null)
            {
                _valueControl.FocusInputControl();
            }
        }

        private void panelDeleteOutputValue_MouseClick(object sender, MouseEventArgs e)
        {
            // Marks the mapping inactive with an empty value before handing it back to the group.
            // Errors there are reported without stopping the rest of the steps.
            if (!_eventController.AreEventsEnabled) return;
            _outputMapping.IsActive = false;
            _outputMapping.OutputValue = "";
            try
            {
                if (_outputMappingGroupControl != null)
                {
                    Hide();
                    _outputMappingGroupControl.AddInactiveOutputMapping(_outputMapping, null);
                }
            }catch(Exception x)
            {
                HandleException(x, false);
            }
            // Raised before Dispose so listeners still receive this row as the sender.
            OnOutputMappingChanged();
            Dispose();
            try
            {
                if (_outputMappingGroupControl != null)
                {
                    // The group is refreshed after this row is disposed so it can update its panel
                    // state without it.
                    _outputMappingGroupControl.Refresh();
                    _outputMappingGroupControl.Invalidate();
                    _outputMappingGroupControl.CheckPanelState();
                }
            }
            catch (Exception x)
            {
                HandleException(x, false);
            }
        }


        internal void SetTextLabel(bool visible)
        {
            //grabbing a little performance here
            SuspendLayout();
            // Searches nested controls by name; the null checks cover a found control of another
            // type.
            var pnlTxtLblThen = Controls.Find("pnlTxtLblThen", true)[0] as Panel;
            var lblTextThen = Controls.Find("lblTextThen", true)[0] as Label;
            if(pnlTxtLblThen != null)
            {
                pnlTxtLblThen.Enabled = visible;
                pnlTxtLblThen.Visible = visible;
            }
            if(lblTextThen != null)
            {
                Translate();
                lblTextThen.Enabled = visible;
                lblTextThen.Visible = visible;
            }
            ResumeLayout(true);
        }
    }
}
