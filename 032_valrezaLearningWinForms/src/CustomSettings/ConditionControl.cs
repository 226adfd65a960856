/*
 * Lets the user pick one condition for a custom setting from a grouped dropdown and edit its value
 * in an embedded ConditionSettingControl. LoadCondition stores the setting, condition
 * configuration and profile, rebuilds the dropdown through UpdateRuleCondition, and then selects
 * the entry whose condition type and Settings string match the loaded condition. When the user
 * picks an entry, the previous condition is cleared from the setting, the new type name and
 * Settings are written into the configuration, the child control is reinitialized and
 * RuleConditionChanged is raised. The delete icon clears the condition and raises
 * RemoveButtonClicked. An EventController keeps the selection handler quiet while the code itself
 * changes the dropdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Controls;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Rules;
using valreza.Translation;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.CaptureIntelligence;
using valreza.Learning.Domain.Entities;
using valreza.Learning.WinForms.Properties;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Learning.WinForms.CustomSettings
{
    /// <summary>
    /// One row of a condition list: a header row with column captions, then the condition selector,
    /// the value editor and a delete icon.
    /// </summary>
    public class ConditionControl : valreza.CaptureThis.Common.Presentation.ControlBase
    {
        /// <summary>
        /// DisableEvents and EnableEvents bracket programmatic changes, and the handlers check
        /// AreEventsEnabled, so filling or resetting the dropdown is not treated as a user choice.
        /// </summary>
        private readonly EventController _eventController;

        /// <summary>
        /// Stays null when the constructor returns early in the designer, which is why FocusControl
        /// checks it.
        /// </summary>
        private readonly ConditionSettingControl _ctrl = null;
        
        /// <summary>
        /// The condition currently applied to the setting, and the one cleared when the selection
        /// changes or the row is deleted.
        /// </summary>
        private ICustomSettingCondition _condition = null;
        private CustomSetting _customSetting = null;
        /// <summary>
        /// Persisted configuration of this condition; a new selection overwrites its TypeName and
        /// Settings.
        /// </summary>
        private CustomSettingCondition _conditionConf = null;
        private Profile _profile = null;
        private ToolTip _tp2;
        private readonly BindingSource _gcbItemsBindingSource;

        /// <summary>
        /// Holds the containers of the last rebuild in service order, before any sorting.
        /// </summary>
        private List<ConditionContainer> _conditionContainers;

        private static readonly ILog _log = LogManager.GetLogger(typeof(ConditionControl));
        private System.ComponentModel.IContainer components = null;

        private valreza.AF.Presentation.Controls.GroupedComboBox.GroupedComboBox gcbCondition;
        private System.Windows.Forms.Label lblConditionIf;
        private System.Windows.Forms.Panel conditionSelectionPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel pnlExtraDelete;
        private System.Windows.Forms.Panel pnlDelete;
        private System.Windows.Forms.Panel pnlMoreOptions;
        private System.Windows.Forms.Panel panelTop1;
        private DevExpress.XtraEditors.SimpleButton btnMoreOptions;
        private System.Windows.Forms.Panel pnlCheckTypeAndCheckValue;
        private System.Windows.Forms.Label lblCheckValue;
        private System.Windows.Forms.Label lblCheckType;
        private ConditionSettingControl conditionSettingControl1;
        private System.Windows.Forms.Panel lblHint1;

        public ConditionControl()
        {
            InitializeComponent();

            // Created before the design-mode return, so the controller exists even in the
            // designer.
            _eventController = new EventController(this, "");
            // In the designer this return also skips the later setup, so _ctrl and the binding
            // source are not created.
            if (DesignMode || DebugTools.IsVisualStudio) return;
            Translate();
            
            _ctrl = conditionSettingControl1;
            // Value edits in the child control are passed on as this control's own
            // RuleConditionChanged.
            conditionSettingControl1.RuleConditionChanged += ConditionSettingControl1RuleConditionChanged;

            // Icons come from the current layout theme, with bundled resources as the fallback;
            // only the themed trash icon switches to Center layout, while the fallback keeps the
            // designer's Zoom.
            LayoutContainer container = LayoutContainer.CurrentLayoutContainer;
            if (container.TrashIcon_Small != null)
            {
                pnlDelete.BackgroundImage = container.TrashIcon_Small;
                pnlDelete.BackgroundImageLayout = ImageLayout.Center;
            }
            else
                pnlDelete.BackgroundImage = Resources.ico_del;

            if (container.InfoIconSmall != null)
                lblHint1.BackgroundImage = container.InfoIconSmall;
            else
                lblHint1.BackgroundImage = Resources._109_AllAnnotations_Info_16x16_72;

            // Setting a type as DataSource gives the binding list its item type before any entries
            // are added.
            _gcbItemsBindingSource = new BindingSource { DataSource = typeof(CustomSettingComboBoxEntry) };
        }

        /// <summary>
        /// Lädt die gegebene Bedingung in die GUI.
        /// </summary>
        /// <param name="condition">Bedingung</param>
        /// <param name="setting"></param>
        /// <param name="firstControl">die erste Anzeige</param>
        /// <param name="conditionsOfOtherControls"></param>
        /// <param name="conditionConf"></param>
        /// <param name="profile"></param>
        internal void LoadCondition(ICustomSettingCondition condition, CustomSetting setting, bool firstControl, List<ICustomSettingCondition> conditionsOfOtherControls, CustomSettingCondition conditionConf, Profile profile )
        {
            // The fields are set before UpdateRuleCondition runs, because it reads the setting,
            // the configuration and the profile.
            try
            {
                // Without this, resetting and restoring the selection would run
                // gcbConditionSelectedIndexChanged, clearing the condition from the setting and
                // overwriting the configuration.
                _eventController.DisableEvents();
                _profile = profile;
                _condition = condition;
                _customSetting = setting;
                _conditionConf = conditionConf;               
                
                //show 'if' or not
                if (!firstControl)
                {
                    // Only the first row keeps the caption cells of the header row; later rows
                    // show just the selector, editor and delete icon.
                    tableLayoutPanel1.Controls.Remove(pnlMoreOptions);
                    tableLayoutPanel1.Controls.Remove(pnlCheckTypeAndCheckValue);
                    tableLayoutPanel1.Controls.Remove(pnlMoreOptions);
                }
                lblConditionIf.Visible = firstControl;

                UpdateRuleCondition(conditionsOfOtherControls);

                // because of updating rule condition, delete selected item
                gcbCondition.SelectedItem = null;

                // A null condition leaves the dropdown with nothing selected and the child control
                // uninitialized.
                if (condition != null)
                {
                    Type conditionType = condition.GetType();
                    bool noEntryFound = false;
                    foreach (CustomSettingComboBoxEntry cbEntry in gcbCondition.Items)
                    {
                        ConditionContainer cont = cbEntry.Value;
                        if (cont == null) continue;

                        var customSettingAction = cont.CustomSettingAction;
                        // An entry matches only when its Settings string equals the
                        // configuration's and its condition has the same runtime type. For
                        // example, with two entries of one type for fields "12" and "15", a
                        // configuration with Settings "15" selects the second entry; the first
                        // match wins.
                        if (customSettingAction.Settings != conditionConf.Settings) continue;
                       
                        Type type = customSettingAction.Condition.GetType();
                        if (type != conditionType) continue;

                        gcbCondition.SelectedItem = cbEntry;
                        // The child control gets the loaded condition instance, not the
                        // container's own instance.
                        _ctrl.Initialize(_customSetting, _profile, _conditionConf, condition);
                        SetToolTips(cont);
                        noEntryFound = true;
                        break;
                    }

                    // The flag turns true once an entry is selected, so this branch runs only when
                    // nothing matched; the dropdown then stays empty.
                    if (!noEntryFound)
                    {
                        string message = $@"Eintrag für Bedingung {condition} wurde nicht gefunden!";
                        _log.Error(message);
                        message.BreakIfDebuggerIsAttachedOnlyOnce();
                    }
                }
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Initializes the condition dropdown.
        /// </summary>
        /// <param name="activeConditionsOnOtherControls"></param>
        internal void UpdateRuleCondition(List<ICustomSettingCondition> activeConditionsOnOtherControls)
        {
            // Rebuilds all dropdown entries from scratch; LoadCondition must have set the profile
            // first, because its Id is read below.
            try
            {
                _eventController.DisableEvents();
                // clear all rule conditions of the list
                _gcbItemsBindingSource.Clear();

                //Get Conditions
                ICIService ciService = IoC_Kernel.Kernel.Instance.Get<ICIService>();
                // The service decides which conditions are offered for this setting, configuration
                // and profile.
                List<CustomSettingsConditionMapper> conditionMappers = ciService.GetPossibleConditionsForCustomSettings(_customSetting, _conditionConf, _profile);

                Dictionary<int, string> fieldNameDictByProfileId;
                // Loads this profile's field-name map into the cache, or resets the cache when the
                // profile has none.
                if (CiTypeManager.FieldNameDictByProfileId.TryGetValue(_profile.Id, out fieldNameDictByProfileId))
                    FieldNameConditionCache.Init(fieldNameDictByProfileId);
                else
                    FieldNameConditionCache.Reset();

                // Each container's constructor translates text and looks up fields; a failure here
                // is outside the per-entry try and aborts the whole rebuild.
                List<ConditionContainer> conditionContainers = conditionMappers.Select(customSettingsConditionMapper => new ConditionContainer(customSettingsConditionMapper)).ToList();
                _conditionContainers = conditionContainers;
                
                //Sort via action text from A-Z
                if (!_profile.GetCustomSettingValue(ProfileCustomSettingConstants.DisableSortOfDarkProcessingConditionByText, true))
                {
                    conditionContainers = conditionContainers.OrderBy(x => x.Text).ToList();
                }
                             
                IDisplayNameForFieldIdLoader displayNameForFieldIdLoader = IoC_Kernel.Kernel.Instance.Get<IDisplayNameForFieldIdLoader>();

                foreach (ConditionContainer conditionContainer in conditionContainers)
                {
                    try
                    {
                        string cbDisplayString = null;
                        // A numeric Settings value is read as a field id and shown by that field's
                        // display name. For example, "42" asks the loader for field 42, while
                        // "abc", an empty value or a null name from the loader falls back to the
                        // container's Text.
                        if (!string.IsNullOrEmpty(conditionContainer.CustomSettingAction.Settings))
                        {
                            int fieldId = 0;
                            if (int.TryParse(conditionContainer.CustomSettingAction.Settings, out fieldId))
                                cbDisplayString = displayNameForFieldIdLoader.GetDisplayName(fieldId, null);
                        }
                        cbDisplayString = cbDisplayString ?? conditionContainer.Text;

                        // The group heading is the container's category name, run through
                        // translation.
                        var sortedGroup = TranslationService.Translate(conditionContainer.RuleFieldCategory.Name, conditionContainer.RuleFieldCategory.Name);
                        var entry = new CustomSettingComboBoxEntry(sortedGroup, conditionContainer, cbDisplayString);
                      
                        
                        _gcbItemsBindingSource.Add(entry);
                    }
                    catch (Exception e)
                    {
                        // A failing entry is logged and left out, and the remaining entries are
                        // still added.
                        _log.Error(e);
                    }
                }
                
                // These member names must match the property names of CustomSettingComboBoxEntry.
                gcbCondition.ValueMember = "Value";
                gcbCondition.DisplayMember = "Display";
                gcbCondition.GroupMember = "Group";
                gcbCondition.DataSource = _gcbItemsBindingSource;    
            }
            finally
            {
                _eventController.EnableEvents();
            }            
        }

        private void gcbConditionSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Skips changes made while events are disabled and changes that occur during
                // disposal.
                if (!_eventController.AreEventsEnabled || Disposing || IsDisposed) return;

                if (_condition != null)
                {
                    // The previous condition is removed from the setting before the new type and
                    // Settings are written into the configuration.
                    _condition.ClearFromSetting(_customSetting, _conditionConf);
                }

                CustomSettingComboBoxEntry selectedItem = gcbCondition.SelectedItem as CustomSettingComboBoxEntry;
                if (selectedItem != null)
                {
                    var conditionContainer = selectedItem.Value;
                    if (conditionContainer != null)
                    {
                        // From here on, _condition is the container's own Condition object.
                        _condition = conditionContainer.CustomSettingAction.Condition;

                        // The assembly-qualified name is stored so that the configuration records
                        // the exact condition type.
                        _conditionConf.TypeName = conditionContainer.CustomSettingAction.Condition.GetType().AssemblyQualifiedName;
                        _conditionConf.Settings = conditionContainer.CustomSettingAction.Settings;
                        SetToolTips(conditionContainer);

                        _ctrl.Initialize(_customSetting, _profile, _conditionConf, _condition);

                        OnRuleConditionChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are passed to the base class handler instead of escaping the event.
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// Markiert das Objekt als aktiv
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PanelTop1Click(object sender, EventArgs e)
        {
           
            // A click on the background is forwarded as Enter so the parent can mark this row as
            // active; nothing happens if the control already has focus.
            if (this.Focused)
                return;
            this.OnEnter(e);
        }

        /// <summary>
        /// Benutzer möchte diese Bedingung löschen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteConditionClick(object sender, EventArgs e)
        {
            string message = TranslationService.Translate(TranslationKeys.Frage_Bedingung_löschen);
            string title = TranslationService.Translate(TranslationKeys.Loeschen);
            // Holding Ctrl deletes without asking. The comparison is exact, so Ctrl together with
            // Shift still shows the question.
            if (ModifierKeys == Keys.Control || ModifierKeys == Keys.ControlKey || 
                MessageBoxAdapter.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) ==
                DialogResult.Yes)
            {
                // The setting is cleaned up before the event is raised, so a listener that removes
                // this row finds the setting already updated.
                if (_condition != null) _condition.ClearFromSetting(_customSetting, _conditionConf);
                
                OnRemoveButtonClicked();
            }
        }

        /// <summary>
        /// Markiert das Objekt als aktiv
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TableLayoutPanel1Click(object sender, EventArgs e)
        {
            if (this.Focused )
                return;
            this.OnEnter(e);
        }

        public event RuleConditionChangedEventHandler RuleConditionChanged;

        private void OnRuleConditionChanged()
        {       
            // Suppressed while events are disabled, so changes raised during programmatic loading
            // do not bubble up.
            if (!_eventController.AreEventsEnabled)
                return;

            if (this.RuleConditionChanged != null)
                this.RuleConditionChanged(this, new RuleConditionChangedEventArgs());
        }

        private void ConditionSettingControl1RuleConditionChanged(object sender, RuleConditionChangedEventArgs e)
        {
            OnRuleConditionChanged();
        }

        
        public event EventHandler RemoveButtonClicked;

        /// <summary>
        /// Unlike OnRuleConditionChanged, this does not check whether events are enabled.
        /// </summary>
        private void OnRemoveButtonClicked()
        {
            if (this.RemoveButtonClicked != null)
                this.RemoveButtonClicked(this, new EventArgs());
        }

        /// <summary>
        /// Visible or Hide the Condition Label 'If'
        /// </summary>
        /// <param name="visible"></param>
        public void SetTextLabel(bool visible)
        {
            SuspendLayout();
            // Enabled and Visible are set together, inside one layout suspension so the control is
            // laid out only once.
            lblConditionIf.Enabled = lblConditionIf.Visible = visible;
            ResumeLayout(true);
        }
        
        private void SetToolTips(ConditionContainer cont)
        {
            // Created on first use and reused for every later selection.
            if (_tp2 == null)
            {
                _tp2 = new ToolTip
                {
                    Active = true,
                    AutomaticDelay = 30,
                    AutoPopDelay = 5000,
                    InitialDelay = 30,
                    ReshowDelay = 200,
                    ShowAlways = true
                };
            }

            // A container without a tooltip passes null here, which removes the hint's previous
            // tooltip.
            _tp2.SetToolTip(lblHint1, cont.Tooltip);
        }

        /// <summary>
        /// Reads the dropdown selection, not _condition. After LoadCondition these are different
        /// objects: the entry holds the container's instance, while _condition holds the loaded
        /// one.
        /// </summary>
        public ICustomSettingCondition GetActiveCondition()
        {
            CustomSettingComboBoxEntry selectedItem = gcbCondition.SelectedItem as CustomSettingComboBoxEntry; 
            if (selectedItem != null) return selectedItem.Value.CustomSettingAction.Condition;
            return null;
        }

        /// <summary>
        /// Aktiviert das Control
        /// </summary>
        internal void FocusControl()
        {
            // The child control is absent when the constructor returned early in design mode.
            if (_ctrl != null)
            {
                _ctrl.FocusInputControl();
            }
        }
        
        /// <summary>
        /// Translates the text of static labels
        /// </summary>
        private void Translate()
        {
            // Translate matching
            lblConditionIf.Text = TranslationService.Translate(TranslationKeys.Wenn);

            // Translate the label's texts
            lblCheckType.Text = TranslationService.Translate(lblCheckType.Text).Trim(':') + ":";
            // Trimming colons and adding one ensures exactly one trailing colon, whether the
            // translation has one or not; for example, both "X" and "X:" become "X:".
            lblCheckValue.Text = TranslationService.Translate(lblCheckValue.Text).Trim(':') + ":";
        }

        /// <summary>
        /// Only the designer's components container is disposed here, and only when disposing is
        /// true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a four-column table, with a fill column and fixed widths of 263, 32 and 88, and
        /// two rows. Row 0 holds the header cells, and row 1 holds the selector panel, the value
        /// editor and the delete icon. The "..." button is created hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.gcbCondition = new valreza.AF.Presentation.Controls.GroupedComboBox.GroupedComboBox();
            this.lblConditionIf = new System.Windows.Forms.Label();
            this.conditionSelectionPanel = new System.Windows.Forms.Panel();
            this.lblHint1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.pnlExtraDelete = new System.Windows.Forms.Panel();
            this.pnlDelete = new System.Windows.Forms.Panel();
            this.pnlMoreOptions = new System.Windows.Forms.Panel();
            this.btnMoreOptions = new DevExpress.XtraEditors.SimpleButton();
            this.panelTop1 = new System.Windows.Forms.Panel();
            this.pnlCheckTypeAndCheckValue = new System.Windows.Forms.Panel();
            this.lblCheckType = new System.Windows.Forms.Label();
            this.lblCheckValue = new System.Windows.Forms.Label();
            this.conditionSettingControl1 = new ConditionSettingControl();
            this.conditionSelectionPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlExtraDelete.SuspendLayout();
            this.pnlMoreOptions.SuspendLayout();
            this.pnlCheckTypeAndCheckValue.SuspendLayout();
            this.SuspendLayout();
            // 
            // gcbCondition
            // 
            this.gcbCondition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gcbCondition.DataSource = null;
            this.gcbCondition.DropDownHeight = 150;
            this.gcbCondition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.gcbCondition.DropDownWidth = 410;
            this.gcbCondition.FormattingEnabled = true;
            this.gcbCondition.IntegralHeight = false;
            this.gcbCondition.Location = new System.Drawing.Point(101, 2);
            this.gcbCondition.Name = "gcbCondition";
            this.gcbCondition.Size = new System.Drawing.Size(263, 21);
            this.gcbCondition.TabIndex = 1;
            this.gcbCondition.SelectedIndexChanged += new System.EventHandler(this.gcbConditionSelectedIndexChanged);
            // 
            // lblConditionIf
            // 
            this.lblConditionIf.AutoSize = true;
            this.lblConditionIf.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblConditionIf.Location = new System.Drawing.Point(3, 5);
            this.lblConditionIf.Name = "lblConditionIf";
            this.lblConditionIf.Size = new System.Drawing.Size(40, 13);
            this.lblConditionIf.TabIndex = 5;
            this.lblConditionIf.Text = "Wenn";
            this.lblConditionIf.Click += new System.EventHandler(this.PanelTop1Click);
            // 
            // conditionSelectionPanel
            // 
            this.conditionSelectionPanel.AutoSize = true;
            this.conditionSelectionPanel.Controls.Add(this.lblHint1);
            this.conditionSelectionPanel.Controls.Add(this.lblConditionIf);
            this.conditionSelectionPanel.Controls.Add(this.gcbCondition);
            this.conditionSelectionPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.conditionSelectionPanel.Location = new System.Drawing.Point(0, 26);
            this.conditionSelectionPanel.Margin = new System.Windows.Forms.Padding(0);
            this.conditionSelectionPanel.Name = "conditionSelectionPanel";
            this.conditionSelectionPanel.Size = new System.Drawing.Size(392, 30);
            this.conditionSelectionPanel.TabIndex = 0;
            this.conditionSelectionPanel.Click += new System.EventHandler(this.PanelTop1Click);
            // 
            // lblHint1
            // 
            this.lblHint1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHint1.BackColor = System.Drawing.Color.Transparent;
            this.lblHint1.BackgroundImage = Resources._109_AllAnnotations_Info_16x16_72;
            this.lblHint1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.lblHint1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblHint1.Location = new System.Drawing.Point(368, 2);
            this.lblHint1.Margin = new System.Windows.Forms.Padding(0);
            this.lblHint1.Name = "lblHint1";
            this.lblHint1.Size = new System.Drawing.Size(20, 20);
            this.lblHint1.TabIndex = 6;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 263F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 88F));
            this.tableLayoutPanel1.Controls.Add(this.conditionSelectionPanel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.pnlExtraDelete, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.pnlMoreOptions, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.panelTop1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlCheckTypeAndCheckValue, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.conditionSettingControl1, 1, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(775, 56);
            this.tableLayoutPanel1.TabIndex = 1;
            this.tableLayoutPanel1.Click += new System.EventHandler(this.TableLayoutPanel1Click);
            // 
            // pnlExtraDelete
            // 
            this.pnlExtraDelete.Controls.Add(this.pnlDelete);
            this.pnlExtraDelete.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlExtraDelete.Location = new System.Drawing.Point(655, 26);
            this.pnlExtraDelete.Margin = new System.Windows.Forms.Padding(0);
            this.pnlExtraDelete.Name = "pnlExtraDelete";
            this.pnlExtraDelete.Size = new System.Drawing.Size(32, 30);
            this.pnlExtraDelete.TabIndex = 1;
            this.pnlExtraDelete.Click += new System.EventHandler(this.TableLayoutPanel1Click);
            // 
            // pnlDelete
            // 
            this.pnlDelete.BackColor = System.Drawing.Color.Transparent;
            this.pnlDelete.BackgroundImage = Resources.ico_del;
            this.pnlDelete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pnlDelete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlDelete.Location = new System.Drawing.Point(2, 2);
            this.pnlDelete.Margin = new System.Windows.Forms.Padding(0);
            this.pnlDelete.Name = "pnlDelete";
            this.pnlDelete.Size = new System.Drawing.Size(20, 20);
            this.pnlDelete.TabIndex = 0;
            this.pnlDelete.Click += new System.EventHandler(this.DeleteConditionClick);
            // 
            // pnlMoreOptions
            // 
            this.pnlMoreOptions.AutoSize = true;
            this.pnlMoreOptions.Controls.Add(this.btnMoreOptions);
            this.pnlMoreOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMoreOptions.Location = new System.Drawing.Point(687, 0);
            this.pnlMoreOptions.Margin = new System.Windows.Forms.Padding(0);
            this.pnlMoreOptions.Name = "pnlMoreOptions";
            this.pnlMoreOptions.Size = new System.Drawing.Size(88, 26);
            this.pnlMoreOptions.TabIndex = 2;
            // 
            // btnMoreOptions
            // 
            this.btnMoreOptions.Location = new System.Drawing.Point(58, 1);
            this.btnMoreOptions.Name = "btnMoreOptions";
            this.btnMoreOptions.Size = new System.Drawing.Size(24, 22);
            this.btnMoreOptions.TabIndex = 6;
            this.btnMoreOptions.Text = "...";
            this.btnMoreOptions.Visible = false;
            // 
            // panelTop1
            // 
            this.panelTop1.AutoSize = true;
            this.panelTop1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTop1.Location = new System.Drawing.Point(0, 0);
            this.panelTop1.Margin = new System.Windows.Forms.Padding(0);
            this.panelTop1.Name = "panelTop1";
            this.panelTop1.Size = new System.Drawing.Size(392, 26);
            this.panelTop1.TabIndex = 3;
            // 
            // pnlCheckTypeAndCheckValue
            // 
            this.pnlCheckTypeAndCheckValue.AutoSize = true;
            this.pnlCheckTypeAndCheckValue.Controls.Add(this.lblCheckType);
            this.pnlCheckTypeAndCheckValue.Controls.Add(this.lblCheckValue);
            this.pnlCheckTypeAndCheckValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCheckTypeAndCheckValue.Location = new System.Drawing.Point(392, 0);
            this.pnlCheckTypeAndCheckValue.Margin = new System.Windows.Forms.Padding(0);
            this.pnlCheckTypeAndCheckValue.Name = "pnlCheckTypeAndCheckValue";
            this.pnlCheckTypeAndCheckValue.Size = new System.Drawing.Size(263, 26);
            this.pnlCheckTypeAndCheckValue.TabIndex = 4;
            // 
            // lblCheckType
            // 
            this.lblCheckType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCheckType.AutoSize = true;
            this.lblCheckType.Location = new System.Drawing.Point(0, 2);
            this.lblCheckType.Name = "lblCheckType";
            this.lblCheckType.Size = new System.Drawing.Size(41, 13);
            this.lblCheckType.TabIndex = 8;
            this.lblCheckType.Text = "Prüfart:";
            // 
            // lblCheckValue
            // 
            this.lblCheckValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCheckValue.AutoSize = true;
            this.lblCheckValue.Location = new System.Drawing.Point(105, 1);
            this.lblCheckValue.Name = "lblCheckValue";
            this.lblCheckValue.Size = new System.Drawing.Size(97, 13);
            this.lblCheckValue.TabIndex = 7;
            this.lblCheckValue.Text = "Werte / Werteliste:";
            // 
            // conditionSettingControl1
            // 
            this.conditionSettingControl1.AutoSize = true;
            this.conditionSettingControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.conditionSettingControl1.Location = new System.Drawing.Point(392, 26);
            this.conditionSettingControl1.Margin = new System.Windows.Forms.Padding(0);
            this.conditionSettingControl1.Name = "conditionSettingControl1";
            this.conditionSettingControl1.Prefix = null;
            this.conditionSettingControl1.Size = new System.Drawing.Size(263, 30);
            this.conditionSettingControl1.TabIndex = 5;
            // 
            // ConditionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ConditionControl";
            this.Size = new System.Drawing.Size(775, 56);
            this.conditionSelectionPanel.ResumeLayout(false);
            this.conditionSelectionPanel.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.pnlExtraDelete.ResumeLayout(false);
            this.pnlMoreOptions.ResumeLayout(false);
            this.pnlCheckTypeAndCheckValue.ResumeLayout(false);
            this.pnlCheckTypeAndCheckValue.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Wraps one possible condition together with its translated text, tooltip, attribute and
    /// category, for display in the dropdown.
    /// </summary>
    [Guid("E6A8CF11-45E1-44A8-AEE2-69E6E08E12AE")]
    public class ConditionContainer
    {
        /// <summary>
        /// Returning the text lets lists without a display member still show something readable.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }

        public string Text { get; set; }
        public string Tooltip { get; set; }
        public CustomSettingsConditionMapper CustomSettingAction { get; set; }
        public CustomSettingConditionAttribute Attribute { get; set; }
        public RuleFieldCategory RuleFieldCategory { get; set; }

        public ConditionContainer(CustomSettingsConditionMapper action)
        {
            this.CustomSettingAction = action;

            var conditionType = action.Condition.GetType();

            // The condition type, or one of its base types, must carry
            // CustomSettingConditionAttribute; otherwise ElementAt(0) throws
            // ArgumentOutOfRangeException.
            object[] attributes = conditionType.GetCustomAttributes(typeof (CustomSettingConditionAttribute), true);
            this.Attribute = (CustomSettingConditionAttribute) attributes.ElementAt(0);

            // The text depends on the Settings value; the untranslated text is kept for the
            // category lookup below.
            string text = action.Condition.GetText(action.Settings);
            
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            this.Text = translationService.Translate(text);
            // Tooltip stays null when the attribute's tooltip is blank.
            if (!string.IsNullOrWhiteSpace(this.Attribute.Tooltip))
            {
                this.Tooltip = translationService.Translate(this.Attribute.Tooltip);
            }

            string fieldName = string.Empty;
            int fieldId;
            // A numeric Settings value is treated as a field id and resolved to the field's
            // internal name; otherwise the name stays empty.
            if (int.TryParse(action.Settings, out fieldId))
            {
                fieldName = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetField(fieldId).InternalName;
            }
            
            // The category comes from the untranslated text and the field name.
            this.RuleFieldCategory = new RuleFieldCategoryMapper().GetCategory(text, fieldName);
        }
    }

    /// <summary>
    /// Bound item of the grouped dropdown; UpdateRuleCondition refers to Group, Value and Display
    /// by name.
    /// </summary>
    public class CustomSettingComboBoxEntry
    {
        public string Group { get; set; }
        public ConditionContainer Value { get; set; }
        public string Display { get; set; }

        public CustomSettingComboBoxEntry()
        {
        }

        public CustomSettingComboBoxEntry(string group, ConditionContainer value, string display)
        {
            Group = group;
            Value = value;
            Display = display;
        }
    }
}
