/*
 * Lets a user browse, create, copy, edit, cancel, delete and save recognition field definitions.
 * The field list sits on the left and the selected field's settings on the right. Initialize loads
 * field types and fields from the services, filters them by profile, tasks and user rights, and
 * fills the list with clones. Selecting an item sets SelectedField, and LoadFieldData pushes its
 * values into the editors, whose event handlers write straight back into SelectedField; edits stay
 * in memory until Save validates the names and field types, persists the field in one unit of work
 * and then updates the doctype display settings. The _saving and _isProcessingFieldChanges flags
 * keep list selection events from reloading the editors during a save or delete, and snapshots
 * taken at load time let Save detect changed display names and statistic settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Workflow;
using valreza.CompletionV2.WinForm.Controls.ValueLists;
using valreza.FieldDefinitions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Formats;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.WinForms.Lookups.V2;
using valreza.LearningTool.LineItems.Normalization;
using valreza.LearningTool.UI.CI;
using valreza.LearningTool.UI.CI.Format;
using valreza.Translation;
using valreza.Translation.Domain;
using Ninject;
using InputBox = valreza.AF.Presentation.InputBox;

namespace valreza.LearningTool.UI.Admin.Controls.FieldEditingControls
{
    public partial class UcFieldConfig : ControlBaseWithServices
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(UcFieldConfig));

        #region Constants

        /// <summary>
        /// Controls for choosing the value search mode. SetControlVisibility shows and enables them
        /// together, or hides and disables them together. ValueVisibilityCheck drives this from
        /// IsValueOnDocument, and the decisions checkbox handler drives it from the virtual
        /// checkbox.
        /// </summary>
        private readonly List<Control> _nonVirtualControls;
        /// <summary>
        /// Internal names of the fields that may take an import table. CanChooseImportTable tests
        /// membership with an exact, case-sensitive Contains. Only these fields show the import
        /// table combo, and only their value lists are replaced when a table is picked.
        /// </summary>
        private readonly List<string> _importTableTargetFieldNames;
        /// <summary>
        /// Internal names of the fields whose first value list FillImportTables offers as an import
        /// table, in this order.
        /// </summary>
        private readonly List<string> _importTableSourceFieldNames;

        #endregion

        #region Fields

        /// <summary>
        /// Copy of the selected field's display name translations, taken in LoadFieldData and again
        /// after each save. DisplayNameChanged compares the live container against it to decide
        /// whether the doctype display settings receive the new name.
        /// </summary>
        private DisplayNameTranslationContainer _displayNameTranslationContainerBeforeChange;
        /// <summary>
        /// Tooltip that carries the translated help texts of the info icons, set up in SetTooltips.
        /// It is separate from the designer's toolTip, which ShowFieldDevData uses.
        /// </summary>
        private ToolTip _defaultTooltip;

        #endregion

        // for locking the flow
        private bool _isProcessingFieldChanges = false;
        /// <summary>
        /// Set inside SaveField's unit of work and cleared in Save's finally block. While it is
        /// true, the list selection handler does nothing, so a selection change raised during a
        /// save does not reload the editors.
        /// </summary>
        private bool _saving = false;
        /// <summary>
        /// Upper bound used by FieldnameIsTooLong: an internal name of 100 characters passes, and
        /// one of 101 fails.
        /// </summary>
        private const int MaxFieldNameLength = 100;

        #region Properties

        private bool _valueListInitialized;
        /// <summary>
        /// Value of IgnoreForStatistic when the field was loaded or last saved.
        /// ChangeStatisticForAllSuppliers acts only when the field's current value differs from it.
        /// </summary>
        private bool _isIgnoredForStatistic;
        /// <summary>
        /// Created only outside the designer. The Ctrl+F handler uses it to find the next matching
        /// list entry.
        /// </summary>
        private readonly ListSearchHelper _listSearchHelper;
        /// <summary>
        /// The field being edited, normally the list item currently selected, or null. Event
        /// handlers write into it directly, and the list shows the same object, so in-memory edits
        /// are visible there before any save.
        /// </summary>
        public Learning.Domain.Entities.Recognition.Field SelectedField { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the designer controls. Outside the Visual Studio designer it then sets tooltips,
        /// the content management bar, icons, value type items, translations and the role-dependent
        /// buttons. The control lists and grouping actions are set up in every case, so they exist
        /// even in design mode.
        /// </summary>
        public UcFieldConfig()
        {
            InitializeComponent();
            if (DesignMode == false && DebugTools.IsVisualStudio == false)
            {
                SetTooltips();
                _cmcMain.Initialize(TranslationService.Translate(valreza.Translation.TranslationKeys.Feld, "Feld"));
                _cmcMain.MenuButtonClicked += CmcMainMenuButtonClicked;
                SetFormStateEditDefault();
            }

            _nonVirtualControls = new List<Control>
            {
                valueSearchSelectionPanel, _lblFullSearchDescriptor1, _lblFullSearchDescriptor2,
                _lblFullTextSearchInfo, _rbNoFullTextSearch, _rbValueSearch, _lblFullSearchDescriptor4,
                _lblInFieldSearchInfo, _rbInFieldSearch
            };

            _importTableTargetFieldNames = new List<string>
            {
                "DepartmentAtReceiver", "ContactAtReceiver", "WorkflowAccessGroup", "WorkflowStep1User",
                "WorkflowStep2User", "WorkflowStep3User", "WorkflowStep4User", "WorkflowStep5User",
                "JalretorWorkflowStep1User", "JalretorWorkflowStep2User", "JalretorWorkflowStep3User"
            };

            _importTableSourceFieldNames = new List<string>
            {
                "CompanyOrganizationvalreZa4", "CompanyOrganizationvalreZa5", "CompanyOrganizationvalreZa6",
                "CompanyOrganizationvalreZa7",
            };

            // Filled before the role-dependent setup, so the grouping combo already has items when
            // later field loads look up an action by its text.
            InitGroupingActions();
            if (DesignMode == false && DebugTools.IsVisualStudio == false)
            {
                // Icons come from the current layout container when it provides them. Otherwise
                // every info label falls back to the embedded resource icon.
                var layoutContainer = LayoutContainer.CurrentLayoutContainer;

                if (layoutContainer.ArrowMoveLeftIcon != null)
                {
                    _btnAddFieldtype.BackgroundImage = layoutContainer.ArrowMoveLeftIcon;
                }

                if (layoutContainer.ArrowMoveRightIcon != null)
                {
                    _btnRemoveFieldtype.BackgroundImage = layoutContainer.ArrowMoveRightIcon;
                }

                if (layoutContainer.InfoIconSmall != null)
                {
                    // One chained assignment gives all info labels the same image, so a new info
                    // label needs adding to both chains.
                    _lblFullTextKeywordSearchInfo.Image =
                        _lblFullTextSearchInfo.Image =
                            _lblInFieldSearchInfo.Image =
                                _lblVirtualInfo.Image =
                                    _lblIgnoreInStatisticIcon.Image =
                                        infoIsGroupingField.Image =
                                            infoGroupingAction.Image =
                                                infoDoNotShowInTraining.Image =
                                                    _lblCustomSettingsInfo.Image =
                                                        _lblCanBeMultilineInfo.Image =
                                                            layoutContainer.InfoIconSmall;
                }
                else
                {
                    _lblFullTextKeywordSearchInfo.Image =
                        _lblFullTextSearchInfo.Image =
                            _lblInFieldSearchInfo.Image =
                                _lblVirtualInfo.Image =
                                    _lblIgnoreInStatisticIcon.Image =
                                        infoIsGroupingField.Image =
                                            infoGroupingAction.Image =
                                                infoDoNotShowInTraining.Image =
                                                    _lblCustomSettingsInfo.Image =
                                                        _lblCanBeMultilineInfo.Image =
                                                            Properties.Resources._109_AllAnnotations_Info_16x16_72;
                }

                // Each value type's display name is translated in place before the type becomes a
                // combo item. LoadFieldData later matches these items by their ValueType value, so
                // the translated text does not affect selection.
                var fieldValueTypes = FieldValueType.GetValueTypes();
                foreach (var valueType in fieldValueTypes)
                {
                    valueType.DisplayName = TranslationService.Translate(valueType.DisplayName, valueType.DisplayName);
                    _cbType.Items.Add(valueType);
                }

                Translate();

                // Root users get the full button set, an editable internal name and, on developer
                // PCs, the field id label. Other users can only save and cancel, see the internal
                // name read-only, and do not see the value search panel or its heading.
                var isValreza = CurrentUserHelper.IsCurrentUserRoot;
                // Keeps the designer's enabled state but forces it off for non-root users.
                // SetEntryControlAvailabilityByFieldCount and LoadFieldData recompute it later for
                // each field.
                _cbType.Enabled = isValreza && _cbType.Enabled;
                if (isValreza)
                {
                    // The Action flags are combined bitwise, so each flag listed here adds one
                    // visible button to the bar.
                    _cmcMain.ViewButtons((ContentManagementControl.Action)(
                                             ContentManagementControl.Action.createNew |
                                             ContentManagementControl.Action.save |
                                             ContentManagementControl.Action.copy |
                                             ContentManagementControl.Action.cancel |
                                             ContentManagementControl.Action.delete));

                    lblFieldId.Visible = DebugTools.IsDeveloperPC();
                    txtInternalFieldName.Visible = true;
                    txtInternalFieldName.ReadOnly = false;
                    cbShowOnlyUsedFields.Visible = true;
                    // Setting Checked to true runs the designer-wired CheckedChanged handler,
                    // which calls Initialize. The list therefore loads showing only the fields
                    // used in the profile.
                    cbShowOnlyUsedFields.Checked = true;
                }
                else
                {
                    _cmcMain.ViewButtons((ContentManagementControl.Action)(
                                             ContentManagementControl.Action.save |
                                             ContentManagementControl.Action.cancel));
                    txtInternalFieldName.Visible = true;
                    txtInternalFieldName.ReadOnly = true;
                    lblFieldId.Visible = false;
                    valueSearchSelectionPanel.Visible = false;
                    _lblValueDescriptor.Visible = false;
                    cbShowOnlyUsedFields.Visible = true;
                    cbShowOnlyUsedFields.Checked = true;
                }

                // The format test button appears only for root users on a developer PC, and the
                // default formats button only for root or admin accounts.
                _btnTestValue.Visible = isValreza && DebugTools.IsDeveloperPC();
                defaultFormatsButton.Visible = CurrentUserHelper.IsCurrentUserRootOrAdminAccount;

                _listSearchHelper =
                    new ListSearchHelper("?");

                // Applies the shared default look to the designer tooltip that carries developer
                // field info.
                ToolTipLayoutUpdater.SetDefaultLayout(toolTip);
            }
        }

        #endregion

        /// <summary>
        /// Adds every GroupingAction enum value as an item, in declaration order, between
        /// BeginUpdate and EndUpdate so the combo repaints once. SaveField parses the selected
        /// item's text back into the enum, and LoadFieldData finds items by the enum's name, so
        /// item texts must stay equal to the enum names.
        /// </summary>
        private void InitGroupingActions()
        {
            cboxGroupingAction.BeginUpdate();
            cboxGroupingAction.Items.Clear();
            foreach (GroupingAction item in Enum.GetValues(typeof(GroupingAction)))
            {
                cboxGroupingAction.Items.Add(item);
            }

            cboxGroupingAction.EndUpdate();
        }

        /// <summary>
        /// Translates labels, buttons and info labels through the translation service and sets the
        /// texts that come from explicit keys. It then realigns the max length label, whose width
        /// may have changed with its text.
        /// </summary>
        private void Translate()
        {
            TranslationService.Translate(lblCustomSettings);
            TranslationService.Translate(lblDoNotShowInTraining);
            TranslationService.Translate(lblGroupingAction);
            TranslationService.Translate(lblIsGroupingField);
            TranslationService.Translate(_lblCanBeMultilineInfo);
            TranslationService.Translate(_lblCustomSettingsInfo);
            TranslationService.Translate(_lblCustomSettingsInfo);
            TranslationService.Translate(_lblFullSearchDescriptor1);
            TranslationService.Translate(_lblFullSearchDescriptor2);
            TranslationService.Translate(_lblFullSearchDescriptor3);
            TranslationService.Translate(_lblFullSearchDescriptor4);
            TranslationService.Translate(_lblFullTextKeywordSearchInfo);
            TranslationService.Translate(_lblFullTextSearchInfo);
            TranslationService.Translate(_lblIgnoreInStatisticIcon);
            TranslationService.Translate(_lblInFieldSearchInfo);
            TranslationService.Translate(_lblValueDescriptor);
            TranslationService.Translate(_lblValueDivider4Search);
            TranslationService.Translate(_lblVirtualInfo);
            TranslationService.Translate(_lblValueDivider4FieldType);
            TranslationService.Translate(assignedFieldtypesLabel);
            TranslationService.Translate(isVirtualFieldCaptionLabel);
            TranslationService.Translate(multilineLabel);
            TranslationService.Translate(baselabel3);
            TranslationService.Translate(maxFieldLengthlabel);
            TranslationService.Translate(btnChooseInTextSearchFields);
            TranslationService.Translate(_btnNormalisation);
            TranslationService.Translate(_btnAddFieldtype);
            TranslationService.Translate(lblDisplayName);

            lblMandatoryField.Text = TranslationService.Translate(TranslationKeys.Pflichtfeld);
            cbShowOnlyUsedFields.Text = TranslationService.Translate(TranslationKeys.NurVerwendeteFelder);
            lblIsActive.Text = TranslationService.Translate(TranslationKeys.Aktiv);
            lblUseForRecognition.Text = TranslationService.Translate(TranslationKeys.UseForRecognition);
            lblImportTable.Text = TranslationService.Translate(TranslationKeys.ImportTable) + ":";
            lblInternalName.Text = TranslationService.Translate(TranslationKeys.Interner_Name) + ":";

            // Right-aligns the auto-sized label to the text box with a 6 pixel gap. For example, a
            // box at X 801 and a label 116 wide give X = 801 - 6 - 116 = 679.
            var x = this.maxFieldLengthTextBox.Location.X - 6 - this.maxFieldLengthlabel.Width;
            this.maxFieldLengthlabel.Location = new Point(x, this.maxFieldLengthlabel.Location.Y);
            lblDisplayFormat.Text = TranslationService.Translate(TranslationKeys.Anzeigeformat);
            lblExportFormat.Text = TranslationService.Translate(TranslationKeys.Exportformat);
            defaultFormatsButton.Text = TranslationService.Translate(TranslationKeys.StandardformateSetzen);
        }

        /// <summary>
        /// Sets Visible and Enabled to the same value, so a hidden control is also not reachable by
        /// keyboard.
        /// </summary>
        private void SetControlVisibility(IEnumerable<Control> controls, bool visibility)
        {
            foreach (var ctrl in controls)
            {
                ctrl.Visible = visibility;
                ctrl.Enabled = visibility;
            }
        }
        
        /// <summary>
        /// Creates the info tooltip and attaches one translated text to each info icon. Where an
        /// icon explains two cases, the two texts are joined by a line break.
        /// </summary>
        private void SetTooltips()
        {
            _defaultTooltip = ToolTipFactory.CreateWithDefaultLayout();

            _defaultTooltip.SetToolTip(_lblFullTextSearchInfo,
                TranslationService.Translate(TranslationKeys.Info_Formatsuche) +
                Environment.NewLine +
                TranslationService.Translate(TranslationKeys.Info_Training_nicht_notwendig));

            _defaultTooltip.SetToolTip(_lblFullTextKeywordSearchInfo,
                TranslationService.Translate(TranslationKeys.Info_Feld_trainieren));

            _defaultTooltip.SetToolTip(_lblVirtualInfo,
                TranslationService.Translate(TranslationKeys.Info_Feld_als_Lookup) +
                Environment.NewLine +
                TranslationService.Translate(TranslationKeys.Info_keine_erkennung_und_training));

            _defaultTooltip.SetToolTip(_lblIgnoreInStatisticIcon,
                    TranslationService.Translate(TranslationKeys.Info_Feld_Statistik_ignorieren));

            _defaultTooltip.SetToolTip(_lblCustomSettingsInfo,
                TranslationService.Translate(TranslationKeys.Info_Feld_benutzerdefiniert));

            _defaultTooltip.SetToolTip(_lblCanBeMultilineInfo,
                TranslationService.Translate(TranslationKeys.Info_Feld_mehrzeilig));

            var infoHide = TranslationService.Translate(TranslationKeys.Info_Feld_im_Training_nicht_anzeigen);
            var infoShow = TranslationService.Translate(TranslationKeys.Info_Feld_im_Training_anzeigen);
            var info = infoHide + Environment.NewLine + infoShow;
            _defaultTooltip.SetToolTip(infoDoNotShowInTraining,
                info);

            _defaultTooltip.SetToolTip(infoGroupingAction,
                TranslationService.Translate(TranslationKeys.Info_Gruppiertes_Feld));

            _defaultTooltip.SetToolTip(infoIsGroupingField,
                TranslationService.Translate(TranslationKeys.Info_Gruppiertes_Feld_aktivierung));

            _defaultTooltip.SetToolTip(infoUseForRecognition,
                TranslationService.Translate(TranslationKeys.Info_Field_UseForRecognition));

            _defaultTooltip.SetToolTip(infoImportTable,
                TranslationService.Translate(TranslationKeys.Info_Field_ImportTable));
        }
        
        /// <summary>
        /// Normal browsing state. Every action except cancel is available, the list is usable, and
        /// the internal name box is disabled.
        /// </summary>
        private void SetFormStateEditDefault()
        {
            _cmcMain.CancelEnabled = false;
            _cmcMain.SaveEnabled = true;
            _cmcMain.CopyEnabled = true;
            _cmcMain.DeleteEnabled = true;
            _cmcMain.NewEnabled = true;
            _lstFields.Enabled = true;

            txtInternalFieldName.Enabled = false;
        }
        
        /// <summary>
        /// State while an unsaved new or copied field is edited. Only save and cancel are offered,
        /// and the list is locked so the user cannot leave the unsaved field. The internal name box
        /// becomes editable and offers name suggestions.
        /// </summary>
        private void SetFormStateEditNewField()
        {
            _cmcMain.CancelEnabled = true;
            _cmcMain.SaveEnabled = true;
            _cmcMain.CopyEnabled = false;
            _cmcMain.DeleteEnabled = false;
            _cmcMain.NewEnabled = false;
            _lstFields.Enabled = false;

            txtInternalFieldName.Enabled = true;
            SetInternalFieldNamesForAutoCompleteSource();
        }
        
        /// <summary>
        /// Reloads everything. forceRefresh is passed to both caches, fields are filtered, extra
        /// position fields may be added, the combos and lists are refilled, and the first field is
        /// selected. The default of true makes every call from the show-only-used checkbox refresh
        /// the caches.
        /// </summary>
        public void Initialize(bool forceRefresh = true)
        {
            SetFormStateEditDefault();

            var fieldTypeService = IoC_Kernel.Kernel.Instance.Get<IFieldTypeService>();
            fieldTypeService.InitCache(forceRefresh);
            var fieldTypes = fieldTypeService.GetFieldtypes();

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            fieldService.InitCache(forceRefresh);
            var fields = fieldService.GetFields();

            // remember for future use
            var profile = WorkingObject.Instance.ChosenProfile;

            List<Learning.Domain.Entities.Recognition.Field> filteredFields = null;
            // With the box checked, fields come from the profile's recognition setup and are then
            // narrowed to the selected tasks. With it unchecked, all fields are narrowed to the
            // tasks only.
            if (cbShowOnlyUsedFields.Checked)
            {
                // in Erkennung verwendete Felder, nach Aufgaben gefiltert
                var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                var filteredByProfile = profileService.GetRelevantFieldsAndColumnsForProfile(profile);
                filteredFields = filteredByProfile.FilterFieldsBySelectedTasks(profile);
                
                // Root users get a consistency warning listing the profile fields that the task
                // filter dropped.
                if (CurrentUserHelper.IsCurrentUserRoot)
                {
                    CheckFilteredFieldsTaskVsProfile(filteredFields, filteredByProfile);
                }
            }
            else
            {
                // abhängig von genutzten Aufgaben gefiltert
                filteredFields = fields.FilterFieldsBySelectedTasks(profile);
            }

            // Removes fields that must never appear in admin controls. This runs before the extra
            // fields below are added, and FillFields applies the same check again on its own path.
            filteredFields = filteredFields.Where(x => !x.InternalName.IgnoreInAdminControls()).ToList();

            // When the factual check task is on, each enabled position type adds its data field by
            // internal name from the full field list, even if the filters above left it out.
            // Missing settings count as true. Any exception is logged, and loading goes on without
            // these fields.
            try
            {
                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Task_FactualCheck, true))
                {
                    if (profile.GetCustomSettingValue(
                            ProfileCustomSettingConstants.FactualCheckOrderpositionsEnabled,
                            true))
                        AddFieldIfNotExists(filteredFields, fields, "OrderPositionData");
                    if (profile.GetCustomSettingValue(
                            ProfileCustomSettingConstants.FactualCheckDeliverypositionsEnabled,
                            true))
                        AddFieldIfNotExists(filteredFields, fields, "DeliveryPositionData");
                    if (profile.GetCustomSettingValue(
                            ProfileCustomSettingConstants.FactualCheckArticlesEnabled,
                            true))
                        AddFieldIfNotExists(filteredFields, fields, "ArticleReferenceData");
                    if (profile.GetCustomSettingValue(
                            ProfileCustomSettingConstants.FactualCheckJobpositionsEnabled,
                            true))
                        AddFieldIfNotExists(filteredFields, fields, "JobPositionData");
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }

            // Import tables must exist before the selection below runs LoadFieldData, which picks
            // an import table from this combo.
            FillImportTables();
            FillFieldtypes(fieldTypes);
            FillFields(filteredFields);
            
            // Select first Field in list
            if (_lstFields.Items.Count > 0)
            {
                // Setting the index raises SelectedIndexChanged, whose handler sets SelectedField
                // and loads its data. The availability check below relies on SelectedField being
                // set whenever the list is not empty.
                _lstFields.SelectedIndex = 0;
            }

            SetEntryControlAvailabilityByFieldCount();

            if (DesignMode == false && DebugTools.IsVisualStudio == false)
            {
                _btnNormalisation.Visible = true;
            }
        }

        /// <summary>
        /// Warns when the profile uses fields that the task filter removed. Only the counts are
        /// compared: with 12 profile fields and 10 left after filtering, the 2 whose Id is missing
        /// from the filtered list are named. When both counts match, nothing is reported. The text
        /// is logged and, on a developer PC, also shown; errors go to HandleException.
        /// </summary>
        private void CheckFilteredFieldsTaskVsProfile(
            List<Learning.Domain.Entities.Recognition.Field> filteredByTaskOrProfile,
            List<Learning.Domain.Entities.Recognition.Field> fieldsUsedInProfile)
        {
            try
            {
                if (filteredByTaskOrProfile.Count != fieldsUsedInProfile.Count)
                {
                    var fieldIds = filteredByTaskOrProfile.Select(x => x.Id).ToArray();
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("Es sind Felder auf dem Profil aktiv welche nicht zu den angewendeten Aufgaben passen:");
                    // Collects the profile fields whose Id does not occur in the filtered list;
                    // these are the names the warning lists.
                    var profileFields = fieldsUsedInProfile.Where(x => !fieldIds.Contains(x.Id)).ToArray();
                    foreach (var profileField in profileFields)
                    {
                        sb.AppendLine($"{profileField.DisplayName} ({profileField.InternalName})");
                    }

                    var log = sb.ToString();
                    Log.Warn(log);

                    if (DebugTools.IsDeveloperPC())
                    {
                        MessageBoxAdapter.Show(log, null, MessageBoxButtons.OK);
                    }
                }
            }
            catch (Exception e)
            {
                HandleException(e);
            }
        }

        /// <summary>
        /// Adds the field with the given internal name from allFields to fields, unless a field
        /// with the same Id is already there. A name not found in allFields changes nothing.
        /// </summary>
        private static void AddFieldIfNotExists(
            List<Learning.Domain.Entities.Recognition.Field> fields,
            List<Learning.Domain.Entities.Recognition.Field> allFields,
            string internalNameFieldMapper)
        {
            var field = allFields.FirstOrDefault(x => x.InternalName == internalNameFieldMapper);
            if (field != null)
            {
                if (fields.All(x => x.Id != field.Id))
                {
                    fields.Add(field);
                }
            }
        }

        /// <summary>
        /// Suggests internal names that the mapper knows but no stored field uses yet. For example,
        /// mapper names {A, B, C} with stored names {B} leave A and C as suggestions. The source is
        /// cleared first, so repeated new-field sessions do not pile up entries.
        /// </summary>
        private void SetInternalFieldNamesForAutoCompleteSource()
        {
            var allInternalNames = InternalNameFieldMapper.GetAllInternalNames();   // fields where we need InternalNameFieldMapper -> e.g.: OrderPositionData
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            // (all) fields in db e.g.: C0001, C0002,...
            var existingFieldInternalNames = fieldService.GetAllFieldInternalNames();

            // Remove all existing names
            foreach (var name in existingFieldInternalNames)
            {
                allInternalNames.Remove(name);
            }

            // create Custom source
            txtInternalFieldName.AutoCompleteCustomSource.Clear();
            txtInternalFieldName.AutoCompleteCustomSource.AddRange(allInternalNames.ToArray());
        }

        /// <summary>
        /// Replaces the possible field types with the given list; a null list leaves it empty.
        /// LoadFieldData refills this list for each field.
        /// </summary>
        private void FillFieldtypes(List<FieldType> fieldTypes)
        {
            _lbPossibleFieldtypes.Items.Clear();

            if (fieldTypes != null)
            {
                _lbPossibleFieldtypes.Items.AddRange(fieldTypes.ToArray());
            }
        }

        /// <summary>
        /// Sorts fields by the order in their field definition. Fields without an internal name or
        /// definition get int.MaxValue and go last, where OrderBy keeps their input order. It then
        /// drops doctype fields, applies the visibility rules below, and fills the list with clones
        /// inside one begin/end update pair.
        /// </summary>
        private void FillFields(IEnumerable<Learning.Domain.Entities.Recognition.Field> fields)
        {
            _lstFields.BeginUpdate();
            var clonedListFields = new List<Learning.Domain.Entities.Recognition.Field>();
            // Debug trace lines are written only on a developer PC with a debugger attached.
            var isDebugging = DebugTools.IsDeveloperPC() && Debugger.IsAttached;
            var isValrezaUserWithDeveloperOptions = CurrentUserHelper.IsCurrentUserValreza &&
                                                    WorkingObject.Instance.ChosenProfile.GetCustomSettingValue(
                                                        ProfileCustomSettingConstants.SHOW_DEVELOPER_FEATURES, false);

            if (fields != null)
            {
                foreach (var field in fields
                             .OrderBy(
                                 @field => (@field.InternalName != null
                                               ? FieldDefinitionHelper.GetFieldDefinition(@field.InternalName)?.Order
                                               : null) ??
                                           int.MaxValue))
                {
                    if (field.IsDoctypeField)
                        continue;

                    // Get field definition
                    var fieldDefinition = FieldDefinitionHelper.GetFieldDefinition(field.InternalName);
                    // and decide which fields should be visible in the list
                    if (fieldDefinition != null && !isValrezaUserWithDeveloperOptions)
                    {
                        // A field with a definition is shown exactly when the definition marks it
                        // configurable. The name-based rules in the else branch apply to fields
                        // without a definition, and to every field when the user has developer
                        // options on.
                        if (!fieldDefinition.Configurable)
                        {
                            if (isDebugging) DebugCTTools.WriteLine4Debug($"Hide {field.InternalName} by FieldDefinition.Configurable=false");
                            continue;
                        }

                        if (isDebugging) DebugCTTools.WriteLine4Debug($"Show {field.InternalName} by FieldDefinition.Configurable=true");
                    }
                    else
                    {
                        // This check runs again here because Initialize adds the factual-check
                        // fields after its own filter.
                        if (field.InternalName.IgnoreInAdminControls())
                        {
                            if (isDebugging) DebugCTTools.WriteLine4Debug($"Hide {field.InternalName} by IgnoreInAdminControls");
                            continue;
                        }

                        // Non-root users additionally lose the fields hidden from them and the
                        // fields that would be read-only for them.
                        if (!CurrentUserHelper.IsCurrentUserRoot)
                        {
                            if (field.InternalName.IgnoreInAdminControlsForNonValrezaUser())
                            {
                                if (isDebugging) DebugCTTools.WriteLine4Debug($"Hide {field.InternalName} by IgnoreInAdminControlsForNonValrezaUser");
                                continue;
                            }

                            if (field.InternalName.IsReadonlyForNonValrezaUser())
                            {
                                if (isDebugging) DebugCTTools.WriteLine4Debug($"Hide {field.InternalName} by IsReadonlyForNonValrezaUser");
                                continue;
                            }
                        }
                    }

                    // The list holds these clones. SelectedField and all editor handlers work on
                    // the list items.
                    var clonedField = (Learning.Domain.Entities.Recognition.Field)field.Clone();
                    clonedListFields.Add(clonedField);
                }
            }

            // Filling list is pretty slow -> disable frequent cleaning and filling
            _lstFields.Items.BeginUpdate();
            _lstFields.Items.Clear();
            foreach (var item in clonedListFields)
            {
                _lstFields.Items.Add(item);
            }

            _lstFields.Items.EndUpdate();
            // Reactivate filling
            _lstFields.EndUpdate();
        }

        /// <summary>
        /// Combo item that pairs a display name with a value list. Equality and the hash code use
        /// only the value list's Id, and ToString returns the display name the combo shows. Both
        /// constructor arguments must be non-null.
        /// </summary>
        public class ImportTable : IEquatable<ImportTable>
        {
            public ImportTable(string displayName, IValueList valueList)
            {
                this.DisplayName = displayName ?? throw new ArgumentNullException(nameof(displayName));
                this.ValueList = valueList ?? throw new ArgumentNullException(nameof(valueList));
            }

            public string DisplayName { get; }
            public IValueList ValueList { get; }

            public bool Equals(ImportTable other)
            {
                return other != null && this.ValueList.Id == other.ValueList.Id;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as ImportTable);
            }

            public override int GetHashCode()
            {
                return this.ValueList.Id.GetHashCode();
            }

            public override string ToString()
            {
                return this.DisplayName;
            }
        }

        /// <summary>
        /// Rebuilds the import table combo from the source fields. Each source field that is a
        /// value list contributes its first value list under a translated name; the others are only
        /// logged. An exception stops the loop and goes to HandleException, keeping the entries
        /// added so far.
        /// </summary>
        private void FillImportTables()
        {
            try
            {
                this._cbImportTable.Items.Clear();
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var companyOrganizationvalreZa = TranslationService.Translate(TranslationKeys.CompanyOrganizationvalreZa);
                foreach (var fieldName in _importTableSourceFieldNames)
                {
                    // Example: "CompanyOrganizationvalreZa5" with a translation "Level" becomes
                    // "Level 5".
                    var displayName = fieldName.Replace("CompanyOrganizationvalreZa", companyOrganizationvalreZa + " ");
                    var field = fieldService.GetFieldByInternalName(fieldName);
                    if (field.IsValueList)
                    {
                        // Only the first value list of the source field is offered, so
                        // LoadFieldData and the import table handler compare against that one
                        // list.
                        var importTable = new ImportTable(displayName, field.ValueLists[0]);
                        this._cbImportTable.Items.Add(importTable);
                    }
                    else
                    {
                        Log.Warn($"{field.DisplayName} ({field.InternalName}) ist keine Werteliste");
                    }
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Compares against the Name of every list item, not the InternalName. Copy uses it to find
        /// a free name.
        /// </summary>
        private bool FieldNameExists(string feldname)
        {
            return _lstFields.Items.Cast<Learning.Domain.Entities.Recognition.Field>().Any(field => field.Name == feldname);
        }

        /// <summary>
        /// Same check on InternalName, used by Copy for the internal name.
        /// </summary>
        private bool InternalFieldNameExists(string internalFieldname)
        {
            return _lstFields.Items.Cast<Learning.Domain.Entities.Recognition.Field>().Any(field => field.InternalName == internalFieldname);
        }

        /// <summary>
        /// Enables the editors only when the list has at least one field. The type combo also needs
        /// a root user or an internal name starting with UserDefined. For non-root users with a
        /// non-empty list this reads SelectedField, so a field must already be selected.
        /// </summary>
        private void SetEntryControlAvailabilityByFieldCount()
        {
            var itemcount = _lstFields.Items.Count;
            bool fieldsSelected = itemcount > 0;

            ttbDisplayName.Enabled = fieldsSelected;
            _cbType.Enabled = fieldsSelected &&
                              (CurrentUserHelper.IsCurrentUserRoot ||
                               SelectedField.InternalName.StartsWith("UserDefined"));

            _rbNoFullTextSearch.Enabled = fieldsSelected;
            _lblFullSearchDescriptor1.Enabled = fieldsSelected;

            _rbValueSearch.Enabled = fieldsSelected;
            _lblFullSearchDescriptor2.Enabled = fieldsSelected;

            _rbKeywordSearch.Enabled = fieldsSelected;
            _lblFullSearchDescriptor3.Enabled = fieldsSelected;

            _lbPossibleFieldtypes.Enabled = fieldsSelected;
            _lbChosenFieldtypes.Enabled = fieldsSelected;
            _btnAddFieldtype.Enabled = fieldsSelected;
            _btnRemoveFieldtype.Enabled = fieldsSelected;
            btnConfigValueList.Enabled = fieldsSelected;
            _chkIsVirtual.Enabled = fieldsSelected;
            _lblValueDescriptor.Enabled = fieldsSelected;
            _lblValueDivider4Search.Enabled = fieldsSelected;
        }

        /// <summary>
        /// Dispatches the content management bar's buttons to their actions. Refresh is accepted
        /// and ignored.
        /// </summary>
        private void CmcMainMenuButtonClicked(object sender, ContentManagementControl.MenuButtonClickedEventArgs e)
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
                case ContentManagementControl.Action.refresh:
                    break;
            }
        }

        /// <summary>
        /// Asks for confirmation, with No as the default, deletes a stored field through the
        /// service and removes the item from the list. _isProcessingFieldChanges blocks the
        /// selection handler while the list changes, so the next selection is loaded here by hand.
        /// The control stays disabled throughout and is re-enabled with the flag cleared at the
        /// end, whether or not the deletion worked.
        /// </summary>
        private void Delete()
        {
            Enabled = false;
            _isProcessingFieldChanges = true;

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            SetFormStateEditDefault();
            if (SelectedField != null)
            {
                var msg =
                    string.Format(TranslationService.Translate(valreza.Translation.TranslationKeys.Feld_löschen_frage),
                        SelectedField.Name);
                var title = TranslationService.Translate(valreza.Translation.TranslationKeys.Feld_löschen);
                var res = MessageBoxAdapter.Show(msg, title,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2);

                if (res == DialogResult.Yes)
                {
                    try
                    {
                        // Only fields with a positive Id exist in storage. New or copied fields
                        // carry -1 and are only removed from the list.
                        if (SelectedField.Id > 0)
                        {
                            fieldService.DeleteField(SelectedField);
                        }

                        _lstFields.Items.Remove(SelectedField);
                        // SelectedField is cleared before Clear, so checking the no-search radio
                        // there does not write into the removed field.
                        SelectedField = null;
                        Clear();
                        // If the list still shows a selection after the removal, that item is
                        // loaded here because the selection handler is blocked.
                        if (_lstFields.SelectedIndex >= 0)
                        {
                            SelectedField = _lstFields.SelectedItem as Learning.Domain.Entities.Recognition.Field;
                            LoadFieldData(SelectedField);
                        }

                        SetEntryControlAvailabilityByFieldCount();
                    }
                    catch (Exception exception)
                    {
                        msg = TranslationService.Translate(valreza.Translation.TranslationKeys.Löschen_fehlgeschlagen) +
                              Environment.NewLine + exception.Message;
                        title = TranslationService.Translate(valreza.Translation.TranslationKeys.Fehler_beim_Löschen);
                        MessageBoxAdapter.Show(msg, title,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1);
                        Enabled = true;
                        _isProcessingFieldChanges = false;
                    }
                }
            }

            Enabled = true;
            _isProcessingFieldChanges = false;
        }

        /// <summary>
        /// Empties both field type lists, clears the type, unchecks virtual and selects no
        /// full-text search. These assignments raise their handlers, which write into SelectedField
        /// when one is set.
        /// </summary>
        private void Clear()
        {
            _lbChosenFieldtypes.Items.Clear();
            _lbPossibleFieldtypes.Items.Clear();
            _cbType.SelectedIndex = -1;
            _chkIsVirtual.Checked = false;
            _rbNoFullTextSearch.Checked = true;
        }

        /// <summary>
        /// Reverts the selected field after a confirmation, with No as the default. A field that
        /// was never saved (Id at most 0) is dropped from the list, and the first remaining field
        /// is selected, or the editors are cleared if none is left. A stored field is reread from
        /// the database, written back into the same list object, and reloaded into the editors.
        /// When a field was selected, the internal name box always ends read-only.
        /// </summary>
        private void Cancel()
        {
            Enabled = false;
            SetFormStateEditDefault();
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            if (SelectedField != null)
            {
                try
                {
                    var msg =
                        string.Format(
                            TranslationService.Translate(valreza.Translation.TranslationKeys.Feld_zurücksetzen),
                            SelectedField.Name);
                    var title = TranslationService.Translate(valreza.Translation.TranslationKeys.Daten_zurücksetzen);
                    var res = MessageBoxAdapter.Show(msg, title,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button2);

                    if (res == DialogResult.Yes)
                    {
                        if (SelectedField.Id <= 0)
                        {
                            // Feld muss gelöscht werden
                            _lstFields.Items.Remove(SelectedField);
                            // Selecting index 0 runs the list handler, which makes that item
                            // SelectedField and loads it.
                            if (_lstFields.Items.Count > 0)
                                _lstFields.SelectedIndex = 0;
                            else
                                Clear();
                        }
                        else
                        {
                            var dbField = fieldService.GetFieldFromDatabase(SelectedField.Id);
                            // Writing into the existing object keeps the list item and
                            // SelectedField as the same instance, so the list needs no
                            // replacement.
                            dbField.WriteDataTo(SelectedField);
                            LoadFieldData(SelectedField);
                            InitializeValueLists();
                        }

                        SetEntryControlAvailabilityByFieldCount();
                    }
                }
                catch (Exception exception)
                {
                    var msg = TranslationService.Translate(valreza.Translation.TranslationKeys.Rückgängigmachen_ist_fehlgeschlagen) +
                          Environment.NewLine + exception.Message;

                    var title =
                        TranslationService.Translate(valreza.Translation.TranslationKeys.Fehler_beim_Rückgängigmachen);
                    MessageBoxAdapter.Show(msg, title,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1);
                    Enabled = true;
                }
                finally
                {
                    txtInternalFieldName.ReadOnly = true;
                }
            }

            Enabled = true;
        }

        /// <summary>
        /// Validates the field, then persists it. CheckNameForDoublicatesOrEmpty returns true when
        /// it has already shown a problem, so saving continues only when it returns false. After
        /// that, an internal name over MaxFieldNameLength or an empty chosen field type list stops
        /// the save with a warning. Otherwise the field, the display format, the export format and
        /// the doctype display names are saved in that order. Any exception is logged and shown,
        /// and the finally block clears _saving and focuses the list.
        /// </summary>
        private void Save()
        {
            Enabled = false;
            try
            {
                if (!CheckNameForDoublicatesOrEmpty())
                {
                    var errorTitle = TranslationService.Translate(valreza.Translation.TranslationKeys.Fehler);
                    // With no selection the name falls back to an empty string, which never counts
                    // as too long.
                    var fieldInternalName = SelectedField?.InternalName ?? String.Empty;
                    if (FieldnameIsTooLong(fieldInternalName))
                    {
                        var msg = String.Format(TranslationService.Translate(valreza.Translation.TranslationKeys.Feldname_zu_lang),
                                      MaxFieldNameLength);
                        MessageBoxAdapter.Show(msg, errorTitle,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning,
                            MessageBoxDefaultButton.Button1);
                    }
                    else if (_lbChosenFieldtypes.Items.Count == 0)
                    {
                        var msg = TranslationService.Translate(valreza.Translation.TranslationKeys.Fehler_keine_Feldtypen);
                        MessageBoxAdapter.Show(msg, errorTitle,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning,
                            MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        // The stopwatch covers all four save steps. Its duration is added to the
                        // message only on a developer PC.
                        Stopwatch s = Stopwatch.StartNew();
                        SaveField();
                        // These two steps only assign to the doctype settings the service returns.
                        // The only Update call on a settings container in this file happens in
                        // SaveDisplayNameForDoctypeDisplaySettings, which runs last.
                        SaveDisplayFormat();
                        SaveExportFormat();
                        SaveDisplayNameForDoctypeDisplaySettings();
                        s.Stop();
                        txtInternalFieldName.ReadOnly = true;
                        var message = string.Format(
                            TranslationService.Translate(valreza.Translation.TranslationKeys.p0_gespeichert),
                            fieldInternalName);
                        if (DebugTools.IsDeveloperPC())
                        {
                            message = message + " in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(s);
                        }

                        WorkingObject.Instance.LearningForm.ShowMessage(message, false, false);

                        SetFormStateEditDefault();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                var title =
                    TranslationService.Translate(valreza.Translation.TranslationKeys.Speichern_ist_fehlgeschlagen) +
                    Environment.NewLine +
                    e.Message;
                var msg = TranslationService.Translate(valreza.Translation.TranslationKeys.Fehler_beim_Speichern);
                // The text that includes the exception message is passed first, as the message
                // body, and the translated heading second.
                MessageBoxAdapter.Show(title, msg,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);
                Enabled = true;
                WorkingObject.Instance.LearningForm.ShowMessage(e.Message, true, false);
            }
            finally
            {
                _saving = false;
                _lstFields.Focus();
            }

            Enabled = true;
        }

        /// <summary>
        /// Sets the chosen display format on every doctype setting of the field. With no format
        /// selected, for example because LoadFieldData found no settings to preselect from, nothing
        /// changes.
        /// </summary>
        private void SaveDisplayFormat()
        {
            if (!(cbDisplayFormat.SelectedItem is Format format))
            {
                return;
            }

            var doctypeDisplaySettings = GetDoctypeDisplaySettingsForCurrentField();
            foreach (var doctypeDisplaySetting in doctypeDisplaySettings)
            {
                doctypeDisplaySetting.DisplayFormat = format;
            }
        }

        /// <summary>
        /// Same as SaveDisplayFormat, for the export format.
        /// </summary>
        private void SaveExportFormat()
        {
            if (!(cbExportFormat.SelectedItem is Format format))
            {
                return;
            }

            var doctypeDisplaySettings = GetDoctypeDisplaySettingsForCurrentField();
            foreach (var doctypeDisplaySetting in doctypeDisplaySettings)
            {
                doctypeDisplaySetting.ExportFormat = format;
            }
        }

        /// <summary>
        /// Copies the field's display name translations onto each doctype setting when
        /// DisplayNameChanged reports an edit, and updates the container in either case; a missing
        /// container is only logged. The snapshot is then refreshed, so the next save compares
        /// against the names just saved.
        /// </summary>
        private void SaveDisplayNameForDoctypeDisplaySettings()
        {
            var hasDisplayNameChanged = DisplayNameChanged();

            var completionFieldBehaviorService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            var container =
                completionFieldBehaviorService.GetSettingContainer(SelectedField.Id);

            if (container != null)
            {
                if (hasDisplayNameChanged)
                {
                    var doctypeDisplaySettings =
                        container?.DoctypeSettings?.ToList() ?? new List<DoctypeDisplaySetting>();

                    foreach (var doctypeDisplaySetting in doctypeDisplaySettings)
                    {
                        doctypeDisplaySetting.DisplayNameTranslationContainer = SelectedField.DisplayNameTranslationContainer;
                    }
                }

                completionFieldBehaviorService.Update(container);
            }
            else
            {
                Log.WarnFormatOrConsole($"No DoctypeDisplaySettingContainer for {SelectedField}");
            }

            _displayNameTranslationContainerBeforeChange =
                SelectedField.DisplayNameTranslationContainer.Clone() as DisplayNameTranslationContainer;
        }

        /// <summary>
        /// Reports a change only for languages present in both the snapshot and the live container
        /// whose texts differ. A language that is only added or only removed does not count. For
        /// example, a snapshot {1031: Betrag} with live {1031: Betrag, 1033: Amount} gives false,
        /// while live {1031: Summe} gives true. With no snapshot the result is false.
        /// </summary>
        private bool DisplayNameChanged()
        {
            var hasChanged = false;

            if (_displayNameTranslationContainerBeforeChange != null)
            {
                foreach (var entry in SelectedField.DisplayNameTranslationContainer)
                {
                    var entryBefore = _displayNameTranslationContainerBeforeChange.FirstOrDefault(x => x.LCID == entry.LCID);

                    if (entryBefore != null &&
                        entryBefore.Text != entry.Text)
                    {
                        hasChanged = true;
                        break;
                    }
                }
            }

            return hasChanged;
        }

        /// <summary>
        /// Fetches the settings container for SelectedField's Id and returns its doctype settings
        /// as a list. When the container or its settings are null it returns an empty list, so
        /// callers can loop without checks.
        /// </summary>
        private List<DoctypeDisplaySetting> GetDoctypeDisplaySettingsForCurrentField()
        {
            var container =
                IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>()
                    .GetSettingContainer(SelectedField.Id);
            var doctypeDisplaySettings =
                container?.DoctypeSettings?.ToList() ?? new List<DoctypeDisplaySetting>();
            return doctypeDisplaySettings;
        }

        /// <summary>
        /// An empty or whitespace-only name is never too long. Any other name fails only when its
        /// length exceeds 100.
        /// </summary>
        private bool FieldnameIsTooLong(String fieldName)
        {
            return !String.IsNullOrWhiteSpace(fieldName) && fieldName.Length > MaxFieldNameLength;
        }

        /// <summary>
        /// Writes the editor values that no handler stores into SelectedField, and warns about an
        /// unknown internal name without stopping. It then inserts or updates the field, adjusts
        /// statistics, runs the receiver-organization follow-ups and resets the lookup cache inside
        /// one unit of work, which is committed last. The wait cursor is reset in finally, even
        /// when a step throws.
        /// </summary>
        private void SaveField()
        {
            try
            {
                if (SelectedField != null)
                {
                    UseWaitCursor = true;

                    // The display name editor's container replaces the field's own. LoadFieldData
                    // handed the editor the field's container, so edits are detected by comparing
                    // against the cloned snapshot, not against this object.
                    SelectedField.DisplayNameTranslationContainer = ttbDisplayName.DisplayNameTranslationContainer;

                    // Parses the combo's text back into the enum. With no selection, GetItemText
                    // returns an empty string, TryParse fails, and the field keeps its previous
                    // action.
                    if (Enum.TryParse(cboxGroupingAction.GetItemText(cboxGroupingAction.SelectedItem),
                        out GroupingAction action))
                    {
                        SelectedField.GroupingAction = action;
                    }

                    // Check Name on Save
                    var strInternalNames = InternalNameFieldMapper.GetAllInternalNames();
                    // An internal name outside the mapper's list only raises a warning; the save
                    // continues.
                    if (strInternalNames.All(x => x != this.SelectedField.InternalName))
                    {
                        MessageBoxAdapter.Show(
                            $"WARNING: InternalName: '{SelectedField.InternalName}' is not a valid Name!", "!",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }


                    using (IUnitOfWork uow = CreateUnitOfWork())
                    {
                        // Set inside the unit of work, so the list selection handler stays inert
                        // until Save's finally block.
                        _saving = true;
                        var fieldService = base.ServiceFactory.Get<IFieldService>(uow);
                        SelectedField.IgnoreStandardSettingsInUpdater = true;
                        fieldService.InsertOrUpdate(SelectedField);
                        IoC_Kernel.Kernel.Instance.Get<ISystemLogService>().Insert($"Inserted/Updated Field: {SelectedField} from {nameof(UcFieldConfig)}");
                        
                        // if this field is interesting for statistic, all suppliers must have this setting too.
                        ChangeStatisticForAllSuppliers(uow);
                        // Refreshed after ChangeStatisticForAllSuppliers, which compares against
                        // the old value, so the snapshot changes only once the suppliers were
                        // handled.
                        _isIgnoredForStatistic = SelectedField.IgnoreForStatistic;

                        // if receiverOrgLevel is added, value lists are changed with auto reference, 
                        // then all special formats and display-names must be updated.
                        if (SelectedField.IsReceiverOrganizationvalreZaField())
                        {
                            // For receiver-organization fields, the field cache is reloaded,
                            // special formats are recreated for the chosen profile, and display
                            // name references are updated, all before the commit.
                            fieldService.InitCache(true);

                            var specialFormatCreationService = IoC_Kernel.Kernel.Instance.Get<ISpecialFormatCreationService>();
                            specialFormatCreationService.CreateSpecialFormatsForOrganizationvalreZaRecognition(
                                WorkingObject.Instance.ChosenProfile);

                            var displayNameService = IoC_Kernel.Kernel.Instance.Get<IDisplayNameService>();
                            displayNameService.UpdateDisplayNameReferences(SelectedField);
                        }

                        // clear lookup field cache.
                        LookupControlCache.Reset();
                        
                        // The commit is the last step; an exception anywhere earlier leaves the
                        // using block without reaching it.
                        uow.Commit();
                    }
                }
            }
            finally
            {
                UseWaitCursor = false;
            }
        }

        /// <summary>
        /// Runs only when IgnoreForStatistic differs from the value seen at load. Either direction
        /// asks a Yes/No question with Yes as the default. Yes calls
        /// RemoveIgnoringFieldWithoutStatistic; No shows that the supplier settings stay unchanged
        /// and, in the ignoring direction, also reloads the editors. The statistic service is bound
        /// to the caller's unit of work, so its changes share that commit.
        /// </summary>
        private void ChangeStatisticForAllSuppliers(IUnitOfWork uow)
        {
            if (_isIgnoredForStatistic != SelectedField.IgnoreForStatistic)
            {
                var fieldId = SelectedField.Id;
                var statisticService = ServiceFactory.Get<IStatisticService>(uow);
                if (SelectedField.IgnoreForStatistic)
                {
                    var msg = TranslationService.Translate(valreza.Translation.TranslationKeys
                        .Trainingshinweis_deaktivieren);
                    var title = TranslationService.Translate(valreza.Translation.TranslationKeys.Frage);

                    var res = MessageBoxAdapter.Show(msg, title,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1);

                    if (res == DialogResult.Yes)
                    {
                        statisticService.RemoveIgnoringFieldWithoutStatistic(fieldId);
                    }
                    else
                    {
                        title = TranslationService.Translate(valreza.Translation.TranslationKeys.Hinweis);
                        msg =
                            TranslationService.Translate(valreza.Translation.TranslationKeys
                                .Absendereinstellungen_unverändert);

                        MessageBoxAdapter.Show(msg, title,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk,
                            MessageBoxDefaultButton.Button1);
                        LoadFieldData(SelectedField);
                    }

                    // Runs whatever the answer was, recording the field with its current ignore
                    // flag.
                    statisticService.AddIgnoringField(fieldId, -1, -1, SelectedField.IgnoreForStatistic);
                }
                else
                {
                    var msg = TranslationService.Translate(valreza
                        .Translation.TranslationKeys
                        .Trainingshinweis_Frage_Mindestquote_anzeigen);
                    var title = TranslationService.Translate(valreza.Translation.TranslationKeys.Frage);

                    var res = MessageBoxAdapter.Show(msg, title,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1);

                    if (res == DialogResult.Yes)
                    {
                        statisticService.RemoveIgnoringFieldWithoutStatistic(fieldId);
                    }
                    else
                    {
                        title = TranslationService.Translate(valreza.Translation.TranslationKeys.Hinweis);
                        msg =
                            TranslationService.Translate(valreza.Translation.TranslationKeys
                                .Absendereinstellungen_unverändert);

                        MessageBoxAdapter.Show(msg, title,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk,
                            MessageBoxDefaultButton.Button1);
                    }

                    statisticService.AddIgnoringField(fieldId, -1, -1, SelectedField.IgnoreForStatistic);
                }
            }
        }

        /// <summary>
        /// Returns true when saving must stop, after showing a message. That happens for an empty
        /// or whitespace internal name, or when another list item already uses the typed name. The
        /// selected field's own name is removed once from the name list, and Custom and Sentence
        /// may always repeat. Example: items A, B, C with B selected and retyped as A; the text
        /// handler makes B's name A, so the names are A, A, C. Removing one A leaves A, C, which
        /// still contains A, so it is a duplicate.
        /// </summary>
        private bool CheckNameForDoublicatesOrEmpty()
        {
            string msg = "";
            string msgTitle = "";

            if (string.IsNullOrWhiteSpace(txtInternalFieldName.Text))
            {
                msg = TranslationService.Translate(valreza.Translation.TranslationKeys.InternesFeld_angeben);
                msgTitle = TranslationService.Translate(valreza.Translation.TranslationKeys.Leerer_Interner_Feldname);

                MessageBoxAdapter.Show(msg,
                    msgTitle,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk,
                    MessageBoxDefaultButton.Button1);

                return true;
            }

            var strFieldNames = _lstFields.Items.Cast<Learning.Domain.Entities.Recognition.Field>()
                .Select(field => field.InternalName)
                .ToList();
            strFieldNames.Remove(SelectedField.InternalName);
            // These two names skip the duplicate check and are accepted even when other fields use
            // them.
            if (txtInternalFieldName.Text == "Custom" || txtInternalFieldName.Text == "Sentence")
            {
                return false;
            }

            if (!strFieldNames.Contains(txtInternalFieldName.Text))
            {
                return false;
            }

            msg = string.Format(TranslationService.Translate(valreza.Translation.TranslationKeys.InternerFeldname_bereits_vorhanden),
                Environment.NewLine);
            msgTitle = TranslationService.Translate(valreza.Translation.TranslationKeys.Hinweis, Translation.TranslationKeys.Hinweis);

            MessageBoxAdapter.Show(msg,
                msgTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk,
                MessageBoxDefaultButton.Button1);

            return true;
        }

        /// <summary>
        /// Clones the selected field as an unsaved field and gives it free Name and InternalName
        /// values built with the translated copy suffix. The clone is then added to the list and
        /// selected. Without a selection, only a message is shown.
        /// </summary>
        private void Copy()
        {
            Enabled = false;

            if (SelectedField != null)
            {
                SetFormStateEditNewField();
                try
                {
                    var copyName = " " + TranslationService.Translate(valreza.Translation.TranslationKeys.Kopie);

                    var newField = (Learning.Domain.Entities.Recognition.Field)SelectedField.Clone();

                    // A negative Id marks the copy as unsaved, so Delete and Cancel treat it as
                    // list-only, and normalization refuses it.
                    newField.Id = -1;

                    // Value list Ids are reset so that saving the copy does not reuse the source
                    // field's value lists.
                    newField.ValueLists.ForEach(x => ((ValueList)x).ResetIdAfterClone());

                    // Cuts off any earlier copy suffix so copies of copies do not stack. With the
                    // suffix " Copy", the name "Total Copy (2)" is trimmed to "Total".
                    var trimmedName = !newField.Name.Contains(copyName)
                        ? newField.Name
                        : newField.Name.Substring(
                            0, newField.Name.IndexOf(copyName, StringComparison.Ordinal));

                    // Tries the plain suffixed name first, then numbers from 2: "Total Copy", then
                    // "Total Copy (2)", then "Total Copy (3)", until FieldNameExists finds no
                    // match. The number (1) is never produced.
                    var nameCounter = 1;
                    var newName = trimmedName + copyName;
                    newField.Id = -1;
                    while (FieldNameExists(newName))
                    {
                        nameCounter++;
                        newName = trimmedName + copyName + " (" +
                                  nameCounter.ToString(CultureInfo.InvariantCulture) + ")";
                    }

                    newField.Name = newName;

                    // The internal name gets the same trimming and numbering, checked against
                    // InternalName.
                    var trimmedInternalName = !newField.InternalName.Contains(copyName)
                        ? newField.InternalName
                        : newField.InternalName.Substring(
                            0, newField.InternalName.IndexOf(copyName, StringComparison.Ordinal));

                    nameCounter = 1;
                    var newInternalName = trimmedInternalName + copyName;
                    newField.Id = -1;
                    while (InternalFieldNameExists(newInternalName))
                    {
                        nameCounter++;
                        newInternalName = trimmedInternalName + copyName + " (" +
                                          nameCounter.ToString(CultureInfo.InvariantCulture) + ")";
                    }

                    newField.InternalName = newInternalName;

                    _lstFields.Items.Add(newField);
                    // Selecting the new item runs the list handler, which loads it. The resulting
                    // text box change makes Name equal to InternalName through the text handler.
                    this._lstFields.SelectedIndex = _lstFields.Items.IndexOf(newField);
                    txtInternalFieldName.ReadOnly = false;
                }
                catch (Exception exception)
                {
                    var msg = TranslationService.Translate(valreza.Translation.TranslationKeys.Kopieren_ist_fehlgeschlagen) +
                              Environment.NewLine + exception.Message;
                    var title = TranslationService.Translate(valreza.Translation.TranslationKeys.Fehler_beim_Kopieren);
                    MessageBoxAdapter.Show(msg, title,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1);
                    Enabled = true;
                }
            }
            else
            {
                var msg =
                    TranslationService.Translate(valreza.Translation.TranslationKeys.Kein_Feld_ausgewaehlt);
                var title = TranslationService.Translate(valreza.Translation.TranslationKeys.Fehler);
                MessageBoxAdapter.Show(msg, title,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk,
                    MessageBoxDefaultButton.Button1);
            }

            Enabled = true;
        }

        /// <summary>
        /// Adds a fresh unsaved field (Id -1) with a free default name, translated for the culture
        /// with LCID 1033, and uses that name for both Name and InternalName before selecting the
        /// field. Names are checked only against the internal names in the list.
        /// </summary>
        private void CreateNew()
        {
            Enabled = false;
            SetFormStateEditNewField();
            try
            {
                var newField = new Learning.Domain.Entities.Recognition.Field {Id = -1};
                bool foundName = true;
                int count = 0;

                // New translation: "New field".
                var newNameDefault = TranslationService.Translate(valreza.Translation.TranslationKeys.Neues_Feld, CultureInfo.GetCultureInfo(1033), "New Field");
                var lstNames = _lstFields.Items.Cast<Learning.Domain.Entities.Recognition.Field>().Select(item => item.InternalName)
                    .ToList();
                // Numbering starts at 2 when the plain default is taken and rises while "name (n)"
                // exists. With "New Field" and "New Field (2)" present, the result is "New Field
                // (3)". When the plain name is free, the loop normally ends at once with count 0,
                // and the plain name is used.
                if (lstNames.Contains(newNameDefault))
                {
                    foundName = true;
                    count = 2;
                }

                while (foundName)
                {
                    if (lstNames.Contains(newNameDefault + " (" + count.ToString(CultureInfo.InvariantCulture) + ")"))
                    {
                        count++;
                    }
                    else
                    {
                        foundName = false;
                    }
                }

                if (count == 0)
                {
                    newField.Name = newNameDefault;
                    newField.InternalName = newField.Name;
                }
                else
                {
                    newField.Name = newNameDefault + " (" + count.ToString(CultureInfo.InvariantCulture) + ")";
                    newField.InternalName = newField.Name;
                }

                // The list receives a clone, and that clone becomes the selected item and, through
                // the list handler, SelectedField.
                var itemField = newField.Clone() as Learning.Domain.Entities.Recognition.Field;

                _lstFields.Items.Add(itemField);
                _lstFields.SelectedIndex = _lstFields.Items.IndexOf(itemField);
                SetEntryControlAvailabilityByFieldCount();
            }
            catch (Exception exception)
            {
                var msg = TranslationService.Translate(valreza.Translation.TranslationKeys.Erstellen_ist_fehlgeschlagen) +
                          ' ' + TranslationService.Translate(valreza.Translation.TranslationKeys.Folgender_Fehler_ist_aufgetreten)
                          + Environment.NewLine + exception.Message;
                var title = TranslationService.Translate(valreza.Translation.TranslationKeys.Fehler_beim_Erstellen);
                MessageBoxAdapter.Show(msg, title,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);
                Enabled = true;
            }

            Enabled = true;
        }

        /// <summary>
        /// Does nothing while Delete holds _isProcessingFieldChanges or a save holds _saving.
        /// Otherwise the selected item becomes SelectedField and is loaded. When nothing is
        /// selected, SelectedField is cleared and the editors are left as they are.
        /// </summary>
        private void _lstFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Prevent flow when selected index changed
            if (_isProcessingFieldChanges)
                return;

            try
            {
                if (!_saving)
                {
                    if (_lstFields.SelectedItem != null)
                    {
                        var field = (Learning.Domain.Entities.Recognition.Field)_lstFields.SelectedItem;
                        SelectedField = field;
                        LoadFieldData(field);
                    }
                    else
                    {
                        SelectedField = null;
                    }
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Shows the import table controls only for value list fields whose internal name allows an
        /// import table, and shows the value list button for every value list field. For simple
        /// fields the import table selection is cleared, which raises the combo handler; for
        /// allowed fields that handler replaces ValueLists with an empty list. Only the first check
        /// is null-safe, so a field must be selected.
        /// </summary>
        private void InitializeValueLists()
        {
            if (SelectedField?.ValueType.ValueType == FieldValueType.Value.SimpleField)
            {
                // Keine Import Table für Simple Fields möglich.
                this._cbImportTable.SelectedItem = null;
            }

            var showValueList = SelectedField.ValueType.ValueType == FieldValueType.Value.ValueList;

            var showImportTable = showValueList && CanChooseImportTable(SelectedField);
            this.lblImportTable.Visible = showImportTable;
            this._cbImportTable.Visible = showImportTable;
            this.infoImportTable.Visible = showImportTable;

            btnConfigValueList.Visible = showValueList;
        }

        /// <summary>
        /// Pushes a field into every editor and takes the snapshots that Save compares against.
        /// Many assignments raise handlers that write the same values back into SelectedField, so
        /// callers pass SelectedField itself. The grouping combo line reads SelectedField rather
        /// than field.
        /// </summary>
        private void LoadFieldData(Learning.Domain.Entities.Recognition.Field field)
        {
            if (field == null)
                return;

            lblFieldId.Text = "FieldId=" + field.Id;

            _displayNameTranslationContainerBeforeChange =
                field.DisplayNameTranslationContainer.Clone() as DisplayNameTranslationContainer;

            ttbDisplayName.DisplayNameTranslationContainer = field.DisplayNameTranslationContainer;
            txtInternalFieldName.Text = field.InternalName;

            ValueVisibilityCheck();

            // Selecting an action other than Automatic runs the combo handler, which unchecks the
            // grouping box if it was checked. That box's handler then writes false to
            // SelectedField before the box is set from the field further down.
            cboxGroupingAction.SelectedIndex = cboxGroupingAction.FindStringExact(SelectedField.GroupingAction.ToString());

            ShowFieldDevData(field);

            // Only one search mode can be shown, picked in this order: value search, keyword
            // search, in-field search, none. When the chosen radio's state changes, its handler
            // rewrites all three flags, so a field with both value and in-field search enabled
            // keeps only value search.
            if (field.IsFullTextSearchEnabled)
                _rbValueSearch.Checked = true;
            else if (field.IsFullTextKeywordSearchEnabled)
                _rbKeywordSearch.Checked = true;
            else if (field.IsInFieldSearchEnabled)
                _rbInFieldSearch.Checked = true;
            else
                _rbNoFullTextSearch.Checked = true;

            chbUseForRecognition.Checked = field.UseForRecognition;
            chkRelevantForDecisions.Checked = field.RelevantForDecisions;
            cbCustomSettings.Checked = field.UseForCustomSettings;
            cbIsGroupingField.Checked = field.IsGroupingField;
            _chkCanBeMultiline.Checked = field.AllowMultiLine;
            cbDoNotShowInTraining.Checked = field.DoNotShowInTraining;
            chkIsActive.Checked = field.IsActive;
            // The text handler parses this back into MaxValueLength.
            maxFieldLengthTextBox.Text = field.MaxValueLength.ToString();
            _chkIsVirtual.Checked = field.IsVirtual;

            // find correct selection for comboboxes
            var found = -1;
            // Matches items by ValueType value, not by reference; when nothing matches, the
            // previous selection remains. Selecting an item runs the type handler, which assigns
            // that combo item to SelectedField.ValueType.
            for (var i = 0; i < _cbType.Items.Count; i++)
            {
                var item = _cbType.Items[i] as FieldValueType;
                if (item != null && item.ValueType == field.ValueType.ValueType)
                {
                    found = i;
                    break;
                }
            }

            if (found >= 0)
            {
                _cbType.SelectedIndex = found;
            }

            var isValreza = CurrentUserHelper.IsCurrentUserRoot;
            // Here the type combo is editable for root users or for fields whose internal name
            // counts as user defined.
            _cbType.Enabled = isValreza || field.InternalName.IsUserDefined();

            _lbChosenFieldtypes.Items.Clear();
            _lbPossibleFieldtypes.Items.Clear();

            // Chosen types are the field's own. Possible types are all types minus those with the
            // same Name, removing one match per chosen type.
            _lbChosenFieldtypes.Items.AddRange(field.FieldTypes.ToArray());
            var fieldTypes = IoC_Kernel.Kernel.Instance.Get<IFieldTypeService>().GetFieldtypes();
            _lbPossibleFieldtypes.Items.AddRange(fieldTypes.ToArray());
            
            // delete from _lbPossibleFieldType
            foreach (var fieldType in field.FieldTypes)
            {
                for (var ii = 0; ii < _lbPossibleFieldtypes.Items.Count; ii++)
                {
                    var possibleFieldType = _lbPossibleFieldtypes.Items[ii] as FieldType;
                    if (possibleFieldType != null && possibleFieldType.Name.Equals(fieldType.Name))
                    {
                        _lbPossibleFieldtypes.Items.RemoveAt(ii);
                        break;
                    }
                }
            }

            InitializeValueLists();
            // Restores the import table whose value list Id equals the field's first value list
            // Id; no match selects nothing. Setting the item raises the combo handler, which makes
            // that table's list the field's only value list.
            if (field.IsValueList && CanChooseImportTable(field))
            {
                this._cbImportTable.SelectedItem = this._cbImportTable.Items.Cast<ImportTable>()
                    .FirstOrDefault(x => x.ValueList.Id == field.ValueListIds[0]);
            }

            // Snapshot that ChangeStatisticForAllSuppliers compares against when saving.
            this._isIgnoredForStatistic = field.IgnoreForStatistic;

            // Both format combos list the field's formats and preselect the one whose Id matches
            // the first doctype setting's display or export format. Items.Clear drops any earlier
            // selection, so with no settings nothing is preselected, and Save leaves the formats
            // alone.
            var doctypeDisplaySettings = GetDoctypeDisplaySettingsForCurrentField();

            var displayFormat = doctypeDisplaySettings.FirstOrDefault()?.DisplayFormat;
            this.cbDisplayFormat.Items.Clear();
            foreach (var format in field.GetFormats())
            {
                this.cbDisplayFormat.Items.Add(format);
                if (displayFormat != null && displayFormat.Id == format.Id)
                {
                    this.cbDisplayFormat.SelectedItem = format;
                }
            }

            var exportFormat = doctypeDisplaySettings.FirstOrDefault()?.ExportFormat;
            this.cbExportFormat.Items.Clear();
            foreach (var format in field.GetFormats())
            {
                this.cbExportFormat.Items.Add(format);
                if (exportFormat != null && exportFormat.Id == format.Id)
                {
                    this.cbExportFormat.SelectedItem = format;
                }
            }
        }

        /// <summary>
        /// Only when the learning settings report debug mode, this puts the field's Id, Name and
        /// InternalName into the internal name box's tooltip.
        /// </summary>
        private void ShowFieldDevData(Learning.Domain.Entities.Recognition.Field field)
        {
            if (IoC_Kernel.Kernel.Instance.Get<LearningSettings>().IsDebug)
            {
                var infoText = new StringBuilder();
                infoText.AppendFormat("FieldId: {0} ", field.Id);
                infoText.AppendLine();
                infoText.AppendFormat("Name: {0} ", field.Name);
                infoText.AppendLine();
                infoText.AppendFormat("InternalName: {0} ", field.InternalName);
                toolTip.SetToolTip(this.txtInternalFieldName, infoText.ToString());
            }
        }

        /// <summary>
        /// Applies a newly picked value type to SelectedField and refreshes the value list and
        /// visibility controls. Switching a value list field to a simple field needs confirmation.
        /// On any answer but Yes, the combo is set back to the field's current type; if that object
        /// is among the items, this handler runs again with a type that passes the check.
        /// </summary>
        private void _cbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (_cbType.SelectedItem is FieldValueType selectedFieldValueType)
                {
                    if (SelectedField == null)
                    {
                        return;
                    }

                    // True only for a move from ValueList to SimpleField; every other change is
                    // applied without asking.
                    var valueChangesFromTableToSimple =
                        selectedFieldValueType.ValueType == FieldValueType.Value.SimpleField &&
                        SelectedField.ValueType?.ValueType == FieldValueType.Value.ValueList;

                    if (valueChangesFromTableToSimple)
                    {
                        var result = MessageBoxAdapter.Show(
                            "Achtung: Werteliste wird auf einfaches Feld umgestellt. Sind Sie sich sicher?",
                            "Achtung",
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.None,
                            MessageBoxDefaultButton.Button1);
                        if (result != DialogResult.Yes)
                        {
                            this._cbType.SelectedItem = SelectedField.ValueType;
                            return;
                        }
                    }

                    SelectedField.ValueType = selectedFieldValueType;
                    InitializeValueLists();

                    ValueVisibilityCheck();
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Stores the virtual flag and reapplies visibility at once, because the value search
        /// heading depends on it.
        /// </summary>
        private void ChkIsVirtualCheckedChanged(object sender, EventArgs e)
        {
            if (SelectedField == null)
                return;

            SelectedField.IsVirtual = _chkIsVirtual.Checked;
            ValueVisibilityCheck();
        }

        /// <summary>
        /// Every text change, including the one LoadFieldData makes, sets both InternalName and
        /// Name of the selected field to the box's text.
        /// </summary>
        private void internalFieldNameTextBox_TextChanged(object sender, EventArgs e)
        {
            if (SelectedField == null)
                return;

            SelectedField.InternalName = txtInternalFieldName.Text;
            SelectedField.Name = SelectedField.InternalName;
        }

        /// <summary>
        /// Moves the selected possible type into the chosen list and records it in FieldTypes and
        /// FieldTypeIds. It then adds a value list derived from the type's linked list, if the type
        /// has one. Without a field or a type selection it does nothing.
        /// </summary>
        private void BtnAddFieldtypeClick(object sender, EventArgs e)
        {
            if (SelectedField == null)
                return;

            var item = _lbPossibleFieldtypes.SelectedItem as FieldType;
            if (item == null)
                return;

            _lbChosenFieldtypes.Items.Add(item);
            _lbPossibleFieldtypes.Items.Remove(item);
            SelectedField.FieldTypes.Add(item);
            SelectedField.FieldTypeIds.Add(item.Id);
            
            AddValueList(item);
        }

        /// <summary>
        /// Creates a default value list for SelectedField from the type's linked list, unless a
        /// list related to it already exists. After adding, if any chosen type has a linked list,
        /// only value lists with a RelatedValueListId above 0 are kept. For example, a field with
        /// its own list (related Id 0) that gains a type linked to list 7 ends up with only the new
        /// list related to 7.
        /// </summary>
        private void AddValueList(FieldType fieldType)
        {
            if (fieldType.LinkedValueList == null)
                return;
            
            if (SelectedField.ValueLists.Any(
                    v => ((ValueList) v).RelatedValueListId == fieldType.LinkedValueList.Id))
                return;
            
            var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            var newValueList =
                valueListService.CreateDefaultListFromValueList(SelectedField,
                    (ValueList) fieldType.LinkedValueList);
            
            SelectedField.ValueLists.Add(newValueList);

            if (SelectedField.FieldTypes.Any(v => v.LinkedValueList != null))
            {
                SelectedField.ValueLists = SelectedField.ValueLists.Where(v => ((ValueList) v).RelatedValueListId > 0).ToList();
            }

            InitializeValueLists();
        }

        /// <summary>
        /// Removes the first value list related to the type's linked list, if there is one, and
        /// refreshes the value list controls.
        /// </summary>
        private void RemoveValueList(FieldType fieldType)
        {
            if (fieldType.LinkedValueList == null)
                return;
            
            if (!SelectedField.ValueLists.Any(
                v => ((ValueList) v).RelatedValueListId == fieldType.LinkedValueList.Id))
                return;
            
            var index = -1;
            for (int i = 0; i < SelectedField.ValueLists.Count; i++)
            {
                if (((ValueList) SelectedField.ValueLists[i]).RelatedValueListId == fieldType.LinkedValueList.Id)
                {
                    index = i;
                    break;
                }
            }

            if (index >= 0)
                SelectedField.ValueLists.RemoveAt(index);
            
            InitializeValueLists();
        }

        /// <summary>
        /// Reverse of the add button: moves the chosen type back, removes it from FieldTypes and
        /// FieldTypeIds, and drops the related value list.
        /// </summary>
        private void BtnRemoveFieldtypeClick(object sender, EventArgs e)
        {
            if (SelectedField == null)
                return;

            var item = _lbChosenFieldtypes.SelectedItem as FieldType;
            if (item == null)
                return;

            _lbChosenFieldtypes.Items.Remove(item);
            _lbPossibleFieldtypes.Items.Add(item);
            SelectedField.FieldTypes.Remove(item);
            SelectedField.FieldTypeIds.Remove(item.Id);

            RemoveValueList(item);
        }

        /// <summary>
        /// The four radio handlers keep the three search flags mutually exclusive, so only the
        /// checked radio's flag is true. Unchecking a radio raises its handler too; the Checked
        /// test lets only the newly checked radio write.
        /// </summary>
        private void RbNoFullTextSearchCheckedChanged(object sender, EventArgs e)
        {
            if (_rbNoFullTextSearch.Checked && SelectedField != null)
            {
                SelectedField.IsFullTextKeywordSearchEnabled = false;
                SelectedField.IsFullTextSearchEnabled = false;
                SelectedField.IsInFieldSearchEnabled = false;
                btnChooseInTextSearchFields.Visible = false;
            }
        }

        private void RbValueSearchCheckedChanged(object sender, EventArgs e)
        {
            if (_rbValueSearch.Checked && SelectedField != null)
            {
                SelectedField.IsFullTextKeywordSearchEnabled = false;
                SelectedField.IsFullTextSearchEnabled = true;
                SelectedField.IsInFieldSearchEnabled = false;
                btnChooseInTextSearchFields.Visible = false;
            }
        }

        private void RbKeywordSearchCheckedChanged(object sender, EventArgs e)
        {
            if (_rbKeywordSearch.Checked && SelectedField != null)
            {
                SelectedField.IsFullTextKeywordSearchEnabled = true;
                SelectedField.IsFullTextSearchEnabled = false;
                SelectedField.IsInFieldSearchEnabled = false;
                btnChooseInTextSearchFields.Visible = false;
            }
        }

        /// <summary>
        /// Owner-draws the possible types, greying those that CanBeChosenForField rejects given the
        /// current chosen types. The index check covers draw calls with an index outside the items,
        /// such as -1 for an empty list.
        /// </summary>
        private void LbPossibleFieldtypesDrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();

                if (e.Index < 0 || e.Index >= _lbPossibleFieldtypes.Items.Count)
                    return;

                var brush = Brushes.Black;
                if (_lbPossibleFieldtypes.Items[e.Index] is FieldType fieldType)
                {
                    IEnumerable<FieldType> chosenFieldTypes = _lbChosenFieldtypes.Items.Cast<FieldType>();
                    if (!fieldType.CanBeChosenForField(chosenFieldTypes))
                    {
                        brush = Brushes.LightGray;
                    }
                }

                e.Graphics.DrawString(
                    _lbPossibleFieldtypes.Items[e.Index].ToString(), this.Font, brush, (float) e.Bounds.Left,
                    (float) e.Bounds.Top);
                e.DrawFocusRectangle();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// The add button follows the same rule as the grey drawing. With no selection the button
        /// keeps its state.
        /// </summary>
        private void LbPossibleFieldtypesSelectedIndexChanged(object sender, EventArgs e)
        {
            var chosenFieldTypes = _lbChosenFieldtypes.Items.Cast<FieldType>();
            var selectedPossibleFieldType = _lbPossibleFieldtypes.SelectedItem as FieldType;
            if (selectedPossibleFieldType != null)
            {
                _btnAddFieldtype.Enabled = selectedPossibleFieldType.CanBeChosenForField(chosenFieldTypes);
            }
        }

        /// <summary>
        /// Opens the normalization selection for a saved field and stores the picked container Id
        /// on the field in memory; it is persisted with the next save. Without a field, or for an
        /// unsaved field with a negative Id, only a message appears.
        /// </summary>
        private void _btnNormalisation_Click(object sender, EventArgs e)
        {
            try
            {
                var field = SelectedField;

                if (field == null)
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(valreza.Translation.TranslationKeys.Kein_Feld_ausgewaehlt), null,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.None,
                        MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }

                if (field.Id < 0)
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(valreza.Translation.TranslationKeys.Feld_speichern_und_normalisieren), null,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.None,
                        MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }

                var showActive = true;

                // The dialog starts from the field's current container, and only an OK result
                // replaces it.
                using (var frm = new FrmNormalizationSelection("", field.NormalizationContainerId, showActive))
                {
                    frm.ShowDialog();
                    if (frm.DialogResult == DialogResult.OK)
                    {
                        field.NormalizationContainerId = frm.SelectedNormalizationContainerId;
                    }
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Also hides the field chooser button when this radio is unchecked, which happens when
        /// another mode is picked.
        /// </summary>
        private void _rbInFieldSearch_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbInFieldSearch.Checked && SelectedField != null)
            {
                SelectedField.IsFullTextKeywordSearchEnabled = false;
                SelectedField.IsFullTextSearchEnabled = false;
                SelectedField.IsInFieldSearchEnabled = true;
                btnChooseInTextSearchFields.Visible = true;
            }
            else
            {
                btnChooseInTextSearchFields.Visible = false;
            }
        }

        /// <summary>
        /// Seeds the selection dialog with the field's current in-field search field Ids and
        /// replaces them only on OK.
        /// </summary>
        private void btnChooseInTextSearchFields_Click(object sender, EventArgs e)
        {
            try
            {
                using (var frmSelect = new frmSelectFields())
                {
                    frmSelect.Initialize(SelectedField.InFieldSearchFieldIds);
                    if (frmSelect.ShowDialog() == DialogResult.OK)
                    {
                        SelectedField.InFieldSearchFieldIds = frmSelect.SelectedFields;
                    }
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Wired to the decisions checkbox. It reapplies the visibility of the value search
        /// controls from the virtual checkbox, even with no field selected, and then stores
        /// RelevantForDecisions.
        /// </summary>
        private void chkIgnoreStatistic_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                SetControlVisibility(_nonVirtualControls, !_chkIsVirtual.Checked);

                if (SelectedField == null)
                    return;

                SelectedField.RelevantForDecisions = chkRelevantForDecisions.Checked;
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Parses the text on every change. Text such as "12a", an empty box or a number beyond
        /// Int32 throws and goes to HandleException, leaving MaxValueLength at its last parsed
        /// value.
        /// </summary>
        private void maxFieldLengthTextBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (SelectedField == null)
                    return;

                SelectedField.MaxValueLength = Int32.Parse(maxFieldLengthTextBox.Text);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        private void chkMultiline_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (SelectedField == null)
                    return;

                SelectedField.AllowMultiLine = _chkCanBeMultiline.Checked;
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        private void cbCustomSettings_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (SelectedField == null)
                    return;

                SelectedField.UseForCustomSettings = cbCustomSettings.Checked;
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        private void chbUseForRecognition_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (SelectedField == null)
                    return;

                SelectedField.UseForRecognition = chbUseForRecognition.Checked;
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Turning grouping on selects the Automatic action. Turning it off leaves the action as it
        /// is.
        /// </summary>
        private void cbIsGroupingField_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (SelectedField == null)
                    return;

                SelectedField.IsGroupingField = cbIsGroupingField.Checked;

                // Automatic grouping action selection
                if (SelectedField.IsGroupingField)
                {
                    cboxGroupingAction.SelectedIndex = cboxGroupingAction.FindStringExact(GroupingAction.Automatic.ToString());
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Any action other than Automatic turns grouping off, which keeps the two inputs consistent.
        /// </summary>
        private void cboxGroupingAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A missing selection becomes an empty string and so counts as not Automatic,
                // which also unchecks grouping.
                var selected = cboxGroupingAction.SelectedItem?.ToString() ?? "";
                if (selected == GroupingAction.Automatic.ToString())
                {
                    // all fine
                }
                else
                {
                    cbIsGroupingField.Checked = false;
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Hide value fields and show specific fields when "IsValueOnDocument" is false
        /// </summary>
        private void ValueVisibilityCheck()
        {
            if (SelectedField.IsValueOnDocument)
            {
                SetControlVisibility(_nonVirtualControls, true);
            }
            else
            {
                SetControlVisibility(_nonVirtualControls, false);
            }

            // The value list button shows for value list fields only, the same rule
            // InitializeValueLists uses.
            btnConfigValueList.Visible = SelectedField.ValueType.ValueType == FieldValueType.Value.ValueList;

            // The search heading and divider are hidden only for a virtual field with a simple
            // value. A virtual value list field shows them, and a non-virtual field always shows
            // them.
            var showValueSearchPanel = !SelectedField.IsVirtual || SelectedField.ValueType.ValueType != FieldValueType.Value.SimpleField;
            if (showValueSearchPanel)
            {
                _lblValueDescriptor.Visible = true;
                _lblValueDivider4Search.Visible = true;
            }
            else
            {
                _lblValueDescriptor.Visible = false;
                _lblValueDivider4Search.Visible = false;
            }

            // The recognition checkbox row is shown only for receiver-organization fields.
            var showUseForRecognition = InternalNameFieldMapper.IsReceiverOrganizationvalreZaField(SelectedField.InternalName);
            lblUseForRecognition.Visible = showUseForRecognition;
            chbUseForRecognition.Visible = showUseForRecognition;
            infoUseForRecognition.Visible = showUseForRecognition;

            // Developer features follow the profile's setting, which defaults to whether this is a
            // developer PC. They control the virtual row and the hide-in-training row.
            var showDeveloperFeatures =
                WorkingObject.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.SHOW_DEVELOPER_FEATURES, DebugTools.IsDeveloperPC());

            this.isVirtualFieldCaptionLabel.Visible = showDeveloperFeatures;
            this._chkIsVirtual.Visible = showDeveloperFeatures;
            this._lblVirtualInfo.Visible = showDeveloperFeatures;
            
            lblDoNotShowInTraining.Visible = showDeveloperFeatures;
            cbDoNotShowInTraining.Visible = showDeveloperFeatures;
            infoDoNotShowInTraining.Visible = showDeveloperFeatures;
        }

        private void cbDoNotShowInTraining_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (SelectedField == null)
                    return;

                SelectedField.DoNotShowInTraining = cbDoNotShowInTraining.Checked;
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        private void chkIsActive_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (SelectedField == null)
                    return;

                SelectedField.IsActive = chkIsActive.Checked;
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Öffnet die Config der aktuellen ausgewählten Wertetabelle.
        /// </summary>
        private void btnConfigValueList_Click(object sender, EventArgs e)
        {
            try
            {
                var fld = SelectedField;

                if (fld == null)
                    return;

                var hasValueList = fld.ValueType.ValueType == FieldValueType.Value.ValueList;
                
                if (hasValueList)
                {
                    if (fld.ValueType.ValueType == FieldValueType.Value.ValueList)
                    {
                        // Opens the value list editor without blocking, owned by the parent form.
                        // The caption is the import table's name when that combo is visible and
                        // has a selection; otherwise it is the field's display name.
                        var frmValueList = new frmValueList();

                        frmValueList.FromCompletion = false;
                        IValueRow icmp = null;
                        var caption = fld.DisplayName;

                        if (_cbImportTable.Visible == true &&
                            _cbImportTable.SelectedItem is ImportTable importTable)
                        {
                            caption = importTable.DisplayName;
                        }

                        frmValueList.Initialize(fld, icmp, caption);

                        // workaround for wide list
                        if (fld.InternalName == "PaymentConditionDocument" ||
                            fld.InternalName == "PaymentConditionFibu")
                        {
                            // The two payment-condition fields get a window at least 1000 pixels
                            // wide; a window that is already wider keeps its width.
                            frmValueList.Size = new Size(Math.Max(frmValueList.Size.Width, 1000), frmValueList.Size.Height);
                        }

                        frmValueList.Show(this.ParentForm);
                    }
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        // Test für Felder mit angezeigtem Feldwert
        private void _btnTestValue_Click(object sender, EventArgs e)
        {
            try
            {
                using (var frmEdit = new frmConfig())
                {
                    // Needs at least one field type; the first one feeds the field type content
                    // container.
                    var selectedFieldType = SelectedField.FieldTypes.FirstOrDefault();
                    if (selectedFieldType == null)
                    {
                        MessageBoxAdapter.Show(
                            string.Concat($"{TranslationService.Translate(TranslationKeys.Feld)} ", SelectedField.DisplayName," :",
                                TranslationService.Translate(TranslationKeys.Kein_Feldtyp_ausgewählt)),
                            TranslationService.Translate(TranslationKeys.Achtung),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.None,
                            MessageBoxDefaultButton.Button1,
                            MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }
                    var fieldTypeTrainCiDbContent = new CiDbContentContainer
                    {
                        FieldTypeId = selectedFieldType.Id,
                    };
                    
                    var fieldTrainCiDbContent = new CiDbContentContainer
                    {
                        FieldId = SelectedField.Id,
                    };

                    var formatSelector = new FormatSelector();

                    var formats = SelectedField.GetFormats();
                    var profile = WorkingObject.Instance.ChosenProfile;
                    var clientId = TrainingSession.Instance.ClientId; 
                    var lcid = 0;
                    var ciService = IoC_Kernel.Kernel.Instance.Get<ICIService>();
                    lcid = ciService.GetDefaultLcid();
                    
                    // The entered example is checked against the field's formats for the current
                    // client and profile, and the format selector then shows the result.
                    var trainingValue = InputBox.Show("","Bitte Beispiel eingeben:",true,false,false,false);
                    var item = ciService.CheckTrainingItem(trainingValue, null, SelectedField, formats, clientId, profile);
                    formatSelector.Initialize(item, null, item.InputText, "", fieldTypeTrainCiDbContent, fieldTrainCiDbContent,
                        SelectedField);
                    frmEdit.SetControl(formatSelector);
                    frmEdit.ShowDialog();
                    
                    if (frmEdit.DialogResult == DialogResult.OK)
                    {
                        // A chosen format becomes the item's only format result and marks the item
                        // as manually chosen, with InternalValueEqual taken from the format's
                        // Success. Closing without OK, or without a format, only shows a message.
                        var chosenFormat = formatSelector.ChosenFormat;
                        if (chosenFormat != null)
                        {
                            item.FormatResults = new List<FormatResult>();
                            item.ManualChosenFormat = true;
                            item.FormatResults.Add(chosenFormat);
                            item.InternalValueEqual = chosenFormat.Success;
                        }
                        else
                        {
                            var msg = string.Concat($"{TranslationService.Translate(TranslationKeys.Feld)} ", SelectedField.DisplayName ," :",
                                TranslationService.Translate(TranslationKeys.Kein_Format_ausgewaehlt));
                            MessageBoxAdapter.Show(msg, TranslationService.Translate(TranslationKeys.Fehler),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.None,
                                MessageBoxDefaultButton.Button1,
                                MessageBoxOptions.DefaultDesktopOnly);
                        }
                    }
                    else
                    {
                        var msg = string.Concat($"{TranslationService.Translate(TranslationKeys.Feld)} ", SelectedField.DisplayName ," :",
                            TranslationService.Translate(TranslationKeys.Kein_Format_ausgewaehlt));
                        MessageBoxAdapter.Show(msg, TranslationService.Translate(TranslationKeys.Abgebrochen),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.None,
                            MessageBoxDefaultButton.Button1,
                            MessageBoxOptions.DefaultDesktopOnly);
                    }
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// After a confirmation with Yes as the default, resets the default formats and reloads the
        /// whole control with fresh caches, so the format combos show the new defaults.
        /// </summary>
        private void defaultFormatsButton_Click(object sender, EventArgs e)
        {
            try
            {
                var msg = TranslationService.Translate(valreza.Translation.TranslationKeys.Warnung_Formate_Datum_und_Währung_zurücksetzen) +
                          Environment.NewLine +
                          TranslationService.Translate(valreza.Translation.TranslationKeys.Fortfahren_Frage);
                var title = TranslationService.Translate(TranslationKeys.Achtung);
                var dialogResult = MessageBoxAdapter.Show(msg, title, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1);

                if (dialogResult == DialogResult.Yes)
                {
                    FormatHelper.SetDefaultFormats();
                    Initialize(true);
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Ctrl+F searches from the current index for a field whose InternalName, Name or
        /// DisplayName contains the search text, using ordinal, case-sensitive matching, and
        /// selects it. A result of -1 means no match and leaves the selection unchanged. IsInputKey
        /// makes the list receive the key.
        /// </summary>
        private void _lstFields_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            try
            {
                if (e.Control && e.KeyCode == Keys.F)
                {
                    e.IsInputKey = true;
                    var idx = _listSearchHelper.Search(_lstFields.SelectedIndex, _lstFields.Items,
                        (item, searchText) =>
                        {
                            var field = (Learning.Domain.Entities.Recognition.Field) item;
                            var found = field.InternalName.Contains(searchText) ||
                                        field.Name.Contains(searchText) ||
                                        field.DisplayName.Contains(searchText);
                            return found;
                        });
                    if (idx > -1)
                    {
                        _lstFields.SelectedIndex = idx;
                    }
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Every toggle reloads the list and refreshes the caches, because Initialize defaults
        /// forceRefresh to true.
        /// </summary>
        private void cbShowOnlyUsedFields_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                Initialize();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// For fields allowed to take an import table, the picked table's value list becomes the
        /// only value list, and no selection leaves the field with none. Other fields are left
        /// untouched.
        /// </summary>
        private void _cbImportTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (CanChooseImportTable(SelectedField))
                {
                    var importTable = this._cbImportTable.SelectedItem as ImportTable;
                    this.SelectedField.ValueLists = new List<IValueList>();
                    if (importTable != null)
                    {
                        this.SelectedField.ValueLists.Add(importTable.ValueList);
                    }
                }
            }
            catch (Exception e1)
            {
                this.HandleException(e1);
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on the internal name; the field must not be null.
        /// </summary>
        private bool CanChooseImportTable(Learning.Domain.Entities.Recognition.Field field)
        {
            return this._importTableTargetFieldNames.Contains(field.InternalName);
        }
    }
}
