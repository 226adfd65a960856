/*
 * Lets an administrator maintain line-item table definitions: the left list shows every table
 * loaded from ILineItemService, and the detail panel edits the selected one's names, flags,
 * assigned line-item types and statistic reference fields. Initialize must run first; it resolves
 * the service and fills the list, and each selection change copies the table into the editors and
 * loads its types and statistic columns. The content management bar dispatches new, copy, save,
 * cancel and delete, and each of these ends by reloading the list from the service and reselecting
 * a table by Id. Save writes the table and then its statistic configuration; copy also duplicates
 * the source table's validation and normalization rules. Non-root users see only the display name,
 * statistic settings and the save/cancel buttons.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using Ninject;

using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.LearningTool.UI.BaseClasses;
using valreza.LearningTool.UI.CI;
using valreza.Translation;
using valreza.LearningTool.Properties;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.LearningTool.UI.Admin.Recognition.Tables;

namespace valreza.LearningTool.UI.Admin.Controls.LineItemEditingControls
{
  using Resources = valreza.LearningTool.Properties.Resources;
  public partial class TablesControl : ControlBaseWithWorkingObject
  {
    /// <summary>
    /// Every place that sets SaveEnabled from this constant turns Save on, so Save stays available
    /// whether or not DataChanged finds an edit.
    /// </summary>
    private const bool _canAllwaysSave = true;

    /// <summary>
    /// Resolved in Initialize; list, insert, update and delete calls depend on it, so Initialize
    /// has to run before any of them.
    /// </summary>
    private ILineItemService _lineItemService = null;
    /// <summary>
    /// Table most recently picked in lstTables, set by the selection handler; Copy reads it as the
    /// source table.
    /// </summary>
    private LineItemTable _selected = null;
    
    /// <summary>
    /// All runtime setup sits behind the design-time check so the designer can render the control
    /// without translation, services or the user context.
    /// </summary>
    public TablesControl()
    {
      InitializeComponent();
      detailPanel.BorderStyle = BorderStyle.None;
      if (!DesignMode && !DebugTools.IsVisualStudio)
      {

        // Tooltips and translations are applied once here; later selection changes do not redo
        // them.
        this.SetTooltips();
        this.Translate();

        // The same list of known internal names feeds the suggestions of both the internal-name
        // and the FF script name box, which use a custom autocomplete source.
        var infoNames = InternalNameTableMapper.GetAllInternalNames().ToArray();
        tbInternalName.AutoCompleteCustomSource.AddRange(infoNames);
        tbFFScriptName.AutoCompleteCustomSource.AddRange(infoNames);

        // Root users get the structural fields, the type selection and the CI buttons; everyone
        // else can only edit display name and statistic settings.
        bool isRootUser = CurrentUserHelper.IsCurrentUserRoot;
        // die Webdesigner haben nur ein paar doofe Buttons an der Oberfläche zu ändern.
        lblTableName.Visible = isRootUser;
        txtTableName.Visible = isRootUser;

        lblInternalName.Visible = isRootUser;
        tbInternalName.Visible = isRootUser;

        selectedLineItemTypes.Visible = isRootUser;

        lblFFScriptName.Visible =isRootUser;
        tbFFScriptName.Visible = isRootUser;

        lblDoNotShowInTraining.Visible = isRootUser;
        cbDoNotShowInTraining.Visible = isRootUser;
        infoDoNotShowInTraining.Visible = isRootUser;

        ttVirtualTable.Visible = isRootUser;
        lblVirtualTable.Visible = isRootUser;
        cbVirtualTable.Visible = isRootUser;
        btnValidateTable.Visible = isRootUser;
        btnNormalizeTable.Visible = isRootUser;

        // Non-root users get only save and cancel, so they cannot create, copy or delete tables.
        if (isRootUser)
        {
          this.contentManagementControl1.ViewButtons(ContentManagementControl.Action.createNew |
                                                     ContentManagementControl.Action.copy |
                                                     ContentManagementControl.Action.save |
                                                     ContentManagementControl.Action.cancel |
                                                     ContentManagementControl.Action.delete);
        }
        else
        {
          this.contentManagementControl1.ViewButtons(ContentManagementControl.Action.save |
                                                     ContentManagementControl.Action.cancel);
        }

        // A layout-specific small info icon replaces the three designer icons when one is
        // provided; otherwise the bundled resource icon is set explicitly.
        var layoutContainer = LayoutContainer.CurrentLayoutContainer;
        if (layoutContainer.InfoIconSmall != null)
        {
          this.infoDoNotShowInTraining.Image = layoutContainer.InfoIconSmall;
          this.IgnoreStatisikTooltipIcon.Image = layoutContainer.InfoIconSmall;
          this.ttVirtualTable.Image = layoutContainer.InfoIconSmall;
        }
        else
        {
          this.infoDoNotShowInTraining.Image = Resources._109_AllAnnotations_Info_16x16_72;
          this.IgnoreStatisikTooltipIcon.Image = Resources._109_AllAnnotations_Info_16x16_72;
          this.ttVirtualTable.Image = Resources._109_AllAnnotations_Info_16x16_72;
        }
      }
    }

    /// <summary>
    /// Translates each caption through TranslationService, which picks the text for the current
    /// language.
    /// </summary>
    private void Translate()
    {
      TranslationService.Translate(labelControl1);  // Anzeigename
      TranslationService.Translate(lblTableName);
      TranslationService.Translate(this.lblFFScriptName);
      TranslationService.Translate(this.lblInternalName);
      TranslationService.Translate(this.lblVirtualTable);
      TranslationService.Translate(fieldReferenceLabel);
      TranslationService.Translate(ignoreStatisikLabel);
      TranslationService.Translate(referenceSumColumnLabel);
      TranslationService.Translate(btnNormalizeTable);
      TranslationService.Translate(btnValidateTable);

      // The selection control is translated before its two captions are set, so the explicit
      // Ausgewählt and Verfügbar texts are what stay visible.
      TranslationService.Translate(this);
      TranslationService.Translate(this.selectedLineItemTypes);
      this.selectedLineItemTypes.LeftLabelText = TranslationService.Translate(TranslationKeys.Ausgewählt);
      this.selectedLineItemTypes.RightLabelText = TranslationService.Translate(TranslationKeys.Verfügbar);
    }

    /// <summary>
    /// Delays are in milliseconds: tips appear after 30 ms, stay 5000 ms and reappear 200 ms after
    /// moving to another icon; ShowAlways keeps them working when the control is not focused.
    /// </summary>
    private void SetTooltips()
    {
      ToolTip toolTip1 = new ToolTip();

      toolTip1.Active = true;
      toolTip1.AutomaticDelay = 30;
      toolTip1.AutoPopDelay = 5000;
      toolTip1.InitialDelay = 30;
      toolTip1.ReshowDelay = 200;
      toolTip1.ShowAlways = true;

      toolTip1.SetToolTip(this.IgnoreStatisikTooltipIcon, this.TranslationService.Translate(
        TranslationKeys.Tabelle_in_Entscheidungen_beachten_ToolTip,
        TranslationKeys.Tabelle_in_Entscheidungen_beachten_ToolTip));

      toolTip1.SetToolTip(this.ttVirtualTable, this.TranslationService.Translate(
        TranslationKeys.Tabelle_virtuell,
        "Wenn aktiviert ist diese Tabelle virtuell"));
    }

    /// <summary>
    /// Throws for a null argument; outside the designer it resolves the line-item service and loads
    /// the table list, which in turn selects a table and fills the details.
    /// </summary>
    public void Initialize(WorkingObject workingObject)
    {
      if (workingObject == null) throw new ArgumentNullException("workingObject");

      if (!DesignMode && !DebugTools.IsVisualStudio)
      {
        _lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();

        this.RefreshTableData();
      }
    }

    /// <summary>
    /// Reloads all tables from the service and keeps the selection by Id, because the list now
    /// holds new objects and reference equality with the old selection would fail.
    /// </summary>
    private void RefreshTableData()
    {
      // Captured before Clear, since clearing the list drops the selection.
      IEntityBase selectedItem = lstTables.SelectedItem as IEntityBase;

      // reinit list
      lstTables.Items.Clear();

      // all lineitem-types from the database:
      List<LineItemTable> tables = _lineItemService.GetTables();
      foreach (LineItemTable table in tables)
      {
        lstTables.Items.Add(table);
      }

      // previous selected item reselected
      if (selectedItem != null)
      {
        // The loop has no break, so with equal Ids the last match wins; if the old table no longer
        // exists nothing is reselected and the caller decides the selection.
        foreach (IEntityBase item in lstTables.Items)
        {
          if (selectedItem.Id == item.Id)
            lstTables.SelectedItem = item;
        }
      }
      else if (lstTables.Items.Count > 0)
      { 
        // oder sonst auswählen den ersten im Listcontrol
        lstTables.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// Writes editor values into the given table: the name is trimmed, the other texts are taken as
    /// typed, and the type list is rebuilt from the left (selected) list box.
    /// </summary>
    private void CollectDataForSaving(LineItemTable table)
    {
      table.TableName = txtTableName.Text.Trim();
      table.DisplayNameTranslationContainer = this.translationTextBox1.DisplayNameTranslationContainer;
      table.InternalName = tbInternalName.Text;
      table.FFSkriptName = tbFFScriptName.Text;
      table.IsVirtual = cbVirtualTable.Checked;
      table.DoNotShowInTraining = cbDoNotShowInTraining.Checked;

      // ausgewählte LineItemtypen
      table.Types.Clear();
      // Clearing first and re-adding from the left list makes the table's types match the
      // selection exactly, including removals.
      foreach (LineItemType itemType in selectedLineItemTypes.LeftListBox.Items)
      {
        table.Types.Add(itemType);
      }
    }

    /// <summary>
    /// Checks the trimmed text box value against the names of all other loaded tables; tableName is
    /// the selected table's stored name, removed once so it does not count against itself.
    /// </summary>
    private bool IsNameUnique(string tableName)
    {
      List<string> lineItemTableNames = lstTables.Items.Cast<LineItemTable>()
        .Select(table => table.TableName).ToList();

      // Example: loaded names A and B with A selected; after removal the list is B, so typing "B "
      // fails the check, while keeping A passes.
      lineItemTableNames.Remove(tableName);

      // The check uses the trimmed text box value, while the stored names come from the loaded
      // list.
      return !lineItemTableNames.Contains(txtTableName.Text.Trim());
    }

    /// <summary>
    /// Compares the selected table with the editors to decide whether Cancel is useful; null means
    /// nothing is selected and counts as unchanged.
    /// </summary>
    private bool DataChanged(LineItemTable table) 
    {
      if (table == null) return false;

      // Raw text is compared, so trailing spaces count as a change here even though
      // CollectDataForSaving trims the name.
      if (table.TableName != this.txtTableName.Text)
        return true;
      if (table.InternalName != this.tbInternalName.Text)
        return true;
      if (table.FFSkriptName != this.tbFFScriptName.Text)
        return true;
      if (table.IsVirtual != this.cbVirtualTable.Checked)
        return true;
      if (table.DoNotShowInTraining != this.cbDoNotShowInTraining.Checked)
        return true;
      // The type selection is judged only by the selection control's own dirty flag; display name,
      // statistic check box and reference combos are not compared.
      if (this.selectedLineItemTypes.IsDirty)
        return true;

      return false;
    }
 
    /// <summary>
    /// Recomputes the button states after each keystroke in the name box.
    /// </summary>
    private void txtTableName_TextChanged(object sender, EventArgs e)
    {
      try
      {
        UpdateCMC();
        if (this.txtTableName.Text == "")
          contentManagementControl1.SaveEnabled = true;
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }

    /// <summary>
    /// Routed through UpdateCMC like the other editors so the button states are refreshed.
    /// </summary>
    private void ignoreForStatisticCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        UpdateCMC();
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }

    /// <summary>
    /// Save is switched on via the constant and Cancel only when DataChanged reports a difference
    /// to the selected table.
    /// </summary>
    private void UpdateCMC()
    {
      var table = this.lstTables.SelectedItem as LineItemTable;
      bool changed = this.DataChanged(table);

      this.contentManagementControl1.SaveEnabled = _canAllwaysSave;
      this.contentManagementControl1.CancelEnabled = changed;
    }

    /// <summary>
    /// Copies the selected table into every editor and loads its types and statistic settings; with
    /// no selection the detail panel is disabled and Delete turned off.
    /// </summary>
    private void lstTables_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        _selected = lstTables.SelectedItem as LineItemTable;

        // Unsubscribed while the editors are filled and subscribed again at the end, so filling
        // the type lists does not touch the buttons and there is never more than one subscription.
        selectedLineItemTypes.IsDirtyChanged -= this.IsDirtyChanged;
        if (_selected != null)
        {
          this.txtTableName.Text = _selected.TableName;
          this.translationTextBox1.DisplayNameTranslationContainer = _selected.DisplayNameTranslationContainer;
          this.tbFFScriptName.Text = _selected.FFSkriptName;
          this.tbInternalName.Text = _selected.InternalName;
          this.cbVirtualTable.Checked = _selected.IsVirtual;
          this.cbDoNotShowInTraining.Checked = _selected.DoNotShowInTraining;

          // Set after the fields because filling them raises their change handlers, which run
          // UpdateCMC against half-filled editors; this resets Cancel to off for a freshly loaded
          // table.
          contentManagementControl1.DeleteEnabled = true;
          contentManagementControl1.SaveEnabled = _canAllwaysSave;
          contentManagementControl1.CancelEnabled = false;
          detailPanel.Enabled = true;

          // Types are loaded into the table object before InitLineItemTypes reads table.Types.
          var service = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
          service.LoadTypes(_selected);
          InitLineItemTypes(_selected);

          InitStatisticColumns(_selected);

          selectedLineItemTypes.IsDirtyChanged += this.IsDirtyChanged;
        }
        else
        {
          contentManagementControl1.DeleteEnabled = false;
          contentManagementControl1.SaveEnabled = true;
          contentManagementControl1.CancelEnabled = false;
          detailPanel.Enabled = false;
        }
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }

    /// <summary>
    /// Saves the default statistic configuration of the table; a reference Id is overwritten only
    /// when its combo holds a Field, so an empty combo keeps the stored value.
    /// </summary>
    private void SaveTableStatistic(int tableId)
    {
      var tableStatisticService = IoC_Kernel.Kernel.Instance.Get<ITablesStatisticConfigurationService>();
      var tableStatistic = tableStatisticService.GetDefaultTablesStatisticConfiguration(tableId);

      if(referenceSumColumnComboBox.SelectedItem is Field sumColumn)
                    tableStatistic.ReferenceSumColumnId = sumColumn.Id;

      if (referenceSumFieldComboBox.SelectedItem is Field sumField)
        tableStatistic.ReferenceSumFieldId = sumField.Id;

      // Only when the ignore flag differs from the stored one is the user asked, with No as
      // default, whether existing sender settings in training should be overwritten as well.
      if (tableStatistic.IgnoreForStatistic != ignoreForStatisticCheckBox.Checked)
      {
        tableStatistic.IgnoreForStatistic = ignoreForStatisticCheckBox.Checked;

        DialogResult result = MessageBoxAdapter.Show(
          this.TranslationService.Translate(TranslationKeys.Absender_Einstellungn_im_Training_überschreiben_msg,
            "Sollen auch alle vorhandenen Einstellungen im Training der Absender überschrieben werden?"),
          this.TranslationService.Translate(TranslationKeys.Absender_Einstellungn_im_Training_überschreiben_header,
            "Vorhandene Einstellungen überschreiben oder neuer Standardwert?"), 
          MessageBoxButtons.YesNo, MessageBoxIcon.Question,
          MessageBoxDefaultButton.Button2);

        if (result == DialogResult.Yes)
        {
          // Yes applies the new flag globally for this table; with No only the default
          // configuration below carries it.
          tableStatisticService.SetGlobalIgnoreForStatistic(tableId, tableStatistic.IgnoreForStatistic);
        }

      }

      // Runs on both answers and also when the flag did not change, so reference field changes are
      // always written.
      tableStatisticService.InsertOrUpdate(tableStatistic);
    }

    /// <summary>
    /// Refills both reference combos and selects the stored Ids; does nothing for a null table.
    /// </summary>
    private void InitStatisticColumns(LineItemTable lineItemTable)
    {
      if (lineItemTable != null)
      {
        referenceSumFieldComboBox.Items.Clear();
        referenceSumColumnComboBox.Items.Clear();

        var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
        var chosenProfile = WorkingObject.Instance.ChosenProfile;
        // Only numeric fields can be used for calculation
        var fields = profileService.GetRelevantFieldsForProfile(chosenProfile)
          .Where(x => x.CanBeUsedForCalculation())
          .ToArray(); 
        // The field combo lists fields of the chosen profile, the column combo the columns of this
        // table, both filtered to those usable for calculation.
        this.referenceSumFieldComboBox.Items.AddRange(fields);

        var columns = lineItemTable.GetColumns();
        // Only numeric fields can be used for calculation
        var lineItemColumns = columns.Where(x => x.CanBeUsedForCalculation()).ToArray();
        this.referenceSumColumnComboBox.Items.AddRange(lineItemColumns);


        var tableStatisticService = IoC_Kernel.Kernel.Instance.Get<ITablesStatisticConfigurationService>();
        // Loaded again here so the combos show the saved references of this exact table.
        var tableStatistic = tableStatisticService.GetDefaultTablesStatisticConfiguration(lineItemTable.Id);

        if (tableStatistic != null)
        {
          // FirstOrDefault yields null when the stored Id is not among the filtered items, which
          // leaves that combo without a selection.
          this.referenceSumColumnComboBox.SelectedItem = referenceSumColumnComboBox.Items.Cast<Field>().Where(x => x.Id == tableStatistic.ReferenceSumColumnId).FirstOrDefault();
          this.referenceSumFieldComboBox.SelectedItem = referenceSumFieldComboBox.Items.Cast<Field>().Where(x => x.Id == tableStatistic.ReferenceSumFieldId).FirstOrDefault();
          // Without a stored configuration the combos stay cleared while the check box keeps
          // whatever it showed before.
          this.ignoreForStatisticCheckBox.Checked = tableStatistic.IgnoreForStatistic;
        }
      }
    }

    /// <summary>
    /// Called by the selection control when its dirty state flips; Cancel follows only that flag,
    /// not the text fields.
    /// </summary>
    private void IsDirtyChanged(object sender, EventArgs eventArgs)
    {
      bool changed = this.selectedLineItemTypes.IsDirty;

      this.contentManagementControl1.SaveEnabled = _canAllwaysSave;
      this.contentManagementControl1.CancelEnabled = changed;
    }

    /// <summary>
    /// Fills the two-list selector: left with the table's own types, right with all other known
    /// types, then hands both snapshots to InitializeOriginalState.
    /// </summary>
    private void InitLineItemTypes(LineItemTable table)
    {
      try
      {
        // BeginClear is paired with EndClear in finally, so the control is closed again even if
        // loading throws.
        this.selectedLineItemTypes.BeginClear();
        var originalLeftListBoxValues = new List<object>();
        var originalRightListBoxValues = new List<object>();

        // Die LineItemTypen der Tabelle in die linke Liste aufnehmen        
        foreach (LineItemType itemType in table.Types)
        {
          this.selectedLineItemTypes.LeftListBox.Items.Add(itemType);
          originalLeftListBoxValues.Add(itemType);
        }

        // und alle anderen in die rechte Liste aufnehmen
        foreach (LineItemType lineItemType in _lineItemService.GetLineItemTypes())
        {
          // Matching is by Id rather than by reference, since table.Types and GetLineItemTypes
          // return separate objects; each candidate is checked against the whole left list.
          bool obgetypAlreadyInLeftList = this.selectedLineItemTypes.LeftListBox.Items
            .Cast<LineItemType>().Any(itemType => itemType.Id == lineItemType.Id);

          if (!obgetypAlreadyInLeftList)
          {
            this.selectedLineItemTypes.RightListBox.Items.Add(lineItemType);
          }
        }

        // The right snapshot is taken after filling so it holds exactly what is shown.
        foreach (LineItemType itemType in this.selectedLineItemTypes.RightListBox.Items)
        {
          originalRightListBoxValues.Add(itemType);
        }

        this.selectedLineItemTypes.InitializeOriginalState(originalLeftListBoxValues, originalRightListBoxValues);
      
      }
      finally
      {
        this.selectedLineItemTypes.EndClear();
      }
    }

    /// <summary>
    /// Copies the validation and then the normalization rules of the currently selected table to
    /// newTable; it must run before the list is refreshed, while the source table is still
    /// selected.
    /// </summary>
    private void InitializeCiSettings(LineItemTable newTable)
    {
      LineItemTable table = this.SelectedLineItemTable;
      if (table == null)
      {
        MessageBoxAdapter.Show(this.TranslationService.Translate(TranslationKeys.Keine_Tabelle_ausgewählt,
          "Keine Tabelle ausgewählt"));
        return;
      }

      var CiService = IoC_Kernel.Kernel.Instance.Get<ICIService>();

      var cidb1 = new CiDbContentContainer();
      cidb1.TableId = table.Id;
      cidb1.CiType = CiType.Validation;
      // Rules are read through the working object's CI service but written through the one
      // resolved from the kernel.
      var rules1 = this.WorkingObject.MainManager.CIService.GetCiRules(cidb1, false);
      foreach (var rule in rules1)
      {
        var cloneRule =  (CiRule) rule.Clone();
        cloneRule.ValidityContainer.TableId = newTable.Id;
        // Each clone gets the new table's Id in its validity container and Id -1 before
        // InsertOrUpdate, so it is stored as a rule of the copy.
        cloneRule.Id = -1;
        CiService.InsertOrUpdate(cloneRule);
      }


      var cidb = new CiDbContentContainer();
      cidb.TableId = table.Id;
      cidb.CiType = CiType.Normalization;
      var rules = this.WorkingObject.MainManager.CIService.GetCiRules(cidb, false);
      foreach (var rule in rules)
      {
        var cloneRule = (CiRule)rule.Clone();
        cloneRule.ValidityContainer.TableId = newTable.Id;
        cloneRule.Id = -1;
        CiService.InsertOrUpdate(cloneRule);
      }

      // Reloads the CI configuration so the copied rules take effect.
      LearningTool.WorkingObject.Instance.MainManager.InitializeCi();
    }

    /// <summary>
    /// Opens the CI dialog for line-item validation rules of the selected table and reloads CI
    /// settings when it is closed with OK.
    /// </summary>
    private void btnValidateTable_Click(object sender, EventArgs e)
    {
      try
      {
        LineItemTable table = this.SelectedLineItemTable;
        if (table == null)
        {
          MessageBoxAdapter.Show(this.TranslationService.Translate(TranslationKeys.Keine_Tabelle_ausgewählt));
          return;
        }

        using (var frm = new frmSimpleCi())
        {
          // Two separate containers with the same table and type are passed; the first also
          // supplies the checked validities.
          var ciDb = new CiDbContentContainer {TableId = table.Id, CiType = CiType.Validation};
          var activeCiValidities = ciDb.GetCheckedCiValidities();
          var ciDb2 = new CiDbContentContainer { TableId = table.Id, CiType = CiType.Validation };
          var requestSettings = new List<CiMethodRequestSetting>
                                  {
                                    new CiMethodRequestSetting
                                      {
                                        CiType = CiType.Validation, MethodValidity = CiMethodValidity.LineItems
                                      }
                                  };
          var activeRules = new List<CiValidity>();
          frm.Initialize(ciDb, requestSettings, activeRules, activeCiValidities, ciDb2, "","");

          if (frm.ShowDialog() == DialogResult.OK)
          {
            LearningTool.WorkingObject.Instance.MainManager.InitializeCi();
          }
        }
      }
      catch (Exception exception)
      {
        HandleException(exception);
      }
    }

    /// <summary>
    /// Direct cast: null stays null, but an item that is not a LineItemTable would throw
    /// InvalidCastException.
    /// </summary>
    private LineItemTable SelectedLineItemTable => (LineItemTable)lstTables.SelectedItem;


    /// <summary>
    /// Same flow as validation, but for line-item normalization rules.
    /// </summary>
    private void btnNormalizeTable_Click(object sender, EventArgs e)
    {
      try
      {
        LineItemTable table = this.SelectedLineItemTable;
        if (table == null)
        {
          MessageBoxAdapter.Show(this.TranslationService.Translate(TranslationKeys.Keine_Tabelle_ausgewählt,
            "Keine Tabelle ausgewählt"));
          return;
        }

        using (var frm = new frmSimpleCi())
        {
          var ciDb = new CiDbContentContainer { TableId = table.Id, CiType = CiType.Normalization };
          var activeCiValidities = ciDb.GetCheckedCiValidities();
          var ciDb2 = new CiDbContentContainer { TableId = table.Id, CiType = CiType.Normalization };
          var requestSettings = new List<CiMethodRequestSetting>
                                  {
                                    new CiMethodRequestSetting
                                      {
                                        CiType = CiType.Normalization, MethodValidity = CiMethodValidity.LineItems
                                      }
                                  };
          var activeRules = new List<CiValidity>();
          frm.Initialize(ciDb, requestSettings, activeRules, activeCiValidities, ciDb2, "", "");

          if (frm.ShowDialog() == DialogResult.OK)
          {
            LearningTool.WorkingObject.Instance.MainManager.InitializeCi();
          }
        }
      }
      catch (Exception exception)
      {
        HandleException(exception);
      }
    }

    #region contentManagementControl
    /// <summary>
    /// Maps each bar button to its action; unknown values are ignored.
    /// </summary>
    private void contentManagementControl1_MenuButtonClicked(object sender, ContentManagementControl.MenuButtonClickedEventArgs e)
    {
      switch (e.clickedButton)
      {
        case ContentManagementControl.Action.createNew:
          CreateNew();
          break;
        case ContentManagementControl.Action.copy:
          Copy();
          break;
        case ContentManagementControl.Action.save:
          Save();
          break;
        case ContentManagementControl.Action.cancel:
          Cancel();
          break;
        case ContentManagementControl.Action.delete:
          Delete();
          break;
        default:
          break;
      }
    }
    /// <summary>
    /// Inserts a table with a unique default name, reloads and selects it by its new Id.
    /// </summary>
    private void CreateNew()
    {
      try
      {
        LineItemTable table = new LineItemTable();
        string name = TranslationService.Translate(TranslationKeys.Neue_Tabelle, "Neue Tabelle");
        string newName = name;
        // n starts at 1 and the loop increments before use, so the first suffix is (2); with Neue
        // Tabelle and Neue Tabelle (2) loaded the new table is Neue Tabelle (3).
        int n = 1;
        // Uniqueness is checked against the names currently loaded in lstTables.
        while (tableExists(newName))
        {
          n++;
          newName = name + " (" + n.ToString() + ")";
        }
        table.TableName = newName;

        _lineItemService.Insert(table);
        RefreshTableData();

        // select inserted item
        foreach (LineItemTable ltt in lstTables.Items)
        {
          if (ltt.Id == table.Id)
            lstTables.SelectedIndex = lstTables.Items.IndexOf(ltt);
        }
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }

    /// <summary>
    /// Creates a copy of the selected table with a unique name, the same types and copies of its CI
    /// rules, then selects the copy.
    /// </summary>
    private void Copy()
    {
      if (_selected == null) return;

      String name;
      String prefix;

      // The copy marker is a space plus the translated copy word; existing markers are stripped so
      // copies of copies do not pile them up.
      String kopie = " " + TranslationService.Translate(TranslationKeys.Kopie);
      if (!_selected.TableName.Contains(kopie))
        prefix = _selected.TableName;
      else
        prefix = _selected.TableName.Substring(0, _selected.TableName.IndexOf(kopie));

      // Example with the word Kopie: copying Rechnung Kopie (2) gives prefix Rechnung, and the
      // first free name among Rechnung Kopie, Rechnung Kopie (2), Rechnung Kopie (3) is used.
      int n = 1;
      name = prefix + kopie;
      while (tableExists(name))
      {
        n += 1;
        name = prefix + kopie + " (" + n.ToString() + ")";
      } 
      LineItemTable newTable = new LineItemTable();
      newTable.TableName = name;

      newTable.Types = _selected.Types;

      // Inserted first so newTable has an Id for the cloned rules.
      _lineItemService.Insert(newTable);
      InitializeCiSettings(newTable);
      RefreshTableData();

      foreach (LineItemTable ltt in lstTables.Items)
      {
        if (ltt.Id == newTable.Id)
          lstTables.SelectedIndex = lstTables.Items.IndexOf(ltt);
      }

    }

    /// <summary>
    /// Saves the selected table: checks name uniqueness, copies the editors into the table, updates
    /// it, saves its statistic settings and reloads the list.
    /// </summary>
    private void Save()
    {
      try
      {
        LineItemTable table = lstTables.SelectedItem as LineItemTable;
        if (table == null) return;

        // The Id read before collecting is written back before Update, so the update targets the
        // record that was selected.
        Int32 id = table.Id;

        // A duplicate name stops the save before anything is written, including the statistic
        // settings.
        if (!IsNameUnique(table.TableName.Trim()))
        {
          MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Name_existiert_bereits_bitte_anpassen,
            "Der Name, den Sie speichern möchten, existiert bereits. \nBitte ändern Sie den Namen, \noder editieren Sie den vorhandenen Namen."),
                                 TranslationService.Translate(TranslationKeys.Typname_existiert_bereits,
                                                              "Der Typname existiert bereits"), MessageBoxButtons.OK,
                                 MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
          return;
        } 

        table.TableName = table.TableName.Trim();
        txtTableName.Name = table.TableName;

        CollectDataForSaving(table);

        table.Id = id;

        _lineItemService.Update(table);

        // Runs after the table update, reading the reference combos and statistic check box as
        // they are now.
        this.SaveTableStatistic(table.Id);

        // Reloading reselects the table by Id, so the editors show the saved values.
        RefreshTableData();
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }

    /// <summary>
    /// Discards edits by reloading the list from the service and reselecting the same table by Id.
    /// </summary>
    private void Cancel()
    {
      RefreshTableData();
    }

    /// <summary>
    /// Asks for confirmation with No as default, deletes the selected table and then selects the
    /// entry before it.
    /// </summary>
    private void Delete()
    {
      try
      {
        if (lstTables.SelectedItem != null)
        {
          int selectedTableIndex = lstTables.SelectedIndex;
          LineItemTable table = (LineItemTable)lstTables.SelectedItem;

          string message = String.Format(
            TranslationService.Translate(TranslationKeys.Tabelle_löschen_msg, "Sind Sie sicher, dass Sie die Tabelle {0} löschen möchten?"), table.TableName);
          string caption =
            TranslationService.Translate(TranslationKeys.Tabelle_löschen_header, "Tabelle löschen?");

          if (MessageBoxAdapter.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
          {
            _lineItemService.Delete(table);
            RefreshTableData();
            // The deleted table cannot be reselected by RefreshTableData; example: deleting at
            // index 3 selects index 2, and deleting at index 0 sets -1.
            lstTables.SelectedIndex = selectedTableIndex - 1;
          }
        }
        else
          MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Tabelle_auswählen, "Bitte erst eine Tabelle auswählen"), TranslationService.Translate(TranslationKeys.Keine_Tabelle_ausgewählt, "Keine Tabelle ausgewählt"), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
      }
      catch (SqlException ex)
      {
        // Only this error code gets the translated in-use message; every other SQL error goes to
        // HandleException.
        if (ex.ErrorCode == -2146232060)
        {
          //Dieser Wert zeigt Referenzierung auf den Datensatz an 
          MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Tabelle_löschen_fehlgeschlagen, "Löschen ist fehlgeschlagen. Tabelle wird noch verwendet!"), TranslationService.Translate(TranslationKeys.Fehler_beim_Löschen, "Fehler beim Löschen"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }
        else HandleException(ex);
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }

    /// <summary>
    /// Exact, case-sensitive match against the names currently loaded in the list, not against the
    /// database.
    /// </summary>
    private bool tableExists(string tableName)
    {
      return lstTables.Items.Cast<LineItemTable>().Any(table => table.TableName == tableName);
    }
    #endregion

    /// <summary>
    /// Refreshes the button states when the virtual flag changes.
    /// </summary>
    private void cbVirtualTable_CheckedChanged(object sender, System.EventArgs e)
    {
      try
      {
        UpdateCMC();
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }

    /// <summary>
    /// Refreshes the button states when the hide-in-training flag changes.
    /// </summary>
    private void cbDoNotShowInTraining_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        UpdateCMC();
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }
  }
}
