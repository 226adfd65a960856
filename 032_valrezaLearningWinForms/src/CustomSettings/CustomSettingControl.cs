/*
 * Shows one custom setting rule as a vertical stack of docked child controls: condition rows, a
 * clickable "new condition" panel, and action rows. LoadRule clears the old rows, gets the rule's
 * actions and conditions from the CI service resolved through the IoC kernel, and builds one row
 * per entry, or a single blank row when there are none. Each row's change, remove and focus events
 * come back to this control, which raises them again as CustomSettingChanged or Enter for the
 * owner. LoadRule must run before the add handlers, because they reuse the Rule and profile it
 * stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.Services.CaptureIntelligence;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.CI;
using System.Drawing;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices.Completion;
using Ninject;
using valreza.Translation;

namespace valreza.Learning.WinForms.CustomSettings
{
    /// <summary>
    /// WinForms docks Dock=Top children from the highest Controls index downward, so the child with
    /// the highest index is drawn topmost. Every ordering step in this class depends on that.
    /// </summary>
    public class CustomSettingControl : ControlBase
    {

        /// <summary>
        /// Anchor for new action rows, which are placed one index after it. LoadRule removes it
        /// along with the rows, even though it is a Panel.
        /// </summary>
        private System.Windows.Forms.Control panel2;
        private System.Windows.Forms.Label actionLabel;
        /// <summary>
        /// Stored by LoadRule so rows created later by the add handlers get the same profile.
        /// </summary>
        private Profile _profile;
        private System.Windows.Forms.Panel newConditionPanel;
        private System.Windows.Forms.Label newConditionLabel;

        /// <summary>
        /// Set by LoadRule and passed to rows created by newCondition_Click and
        /// panelAddAction_Click.
        /// </summary>
        public Domain.Entities.CI.CustomSetting Rule
        {
            get;
            set;
        }

        private void Translate()
        {
            TranslationService.Translate(newConditionLabel);
        }

        /// <summary>
        /// Read by the Paint handler and set through Highlight.
        /// </summary>
        bool _hilighted = false;
        private System.ComponentModel.IContainer components = null;

        public CustomSettingControl()
        {
            InitializeComponent();

            // The translation and the layout icon are applied only at runtime, so the designer
            // keeps the designer-set text and resource image.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                Translate();


                var layoutContainer = LayoutContainer.CurrentLayoutContainer;
                // When no add icon is configured, the resource image set in InitializeComponent
                // stays.
                if (layoutContainer.AddIcon != null)
                {
                    newConditionLabel.Image = (Image)layoutContainer.AddIcon;
                }
            }
        }

        /// <summary>
        /// Refreshes each child row: action rows rebuild their output mapping, and condition rows
        /// recompute their condition against the list of active conditions.
        /// </summary>
        public void Update()
        {
            foreach (Control control in Controls)
            {
                if (control is ActionControl)
                    (control as ActionControl).UpdateOutputMapping();
                else if (control is ConditionControl)
                {
                    // Passing null excludes no control, so the list holds the active condition of
                    // every condition row, including the row being updated. The list is rebuilt
                    // for each row.
                    List<ICustomSettingCondition> otherConditons = GetConditionsOfOtherControls(null);
                    (control as ConditionControl).UpdateRuleCondition(otherConditons);
                }

            }
        }

        /// <summary>
        /// Collects GetActiveCondition from each ConditionControl child except ctrl, in Controls
        /// order. The exact type check leaves subclasses out, and a ctrl that is not yet in
        /// Controls excludes nothing.
        /// </summary>
        private List<ICustomSettingCondition> GetConditionsOfOtherControls(Control ctrl)
        {
            List<ICustomSettingCondition> otherConditons = new List<ICustomSettingCondition>();
            foreach (var control in Controls)
            {
                if (control == ctrl)
                    continue;

                if (control.GetType() == typeof(ConditionControl))
                {
                    ICustomSettingCondition condition = (control as ConditionControl).GetActiveCondition();
                    otherConditons.Add(condition);
                }
            }

            return otherConditons;
        }

        public ICompletionProgrammability CompletionProgrammability
        {
            get;
            set;
        }





        /// <summary>
        /// Rebuilds every row for customSetting. Layout stays suspended until the tab indexes are
        /// fixed, so the stack is laid out once.
        /// </summary>
        public void LoadRule(Domain.Entities.CI.CustomSetting customSetting, Domain.Entities.Profiles.Profile profile, ICompletionProgrammability completionProgrammability)
        {
            _profile = profile;
            SuspendLayout();

            this.Rule = customSetting;
            this.CompletionProgrammability = completionProgrammability;

            // Children are collected first and removed in a second loop so that Controls is not
            // changed while it is being enumerated. Only panels other than panel2 are kept, which
            // keeps newConditionPanel.
            List<Control> toDelete = new List<Control>();
            foreach (Control c in this.Controls)
            {
                if (c.GetType() != typeof(Panel) || c == panel2)
                {
                    toDelete.Add(c);
                }
            }

            foreach (Control del in toDelete)
            {
                this.Controls.Remove(del);
            }

            CreateActionLabel();

            ICIService ciService = IoC_Kernel.Kernel.Instance.Get<ICIService>();

            Dictionary<CustomSettingAction, ICustomSettingAction> actions = ciService.GetActionsForCustomSettingForm(customSetting);

            int tabIndex = 0;
            // With no actions, one blank action row is shown. It is flagged as first, has a new
            // CustomSettingAction as its key, and gets no remove handler.
            if (actions == null || actions.Count == 0)
            {
                ActionControl autoActivateControl = new ActionControl();
                autoActivateControl.OutputMappingChanged += new OutputMappingChangedEventHandler(c_OutputMappingChanged);
                autoActivateControl.Dock = DockStyle.Top;
                autoActivateControl.Enter += new EventHandler(c_Enter);
                autoActivateControl.LoadMapping(null, customSetting, true, new CustomSettingAction(), _profile);
                this.Controls.Add(autoActivateControl);
            }
            else
            {
                tabIndex = 0;

                // The actions are walked in reverse because each new Dock=Top control is added at
                // the end of Controls. Reversing them shows the first action at the top, and only
                // that one, visited last, is marked as first.
                foreach (var a in actions.Reverse())
                {
                    var action = a.Value;
                    ActionControl control = new ActionControl();
                    control.OutputMappingChanged += new OutputMappingChangedEventHandler(c_OutputMappingChanged);
                    control.Dock = DockStyle.Top;
                    control.Enter += new EventHandler(c_Enter);
                    control.LoadMapping(action, customSetting, tabIndex == actions.Count - 1, a.Key, _profile);
                    this.Controls.Add(control);
                    tabIndex++;
                }

            }

            Dictionary<CustomSettingCondition, ICustomSettingCondition> conditions = ciService.GetConditionsForCustomSettingForm(customSetting);


            // SendToBack moves the panel to the end of Controls, after the action rows. The
            // condition rows added next go after it, so they dock above the panel, and the panel
            // docks above the actions.
            newConditionPanel.SendToBack();

            tabIndex = 0;
            // With no conditions, one blank condition row is shown. It is flagged as first and
            // gets no remove handler.
            if (conditions == null || conditions.Count == 0)
            {
                ConditionControl control = new ConditionControl();
                control.RuleConditionChanged += new RuleConditionChangedEventHandler(r_RuleConditionChanged);
                control.Dock = DockStyle.Top;
                control.Enter += new EventHandler(c_Enter);
                control.LoadCondition(null, customSetting, true, new List<ICustomSettingCondition>(), new CustomSettingCondition(), _profile);
                this.Controls.Add(control);
            }
            else
            {
                List<ConditionControl> otherConditionControls = new List<ConditionControl>();
                foreach (var c in conditions)
                {
                    var condition = c.Value;
                    ConditionControl control = new ConditionControl();
                    control.RuleConditionChanged += new RuleConditionChangedEventHandler(r_RuleConditionChanged);
                    control.Dock = DockStyle.Top;
                    control.AutoSize = true;
                    control.Enter += new EventHandler(c_Enter);
                    control.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                    control.RemoveButtonClicked += new EventHandler(r_RemoveButtonClicked);
                    // This is computed before the row is added, so it holds only the rows loaded
                    // earlier. For example, the third condition sees the active conditions of the
                    // first two. Only the row with tabIndex 0 gets the first-row flag.
                    List<ICustomSettingCondition> otherConditons = GetConditionsOfOtherControls(control);
                    otherConditionControls.Add(control);
                    this.Controls.Add(control);

                    control.LoadCondition(condition, customSetting, tabIndex == 0, otherConditons, c.Key, _profile);
                    control.Visible = true;
                    tabIndex++;
                }

                // we have to make sure that the condition controls are in the correct layout position
                for (int i = otherConditionControls.Count - 1; i >= 0; i--)
                {
                    // Walking backwards and adding each row again at the end leaves the first
                    // condition at the highest index, so it docks topmost. For example, rows A, B,
                    // C end up in Controls as C, B, A.
                    Control ctl = otherConditionControls[i];
                    this.Controls.Remove(ctl);
                    this.Controls.Add(ctl);
                }
            }

            EnableAddConditionPanel();

            // Runs after every row is in its final place, so the tab order matches the order on
            // screen.
            FixTabIndex();
            ResumeLayout();
        }

        /// <summary>
        /// Action and condition change events both lead to a single CustomSettingChanged. Their
        /// event args are not read.
        /// </summary>
        private void c_OutputMappingChanged(object sender, OutputMappingChangedEventArgs e)
        {
            OnCustomSettingChanged();
        }

        void r_RuleConditionChanged(object sender, RuleConditionChangedEventArgs e)
        {
            OnCustomSettingChanged();
        }

        /// <summary>
        /// Raises Enter again on this control, so focus entering any row looks to the owner like
        /// focus entering this rule.
        /// </summary>
        void c_Enter(object sender, EventArgs e)
        {
            this.OnEnter(e);
        }


        /// <summary>
        /// Stores the flag and invalidates the control, so the next Paint draws the border or
        /// leaves it out.
        /// </summary>
        public void Highlight(bool highLight)
        {
            _hilighted = highLight;

            Invalidate();
        }

        public event CustomSettingChangedEventHandler CustomSettingChanged;

        /// <summary>
        /// Raises the event with an empty args object. With no subscribers, nothing happens.
        /// </summary>
        private void OnCustomSettingChanged()
        {
            if (CustomSettingChanged != null)
            {
                CustomSettingChanged(this, new CustomSettingChangedEventArgs());
            }
        }

        /// <summary>
        /// When highlighted, draws a 2-pixel black rectangle inset by one pixel. For example, on a
        /// 774x31 control the rectangle is at (1,1) with size 772x29.
        /// </summary>
        private void CustomSettingControl_Paint(object sender, PaintEventArgs e)
        {
            if (!_hilighted)
                return;

            using (Graphics grphcs = e.Graphics)
            {
                float thickness = 2 * 1;
                grphcs.DrawRectangle(new Pen(Color.Black, thickness),
                    new Rectangle(1, 1, this.Width - ((int)thickness), this.Height - ((int)thickness)));

            }
        }

        /// <summary>
        /// Adds a blank condition row right after newConditionPanel in Controls order. With the
        /// panel at index p, the new row goes to p+1 and the existing conditions move above it in
        /// index. So it docks after them, just above the panel, at the bottom of the condition
        /// list.
        /// </summary>
        private void newCondition_Click(object sender, EventArgs e)
        {
            int newConditionPanelIndex = this.Controls.IndexOf(newConditionPanel);

            ConditionControl control = new ConditionControl();
            control.RuleConditionChanged += new RuleConditionChangedEventHandler(r_RuleConditionChanged);
            control.Dock = DockStyle.Top;
            control.AutoSize = true;
            control.Enter += new EventHandler(c_Enter);
            control.RemoveButtonClicked += new EventHandler(r_RemoveButtonClicked);
            control.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            // The row is not in Controls yet, so this returns the active condition of every
            // existing condition row.
            List<ICustomSettingCondition> conditions = GetConditionsOfOtherControls(control);

            // Passes false for the first-row flag, so a row added here is never labelled as first.
            control.LoadCondition(null, this.Rule, false, conditions, new CustomSettingCondition(), _profile);
            this.Controls.Add(control);
            this.Controls.SetChildIndex(control, newConditionPanelIndex + 1);

            OnCustomSettingChanged();
        }

        private void EnableAddConditionPanel()
        {
        }

        /// <summary>
        /// Shared by condition and action rows, and sender must be the row to remove. After the
        /// removal, the visible, not-disposing condition row with the smallest Y gets
        /// SetTextLabel(true). This happens whether or not the removed row was the first one, and
        /// ResumeLayout(true) then closes the gap.
        /// </summary>
        void r_RemoveButtonClicked(object sender, EventArgs e)
        {
            this.SuspendLayout();
            this.Controls.Remove(sender as Control);

            // If control was first control, set text label again to next visible conditional control
            List<ConditionControl> condCtrls = Controls.Cast<object>().Select(item => item as ConditionControl).Where(x => x != null).ToList();
            if (condCtrls.Any())
            {
                var control = condCtrls.Where(x => x.Visible && !x.Disposing).OrderBy(x => x.Location.Y).FirstOrDefault();
                if (control != null)
                    control.SetTextLabel(true);
            }

            EnableAddConditionPanel();

            this.ResumeLayout(true);
            OnCustomSettingChanged();
        }

        private void CreateActionLabel()
        {
        }

        /// <summary>
        /// Adds a blank action row right after panel2's index. Unlike the rows from LoadRule, it
        /// gets a remove handler, AutoSize and a first-row flag of false.
        /// </summary>
        private void panelAddAction_Click(object sender, EventArgs e)
        {
            int panelIndex = this.Controls.IndexOf(panel2);

            ActionControl control = new ActionControl();
            control.OutputMappingChanged += new OutputMappingChangedEventHandler(c_OutputMappingChanged);
            control.Dock = DockStyle.Top;
            control.AutoSize = true;
            control.Enter += new EventHandler(c_Enter);
            control.RemoveButtonClicked += new EventHandler(r_RemoveButtonClicked);
            control.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            control.LoadMapping(null, Rule, false, new CustomSettingAction(), _profile);
            this.Controls.Add(control);
            // With panelIndex p, the row moves to index p+1, and FixTabIndex then renumbers the
            // tab order.
            this.Controls.SetChildIndex(control, panelIndex + 1);

            EnableAddConditionPanel();
            FixTabIndex();

            OnCustomSettingChanged();
        }

        internal void InitializeFromTraining(OnCustomSettingTableForTrainingChosenEventArgs e)
        {
        }


        /// <summary>
        /// Selects the first empty Control (without value)
        /// </summary>
        public void SelectFirstEmptyControl()
        {
            // Calls FocusControl on each ConditionControl in Controls order. Action rows are
            // matched but nothing is done with them.
            foreach (var control in this.Controls)
            {
                if (control is ConditionControl)
                {
                    ConditionControl condCtrl = control as ConditionControl;
                    condCtrl.FocusControl();
                }
                else if (control is ActionControl)
                {
                    ActionControl actCtrl = control as ActionControl;
                }
            }
        }

        /// <summary>
        /// Numbers the tab stops from the highest Controls index down, so the topmost docked child
        /// gets 0. For example, with 3 children, Controls[2] gets 0, Controls[1] gets 1 and
        /// Controls[0] gets 2.
        /// </summary>
        private void FixTabIndex()
        {
            int i = 0;
            for (int j = this.Controls.Count - 1; j >= 0; j--)
            {
                Control c = this.Controls[j];

                c.TabIndex = i;
                i++;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit dispose, and only if it was set.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.newConditionPanel = new System.Windows.Forms.Panel();
            this.newConditionLabel = new System.Windows.Forms.Label();
            this.newConditionPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // newConditionPanel
            // 
            this.newConditionPanel.BackColor = System.Drawing.Color.Transparent;
            this.newConditionPanel.Controls.Add(this.newConditionLabel);
            this.newConditionPanel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.newConditionPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.newConditionPanel.Location = new System.Drawing.Point(2, 2);
            this.newConditionPanel.Margin = new System.Windows.Forms.Padding(0);
            this.newConditionPanel.Name = "newConditionPanel";
            this.newConditionPanel.Size = new System.Drawing.Size(770, 26);
            this.newConditionPanel.TabIndex = 0;
            this.newConditionPanel.Click += new System.EventHandler(this.newCondition_Click);
            // 
            // newConditionLabel
            // 
            this.newConditionLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.newConditionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.newConditionLabel.Image = global::valreza.Learning.WinForms.Properties.Resources.ico_add;
            this.newConditionLabel.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.newConditionLabel.Location = new System.Drawing.Point(0, 0);
            this.newConditionLabel.Name = "newConditionLabel";
            this.newConditionLabel.Size = new System.Drawing.Size(185, 26);
            this.newConditionLabel.TabIndex = 0;
            this.newConditionLabel.Text = "Neue Bedingung";
            this.newConditionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.newConditionLabel.Click += new System.EventHandler(this.newCondition_Click);
            // 
            // CustomSettingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.newConditionPanel);
            this.Name = "CustomSettingControl";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(774, 31);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.CustomSettingControl_Paint);
            this.newConditionPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }

    /// <summary>
    /// Carries no data; CustomSettingChanged only signals that the rule's rows changed.
    /// </summary>
    public class CustomSettingChangedEventArgs : EventArgs
    {
        public CustomSettingChangedEventArgs()
        {
        }
    }

    /// <summary>
    /// Carries no data, and the handler in CustomSettingControl does not read it.
    /// </summary>
    public class OutputMappingChangedEventArgs : EventArgs
    {
        public OutputMappingChangedEventArgs()
        {
        }
    }

    /// <summary>
    /// Carries no data, and the handler in CustomSettingControl does not read it.
    /// </summary>
    public class RuleConditionChangedEventArgs : EventArgs
    {
        public RuleConditionChangedEventArgs() { }
    }
}
