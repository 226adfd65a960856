/*
 * Edits one ValueListColumnDescription through a panel of text boxes, drop-downs and check boxes.
 * Initialize copies a description into the controls while events are switched off, and keeps that
 * same object. The change handlers then write single edits straight back into it. UiToObject
 * copies the whole UI state into it in one pass. All of these share _columnDescription,
 * _valueListType and the _eventController gate, so Initialize must run before any handler fires or
 * UiToObject is called. The delete label raises CloseButtonClicked for the owner to act on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.Translation.Domain;
using valreza.Translation.Service;
using Ninject;

namespace valreza.CompletionV2.WinForm.Controls
{
  public partial class ColumnDescriptionControl : ControlBase
  {
    /// <summary>
    /// Raised by OnCloseButtonClicked when the delete label is clicked; the event args carry an
    /// empty string and null.
    /// </summary>
    public event CloseButtonClickedEventHandler CloseButtonClicked;

    /// <summary>
    /// Returns the object handed to Initialize, which the handlers and UiToObject change in place;
    /// it is null until Initialize runs.
    /// </summary>
    public ValueListColumnDescription ColumnDescription
    {
      get { return _columnDescription; }
    }

    /// <summary>
    /// Gate shared by Initialize and the change handlers. While events are disabled, the handlers
    /// return early, so filling the controls from code neither writes back into the description nor
    /// prompts the user.
    /// </summary>
    private readonly IEventController _eventController;
    private ValueListColumnDescription _columnDescription = null;
    /// <summary>
    /// Decides where the column name comes from: the column picker for Column, the free-text box
    /// for any other value. Set in Initialize.
    /// </summary>
    private Learning.Domain.ValueObjects.Recognition.ValueListType.Value _valueListType;
    /// <summary>
    /// Column name as it was when Initialize ran; txtInternalColumnName_TextChanged puts it back
    /// into the text box when the user declines the rename prompt.
    /// </summary>
    private string _previousColumnName;
    /// <summary>
    /// Set after the first accepted edit of the internal column name, so later edits are not
    /// confirmed again; nothing in this class resets it.
    /// </summary>
    private bool _columnNameChanged = false;

    public ColumnDescriptionControl()
    {
      // Created before InitializeComponent, so the field is set before any designer-wired handler
      // can read it.
      _eventController = new EventController(this, "");
      InitializeComponent();
      
      // Marking the wheel event as handled keeps the mouse wheel from changing the selection of
      // these two drop-down lists.
      cbType.MouseWheel += ComboBox_MouseWheel;
      cbFieldtypes.MouseWheel += ComboBox_MouseWheel;

      // Translation and auto-complete need runtime services, so they are skipped in the designer
      // and when DebugTools reports Visual Studio. The three reference-field boxes share one list
      // of internal names as suggestions.
      if(!DesignMode && !DebugTools.IsVisualStudio)
      {
        Translate();
				var columnNames = CaptureThis.Common.Recognition.InternalNameFieldMapper.GetAllInternalNames();
				txtTargetField.SetAutoCompleteSource(columnNames);
				txtfilterFieldName.SetAutoCompleteSource(columnNames);
				txtLinkedField.SetAutoCompleteSource(columnNames);
			}
    }

    private static readonly ILog _log = LogManager.GetLogger(typeof(ColumnDescriptionControl));

    private void ComboBox_MouseWheel(object sender, MouseEventArgs e)
    {
      // Only HandledMouseEventArgs carries a Handled flag; other MouseEventArgs are left
      // untouched.
      var handledMouseEventArgs = e as HandledMouseEventArgs;

      if(handledMouseEventArgs != null)
      {
        handledMouseEventArgs.Handled = true;
      }
    }

    private void Translate()
    {
      // Resolves the translation service from the IoC kernel and translates the captions of the
      // labels and check boxes in place.
      var ts = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
      ts.Translate(displaynameLabel);
      ts.Translate(lblType);
      ts.Translate(internalColumnNameLabel);
      ts.Translate(showValueInTextCheckBox);
      ts.Translate(showInSearchCheckBox);
      ts.Translate(ignoreCaseCheckBox);
      ts.Translate(lblFieldtype);
      ts.Translate(chkUseForRecognition);
      ts.Translate(useForExportCheckbox);
      ts.Translate(useForGroupCheckbox);
      ts.Translate(includeNullValueInSearchCheckbox);
      ts.Translate(lblTargetField);
			ts.Translate(lblSourceField);
			ts.Translate(toolTip1.ToString(), toolTip1.ToolTipTitle);
    }

    /// <summary>
    /// Hands the connection and table name to the column picker; nothing else in this class uses
    /// them.
    /// </summary>
    public void InitializeConnection(System.Data.IDbConnection connection, string tableName)
    {
      columnSelectControl1.Connection = connection;
      columnSelectControl1.TableName = tableName;
    }

    /// <summary>
    /// Copies every control into the description and does nothing before Initialize.
    /// ShowInAdminConfig is set to true on every call.
    /// </summary>
    public void UiToObject()
    {
      if(_columnDescription != null)
      {
        _columnDescription.IgnoreCase = ignoreCaseCheckBox.Checked;
        _columnDescription.ShowInAdminConfig = true;

				// A name ending in "Text" whose "Unit"→"Level" variant the mapper accepts gets
				// ShowValueInText false, whatever the box says. For example, "OrgUnitText" is
				// checked as "OrgLevelText". The test reads the column name stored before the
				// update below.
				if(_columnDescription != null && !string.IsNullOrWhiteSpace(_columnDescription.ColumnName) && _columnDescription.ColumnName.EndsWith("Text") && CaptureThis.Common.Recognition.InternalNameFieldMapper.IsCompanyOrganizationvalreZaField(_columnDescription.ColumnName.Replace("Unit", "Level")))
				{
					_columnDescription.ShowValueInText = false;
				}
				else
				{
          _columnDescription.ShowValueInText = showValueInTextCheckBox.Checked;
				}

        _columnDescription.DisplayForSearch = showInSearchCheckBox.Checked;
        _columnDescription.WriteToExport = useForExportCheckbox.Checked;
        _columnDescription.UseForGroup = useForGroupCheckbox.Checked;
        _columnDescription.IncludeNullValueInSearch = includeNullValueInSearchCheckbox.Checked;
        _columnDescription.ReferenceTargetFieldName = txtTargetField.Text.Trim();
        _columnDescription.ReferenceSourceFieldName = txtfilterFieldName.Text.Trim();
        _columnDescription.LinkedInternalNameOfField = txtLinkedField.Text.Trim();

        // Column mode reads the name from the picker, any other mode from the free-text box; both
        // are trimmed.
        if(_valueListType == Learning.Domain.ValueObjects.Recognition.ValueListType.Value.Column)
        {
          _columnDescription.ColumnName = columnSelectControl1.Text.Trim();
        }
        else
        {
          _columnDescription.ColumnName = txtInternalColumnName.Text.Trim();
        }

        // The check box allows the grayed state (AllowGrayed in the designer), so its CheckState
        // is converted rather than Checked.
        _columnDescription.UseForColumnValueForRecognition = chkUseForRecognition.CheckState.ToBoolean();        
        _columnDescription.DisplayNameTranslationContainer = displaynameTextBox.DisplayNameTranslationContainer;

        // SetValueListColumnType stores the cbType selection and updates field-type visibility.
        // The id list is then rebuilt with at most one id, that of the selected FieldType, and
        // stays empty when nothing is selected.
        _columnDescription.FieldTypeIds.Clear();
        SetValueListColumnType();

        _columnDescription.FieldTypeIds.Clear();
        var fieldType = cbFieldtypes.SelectedItem as FieldType;

        if(fieldType != null)
        {
          _columnDescription.FieldTypeIds.Add(fieldType.Id);
        }
      }
    }

    /// <summary>
    /// Loads a description into the controls. Events stay disabled for the whole body, so nothing
    /// is written back and no prompt appears. The finally re-enables them even after an exception
    /// has gone to HandleException. The type list is refilled on every call.
    /// </summary>
    public void Initialize(ValueListColumnDescription columnDescription, Learning.Domain.ValueObjects.Recognition.ValueListType.Value valueListType)
    {
      try
      {
        _eventController.DisableEvents();

        cbType.BeginUpdate();
        cbType.Items.Clear();
        cbType.Items.AddRange(ValueListColumnTypeContainer.GetValueTypes().ToArray());
        cbType.EndUpdate();

        _valueListType = valueListType;

        // Column mode shows the picker; other modes show the free-text name box and its label
        // instead.
        bool columnMode = _valueListType == Learning.Domain.ValueObjects.Recognition.ValueListType.Value.Column;
        columnSelectControl1.Visible = columnMode;
        txtInternalColumnName.Visible = !columnMode;
        internalColumnNameLabel.Visible = !columnMode;
        // Stored before the box is filled, so a declined rename can revert to it.
        _previousColumnName = columnDescription.ColumnName;
        _columnDescription = columnDescription;

        if(columnMode)
        {
          columnSelectControl1.Text = columnDescription.ColumnName;
        }
        else
        {
          this.txtInternalColumnName.Text = columnDescription.ColumnName;

          // Only the root user can edit an existing non-blank name; with a blank name the box
          // keeps its current Enabled state.
          if(!string.IsNullOrWhiteSpace(columnDescription.ColumnName))
          {
            this.txtInternalColumnName.Enabled = CurrentUserHelper.IsCurrentUserRoot;
          }
        }

        displaynameTextBox.DisplayNameTranslationContainer = columnDescription.DisplayNameTranslationContainer;
        // Fills in missing translations of the display name from the default language.
        TranslateDisplayName();

        // If the stored type is not in the list, cbType stays unselected after the Clear above.
        SelectValueListColumnType(_columnDescription.ValueListColumnType);

        ignoreCaseCheckBox.Checked = columnDescription.IgnoreCase;

				// Same name rule as in UiToObject; here the box is also disabled. This method does
				// not re-enable it for other names.
				if(_columnDescription != null && !string.IsNullOrWhiteSpace(_columnDescription.ColumnName) && _columnDescription.ColumnName.EndsWith("Text") && CaptureThis.Common.Recognition.InternalNameFieldMapper.IsCompanyOrganizationvalreZaField(_columnDescription.ColumnName.Replace("Unit", "Level")))
				{
					showValueInTextCheckBox.Checked = false;
					showValueInTextCheckBox.Enabled = false;
				}
				else
				{
          showValueInTextCheckBox.Checked = columnDescription.ShowValueInText;
				}
        
        showInSearchCheckBox.Checked = columnDescription.DisplayForSearch;
        useForExportCheckbox.Checked = columnDescription.WriteToExport;
        useForGroupCheckbox.Checked = columnDescription.UseForGroup;
        includeNullValueInSearchCheckbox.Checked = columnDescription.IncludeNullValueInSearch;
        txtTargetField.Text = columnDescription.ReferenceTargetFieldName;
        txtfilterFieldName.Text = columnDescription.ReferenceSourceFieldName;
        txtLinkedField.Text = columnDescription.LinkedInternalNameOfField;
        chkUseForRecognition.CheckState = columnDescription.UseForColumnValueForRecognition.ToCheckState();

        var fieldTypeService = IoC_Kernel.Kernel.Instance.Get<IFieldTypeService>();
        // Field types are listed sorted by Name.
        var fieldTypes = fieldTypeService.GetFieldtypes().OrderBy(c => c.Name).ToArray();
        cbFieldtypes.BeginUpdate();
        cbFieldtypes.Items.Clear();
        cbFieldtypes.Items.AddRange(fieldTypes);
        cbFieldtypes.EndUpdate();

        // Fallback choice: the first type whose InternalName is "TextText" or "Text".
        var defaultFieldType = fieldTypes.FirstOrDefault(c => c.InternalName == "TextText" || c.InternalName == "Text");

        // Selects the first listed type, in name order, whose Id is among the stored ids; when
        // several ids are stored, only one is shown.
        if(columnDescription.FieldTypeIds.Any())
        {
          foreach(object item in cbFieldtypes.Items)
          {
            var fieldType = item as FieldType;

            if(fieldType != null && columnDescription.FieldTypeIds.Contains(fieldType.Id))
            {
              cbFieldtypes.SelectedItem = item;
              break;
            }
          }
        }

        // Selection order: a stored id, else the Text default, else the first type by name; with
        // no field types nothing is selected. Because events are off, this choice reaches
        // FieldTypeIds only through UiToObject or a later user change.
        if(cbFieldtypes.SelectedItem == null && defaultFieldType != null)
        {
          cbFieldtypes.SelectedItem = defaultFieldType;
        }
        else if(cbFieldtypes.SelectedItem == null && fieldTypes.Any())
        {
          cbFieldtypes.SelectedItem = fieldTypes.FirstOrDefault();
        }
        
        // Shows or hides the field-type drop-down for the loaded column type.
        SetVisibilityOfFieldType();
      }
      catch(Exception ex)
      {
        base.HandleException(ex, false);
      }
      finally
      {
        _eventController.EnableEvents();
      }
    }

    /// <summary>
    /// For each available language other than the default, translates the default text, passing it
    /// as the fallback. The result is stored only if it contains neither the "[xx]" marker for that
    /// language nor the default text. For example, with default "Kunde", a result of "Customer" is
    /// stored, while "[en]Kunde" is skipped.
    /// </summary>
    private void TranslateDisplayName()
    {
      int defaultLCID = TranslationSession.Instance.Default_LCID;

      var otherLCIDs = from x in TranslationSession.Instance.Available_LCIDs
                       where x != defaultLCID
                       select x;

      var displayNameTranslationContainer = displaynameTextBox.DisplayNameTranslationContainer;
      DisplayNameTranslationContainerEntry entryDefault = displayNameTranslationContainer.GetEntry(defaultLCID);

      foreach(int otherLCID in otherLCIDs)
      {
        var entryOther = displayNameTranslationContainer.GetEntry(otherLCID);

        // An entry that differs from the default and has no bracket counts as already translated
        // and is kept.
        if(!entryOther.Text.Equals(entryDefault.Text) && !entryOther.Text.Any(x=>x=='[' || x==']'))
        {
          continue;
        }

        var culture = new System.Globalization.CultureInfo(otherLCID);
        string translatedText = base.TranslationService.Translate(entryDefault.Text, culture, entryDefault.Text);

        if(translatedText.Contains("[" + culture.TwoLetterISOLanguageName + "]") || translatedText.Contains(entryDefault.Text))
        {
          continue;
        }

        displayNameTranslationContainer.SetText(otherLCID, translatedText);
        // Assigns the container back to the text box after each change.
        displaynameTextBox.DisplayNameTranslationContainer = displayNameTranslationContainer;
      }
    }

		/// <summary>
		/// Searches cbType linearly for a matching ValueType; when none matches, the selection is
		/// left as it is.
		/// </summary>
		private void SelectValueListColumnType(ValueListColumnType valueListColumnType)
    {
      int indexToSelect = -1;

      for(int i = 0; i < cbType.Items.Count; i++)
      {
        var container = cbType.Items[i] as ValueListColumnTypeContainer;

        if(container != null && container.ValueType == valueListColumnType)
        {
          indexToSelect = i;
          break;
        }
      }

      if(indexToSelect >= 0)
        cbType.SelectedIndex = indexToSelect;
    }

    /// <summary>
    /// Raises CloseButtonClicked only when there is a subscriber; the control does not remove
    /// itself.
    /// </summary>
    public virtual void OnCloseButtonClicked()
    {
      if(CloseButtonClicked != null)
      {
        CloseButtonClicked(this, new CloseButtonClickedEventArgs(string.Empty, null));
      }
    }

    private void lblDel_Click(object sender, EventArgs e)
    {
      try
      {
        OnCloseButtonClicked();
      }
      catch(Exception ex)
      {
        base.HandleException(ex, false);
      }
    }

    /// <summary>
    /// Column mode only: stores the picked name and copies it into an empty display name. It
    /// dereferences _columnDescription, so it needs Initialize first.
    /// </summary>
    private void columnSelectControl1_ColumnSelected(object sender, EventArgs e)
    {
      try
      {
        if(!_eventController.AreEventsEnabled)
          return;

        if(_valueListType == Learning.Domain.ValueObjects.Recognition.ValueListType.Value.Column)
        {
          _columnDescription.ColumnName = columnSelectControl1.Text.Trim();

          if(string.IsNullOrEmpty(displaynameTextBox.Text))
          {
            displaynameTextBox.Text = columnSelectControl1.Text.Trim();
          }
        }
      }
      catch(Exception ex)
      {
        HandleException(ex, false);
      }
    }

    private void cbType_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        if(!_eventController.AreEventsEnabled)
          return;

        SetValueListColumnType();
      }
      catch(Exception ex)
      {
        HandleException(ex, false);
      }
    }

    /// <summary>
    /// Writes the cbType selection into the description and updates field-type visibility; a
    /// selection that is not a container is only logged.
    /// </summary>
    private void SetValueListColumnType()
    {
      var containter = cbType.SelectedItem as ValueListColumnTypeContainer;

      if(containter != null)
      {
        _columnDescription.ValueListColumnType = containter.ValueType;
        SetVisibilityOfFieldType();
      }
      else
      {
        _log.WarnFormat("ValueListColumnTypeContainer konnte nicht gesetzt werden: {0}", cbType.SelectedItem);
      }
    }

    private void SetVisibilityOfFieldType()
    {
      // Only FormValue and FormValueGenericNameGroup show the field-type list and its label; every
      // other type hides both without clearing FieldTypeIds.
      switch(_columnDescription.ValueListColumnType)
      {
        case ValueListColumnType.FormValue:
        case ValueListColumnType.FormValueGenericNameGroup:
          cbFieldtypes.Visible = true;
          lblFieldtype.Visible = true;
          break;
        default:
          cbFieldtypes.Visible = false;
          lblFieldtype.Visible = false;
          break;
      }
    }

    private void displaynameTextBox_TextChanged(object sender, EventArgs e)
    {
      if(!_eventController.AreEventsEnabled)
        return;
      // Copies the translation container back into the description on each edit.
      _columnDescription.DisplayNameTranslationContainer = displaynameTextBox.DisplayNameTranslationContainer;

    }

    /// <summary>
    /// Free-text mode only. The first edit of a non-blank stored name asks for confirmation. On No,
    /// the name from Initialize is restored with events off, so this handler does not run again for
    /// that change. After Yes, or when the stored name is blank, edits go straight to the
    /// description.
    /// </summary>
    private void txtInternalColumnName_TextChanged(object sender, EventArgs e)
    {
      if(!_eventController.AreEventsEnabled)
        return;
     
      if(_valueListType == Learning.Domain.ValueObjects.Recognition.ValueListType.Value.Column)
      {
        return;
      }

      if(!_columnNameChanged && !string.IsNullOrWhiteSpace(_columnDescription.ColumnName))
      {
        var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
        var userDecision = MessageBoxAdapter.Show(translationService.Translate(TranslationKeys.Spaltennamen_anpassen_Frage, "Wollen die den Spalten Namen wirklich anpassen? Hierdurch gehen die aktuellen Werte verloren!"), translationService.Translate(TranslationKeys.Achtung, "Achtung!"), MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

        if(userDecision != DialogResult.Yes)
        {
          try
          {
            _eventController.DisableEvents();

            txtInternalColumnName.Text = _previousColumnName?.Trim();
          }
          finally
          {
            _eventController.EnableEvents();
          }

          return;
        }
      }

      _columnNameChanged = true;
      _columnDescription.ColumnName = txtInternalColumnName.Text.Trim();
    }

    /// <summary>
    /// Replaces the stored ids with the one newly selected type; a selection that is not a
    /// FieldType changes nothing.
    /// </summary>
    private void cbFieldtypes_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        if(!_eventController.AreEventsEnabled)
          return;

        var fieldType = cbFieldtypes.SelectedItem as FieldType;

        if(fieldType != null)
        {
          _columnDescription.FieldTypeIds.Clear();
          _columnDescription.FieldTypeIds.Add(fieldType.Id);
        }
      }
      catch(Exception ex)
      {
        HandleException(ex, false);
      }
    }

    private void lblType_Click(object sender, EventArgs e)
    {

    }
  }
}
