/*
 * Lets the user build or edit a named chain of text normalization steps, try it on a sample cell
 * value and store it through INormalizationService. The constructor translates the captions and
 * then loads the offered step templates and, for an id above zero, the stored container, whose
 * steps become cloned step controls in the right-hand list. The add, remove and move buttons edit
 * _selectedNormalizationControls, and RefreshPrio renumbers that list and mirrors it into the list
 * box. Testing, checking and saving all first turn those controls back into the shared
 * _normalisationContainer's Steps through SetNormalisationSteps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.Lookups;
using valreza.Learning.Domain.Entities.Recognition.Normalization;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.LearningTool.LineItems.Normalization.StepControls;
using valreza.LearningTool.UI.BaseClasses;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.LearningTool.LineItems.Normalization.StepControls;
using System.Linq;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common;
using System.Xml.Linq;
using valreza.AF.Presentation;
using valreza.Translation;
using System.Security.Policy;
using valreza.Translation.Service;
using Ninject;

namespace valreza.LearningTool.LineItems.Normalization
{
    public class FrmNormalisationEdit : DevExpressFormBase
    {
        #region Members

        private string _currentCellValue;
        private int _fieldId;
        private bool _saved;
        private bool _deleted;
        private bool _lstReplaceExplicitSelected = false;
        private int _stepCount = 0;
        private NormalizationContainer _normalisationContainer;
        private Dictionary<string, string> _config;
        private Dictionary<string, string> _parameters;
        /// <summary>
        /// Template step controls, one per step kind, shared with _allNormalizationControls and
        /// listed directly in lstAllNormalizationSteps; a chosen step is always a Clone of a
        /// template, so each selected entry can keep its own settings.
        /// </summary>
        private List<NormalizationStepControl> _preCompiledNormalizationStepControlList = new List<NormalizationStepControl>()
        {
            new UseFirstCharsNormalizationStepControl(),
            new UseLastCharsNormalizationStepControl(),
            new RemoveCharsNormalizationStepControl(),
            new RemoveSpecialCharsNormalizationStepControl(),
            new RemoveWhitespacesNormalizationStepControl(),
            new TrimCharsNormalizationStepControl(),
            new TrimSpecialCharsNormalizationStepControl(),
            new TrimWhiteSpacesNormalizationStepControl(),
            new ReplaceCharsNormalizationStepControl(),
            new UpperCaseNormalizationStepControl(),
            new LowerCaseNormalizationStepControl(),
            new ReadFromSeperationCharNormalizationStepControl(),
            new ReadUntilSeperationCharNormalizationStepControl(),
            new TrimCharsAfterSeperationCharsNormalizationStepControl(),
            new TrimFirstCharsNormalizationStepControl(),
            new ReplaceTextNormalizationStepControl(),
            new FillCharsNormalizationStepControl(),
            new OnlyCharsNormalizationStepControl(),
            new OnlyDigitsNormalizationStepControl(),
            new RegexNormalizationStepControl(),
            new ToFormatNomasizationStepControl()
        };
        /// <summary>
        /// Steps chosen for this container, kept in the same order as the items of
        /// lstSelectedNormalizationSteps, so a list box index is also an index into this list.
        /// </summary>
        private List<NormalizationStepControl> _selectedNormalizationControls;
        /// <summary>
        /// Templates currently offered for adding; rebuilt from the template list by
        /// InitAvailableNormalisations, and single-use templates are taken out of it once added.
        /// </summary>
        private List<NormalizationStepControl> _allNormalizationControls;
        /// <summary>
        /// Computed on each read from the list box selection, so it is null whenever nothing is
        /// selected.
        /// </summary>
        private NormalizationStepControl _currentNormalizationControlToDisplay => lstSelectedNormalizationSteps.SelectedItem as NormalizationStepControl;
        private NormalizationStepControl _lastNormalizationControl;
        private int _previousSelectedIndex;
        /// <summary>
        /// Names that the name check treats as already taken; the edited container's own name is
        /// removed from it on load.
        /// </summary>
        private readonly List<string> _usedNormalizationNames;
        private readonly ITranslationService _translationService;
        private string _setNormalizationStepsCancelledMessage;
        private string _normalisationstepMultipleInvalid;
        private string _normalisationNotSaved;
        private string _normalisationNotDeleted;
        private string _setNameforNormalisation;
        private string _normalisationStepsUnset;
        private string _normalisationNameAmbigious;
        private string _captionError;
        private string _captionHint;
        private string _normalisierungText;
        private string _keinTesttext;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox tbNormalisedCellValue;
        private System.Windows.Forms.TextBox tbNormalizationContainerName;
        private System.Windows.Forms.TextBox tbSelectedCellValue;
        private System.Windows.Forms.Label lblNormalizationContainerName;
        private System.Windows.Forms.Label lblNormalisedValue;
        private System.Windows.Forms.Label lblSelectedCellValue;
        private System.Windows.Forms.Label lblSelectedCellText;
        private valreza.AF.Presentation.ContentManagementControl contentManagementControlNormalizations;
        private DevExpress.XtraEditors.SimpleButton btnPriorityUp;
        private DevExpress.XtraEditors.SimpleButton btnPriorityDown;
        private DevExpress.XtraEditors.SimpleButton btnRemoveNormalizationStep;
        private DevExpress.XtraEditors.SimpleButton btnTestNormalisation;
        private DevExpress.XtraEditors.SimpleButton btnApplyAndClose;
        private DevExpress.XtraEditors.SimpleButton btnAddNormalizationStep;
        private DevExpress.XtraEditors.ListBoxControl lstSelectedNormalizationSteps;
        private DevExpress.XtraEditors.ListBoxControl lstAllNormalizationSteps;
        private System.Windows.Forms.FlowLayoutPanel pnlSelectedNormalization;
        private System.Windows.Forms.GroupBox groupBox1;
        #endregion Members
        #region C'tors

        /// <summary>
        /// Passes an empty cell value, container id 0 and no list of used names, so the form starts
        /// a new, unsaved container.
        /// </summary>
        public FrmNormalisationEdit()
            : this("", 0, null)
        {
        }

        public FrmNormalisationEdit(string selectedCellValue, int normalisationContainerId, List<string> usedNormalizationNames)
        {
            // Controls must exist before anything below sets their text or images; at design time
            // the method stops here, so no services are resolved and no data is loaded.
            InitializeComponent();
            if (DesignMode || DebugTools.IsVisualStudio)
            { return; }
            // Only the save, cancel and delete buttons of the menu control are shown.
            contentManagementControlNormalizations.ViewButtons(ContentManagementControl.Action.save | ContentManagementControl.Action.cancel | ContentManagementControl.Action.delete);
            _usedNormalizationNames = usedNormalizationNames;
            // Translate depends on this service, so it has to be resolved first.
            _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            // Must run before InitNormalizationControl, because selecting the first step there
            // shows its editor under a caption built from _normalisierungText.
            Translate();
            InitNormalizationControl(selectedCellValue, normalisationContainerId);
        }

        private void Translate()
        {
            Text = _translationService.Translate(TranslationKeys.Normalisierung_bearbeiten);
            btnTestNormalisation.Text = _translationService.Translate(TranslationKeys.Testen);
            btnApplyAndClose.Text = _translationService.Translate(TranslationKeys.Übernehmen);
            lblNormalizationContainerName.Text = _translationService.Translate(TranslationKeys.Name) + ":";


            _translationService.Translate(lblNormalisedValue);
            _translationService.Translate(lblSelectedCellValue);
            _translationService.Translate(lblSelectedCellText);

            _captionError = _translationService.Translate(TranslationKeys.Fehler);
            _captionHint = _translationService.Translate(TranslationKeys.Hinweis);

            _normalisierungText = _translationService.Translate(TranslationKeys.Normalisierung);
            // The " {0} " placeholder is later filled with the container name from the name box
            // when a step turns out to be incomplete.
            _setNormalizationStepsCancelledMessage = _normalisierungText + " {0} " + _translationService.Translate(TranslationKeys.Ist_nicht_vollstaendig);
            _normalisationstepMultipleInvalid = _translationService.Translate(TranslationKeys.Normalisierungsschritt_nicht_mehrfach);
            _normalisationNotSaved = _normalisierungText + _translationService.Translate(TranslationKeys.Konnte_nicht_gespeichert_werden);
            _normalisationNotDeleted = _normalisierungText + _translationService.Translate(TranslationKeys.Konnte_nicht_gelöscht_werden);
            _setNameforNormalisation = _translationService.Translate(TranslationKeys.Normalisierung_fehlender_Name);
            _normalisationStepsUnset = _translationService.Translate(TranslationKeys.Keine_Normalisierungsschritte);
            _normalisationNameAmbigious = _translationService.Translate(TranslationKeys.Normalisierungsname_nicht_eindeutig);
            // Reads the label after it has been translated above and strips its trailing colons,
            // so a caption such as "Cell text:" goes into the message as "Cell text".
            _keinTesttext = string.Format(_translationService.Translate(TranslationKeys.Normalisierung_Testen_keinZellentext), lblSelectedCellText.Text.TrimEnd(':'));

            groupBox1.Text = _normalisierungText;

        }

        private void InitNormalizationControl(string selectedCellValue, int normalisationContainerId)
        {
            // The arrow images come from the current layout container and replace the designer
            // image settings.
            btnAddNormalizationStep.Image = LayoutContainer.CurrentLayoutContainer.ArrowRightIcon;
            btnRemoveNormalizationStep.Image = LayoutContainer.CurrentLayoutContainer.ArrowLeftIcon;
            btnPriorityUp.Image = LayoutContainer.CurrentLayoutContainer.ArrowMoveUpIcon;
            btnPriorityDown.Image = LayoutContainer.CurrentLayoutContainer.ArrowMoveDownIcon;
            // Must come before LoadNormalizations, which lists and matches against the templates
            // built here.
            InitAvailableNormalisations();
            LoadNormalizations(selectedCellValue, normalisationContainerId);
            _previousSelectedIndex = -1;
            // Selects the first chosen step so that the selection handler shows its editor and
            // updates the move buttons.
            lstSelectedNormalizationSteps.SelectedIndex = 0;
        }
        #endregion C'tors


        #region Loading

        private void LoadNormalizations(string selectedCellValue, int normalizationContainerId)
        {
            // Both lists and the result box are emptied first because this also runs again when
            // the cancel action reloads the form.
            lstAllNormalizationSteps.Items.Clear();
            lstSelectedNormalizationSteps.Items.Clear();
            tbNormalisedCellValue.Text = "";

            // The templates are added in DisplayName order.
            foreach (var normalizationStepControl in _allNormalizationControls.OrderBy(x => x.DisplayName))
            {
                lstAllNormalizationSteps.Items.Add(normalizationStepControl);
            }
            _selectedNormalizationControls = new List<NormalizationStepControl>();

            // An id above zero means editing a stored container; id 0 starts a new one that
            // SaveNormalizationContainer will later create.
            if (normalizationContainerId > 0)
            {
                var normalisationService = IoC_Kernel.Kernel.Instance.Get<INormalizationService>();
                _normalisationContainer = normalisationService.GetById(normalizationContainerId);
                if (_normalisationContainer != null)
                {
                    LoadNormalizationContainer(_normalisationContainer);
                    // The container may keep its own name when it is saved again, so that name
                    // must not count as taken in CheckNormalization.
                    _usedNormalizationNames.Remove(_normalisationContainer.Name);
                }
            }
            else
            {
                // Id 0 marks the container as not yet stored, and Input and Current both start
                // with the selected cell text.
                _normalisationContainer = new NormalizationContainer
                {
                    Id = 0,
                    Input = selectedCellValue,
                    Current = selectedCellValue
                };
            }
            UpdatePrioButtonState();

            _currentCellValue = selectedCellValue;

            tbSelectedCellValue.Text = selectedCellValue;
            // With no cell text passed in, the test value stored by the last save is shown
            // instead, so an existing normalization can be tested at once.
            if (string.IsNullOrWhiteSpace(tbSelectedCellValue.Text))
            {
                tbSelectedCellValue.Text = _normalisationContainer.TestValue;
            }
        }

        private void InitAvailableNormalisations()
        {
            // A fresh list is built on each call, which brings back templates removed after a
            // single-use step was added.
            _allNormalizationControls = new List<NormalizationStepControl>();
            _allNormalizationControls.AddRange(_preCompiledNormalizationStepControlList);
            // Test machines, as reported by DebugTools, get every extra step kind offered below.
            bool isTest = DebugTools.IsDeveloperPC() || DebugTools.IsTestPC();
            Profile currProfile = WorkingObject.Instance.ChosenProfile;
            // The non-short-circuit | evaluates both operands, so the profile's DisplayName is
            // read even on a test machine; the conditional step is offered when the lower-cased
            // profile name contains the fixed text or on a test machine.
            if (currProfile.DisplayName.ToLower().Contains("drasanor") | isTest)
            {
                _allNormalizationControls.Add(new ConditionalUseFirstCharsNormalizationStepControl());
            }

            if (isTest)
            {
                _allNormalizationControls.Add(new LevenshteinNormalizationStepControl());
                _allNormalizationControls.Add(new RemoveFirstCharsExplicitNormalizationStepControl());
            }
        }

        private void LoadNormalizationContainer(NormalizationContainer normalisationContainer)
        {
            tbNormalizationContainerName.Text = normalisationContainer.Name;
            int i = 0;
            // Stored steps are taken in Priority order and renumbered from 0 without gaps, so
            // stored priorities 5, 2 and 9 become 1, 0 and 2.
            foreach (var normalisationStep in normalisationContainer.Steps.OrderBy(x => x.Priority))
            {
                normalisationStep.Priority = i;
                i++;
                // The step kind is read from the Type entry of the step's configuration.
                var stepType = normalisationStep.Configuration[NormalizationStepKeys.Type];

                // A template matches when the stored type contains "Steps." followed by the
                // template's NormalizationStepType; SingleOrDefault throws if two templates match
                // the same stored type.
                var normalizationStepControl = _allNormalizationControls.SingleOrDefault(x => x.NormalizationStepType != null && stepType.Contains("Steps." + x.NormalizationStepType));
                if (normalizationStepControl != null)
                {
                    // A clone is filled from the stored step, so the template offered on the left
                    // keeps its default settings.
                    var step = normalizationStepControl.Clone();
                    step.Init(normalisationStep);
                    _selectedNormalizationControls.Add(step);
                    lstSelectedNormalizationSteps.Items.Add(step);
                }
                else
                {
                    // A stored step with no matching template is neither shown nor added to the
                    // chosen steps.
                    DebugTools.BreakIfOnDevelopmentPc();
                }
            }
            lstSelectedNormalizationSteps.SelectedIndex = 0;
        }
        #endregion Loading

        #region Methodes

        private void SetAndApplyNormalizations()
        {
            // The bool result is not checked here; an incomplete step leaves the container with no
            // steps when it is applied.
            SetNormalisationSteps();
            ApplyNormalization();
            tbNormalisedCellValue.Text = _currentCellValue;
        }

        private bool SetNormalisationSteps()
        {
            // Input and Current are reset to the text in the sample box, so every run starts from
            // the original text and not from an earlier result.
            _normalisationContainer.Input = _normalisationContainer.Current = tbSelectedCellValue.Text;
            // Steps are rebuilt entirely from the chosen controls, in their list order, with
            // priorities 0, 1, 2 and so on.
            _normalisationContainer.Steps.Clear();
            int i = 0;
            foreach (var control in _selectedNormalizationControls)
            {
                NormalizationStep step = control.GetFinalizedNormalizationStep();
                // A null step means the control's settings are incomplete; the whole build is
                // discarded so that no partial chain is applied or saved.
                if (step == null)
                {
                    // Step kinds whose type contains "Condition" fail without a message.
                    if (!control.NormalizationStepType.Contains("Condition"))
                    {
                        var text = string.Format(_setNormalizationStepsCancelledMessage, tbNormalizationContainerName.Text);
                        MessageBoxAdapter.Show(text, _captionError, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    _normalisationContainer.Steps.Clear();
                    return false;
                }
                step.Priority = i;
                _normalisationContainer.Steps.Add(step);
                i++;
            }
            return true;
        }

        private void ApplyNormalization()
        {
            // The service returns the container after running the steps, and it replaces the held
            // one, so later saves use what it returned.
            _normalisationContainer =
                IoC_Kernel.Kernel.Instance.Get<INormalizationService>().ApplyNormalizationSteps(_normalisationContainer);
            // Result holds the final text after all steps, which SetAndApplyNormalizations shows
            // in the result box.
            _currentCellValue = _normalisationContainer.Result;
        }
        #endregion Methodes

        #region EventHandler

        #region Methodes
        private void btnTestNormalisation_Click(object sender, EventArgs e)
        {
            // A test needs sample text; a blank or whitespace-only box only shows a hint.
            if (string.IsNullOrWhiteSpace(tbSelectedCellValue.Text))
            {
                MessageBoxAdapter.Show(_keinTesttext, _captionHint, MessageBoxButtons.OK,
                                        MessageBoxIcon.Information);
                return;
            }
            try
            {
                SetAndApplyNormalizations();
                // The steps used for the test are cleared again; CheckNormalization rebuilds them
                // from the controls before any save.
                _normalisationContainer.Steps.Clear();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void btnApplyAndClose_Click(object sender, EventArgs e)
        {
            try
            {
                // Once the dialog has deleted, closing needs no new check or save.
                if (!_deleted)
                {
                    // A failed check has already shown its own message, so the dialog simply stays
                    // open.
                    if (CheckNormalization())
                    {
                        if (!SaveNormalizationContainer())
                        {
                            MessageBoxAdapter.Show(_normalisationNotSaved, _captionError,
                                                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                    }
                    else
                        return;
                }
                // Reached only after a successful save or an earlier delete, so the caller gets OK
                // in both cases.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void btnAddNormalizationStep_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing happens when no template is selected on the left.
                if (lstAllNormalizationSteps.SelectedIndex == -1)
                {
                    return;
                }
                var selectedNormalizationStepControl = lstAllNormalizationSteps.SelectedItem as NormalizationStepControl;
                if (selectedNormalizationStepControl != null)
                {
                    bool canAdd = CanControlBeAdded(selectedNormalizationStepControl);
                    if (canAdd)
                    {
                        var clone = selectedNormalizationStepControl.Clone();
                        if (clone != null)
                        {
                            // ItemCount + 1 lies above every current priority, which RefreshPrio
                            // keeps at 0 to n-1, so the new step sorts last; with three steps it
                            // gets 4 and is renumbered to 3.
                            clone.Priority = lstSelectedNormalizationSteps.ItemCount + 1;
                            _selectedNormalizationControls.Add(clone);
                            // Rebuilds the right-hand list with the clone in it, which must happen
                            // before the clone can be selected on the next line.
                            RefreshPrio();
                            lstSelectedNormalizationSteps.SelectedItem = clone;
                            // The template is kept in the offered list only when its
                            // configuration's MultipleUsageAllowed value is anything other than
                            // exactly "false".
                            if (selectedNormalizationStepControl.Config[NormalizationStepKeys.MultipleUsageAllowed].Equals("false"))
                            {
                                _allNormalizationControls.Remove(selectedNormalizationStepControl);
                            }
                        }
                    }
                    else
                    {
                        var text = string.Format(_normalisationstepMultipleInvalid, selectedNormalizationStepControl.DisplayName);
                        MessageBoxAdapter.Show(text, _captionHint, MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);
                    }
                }

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        #endregion Methodes

        #region Methodes


        private bool CanControlBeAdded(NormalizationStepControl controlToAdd)
        {
            // Steps count as the same when their DisplayName is equal.
            bool alreadyInList = _selectedNormalizationControls.Count(x => x.DisplayName.Equals(controlToAdd.DisplayName)) > 0;
            if (alreadyInList)
            {
                // A repeat is allowed only when MultipleUsageAllowed is exactly "true"; the
                // comparison is case-sensitive, so "True" blocks it.
                return controlToAdd.Config[NormalizationStepKeys.MultipleUsageAllowed].Equals("true");
            }
            return true;
        }

        private void btnRemoveNormalizationStep_Click(object sender, EventArgs e)
        {
            try
            {
                if (lstSelectedNormalizationSteps.SelectedIndex == -1)
                {
                    return;
                }
                // The list box index can be used on the backing list because RefreshPrio keeps
                // both in the same order; the removed step was the selected one, so RefreshPrio
                // then selects the first remaining step.
                _selectedNormalizationControls.RemoveAt(lstSelectedNormalizationSteps.SelectedIndex);
                RefreshPrio();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void lstSelectedNormalizationSteps_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // With no step selected, the editor panel and the group caption are cleared, and
                // nothing else changes.
                if (lstSelectedNormalizationSteps.SelectedIndex < 0 ||
                    lstSelectedNormalizationSteps.Items.Count <= 0 ||
                    _currentNormalizationControlToDisplay == null)
                {
                    if (pnlSelectedNormalization.HasChildren)
                    {
                        pnlSelectedNormalization.Controls.Clear();
                        groupBox1.Text = "";
                    }
                    return;
                }
                UpdatePrioButtonState();
                // The panel holds only the selected step's editor; the editor control itself keeps
                // the settings, so switching steps loses no input.
                pnlSelectedNormalization.Controls.Clear();
                pnlSelectedNormalization.SuspendLayout();
                _currentNormalizationControlToDisplay.Visible = true;
                // A control whose Name contains "ondition", with either case of its first letter,
                // adds its DisplayName to the group caption.
                var condText = _currentNormalizationControlToDisplay.Name.Contains("ondition") ?
                                " : " +
                                _currentNormalizationControlToDisplay.DisplayName
                                : "";
                groupBox1.Text = _normalisierungText + condText;
                pnlSelectedNormalization.Controls.Add(_currentNormalizationControlToDisplay);
                _currentNormalizationControlToDisplay.Show();
                pnlSelectedNormalization.PerformLayout();
                pnlSelectedNormalization.ResumeLayout();
                pnlSelectedNormalization.Refresh();
                Refresh();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        #endregion Methodes

        #region Methodes

        private void btnPriorityUp_Click(object sender, EventArgs e)
        {
            try
            {
                // The first step cannot move up, and moving needs at least two steps.
                if (lstSelectedNormalizationSteps.SelectedIndex == 0 || lstSelectedNormalizationSteps.Items.Count <= 1)
                {
                    return;
                }
                UpdateSelectedNormalizationSteps(_currentNormalizationControlToDisplay, PriorizationType.Up);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void btnPriorityDown_Click(object sender, EventArgs e)
        {
            try
            {
                // The last step cannot move down.
                if (lstSelectedNormalizationSteps.SelectedIndex == lstSelectedNormalizationSteps.ItemCount - 1 ||
                    lstSelectedNormalizationSteps.Items.Count <= 1)
                {
                    return;
                }
                UpdateSelectedNormalizationSteps(_currentNormalizationControlToDisplay, PriorizationType.Down);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        #endregion Methodes

        #region ContentManagementControlNormalizations

        private void ContentManagementControlNormalizations__MenuButtonClicked(object sender, ContentManagementControl.MenuButtonClickedEventArgs e)
        {
            try
            {

                switch (e.clickedButton)
                {
                    // Same check and save as the apply button, but the dialog stays open; failed
                    // checks have already shown their own message.
                    case ContentManagementControl.Action.save:
                        if (CheckNormalization())
                        {
                            if (!SaveNormalizationContainer())
                            {
                                MessageBoxAdapter.Show(_normalisationNotSaved, _captionError, MessageBoxButtons.OK,
                                                        MessageBoxIcon.Hand);
                            }
                        }
                        _deleted = false;
                        break;

                    case ContentManagementControl.Action.cancel:
                        _deleted = false;
                        _saved = false;
                        // Cancel throws away unsaved edits by reloading the form from the
                        // container's id; for an unsaved container, id 0, it starts a new one with
                        // the current sample text.
                        lstSelectedNormalizationSteps.Items.Clear();
                        _selectedNormalizationControls.Clear();
                        InitNormalizationControl(tbSelectedCellValue.Text, _normalisationContainer.Id);
                        break;
                    case ContentManagementControl.Action.delete:
                        // Only a stored container, with an id above zero, can be deleted; for a
                        // new one this action does nothing.
                        if (_normalisationContainer.Id > 0)
                        {
                            if (IoC_Kernel.Kernel.Instance.Get<INormalizationService>().Delete(_normalisationContainer.Id))
                            {
                                // On success the dialog closes with OK, and _deleted makes a later
                                // apply skip the check and save.
                                _deleted = true;
                                _saved = false;
                                DialogResult = DialogResult.OK;
                                Close();
                                break;
                            }
                            else
                            {
                                MessageBoxAdapter.Show(_normalisationNotDeleted, _captionError,
                                                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }
                        break;
                    case ContentManagementControl.Action.close:
                        _deleted = _saved = false;
                        break;
                    default:
                        // Actions without a case end here and reach HandleException through the
                        // catch below.
                        throw new NotSupportedException(e.clickedButton.ToString());
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }


        #endregion


        /// <summary>
        /// Checks run in this order, each stopping at its first failure: a name is present after
        /// trimming, the name is not taken, every step is complete, and there is at least one step.
        /// </summary>
        private bool CheckNormalization()
        {
            var normalizationName = tbNormalizationContainerName.Text.Trim();

            if (string.IsNullOrEmpty(normalizationName))
            {
                MessageBoxAdapter.Show(_setNameforNormalisation, _captionHint,
                                       MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            // The name is compared exactly, so names differing only in case are not taken as
            // equal.
            bool isInUse = _usedNormalizationNames.Contains(normalizationName);
            if (isInUse)
            {
                // The message format gets the name as {0} and a line break as {1}.
                var text = string.Format(_normalisationNameAmbigious, normalizationName, Environment.NewLine);
                MessageBoxAdapter.Show(text, _captionHint,
                                       MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            // Builds the container's Steps from the chosen controls, so the save that follows
            // stores exactly what the check looked at.
            if (!SetNormalisationSteps())
            {
                return false;
            }
            if (this._normalisationContainer.Steps.Count <= 0)
            {
                MessageBoxAdapter.Show(_normalisationStepsUnset, _captionHint,
                                       MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            return true;
        }

        private bool SaveNormalizationContainer()
        {
            _saved = false;
            _normalisationContainer.Name = tbNormalizationContainerName.Text.Trim();
            // The sample text is stored with the container, and LoadNormalizations shows it again
            // when no cell text is given.
            _normalisationContainer.TestValue = tbSelectedCellValue.Text;

            var normalisationService = IoC_Kernel.Kernel.Instance.Get<INormalizationService>();
            if (_normalisationContainer.Id == 0)
            {
                // Create returns the new id, and success means an id above zero; keeping that id
                // makes the next save update this container instead of creating another.
                _normalisationContainer.Id = normalisationService.Create(_normalisationContainer);
                _saved = _normalisationContainer.Id > 0;
            }
            else
            {
                _saved = normalisationService.Update(_normalisationContainer);
            }
            return _saved;
        }

        private void tbNormalizationContainerName_TextChanged(object sender, EventArgs e)
        {
            // Any edit of the name turns the save button back on.
            contentManagementControlNormalizations.SaveEnabled = true;
        }

        private void UpdateSelectedNormalizationSteps(NormalizationStepControl currentNormalizationControlToDisplay, PriorizationType priorityChange)
        {
            // The cast list is a new list holding the same control objects, so priority changes
            // the service makes on them show up in _selectedNormalizationControls; every step
            // control must implement IPriorizationObject<int> or the cast throws.
            var currentObjects = _selectedNormalizationControls.Cast<IPriorizationObject<int>>().ToList();
            List<IPriorizationObject<int>> changedObjects = new GenericPriorizationService().PriorizeAndGetChangedObjects(
                (IPriorizationObject<int>)currentNormalizationControlToDisplay,
                currentObjects,
                priorityChange);

            // The new priorities take effect only here, where the steps are re-sorted and the list
            // box rebuilt.
            RefreshPrio();
            UpdatePrioButtonState();
            lstSelectedNormalizationSteps.Refresh();
        }

        private void RefreshPrio()
        {
            // The selected object is kept so it can be selected again after the list box items are
            // replaced.
            var selectedItem = lstSelectedNormalizationSteps.SelectedItem;
            int counter = 0;
            // Renumbers in the current priority order to 0 to n-1, closing gaps; after removing
            // the middle of three steps, priorities 0 and 2 become 0 and 1.
            foreach (var c in _selectedNormalizationControls.OrderBy(x => x.Priority))
            {
                c.Priority = counter;
                counter++;
            }
            _selectedNormalizationControls = _selectedNormalizationControls.OrderBy(x => x.Priority).ToList();
            lstSelectedNormalizationSteps.SuspendLayout();
            // BeginUpdate and EndUpdate around the refill keep the list box from redrawing for
            // each added item.
            lstSelectedNormalizationSteps.BeginUpdate();
            lstSelectedNormalizationSteps.Items.Clear();
            lstSelectedNormalizationSteps.Items.AddRange(_selectedNormalizationControls.ToArray());
            lstSelectedNormalizationSteps.EndUpdate();
            lstSelectedNormalizationSteps.ResumeLayout();
            lstSelectedNormalizationSteps.SelectedItem = selectedItem;
            // When the kept item is no longer in the list, for example after removing it, the
            // first step is selected instead.
            if (lstSelectedNormalizationSteps.SelectedItem == null && lstSelectedNormalizationSteps.Items.Count > 0)
            {
                lstSelectedNormalizationSteps.SelectedIndex = 0;
            }
        }

        private void UpdatePrioButtonState()
        {
            // With zero or one step there is nothing to reorder, so both buttons are off.
            if (lstSelectedNormalizationSteps.ItemCount <= 1)
            {
                btnPriorityDown.Enabled = false;
                btnPriorityUp.Enabled = false;
            }
            else
            {
                // Up is enabled unless the first step is selected and down unless the last; with
                // three steps and index 2 selected, up is on and down is off.
                btnPriorityUp.Enabled = (lstSelectedNormalizationSteps.SelectedIndex > 0);
                btnPriorityDown.Enabled =
                    (lstSelectedNormalizationSteps.SelectedIndex < lstSelectedNormalizationSteps.ItemCount - 1);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places every control and wires the event handlers; the German texts set here
        /// are defaults that Translate replaces at run time.
        /// </summary>
        private void InitializeComponent()
        {
            tbNormalisedCellValue = new System.Windows.Forms.TextBox();
            tbSelectedCellValue = new System.Windows.Forms.TextBox();
            lblNormalisedValue = new System.Windows.Forms.Label();
            lblSelectedCellValue = new System.Windows.Forms.Label();
            contentManagementControlNormalizations = new valreza.AF.Presentation.ContentManagementControl();
            btnPriorityUp = new DevExpress.XtraEditors.SimpleButton();
            tbNormalizationContainerName = new System.Windows.Forms.TextBox();
            btnPriorityDown = new DevExpress.XtraEditors.SimpleButton();
            btnRemoveNormalizationStep = new DevExpress.XtraEditors.SimpleButton();
            lstSelectedNormalizationSteps = new DevExpress.XtraEditors.ListBoxControl();
            lblSelectedCellText = new System.Windows.Forms.Label();
            btnAddNormalizationStep = new DevExpress.XtraEditors.SimpleButton();
            lstAllNormalizationSteps = new DevExpress.XtraEditors.ListBoxControl();
            pnlSelectedNormalization = new System.Windows.Forms.FlowLayoutPanel();
            lblNormalizationContainerName = new System.Windows.Forms.Label();
            btnTestNormalisation = new DevExpress.XtraEditors.SimpleButton();
            btnApplyAndClose = new DevExpress.XtraEditors.SimpleButton();
            groupBox1 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(lstSelectedNormalizationSteps)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(lstAllNormalizationSteps)).BeginInit();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // tbNormalisedCellValue
            // 
            tbNormalisedCellValue.Location = new System.Drawing.Point(152, 125);
            tbNormalisedCellValue.Name = "tbNormalisedCellValue";
            tbNormalisedCellValue.Size = new System.Drawing.Size(400, 21);
            tbNormalisedCellValue.TabIndex = 33;
            // 
            // tbSelectedCellValue
            // 
            tbSelectedCellValue.Location = new System.Drawing.Point(152, 94);
            tbSelectedCellValue.Name = "tbSelectedCellValue";
            tbSelectedCellValue.Size = new System.Drawing.Size(400, 21);
            tbSelectedCellValue.TabIndex = 32;
            // 
            // lblNormalisedValue
            // 
            lblNormalisedValue.AutoSize = true;
            lblNormalisedValue.Location = new System.Drawing.Point(12, 128);
            lblNormalisedValue.Name = "lblNormalisedValue";
            lblNormalisedValue.Size = new System.Drawing.Size(128, 13);
            lblNormalisedValue.TabIndex = 31;
            lblNormalisedValue.Text = "Normalisierter Zellentext:";
            // 
            // lblSelectedCellValue
            // 
            lblSelectedCellValue.AutoSize = true;
            lblSelectedCellValue.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblSelectedCellValue.Location = new System.Drawing.Point(12, 38);
            lblSelectedCellValue.Name = "lblSelectedCellValue";
            lblSelectedCellValue.Size = new System.Drawing.Size(128, 13);
            lblSelectedCellValue.TabIndex = 30;
            lblSelectedCellValue.Text = "Ausgewählter Zellentext:";
            // 
            // contentManagementControlNormalizations
            // 
            contentManagementControlNormalizations.CancelEnabled = true;
            contentManagementControlNormalizations.CopyEnabled = true;
            contentManagementControlNormalizations.DeleteEnabled = true;
            contentManagementControlNormalizations.Location = new System.Drawing.Point(0, 0);
            contentManagementControlNormalizations.Margin = new System.Windows.Forms.Padding(12);
            contentManagementControlNormalizations.MaximumSize = new System.Drawing.Size(99999, 0);
            contentManagementControlNormalizations.MinimumSize = new System.Drawing.Size(150, 30);
            contentManagementControlNormalizations.Name = "contentManagementControlNormalizations";
            contentManagementControlNormalizations.NewEnabled = true;
            contentManagementControlNormalizations.ObjectName = "";
            contentManagementControlNormalizations.SaveEnabled = true;
            contentManagementControlNormalizations.Size = new System.Drawing.Size(189, 30);
            contentManagementControlNormalizations.TabIndex = 65;
            contentManagementControlNormalizations.MenuButtonClicked += ContentManagementControlNormalizations__MenuButtonClicked;
            // 
            // btnPriorityUp
            // 
            btnPriorityUp.ImageOptions.ImageIndex = 0;
            btnPriorityUp.Location = new System.Drawing.Point(528, 161);
            btnPriorityUp.Name = "btnPriorityUp";
            btnPriorityUp.Size = new System.Drawing.Size(24, 24);
            btnPriorityUp.TabIndex = 67;
            btnPriorityUp.Click += btnPriorityUp_Click;
            // 
            // tbNormalizationContainerName
            // 
            tbNormalizationContainerName.Location = new System.Drawing.Point(76, 59);
            tbNormalizationContainerName.Name = "tbNormalizationContainerName";
            tbNormalizationContainerName.Size = new System.Drawing.Size(476, 21);
            tbNormalizationContainerName.TabIndex = 68;
            tbNormalizationContainerName.TextChanged += tbNormalizationContainerName_TextChanged;
            // 
            // btnPriorityDown
            // 
            btnPriorityDown.ImageOptions.ImageIndex = 0;
            btnPriorityDown.Location = new System.Drawing.Point(528, 191);
            btnPriorityDown.Name = "btnPriorityDown";
            btnPriorityDown.Size = new System.Drawing.Size(24, 24);
            btnPriorityDown.TabIndex = 70;
            btnPriorityDown.Click += btnPriorityDown_Click;
            // 
            // btnRemoveNormalizationStep
            // 
            btnRemoveNormalizationStep.ImageOptions.ImageIndex = 0;
            btnRemoveNormalizationStep.Location = new System.Drawing.Point(252, 191);
            btnRemoveNormalizationStep.Name = "btnRemoveNormalizationStep";
            btnRemoveNormalizationStep.Size = new System.Drawing.Size(24, 24);
            btnRemoveNormalizationStep.TabIndex = 73;
            btnRemoveNormalizationStep.Click += btnRemoveNormalizationStep_Click;
            // 
            // lstSelectedNormalizationSteps
            // 
            lstSelectedNormalizationSteps.Cursor = System.Windows.Forms.Cursors.Default;
            lstSelectedNormalizationSteps.Location = new System.Drawing.Point(288, 161);
            lstSelectedNormalizationSteps.Name = "lstSelectedNormalizationSteps";
            lstSelectedNormalizationSteps.Size = new System.Drawing.Size(228, 144);
            lstSelectedNormalizationSteps.TabIndex = 75;
            lstSelectedNormalizationSteps.SelectedIndexChanged += lstSelectedNormalizationSteps_SelectedIndexChanged;
            // 
            // lblSelectedCellText
            // 
            lblSelectedCellText.AutoSize = true;
            lblSelectedCellText.Location = new System.Drawing.Point(12, 97);
            lblSelectedCellText.Name = "lblSelectedCellText";
            lblSelectedCellText.Size = new System.Drawing.Size(131, 13);
            lblSelectedCellText.TabIndex = 76;
            lblSelectedCellText.Text = "Ursprünglicher Zellentext:";
            // 
            // btnAddNormalizationStep
            // 
            btnAddNormalizationStep.ImageOptions.ImageIndex = 0;
            btnAddNormalizationStep.Location = new System.Drawing.Point(252, 161);
            btnAddNormalizationStep.Name = "btnAddNormalizationStep";
            btnAddNormalizationStep.Size = new System.Drawing.Size(24, 24);
            btnAddNormalizationStep.TabIndex = 72;
            btnAddNormalizationStep.Click += btnAddNormalizationStep_Click;
            // 
            // lstAllNormalizationSteps
            // 
            lstAllNormalizationSteps.Cursor = System.Windows.Forms.Cursors.Default;
            lstAllNormalizationSteps.Location = new System.Drawing.Point(12, 161);
            lstAllNormalizationSteps.Name = "lstAllNormalizationSteps";
            lstAllNormalizationSteps.Size = new System.Drawing.Size(228, 144);
            lstAllNormalizationSteps.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            lstAllNormalizationSteps.TabIndex = 78;
            // 
            // pnlSelectedNormalization
            // 
            pnlSelectedNormalization.Anchor = System.Windows.Forms.AnchorStyles.None;
            pnlSelectedNormalization.AutoScroll = true;
            pnlSelectedNormalization.AutoSize = true;
            pnlSelectedNormalization.BackColor = System.Drawing.Color.Transparent;
            pnlSelectedNormalization.Location = new System.Drawing.Point(3, 18);
            pnlSelectedNormalization.Margin = new System.Windows.Forms.Padding(0);
            pnlSelectedNormalization.Name = "pnlSelectedNormalization";
            pnlSelectedNormalization.Size = new System.Drawing.Size(528, 60);
            pnlSelectedNormalization.TabIndex = 79;
            // 
            // lblNormalizationContainerName
            // 
            lblNormalizationContainerName.AutoSize = true;
            lblNormalizationContainerName.Location = new System.Drawing.Point(12, 62);
            lblNormalizationContainerName.Name = "lblNormalizationContainerName";
            lblNormalizationContainerName.Size = new System.Drawing.Size(38, 13);
            lblNormalizationContainerName.TabIndex = 80;
            lblNormalizationContainerName.Text = "Name:";
            // 
            // btnTestNormalisation
            // 
            btnTestNormalisation.ImageOptions.ImageIndex = 0;
            btnTestNormalisation.Location = new System.Drawing.Point(288, 317);
            btnTestNormalisation.Name = "btnTestNormalisation";
            btnTestNormalisation.Size = new System.Drawing.Size(228, 24);
            btnTestNormalisation.TabIndex = 81;
            btnTestNormalisation.Text = "Testen";
            btnTestNormalisation.Click += btnTestNormalisation_Click;
            // 
            // btnApplyAndClose
            // 
            btnApplyAndClose.ImageOptions.ImageIndex = 0;
            btnApplyAndClose.Location = new System.Drawing.Point(432, 6);
            btnApplyAndClose.Name = "btnApplyAndClose";
            btnApplyAndClose.Size = new System.Drawing.Size(120, 24);
            btnApplyAndClose.TabIndex = 82;
            btnApplyAndClose.Text = "Übernehmen";
            btnApplyAndClose.Click += btnApplyAndClose_Click;
            // 
            // groupBox1
            // 
            groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            groupBox1.BackColor = System.Drawing.Color.Transparent;
            groupBox1.Controls.Add(pnlSelectedNormalization);
            groupBox1.Location = new System.Drawing.Point(12, 345);
            groupBox1.MinimumSize = new System.Drawing.Size(540, 120);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(540, 200);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Normalisierung";
            // 
            // FrmNormalisationEdit
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(558, 559);
            Controls.Add(groupBox1);
            Controls.Add(btnApplyAndClose);
            Controls.Add(btnTestNormalisation);
            Controls.Add(lblNormalizationContainerName);
            Controls.Add(lstAllNormalizationSteps);
            Controls.Add(lblSelectedCellText);
            Controls.Add(lstSelectedNormalizationSteps);
            Controls.Add(btnRemoveNormalizationStep);
            Controls.Add(btnAddNormalizationStep);
            Controls.Add(btnPriorityDown);
            Controls.Add(tbNormalizationContainerName);
            Controls.Add(btnPriorityUp);
            Controls.Add(tbSelectedCellValue);
            Controls.Add(contentManagementControlNormalizations);
            Controls.Add(tbNormalisedCellValue);
            Controls.Add(lblNormalisedValue);
            Controls.Add(lblSelectedCellValue);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MaximumSize = new System.Drawing.Size(570, 1024);
            MinimumSize = new System.Drawing.Size(564, 588);
            Name = "FrmNormalisationEdit";
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Normalisierung bearbeiten";
            ((System.ComponentModel.ISupportInitialize)(lstSelectedNormalizationSteps)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(lstAllNormalizationSteps)).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
#endregion EventHandler
