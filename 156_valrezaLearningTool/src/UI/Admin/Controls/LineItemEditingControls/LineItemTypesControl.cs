/*
 * Provides an admin editor for line item types. A list on the left picks a type, and the detail
 * panel shows its name, display-name translations, internal name and a two-sided column picker.
 * Selecting an entry flows through ShowData into InitLineItemColumns. The toolbar routes create,
 * copy, save, cancel and delete to methods that call the line item type service and then reload
 * the list with RefreshLineItemTypeData. Root users see every type and all toolbar actions; other
 * users get only save and cancel, and global types plus some fields are filtered out. Initialize
 * must run before any selection or button, because the service fields stay null until it does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Workflow;
using valreza.FieldDefinitions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Translation;
using valreza.Translation.UI;
using DevExpress.XtraEditors;
using Ninject;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;

namespace valreza.LearningTool.UI.Admin.Controls.LineItemEditingControls
{
  public class LineItemTypesControl : ControlBase
  {
    #region Constructor

    private const bool _canAllwaysSave = true;

    /// <summary>
    /// Null until Initialize resolves them from the IoC kernel, and every load or store in this
    /// control goes through these two services.
    /// </summary>
    private ILineItemTypeService _lineItemTypeService;
    private IFieldService _fieldService;
    /// <summary>
    /// Mirrors the list selection on each SelectedIndexChanged, and Copy reads its source type from
    /// here.
    /// </summary>
    private LineItemType _selected;

    private Panel detailPanel;
    private LabelControl lblName;
    private TextBox txtTypeName;
    private ListBoxControl lstLineItemTypes;
    /// <summary>
    /// The left list holds the fields assigned to the shown type, and the right list holds fields
    /// that could still be added. IsDirty is measured against the snapshot passed to
    /// InitializeOriginalState.
    /// </summary>
    private LeftRightSelectionUserControl selectedLineItemColumns;
    private ContentManagementControl contentManagementControl1;
    private LabelControl internalNameLabelControl;
    private TextBox internalNameTextBox;
    private LabelControl displayNameLabelControl;
    private TranslationTextBox translationTextBox1;
    private SimpleButton defaultOrderButton;
    private System.ComponentModel.IContainer components = null;

    public LineItemTypesControl()
    {
      InitializeComponent();
      // Runtime setup is skipped in design mode and when DebugTools.IsVisualStudio holds, so the
      // form designer can build the control without the kernel or a login.
      if (!DesignMode && !DebugTools.IsVisualStudio)
      {
        internalNameTextBox.AutoCompleteCustomSource.AddRange(InternalNameLineItemTypeMapper.GetAllInternalNames().ToArray());
        var isDebug = DebugTools.IsValrezaPC() || AF.Common.IoC_Kernel.Kernel.Instance.Get<LearningSettings>().IsDebug;
        // The internal name box shows for debug settings or one fixed login name. Initialize later
        // overwrites this visibility with the root check.
        internalNameTextBox.Visible = isDebug || WorkingObject.Instance.Login.User.Name == "valreza";
        internalNameLabelControl.Visible = internalNameTextBox.Visible;
        Translate();
      }
    }

    #endregion

    #region GUI actions

    private void Translate()
    {
      TranslationService.Translate(lblName);
      TranslationService.Translate(displayNameLabelControl);
      TranslationService.Translate(internalNameLabelControl);
      // The picker headings use translation keys, and the German text is the fallback when no
      // translation exists.
      selectedLineItemColumns.LeftLabelText = TranslationService.Translate(TranslationKeys.Zugeordnet, "Zugeordnet");
      selectedLineItemColumns.RightLabelText = TranslationService.Translate(TranslationKeys.Verfügbar, "Verfügbar");
    }

    public void Initialize(WorkingObject workingObject)
    {
      // A null argument is rejected before any setup.
      if (workingObject == null) throw new ArgumentNullException("workingObject");

      if (!DebugTools.IsVisualStudio && !DesignMode)
      {
        _lineItemTypeService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ILineItemTypeService>();
        _fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();

        // The services must already be assigned here. Setting the list's DataSource can raise
        // SelectedIndexChanged, which reaches InitLineItemColumns and the field service.
        RefreshLineItemTypeData();

        var isCurrentUserRoot = CurrentUserHelper.IsCurrentUserRoot;

        // These settings override the debug-based visibility set in the constructor, so only root
        // users see or edit the names.
        txtTypeName.Visible = isCurrentUserRoot;
        lblName.Visible = isCurrentUserRoot;
        internalNameTextBox.Visible = isCurrentUserRoot;
        internalNameLabelControl.Visible = isCurrentUserRoot;

        lstLineItemTypes.DisplayMember = "Name";
        if (isCurrentUserRoot)
        {
          // Root users get the full toolbar, while everyone else can only edit the selected type's
          // columns and display name.
          contentManagementControl1.ViewButtons(ContentManagementControl.Action.createNew |
                                                ContentManagementControl.Action.copy |
                                                ContentManagementControl.Action.delete |
                                                ContentManagementControl.Action.save |
                                                ContentManagementControl.Action.cancel);
        }
        else
        {
          contentManagementControl1.ViewButtons(ContentManagementControl.Action.save | ContentManagementControl.Action.cancel);
        }
        translate2();
      }
    }

    private void translate2()
    {
      TranslationService.Translate(selectedLineItemColumns);
      TranslationService.Translate(selectedLineItemColumns);
    }

    /// <summary>
    /// The list is rebuilt from the service while the selection is restored by Id rather than by
    /// reference, because the reloaded list may hold different objects. For example, if the entry
    /// with Id 7 was selected, the reloaded entry with Id 7 becomes selected again.
    /// </summary>
    private void RefreshLineItemTypeData()
    {
      var currentItem = lstLineItemTypes.SelectedItem as IEntityBase;
      var allLineItemTypes = _lineItemTypeService.GetLineItemTypes().OrderBy(x => x.FullInternalName).ToList();
      var isCurrentUserRoot = CurrentUserHelper.IsCurrentUserRoot;

      if (!isCurrentUserRoot)
      {
        // Non-root users never see global line item types, so they also cannot select, copy or
        // delete them.
        allLineItemTypes = allLineItemTypes.Where(x => !InternalNameLineItemTypeMapper.IsGlobalLineItemType(x.InternalName)).ToList();
      }

      lstLineItemTypes.DataSource = allLineItemTypes;

      if (currentItem != null)
      {
        foreach (IEntityBase t in lstLineItemTypes.Items)
        {
          if (currentItem.Id == t.Id)
            lstLineItemTypes.SelectedItem = t;
        }
      }
      else
      {
        // With no earlier selection the first entry is picked, and an empty list leaves nothing
        // selected.
        if (lstLineItemTypes.Items.Count > 0)
          lstLineItemTypes.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// A null type only clears both lists, which is how ResetLineItemColumns empties the picker.
    /// </summary>
    private void InitLineItemColumns(LineItemType lineItemType)
    {
      try
      {
        // BeginClear and EndClear bracket the rebuild, and the finally block guarantees EndClear
        // even when a service call throws.
        selectedLineItemColumns.BeginClear();

        if (lineItemType != null)
        {
          // Assigned fields go to the left side in the order the service returns them, and that
          // order is what CollectData later saves.
          foreach (Field field in _lineItemTypeService.GetFields(lineItemType.Id))
          {
            selectedLineItemColumns.LeftListBox.Items.Add(field);
          }

          var isCurrentUserRoot = CurrentUserHelper.IsCurrentUserRoot;

          var existingFields = _fieldService.GetFields();
          var selectedProfile = WorkingObject.Instance.ChosenProfile;
          existingFields.FilterFieldsBySelectedTasks(selectedProfile);

          // Fields sort by the Order of their field definition. A field without an internal name
          // or definition gets int.MaxValue and sinks to the end, and ties sort by DisplayName.
          // For example, Order 3 "B", no definition "A" and Order 1 "C" give C, B, A.
          existingFields = existingFields.OrderBy(@field =>
          {
            var fieldDefinition = @field.InternalName == null ? null : FieldDefinitionHelper.GetFieldDefinition(@field.InternalName);
            return fieldDefinition?.Order ?? int.MaxValue;
          }).ThenBy(x => x.DisplayName).ToList();

          // The picker is hidden for global types, although both lists are still filled below.
          selectedLineItemColumns.Visible = !InternalNameLineItemTypeMapper.IsGlobalLineItemType(lineItemType.InternalName);



          // The factual-check setting defaults to true when the profile lacks it. Only an explicit
          // false removes the factual-check fields and their detail and header status fields from
          // the available side.
          if (!selectedProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Task_FactualCheck, true))
          {
            existingFields = existingFields.Where(x =>
              !InternalNameFieldMapper.IsFactualCheckField(x.InternalName) &&
              !InternalNameFieldMapper.IsFactualCheckDetailStatusField(x.InternalName) &&
              !InternalNameFieldMapper.IsFactualCheckHeaderStatusTextField(x.InternalName)).ToList();
          }

          foreach (Field existingField in existingFields)
          {
            // Doctype fields, fields hidden in admin controls, value-list-only fields and
            // header-only fields never become available columns.
            if (existingField.IsDoctypeField ||    //Keine Doktypfelder
                existingField.InternalName.IgnoreInAdminControls() ||   //Keine Felder welche nur im Adminalge nicht angezeigt sein sollen
                existingField.InternalName.IsValueListOnlyField() ||     //Keine Felder welche nur eine ValueListe haben
                existingField.InternalName.IsHeadFieldOnly())     //Felder im Kopf haben auch nichts im Template zu suchen 
            {
              continue;
            }

            // Non-root users lose a further set of fields flagged for them.
            if (!isCurrentUserRoot && existingField.InternalName.IgnoreInAdminControlsForNonValrezaUser())
            {
              continue;
            }

            // Assignment is matched by Id, not by reference, so a field already on the left never
            // also appears on the right.
            bool existingAssignedField = selectedLineItemColumns.LeftListBox.Items.Cast<Field>().Any(assignedField => assignedField.Id == existingField.Id);

            // Even unassigned fields are offered only if the line item type's table line type and
            // the profile's tasks allow them.
            bool fieldIsAvailableForLineItemType = this.FieldIsAvailableForLineItemType(lineItemType, existingField.InternalName, selectedProfile);

            if (!existingAssignedField && fieldIsAvailableForLineItemType)
            {
              selectedLineItemColumns.RightListBox.Items.Add(existingField);
            }
          }

          List<object> leftItems = selectedLineItemColumns.LeftListBox.Items.Cast<object>().ToList();
          List<object> rightItems = selectedLineItemColumns.RightListBox.Items.Cast<object>().ToList();

          // The current contents of both sides become the baseline, so IsDirty stays false until
          // the user moves or reorders a field.
          selectedLineItemColumns.InitializeOriginalState(leftItems, rightItems);
        }
      }
      finally
      {
        selectedLineItemColumns.EndClear();
      }
    }

    /// <returns>true if the field is available for the current line item type and the profile is enabled for
    /// this fields task.</returns>
    private bool FieldIsAvailableForLineItemType(LineItemType lineItemType, string internalNameOfField, Profile profile)
    {
      //Getting table line type for line item type. If line item type is general line items of does not allow a specific
      //table line type, we cannot check if the field is available or not, to we return true
      TableLineType tableLineType =
        TableLineTypeHelper.GetTableLineType(lineItemType.InternalName, "Invoice Line Items");
      // With no table line type derived from the internal name, no definition list exists to
      // restrict the field, so it counts as available.
      if (tableLineType == TableLineType.None)
      {
        return true;
      }

      //If we get some filed definitions for the table line type, we check these line items and check if the current profile is
      //available for these field, because only then the field is available for this line item type

      List<FieldDefinition> fieldDefinitions = FieldDefinitionHelper.GetFieldDefinitionsForTableLineType(tableLineType);
      // The definitions are narrowed to the profile's tasks before the exact, case-sensitive match
      // on the internal name.
      fieldDefinitions = fieldDefinitions.FilterFieldDefinitionsBySelectedTasks(profile);
      return fieldDefinitions.Any(fieldDefinition => fieldDefinition.InternalName == internalNameOfField);
    }

    private void ResetLineItemColumns()
    {
      InitLineItemColumns(null);
    }

    /// <summary>
    /// The type's own stored name is removed once, then the trimmed text is checked against the
    /// rest. With entries "A" and "B" while editing "A", the text "B " trims to "B" and fails,
    /// while "A" passes. If two entries were already both named "A", the second copy remains and
    /// "A" fails.
    /// </summary>
    private bool IsNameUnique(LineItemType lineItemType)
    {
      List<string> typeNames = lstLineItemTypes.Items.Cast<LineItemType>().Select(type => type.Name).ToList();
      typeNames.Remove(lineItemType.Name);

      return !typeNames.Contains(txtTypeName.Text.Trim());
    }

    /// <summary>
    /// The name and internal name are stored trimmed, and Fields is rebuilt from the left side so
    /// the saved column order matches the picker.
    /// </summary>
    private void CollectData(LineItemType lineItemType)
    {
      lineItemType.Name = txtTypeName.Text.Trim();
      lineItemType.InternalName = internalNameTextBox.Text.Trim();

      lineItemType.Fields.Clear();
      foreach (Field field in selectedLineItemColumns.LeftListBox.Items)
      {
        lineItemType.Fields.Add(field.Id, field);
      }
    }

    /// <summary>
    /// The comparison uses the raw text, so a trailing space counts as a change even though saving
    /// trims it. No selection means no changes.
    /// </summary>
    private bool DataChanged(LineItemType type)
    {
      if (type == null) return false;
      if (type.Name != txtTypeName.Text) return true;
      if (type.InternalName != internalNameTextBox.Text) return true;

      if (selectedLineItemColumns.IsDirty) return true;
      return false;
    }

    #endregion

    #region GUI events

    #region Buttons and lists

    private void txtTypeName_TextChanged(object sender, EventArgs e)
    {
      CheckForChanges();
      if (txtTypeName.Text == "") contentManagementControl1.SaveEnabled = true;
    }

    /// <summary>
    /// Save stays enabled whatever the state, and only Cancel depends on whether the name, internal
    /// name or columns differ from the selected type.
    /// </summary>
    private void CheckForChanges()
    {
      bool isDirty = DataChanged((LineItemType)lstLineItemTypes.SelectedItem);
      contentManagementControl1.SaveEnabled = true;
      contentManagementControl1.CancelEnabled = isDirty;
    }

    private void internalNameTextBox_TextChanged(object sender, EventArgs e)
    {
      CheckForChanges();
    }

    private void lstLineItemTypes_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        _selected = lstLineItemTypes.SelectedItem as LineItemType;

        //sonst kommt ein ValidationError der Solltest vor, daher hier anders:

        txtTypeName.Text = "";

        // The dirty handler is detached before the picker reloads, so the rebuild cannot toggle
        // the toolbar mid-load. It is reattached only when a type is shown, and removing it first
        // keeps it from being attached twice.
        selectedLineItemColumns.IsDirtyChanged -= IsDirtyChanged;

        LineItemType type = _selected;
        if (type == null)
        {
          contentManagementControl1.DeleteEnabled = false;
          contentManagementControl1.SaveEnabled = true;
          contentManagementControl1.CancelEnabled = false;
          ResetLineItemColumns();
        }
        else
        {
          // Id -1 marks an entry not yet stored, which cannot be deleted.
          contentManagementControl1.DeleteEnabled = type.Id != -1;
          ShowData(type);

          selectedLineItemColumns.IsDirtyChanged += IsDirtyChanged;
        }
      }
      catch (Exception ex)
      {
        // Errors are passed to the base class handler rather than escaping the event.
        HandleException(ex);
      }
    }

    /// <summary>
    /// Setting the text boxes raises their TextChanged handlers, which recompute the toolbar state
    /// before the columns load.
    /// </summary>
    private void ShowData(LineItemType lineItemType)
    {
      txtTypeName.Text = lineItemType.Name;
      translationTextBox1.DisplayNameTranslationContainer = lineItemType.DisplayNameTranslationContainer;
      internalNameTextBox.Text = lineItemType.InternalName;

      InitLineItemColumns(lineItemType);
    }

    #endregion

    /// <summary>
    /// Raised by the picker whenever its contents move away from or back to the baseline. Cancel
    /// follows that state.
    /// </summary>
    private void IsDirtyChanged(object sender, EventArgs eventArgs)
    {
      bool isDirty = selectedLineItemColumns.IsDirty;
      contentManagementControl1.SaveEnabled = true;
      contentManagementControl1.CancelEnabled = isDirty;
    }

    #endregion

    #region Control Management

    /// <summary>
    /// The refresh action is accepted but does nothing.
    /// </summary>
    private void contentManagementControl1_MenuButtonClicked(object sender, ContentManagementControl.MenuButtonClickedEventArgs e)
    {
      switch (e.clickedButton)
      {
        case ContentManagementControl.Action.createNew:
          {
            CreateNew();
            break;
          }
        case ContentManagementControl.Action.copy:
          {
            Copy();
            break;
          }
        case ContentManagementControl.Action.save:
          {
            SaveChanges();
            break;
          }
        case ContentManagementControl.Action.cancel:
          {
            Cancel();
            break;
          }
        case ContentManagementControl.Action.delete:
          {
            Delete();
            break;
          }
        case ContentManagementControl.Action.refresh:
          {
            break;
          }
      }
    }

    private void CreateNew()
    {
      try
      {
        string feldnameTranslated = TranslationService.Translate(TranslationKeys.Neuer_Zeilentyp, "Neuer Zeilentyp");
        var lineItemType = new LineItemType();
        string feldname = feldnameTranslated;

        int x = 1;
        // The translated base name gets the first free suffix. If the base name and the base name
        // with " (2)" both exist, the new type receives " (3)".
        while (lineItemExists(feldname))
        {
          x++;
          feldname = feldnameTranslated + " (" + x + ")";
        }

        lineItemType.Name = feldname;
        lineItemType.InternalName = "Data";      //Default Wert muss auf Data gesetzt sein

        // The selection loop below matches reloaded entries against lineItemType.Id after this
        // Insert.
        _lineItemTypeService.Insert(lineItemType);

        RefreshLineItemTypeData();

        foreach (LineItemType type in lstLineItemTypes.Items)
        {
          if (type.Id == lineItemType.Id)
            lstLineItemTypes.SelectedIndex = lstLineItemTypes.Items.IndexOf(type);
        }
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }

    private void Copy()
    {
      if (_selected == null) return;

      string feldname;
      string originalName = _selected.Name;
      string sCopy = " " + TranslationService.Translate(TranslationKeys.Kopie);
      string firstPartName;
      // Any existing copy suffix is cut off first, so copies of copies do not stack suffixes. If
      // sCopy were " Copy", then "Lines Copy (2)" yields base "Lines" and tries "Lines Copy", then
      // "Lines Copy (2)", and so on.
      if (!originalName.Contains(sCopy))
        firstPartName = originalName;
      else
        firstPartName = originalName.Substring(0, originalName.IndexOf(sCopy));
      int x = 1;
      feldname = firstPartName + sCopy;
      while (lineItemExists(feldname))
      {
        x++;
        feldname = firstPartName + sCopy + " (" + x + ")";
      }

      var newLineItemType = new LineItemType();
      newLineItemType.Name = feldname;
      newLineItemType.InternalName = "Data";      //Default Wert muss auf Data gesetzt sein

      // The columns come from the stored type, not from the picker, so unsaved column edits are
      // not copied.
      List<Field> fields = _lineItemTypeService.GetFields(_selected.Id);
      foreach (Field field in fields)
      {
        newLineItemType.Fields.Add(field.Id, field);
      }

      _lineItemTypeService.Insert(newLineItemType);

      RefreshLineItemTypeData();

      foreach (LineItemType type in lstLineItemTypes.Items)
      {
        if (type.Id == newLineItemType.Id)
          lstLineItemTypes.SelectedIndex = lstLineItemTypes.Items.IndexOf(type);
      }
    }

    private void SaveChanges()
    {
      try
      {
        //immer von aussen holen, da die Kinder weiter gereicht werden müssen

        var lineItemType = lstLineItemTypes.SelectedItem as LineItemType;
        if (lineItemType == null) return;
        int id = lineItemType.Id;

        // A name clash only shows a message, and nothing is written.
        if (!IsNameUnique(lineItemType))
        {
          string question = TranslationService.Translate(TranslationKeys.Name_existiert_bereits_bitte_anpassen, "Der Name, den Sie speichern möchten, existiert bereits. \nBitte ändern Sie den Namen, \noder editieren Sie den vorhandenen Namen.");
          string messageHeader = TranslationService.Translate(TranslationKeys.Typname_nicht_gültig, "Der Typname ist nicht gültig");
          MessageBoxAdapter.Show(question, messageHeader, MessageBoxButtons.OK, MessageBoxIcon.Information);
          return;
        }

        lineItemType.Name = txtTypeName.Text.Trim();
        // Display-name translations are taken from the translation box, while CollectData supplies
        // the names and columns.
        lineItemType.DisplayNameTranslationContainer = translationTextBox1.DisplayNameTranslationContainer;
        CollectData(lineItemType);

        lineItemType.Id = id;
        _lineItemTypeService.Update(lineItemType);

        // The reload restores the saved entry's selection by Id.
        RefreshLineItemTypeData();
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }

    private void Cancel()
    {
      // Edits are discarded by reloading from the service. The same Id stays selected, so its
      // stored state is shown again.
      RefreshLineItemTypeData();
    }

    private void Delete()
    {
      try
      {
        string question = "";
        string messageHeader = "";
        if (lstLineItemTypes.SelectedItem == null)
        {
          question = TranslationService.Translate(TranslationKeys.Tabelle_auswählen, "Bitte erst eine Tabelle auswählen");
          messageHeader = TranslationService.Translate(TranslationKeys.Keine_Tabelle_ausgewählt, "Keine Tabelle ausgewählt");
          MessageBoxAdapter.Show(question, messageHeader, MessageBoxButtons.OK, MessageBoxIcon.Information);
          return;
        }

        var lineItemType = (LineItemType)lstLineItemTypes.SelectedItem;
        int index = lstLineItemTypes.SelectedIndex;

        question = string.Format(TranslationService.Translate(TranslationKeys.Zellentypen_löschen_msg, "Sind Sie sicher, dass Sie den Typen {0} löschen möchten?"), lineItemType.Name);
        messageHeader = TranslationService.Translate(TranslationKeys.Zellentypen_löschen_header, "Typ löschen?");
        // No is the default button, so pressing Enter does not delete.
        if (MessageBoxAdapter.Show(question, messageHeader, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
        {
          _lineItemTypeService.Delete(lineItemType);

          RefreshLineItemTypeData();

          // The entry above the deleted one is selected next.
          lstLineItemTypes.SelectedIndex = index - 1;
        }
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }

    #endregion

    #region Helper

    /// <summary>
    /// The check is an exact, case-sensitive match against the visible list only. For non-root
    /// users, names of hidden global types are not checked.
    /// </summary>
    private bool lineItemExists(string feldname)
    {
      foreach (LineItemType type in lstLineItemTypes.Items)
      {
        if (type.Name == feldname) return true;
      }
      return false;
    }

    #endregion

    private void defaultOrderButton_Click(object sender, EventArgs e)
    {
      try
      {
        // The current edits are saved first, so the reordering works on the stored assignment
        // rather than losing picker changes.
        SaveChanges();

        var lineItemType = lstLineItemTypes.SelectedItem as LineItemType;
        // Only stored types are reordered: no selection or an Id below 1 stops here.
        if (lineItemType == null || lineItemType.Id < 1) return;  // nur vorhandene ändern, nicht die Leerzeile
        lineItemType.Fields.Clear();

        // Sorting by internal name first gives TableFieldSorter a fixed input order, whatever the
        // picker order was.
        var allCols = selectedLineItemColumns.LeftListBox.Items.Cast<Field>().OrderBy(x => x.InternalName).ToList();
        IList<Field> allColsSorted = new TableFieldSorter().Sort(allCols);     
        foreach (Field field in allColsSorted)
        {
          lineItemType.Fields.Add(field.Id, field);
        }
        _lineItemTypeService.Update(lineItemType);
        
        // The picker is redisplayed from the reordered type, which also resets its dirty baseline.
        ShowData(lineItemType);
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }

    #region Component Designer generated code

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Docking follows the Add order at the end, where the last-added control docks first. The list
    /// takes the full left edge, the toolbar docks across the top of the remaining width, and the
    /// detail panel fills the rest.
    /// </summary>
    private void InitializeComponent()
    {
      contentManagementControl1 = new ContentManagementControl();
      detailPanel = new Panel();
      displayNameLabelControl = new LabelControl();
      translationTextBox1 = new TranslationTextBox();
      internalNameLabelControl = new LabelControl();
      internalNameTextBox = new TextBox();
      selectedLineItemColumns = new LeftRightSelectionUserControl();
      lblName = new LabelControl();
      txtTypeName = new TextBox();
      lstLineItemTypes = new ListBoxControl();
      defaultOrderButton = new SimpleButton();
      detailPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)lstLineItemTypes).BeginInit();
      SuspendLayout();
      // 
      // contentManagementControl1
      // 
      contentManagementControl1.CancelEnabled = true;
      contentManagementControl1.CopyEnabled = true;
      contentManagementControl1.DeleteEnabled = true;
      contentManagementControl1.Dock = DockStyle.Top;
      contentManagementControl1.Location = new System.Drawing.Point(162, 0);
      contentManagementControl1.MinimumSize = new System.Drawing.Size(150, 30);
      contentManagementControl1.Name = "contentManagementControl1";
      contentManagementControl1.NewEnabled = true;
      contentManagementControl1.ObjectName = "";
      contentManagementControl1.SaveEnabled = true;
      contentManagementControl1.Size = new System.Drawing.Size(626, 30);
      contentManagementControl1.TabIndex = 37;
      contentManagementControl1.MenuButtonClicked += new ContentManagementControl.MenuButtonClickedEventHandler(contentManagementControl1_MenuButtonClicked);
      // 
      // detailPanel
      // 
      detailPanel.Controls.Add(displayNameLabelControl);
      detailPanel.Controls.Add(translationTextBox1);
      detailPanel.Controls.Add(internalNameLabelControl);
      detailPanel.Controls.Add(internalNameTextBox);
      detailPanel.Controls.Add(selectedLineItemColumns);
      detailPanel.Controls.Add(lblName);
      detailPanel.Controls.Add(txtTypeName);
      detailPanel.Dock = DockStyle.Fill;
      detailPanel.Location = new System.Drawing.Point(162, 30);
      detailPanel.Name = "detailPanel";
      detailPanel.Size = new System.Drawing.Size(626, 504);
      detailPanel.TabIndex = 36;
      detailPanel.Text = "Zeilentyp";
      // 
      // displayNameLabelControl
      // 
      displayNameLabelControl.Location = new System.Drawing.Point(9, 33);
      displayNameLabelControl.Name = "displayNameLabelControl";
      displayNameLabelControl.Size = new System.Drawing.Size(68, 13);
      displayNameLabelControl.TabIndex = 43;
      displayNameLabelControl.Text = "Anzeigename:";
      // 
      // translationTextBox1
      // 
      translationTextBox1.HideTwoLetterLanguageLabel = true;
      translationTextBox1.Location = new System.Drawing.Point(93, 29);
      translationTextBox1.Margin = new Padding(0);
      translationTextBox1.MaximumSize = new System.Drawing.Size(800, 21);
      translationTextBox1.MinimumSize = new System.Drawing.Size(90, 21);
      translationTextBox1.Name = "translationTextBox1";
      translationTextBox1.Size = new System.Drawing.Size(220, 21);
      translationTextBox1.TabIndex = 42;
      // 
      // internalNameLabelControl
      // 
      internalNameLabelControl.Location = new System.Drawing.Point(319, 9);
      internalNameLabelControl.Name = "internalNameLabelControl";
      internalNameLabelControl.Size = new System.Drawing.Size(69, 13);
      internalNameLabelControl.TabIndex = 41;
      internalNameLabelControl.Text = "InternalName:";
      // 
      // internalNameTextBox
      // 
      internalNameTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      internalNameTextBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
      internalNameTextBox.Location = new System.Drawing.Point(394, 6);
      internalNameTextBox.MaxLength = 100;
      internalNameTextBox.Name = "internalNameTextBox";
      internalNameTextBox.Size = new System.Drawing.Size(220, 20);
      internalNameTextBox.TabIndex = 40;
      internalNameTextBox.TextChanged += new EventHandler(internalNameTextBox_TextChanged);
      // 
      // selectedLineItemColumns
      // 
      selectedLineItemColumns.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      selectedLineItemColumns.AutoSize = true;
      selectedLineItemColumns.IsDirty = false;
      selectedLineItemColumns.LeftLabelText = "Zugeordnet";
      selectedLineItemColumns.Location = new System.Drawing.Point(6, 53);
      selectedLineItemColumns.Name = "selectedLineItemColumns";
      selectedLineItemColumns.Prefix = null;
      selectedLineItemColumns.RightLabelText = "Verfügbar";
      selectedLineItemColumns.Size = new System.Drawing.Size(616, 445);
      selectedLineItemColumns.SortingEnabled = true;
      selectedLineItemColumns.TabIndex = 39;
      // 
      // lblName
      // 
      lblName.Location = new System.Drawing.Point(9, 9);
      lblName.Name = "lblName";
      lblName.Size = new System.Drawing.Size(31, 13);
      lblName.TabIndex = 35;
      lblName.Text = "Name:";
      // 
      // txtTypeName
      // 
      txtTypeName.Location = new System.Drawing.Point(93, 6);
      txtTypeName.MaxLength = 100;
      txtTypeName.Name = "txtTypeName";
      txtTypeName.Size = new System.Drawing.Size(220, 20);
      txtTypeName.TabIndex = 34;
      txtTypeName.TextChanged += new EventHandler(txtTypeName_TextChanged);
      // 
      // lstLineItemTypes
      // 
      lstLineItemTypes.Cursor = Cursors.Default;
      lstLineItemTypes.Dock = DockStyle.Left;
      lstLineItemTypes.Location = new System.Drawing.Point(0, 0);
      lstLineItemTypes.Name = "lstLineItemTypes";
      lstLineItemTypes.Size = new System.Drawing.Size(162, 534);
      lstLineItemTypes.SortOrder = SortOrder.Ascending;
      lstLineItemTypes.TabIndex = 32;
      lstLineItemTypes.SelectedIndexChanged += new EventHandler(lstLineItemTypes_SelectedIndexChanged);
      // 
      // defaultOrderButton
      // 
      defaultOrderButton.Location = new System.Drawing.Point(324, 3);
      defaultOrderButton.Name = "defaultOrderButton";
      defaultOrderButton.Size = new System.Drawing.Size(87, 25);
      defaultOrderButton.TabIndex = 38;
      defaultOrderButton.Text = "Std. Reihenfolge";
      defaultOrderButton.Click += new EventHandler(defaultOrderButton_Click);
      // 
      // LineItemTypesControl
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(defaultOrderButton);
      Controls.Add(detailPanel);
      Controls.Add(contentManagementControl1);
      Controls.Add(lstLineItemTypes);
      Name = "LineItemTypesControl";
      Size = new System.Drawing.Size(788, 534);
      detailPanel.ResumeLayout(false);
      detailPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)lstLineItemTypes).EndInit();
      ResumeLayout(false);
    }

    #endregion
  }
}
