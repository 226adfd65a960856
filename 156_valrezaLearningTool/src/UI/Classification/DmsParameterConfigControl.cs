/*
 * Provides a WinForms control for viewing and editing a DmsParametersV2 set, keeping two copies:
 * _loadedParam as the baseline and _param as the latest values the fields produced. Initialize, or
 * the constructor, fills the fields via SetParams. Every edit then raises Value_Changed, which
 * rebuilds a parameter object from the fields through CreateFromGui and enables Create only when
 * that object no longer equals the baseline. Picking a preset, loading a file or pressing Create
 * replaces the shown values, and the preset and Create paths raise DmsParamChanged with the new
 * set and a flag saying whether it differs from the baseline. Two check boxes recolor labels to
 * show which settings apply to creation and matching, and Save writes the current field values to
 * a file.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.AF.Presentation.Forms;
using valreza.VectorFingerprints.Services;

namespace valreza.LearningTool.UI.Classification
{
    /// <summary>
    /// The host drives this control through Initialize, SetParams, ShowParamUsage, ReadOnly and the
    /// DmsParamChanged event. Everything else reacts to events from the designer-created child
    /// controls declared below.
    /// </summary>
    public class DmsParameterConfigControl : valreza.CaptureThis.Common.Presentation.ControlBase
    {
        #region eigene Properties

        /// <summary>
        /// Set only at the end of the constructor's non-designer branch. While it is false, the
        /// preset combo's handler ignores selection changes, so the SelectedIndex = 0 assignment
        /// during construction neither prompts nor resets values.
        /// </summary>
        private readonly bool _initialized;
        /// <summary>
        /// Working set. It is replaced by each preset, each file load and Create, and by every
        /// successful CheckParamDataChanged, which stores the object CreateFromGui built from the
        /// fields. SetParams displays it. It stays null only when the constructor skipped
        /// Initialize.
        /// </summary>
        private DmsParametersV2 _param;
        /// <summary>
        /// Baseline that the field values are compared against. Initialize sets it, and after a
        /// successful Create it becomes a clone of the created set. Presets and file loads never
        /// change it, so they count as changes relative to it.
        /// </summary>
        private DmsParametersV2 _loadedParam;
        private bool _readOnly;

        #endregion

        #region Designervariablen

        /// <summary>
        /// Designer-generated controls. panelV2 and panel1 hold the two sections, and most value
        /// controls are hooked to Value_Changed in InitializeComponent.
        /// </summary>
        private System.Windows.Forms.Panel panelParameter;
        private System.Windows.Forms.ComboBox cmbDefaultParam;
        private System.Windows.Forms.Label lbPreDefined;
        private DevExpress.XtraEditors.CheckEdit chkRemoveAtEnd;
        private System.Windows.Forms.Label lbRemoveAtEnd;
        private System.Windows.Forms.TextBox txtRemoveItems;
        private DevExpress.XtraEditors.CheckEdit chkUseAngleForScaling;
        private DevExpress.XtraEditors.CheckEdit chkRemoveBackVectors;
        private DevExpress.XtraEditors.CheckEdit chkGetFirst;
        private System.Windows.Forms.RadioButton rdMinCount;
        private System.Windows.Forms.RadioButton rdPercent;
        private System.Windows.Forms.RadioButton rdOnAll;
        private System.Windows.Forms.TextBox txtKeywordsCount;
        private System.Windows.Forms.Label lbKeywordsCount;
        private System.Windows.Forms.TextBox txtKeywordsPercent;
        private System.Windows.Forms.Label lbPercentKeywords;
        private System.Windows.Forms.Label lbMinVectorCount;
        private System.Windows.Forms.TextBox txtMinVectorCount;
        private DevExpress.XtraEditors.CheckEdit chkUseMinvectorCount;
        private DevExpress.XtraEditors.CheckEdit chkPagesByVectors;
        private System.Windows.Forms.TextBox txtAngle;
        private System.Windows.Forms.Label lbMaxDifAngle;
        private DevExpress.XtraEditors.CheckEdit chkShortGroups;
        private System.Windows.Forms.TextBox txtRegionResize;
        private System.Windows.Forms.Label lbRegionResize;
        private System.Windows.Forms.TextBox txtRegionShift;
        private System.Windows.Forms.Label lbRegionShifting;
        private System.Windows.Forms.TextBox txtMaxDifferenceVectors;
        private System.Windows.Forms.Label lbMaxDifVector;
        private System.Windows.Forms.TextBox txtMaxDifferenceLineY;
        private System.Windows.Forms.Label lbLineDif;
        private System.Windows.Forms.TextBox txtMaxDifferenceColoumnX;
        private System.Windows.Forms.Label lbColoumnDif;
        private System.Windows.Forms.TextBox txtMinPercentVectors;
        private System.Windows.Forms.Label lbVectorsPercent;
        private System.Windows.Forms.TextBox txtMinPercentKeywords;
        private System.Windows.Forms.Label lbKeywordPercent;
        private DevExpress.XtraEditors.CheckEdit chkIgnoreCase;
        private System.Windows.Forms.Label lbDmsParamHeader;
        private DevExpress.XtraEditors.CheckEdit chkGenerateOneDimesionalVectors;
        private DevExpress.XtraEditors.SimpleButton btnSaveToFile;
        private DevExpress.XtraEditors.SimpleButton btnLoad;
        private DevExpress.XtraEditors.SimpleButton btnCreate;
        private System.Windows.Forms.TextBox txtMinCountY;
        private System.Windows.Forms.Label lbMinCountYVectors;
        private System.Windows.Forms.TextBox txtYDif;
        private System.Windows.Forms.Label lbYVecotrDif;
        private System.Windows.Forms.TextBox txtMinCountX;
        private System.Windows.Forms.Label lbMinCountXVectors;
        private System.Windows.Forms.TextBox txtXDif;
        private System.Windows.Forms.Label lbXVecotrDif;
        private DevExpress.XtraEditors.CheckEdit chkGenerateGroups;
        private System.Windows.Forms.TextBox txtXPercent;
        private System.Windows.Forms.Label lbPercentXVectors;
        private System.Windows.Forms.TextBox txtYPercent;
        private System.Windows.Forms.Label lbPercentYVectors;
        private System.Windows.Forms.ComboBox cmbRelationMatching;
        private System.Windows.Forms.Label lbMatchingMethod;
        private DevExpress.XtraEditors.CheckEdit chkUseLineMatching;
        private DevExpress.XtraEditors.CheckEdit chkUseColumnMatching;
        private DevExpress.XtraEditors.CheckEdit chkUseYRelationOrderMatching;
        private DevExpress.XtraEditors.CheckEdit chkUseXRelationOrderMatching;
        private DevExpress.XtraEditors.CheckEdit chkUseRelationMatching;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lbV3V4;
        private System.Windows.Forms.Panel panelV2;
        private System.Windows.Forms.Label lbV2;
        private DevExpress.XtraEditors.CheckEdit chkColorMatching;
        private DevExpress.XtraEditors.CheckEdit chkColorCreate;
        /// <summary>
        /// Container for designer components; Dispose releases it only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion
        #region Initialisierung

        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        public DmsParameterConfigControl()
        {
            // Must run first, because every statement below uses controls that InitializeComponent
            // creates.
            this.InitializeComponent();
            // When this condition is false, nothing in the block runs: both combos stay empty,
            // _param stays null so SetParams does nothing, _initialized stays false, and the load
            // and save buttons keep the hidden state set in InitializeComponent.
            if (!valreza.AF.Common.Tools.DebugTools.IsVisualStudio) // es kommt sonst zu einem GUI Error, der auf eine codebedingte (und daher falsche Meldung kommt)
            {
                // These texts must match the case labels in cmbDefaultParam_SelectedIndexChanged
                // exactly, because that handler switches on the item text, not on the index.
                cmbDefaultParam.Items.Add("Default");
                cmbDefaultParam.Items.Add("DMS");
                cmbDefaultParam.Items.Add("Keyword-Matching");
                cmbDefaultParam.Items.Add("Supplier-Templates");
                // Raises SelectedIndexChanged, but _initialized is still false at this point, so
                // the handler returns without prompting or loading a preset.
                cmbDefaultParam.SelectedIndex = 0;
            
                // Order matters: SetParams and CreateFromGui map index 0 to AND, 1 to OR and 2 to
                // MEDIAN, so these entries must stay in this order.
                cmbRelationMatching.Items.Add("Alle Vektoren müssen stimmen (AND)");
                cmbRelationMatching.Items.Add("Eine Vektorgruppe muss stimmen (OR)");
                cmbRelationMatching.Items.Add("Mittelwert bilden");
                // This raises SelectedIndexChanged, which is wired to Value_Changed, so
                // CheckParamDataChanged already runs once here against the designer's default
                // texts, before Initialize has set a baseline.
                cmbRelationMatching.SelectedIndex = 0;

                // der Erstellen-Button wird per default disabled, wird per Datenänderung nur gegebenenfalls aktiviert. damit ist ein
                // Erstellen von "neuen" Parametern ohne Änderung ausgeschlossen.
                btnCreate.Enabled = false;

                // Makes a freshly constructed DmsParametersV2 both the baseline and the working
                // copy and shows it. Create ends up enabled only if the values read back from the
                // fields differ from it.
                this.Initialize(new DmsParametersV2());
                // The designer creates both buttons hidden. They become visible only on this path,
                // and ReadOnly can hide them again.
                btnLoad.Visible = true;
                btnSaveToFile.Visible = true;

                // Set last, so that no selection change raised during construction triggers the
                // preset prompt.
                _initialized = true;
            }
        }

        /// <summary>
        /// Schreibgeschützt.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                // Create, Load and Save are hidden rather than merely disabled, and clearing
                // Enabled on the control itself disables every child control, so neither the
                // fields nor the preset combo can be edited.
                _readOnly = value;
                btnCreate.Visible = !_readOnly;
                btnLoad.Visible = !_readOnly;
                btnSaveToFile.Visible = !_readOnly;

                // This also greys out the two color check boxes, so while the control is read-only
                // only ShowParamUsage can change the coloring.
                this.Enabled = !_readOnly;
            }
        }

        #endregion
        #region public methods

        /// <summary>
        /// Färbt die Labels dmeend dar, welcher Parameter bei der Fingerprint-Erstellung und -Erkennung verwendet wird. Ist für die
        /// Parametersichtung beim Betrachten von Fingerprints.
        /// </summary>
        public void ShowParamUsage(bool creation, bool matching)
        {
            // Each assignment raises CheckedChanged only when the value actually changes, and both
            // handlers call ColorLabels. The labels therefore end up colored for the final pair of
            // values, and if neither value changes no recoloring happens.
            this.chkColorMatching.Checked = matching;
            this.chkColorCreate.Checked = creation;
        }

        /// <summary>
        /// Initialisiert das GUI mit den gewünschten Werten.
        /// </summary>
        /// <param name="param">Parameter-Objekt.</param>
        public void Initialize(DmsParametersV2 param)
        {
            // A null argument throws before any state changes, so the previous baseline and the
            // shown values stay as they were.
            if (param == null)
                throw new ArgumentNullException("param");

            _loadedParam = param;
            // wird für den Datenvergleich verwendet, um zu bestimmen ob ein Erstellen eines neuen Parameter-Sets nötig ist.
            _param = (DmsParametersV2)_loadedParam.Clone();
            // der Erstellen-Button wird per default disabled, wird per Datenänderung nur gegebenenfalls aktiviert. damit ist ein
            // Erstellen von "neuen" Parametern ohne Änderung ausgeschlossen.
            btnCreate.Enabled = false;
            // Writing the clone into the fields raises Value_Changed for each control whose value
            // changes. By the time this returns, _param may already be a new object rebuilt from
            // the fields, and btnCreate reflects whether those field values equal the baseline.
            SetParams();
        }

        #endregion

        #region private Methoden

        /// <summary>
        /// Recolors labels and check boxes from the two color check boxes. Everything is first
        /// reset to black, then one of four branches picks which controls turn blue. With both
        /// boxes checked a fixed group spread over both panels turns blue, the creation-only and
        /// matching-only cases each use a larger set, and with neither checked everything stays
        /// black.
        /// </summary>
        private void ColorLabels()
        {
            // Resetting every control first means each branch only has to list the controls that
            // turn blue. Without it, blue left over from an earlier call would stay on controls
            // that the new branch does not touch.
            System.Drawing.Color col = System.Drawing.Color.Black;
            this.lbColoumnDif.ForeColor = col;
            this.lbDmsParamHeader.ForeColor = col;
            this.lbKeywordPercent.ForeColor = col;
            this.lbKeywordsCount.ForeColor = col;
            this.lbLineDif.ForeColor = col;
            this.lbMatchingMethod.ForeColor = col;
            this.lbMaxDifAngle.ForeColor = col;
            this.lbMaxDifVector.ForeColor = col;
            this.lbMinCountXVectors.ForeColor = col;
            this.lbMinCountYVectors.ForeColor = col;
            this.lbMinVectorCount.ForeColor = col;
            this.lbPercentKeywords.ForeColor = col;
            this.lbPercentXVectors.ForeColor = col;
            this.lbPercentYVectors.ForeColor = col;
            this.lbPreDefined.ForeColor = col;
            this.lbRegionResize.ForeColor = col;
            this.lbRegionShifting.ForeColor = col;
            this.lbRemoveAtEnd.ForeColor = col;
            this.lbV2.ForeColor = col;
            this.lbV3V4.ForeColor = col;
            this.lbVectorsPercent.ForeColor = col;
            this.lbXVecotrDif.ForeColor = col;
            this.lbYVecotrDif.ForeColor = col;
            this.chkColorCreate.ForeColor = col;
            this.chkColorMatching.ForeColor = col;
            this.chkGenerateGroups.ForeColor = col;
            this.chkGenerateOneDimesionalVectors.ForeColor = col;
            this.chkGetFirst.ForeColor = col;
            this.chkIgnoreCase.ForeColor = col;
            this.chkPagesByVectors.ForeColor = col;
            this.chkRemoveAtEnd.ForeColor = col;
            this.chkRemoveBackVectors.ForeColor = col;
            this.chkShortGroups.ForeColor = col;
            this.chkUseAngleForScaling.ForeColor = col;
            this.chkUseColumnMatching.ForeColor = col;
            this.chkUseLineMatching.ForeColor = col;
            this.chkUseMinvectorCount.ForeColor = col;
            this.chkUseRelationMatching.ForeColor = col;
            this.chkUseXRelationOrderMatching.ForeColor = col;
            this.chkUseYRelationOrderMatching.ForeColor = col;
            this.rdMinCount.ForeColor = col;
            this.rdOnAll.ForeColor = col;
            this.rdPercent.ForeColor = col;
            // chkColorCreate selects the outer branch and chkColorMatching the inner one, so all
            // four combinations of the two boxes are covered.
            if (this.chkColorCreate.Checked) // Anzeige, dass V3/V4 genutzt wird.
            {
                if (this.chkColorMatching.Checked) //V3 und V4 können beide verwendet werden.
                {
                    col = Color.Blue;
                    //alle Labels und Controls von V3/V4
                    this.lbColoumnDif.ForeColor = col;
                    this.lbLineDif.ForeColor = col;
                    this.lbMaxDifVector.ForeColor = col;
                    this.lbRemoveAtEnd.ForeColor = col;
                    this.lbXVecotrDif.ForeColor = col;
                    this.lbYVecotrDif.ForeColor = col;
                    this.chkGenerateGroups.ForeColor = col;
                    this.chkGenerateOneDimesionalVectors.ForeColor = col;
                    this.chkIgnoreCase.ForeColor = col;
                    this.chkRemoveAtEnd.ForeColor = col;
                    this.chkShortGroups.ForeColor = col;
                }
                else// nur V3/V4 wird verwendet.
                {
                    // Same controls as the branch above, plus the keyword-count, keyword-percent
                    // and X/Y minimum-count labels, the back-vector check box and the three
                    // keyword-search radio buttons.
                    col = Color.Blue;
                    this.lbColoumnDif.ForeColor = col;
                    this.lbLineDif.ForeColor = col;
                    this.lbMaxDifVector.ForeColor = col;
                    this.lbRemoveAtEnd.ForeColor = col;
                    this.lbXVecotrDif.ForeColor = col;
                    this.lbYVecotrDif.ForeColor = col;
                    this.chkGenerateGroups.ForeColor = col;
                    this.chkGenerateOneDimesionalVectors.ForeColor = col;
                    this.chkIgnoreCase.ForeColor = col;
                    this.chkRemoveAtEnd.ForeColor = col;
                    this.chkShortGroups.ForeColor = col;
                    this.lbKeywordsCount.ForeColor = col;
                    this.lbMinCountXVectors.ForeColor = col;
                    this.lbMinCountYVectors.ForeColor = col;
                    this.chkRemoveBackVectors.ForeColor = col;
                    this.rdMinCount.ForeColor = col;
                    this.rdOnAll.ForeColor = col;
                    this.rdPercent.ForeColor = col;
                    this.lbPercentKeywords.ForeColor = col;

                }
            }
            else // Anzeige, dass V2 genutzt wird.
            {
                if (this.chkColorMatching.Checked) //V2 und V3 können beide verwendet werden.
                {
                    //alle V3/V4
                    col = Color.Blue;
                    // This set covers both panels, for example the angle, region and
                    // vector-percent labels in panelV2 and the order-matching check boxes in
                    // panel1.
                    lbColoumnDif.ForeColor = col;
                    lbLineDif.ForeColor = col;
                    lbMaxDifVector.ForeColor = col;
                    lbRemoveAtEnd.ForeColor = col;
                    lbXVecotrDif.ForeColor = col;
                    lbYVecotrDif.ForeColor = col;
                    chkGenerateGroups.ForeColor = col;
                    chkGenerateOneDimesionalVectors.ForeColor = col;
                    chkIgnoreCase.ForeColor = col;
                    chkRemoveAtEnd.ForeColor = col;
                    chkShortGroups.ForeColor = col;
                    lbMatchingMethod.ForeColor = col;
                    lbMaxDifAngle.ForeColor = col;
                    lbKeywordPercent.ForeColor = col;
                    lbMinVectorCount.ForeColor = col;
                    lbPercentXVectors.ForeColor = col;
                    lbPercentYVectors.ForeColor = col;

                    lbPreDefined.ForeColor = col;
                    lbRegionResize.ForeColor = col;
                    lbRegionShifting.ForeColor = col;
                    lbVectorsPercent.ForeColor = col;
                    chkGetFirst.ForeColor = col;
                    chkPagesByVectors.ForeColor = col;
                    chkShortGroups.ForeColor = col;
                    this.chkUseAngleForScaling.ForeColor = col;
                    this.chkUseColumnMatching.ForeColor = col;
                    this.chkUseLineMatching.ForeColor = col;
                    this.chkUseMinvectorCount.ForeColor = col;
                    this.chkUseRelationMatching.ForeColor = col;
                    this.chkUseXRelationOrderMatching.ForeColor = col;
                    this.chkUseYRelationOrderMatching.ForeColor = col;
                }
                else //nur V2 wird verwendet.
                {
                    // Sets everything back to black, which repeats the reset at the top, so with
                    // both boxes cleared the net result is all controls black.
                    col = Color.Black;
                    this.lbColoumnDif.ForeColor = col;
                    this.lbDmsParamHeader.ForeColor = col;
                    this.lbKeywordPercent.ForeColor = col;
                    this.lbKeywordsCount.ForeColor = col;
                    this.lbLineDif.ForeColor = col;
                    this.lbMatchingMethod.ForeColor = col;
                    this.lbMaxDifAngle.ForeColor = col;
                    this.lbMaxDifVector.ForeColor = col;
                    this.lbMinCountXVectors.ForeColor = col;
                    this.lbMinCountYVectors.ForeColor = col;
                    this.lbMinVectorCount.ForeColor = col;
                    this.lbPercentKeywords.ForeColor = col;
                    this.lbPercentXVectors.ForeColor = col;
                    this.lbPercentYVectors.ForeColor = col;
                    this.lbPreDefined.ForeColor = col;
                    this.lbRegionResize.ForeColor = col;
                    this.lbRegionShifting.ForeColor = col;
                    this.lbRemoveAtEnd.ForeColor = col;
                    this.lbV2.ForeColor = col;
                    this.lbV3V4.ForeColor = col;
                    this.lbVectorsPercent.ForeColor = col;
                    this.lbXVecotrDif.ForeColor = col;
                    this.lbYVecotrDif.ForeColor = col;
                    this.chkColorCreate.ForeColor = col;
                    this.chkColorMatching.ForeColor = col;
                    this.chkGenerateGroups.ForeColor = col;
                    this.chkGenerateOneDimesionalVectors.ForeColor = col;
                    this.chkGetFirst.ForeColor = col;
                    this.chkIgnoreCase.ForeColor = col;
                    this.chkPagesByVectors.ForeColor = col;
                    this.chkRemoveAtEnd.ForeColor = col;
                    this.chkRemoveBackVectors.ForeColor = col;
                    this.chkShortGroups.ForeColor = col;
                    this.chkUseAngleForScaling.ForeColor = col;
                    this.chkUseColumnMatching.ForeColor = col;
                    this.chkUseLineMatching.ForeColor = col;
                    this.chkUseMinvectorCount.ForeColor = col;
                    this.chkUseRelationMatching.ForeColor = col;
                    this.chkUseXRelationOrderMatching.ForeColor = col;
                    this.chkUseYRelationOrderMatching.ForeColor = col;
                    this.rdMinCount.ForeColor = col;
                    this.rdOnAll.ForeColor = col;
                    this.rdPercent.ForeColor = col;

                }

            }


        }

        /// <summary>
        /// Läd die DMS-Parameter entsprechend des in der Liste ausgewählten Eintrags
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbDefaultParam_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Skips the prompt during construction, when SelectedIndex = 0 fires this handler
            // before _initialized is set.
            if (_initialized)
            {
                // Abfrage ob die Defaultparameter geladen werden sollen.
                if (MessageBoxAdapter.Show("Standard-Parameter laden und aktuelle Parameter und Fingerprints löschen?", "Daten löschen",
                    System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly) != DialogResult.Yes)
                {
                    // Declining returns with the fields and _param untouched, while the combo
                    // keeps showing the entry just picked.
                    return;
                }
                // SelectedItem is cast to string. A null item, meaning no selection, matches no
                // case and reaches the default branch.
                string selectedParam = (string)cmbDefaultParam.SelectedItem;
                // The service instance is used only for the three named presets; "Default" uses
                // the parameterless constructor instead.
                var srvV3 = new DmsVectorFingerprintV2Service();
                switch (selectedParam)
                {
                    case "Default":
                        this._param = new DmsParametersV2();
                        break;
                    case "DMS":
                        this._param = srvV3.GetDefaultParametersV2(DmsParametersV2.ParameterType.DMS);
                        break;
                    case "Keyword-Matching":
                        this._param = srvV3.GetDefaultParametersV2(DmsParametersV2.ParameterType.KeywordMatching);
                        break;
                    case "Supplier-Templates":
                        this._param = srvV3.GetDefaultParametersV2(DmsParametersV2.ParameterType.SupplierTemplates);
                        break;
                    default:
                        // Reached for any text not added in the constructor. _param is unchanged
                        // at this point, because no case has assigned it.
                        throw new ArgumentException("Parameter-Defaultwerte nicht bekannt.");
                }
                // The preset is shown first, so the flag compares what the fields now show
                // against _loadedParam.
                SetParams();
                // Arguments are evaluated left to right, so the event receives the _param
                // reference as it stands before CheckParamDataChanged runs. That call may then
                // replace _param with a new object rebuilt from the fields and update btnCreate.
                // _loadedParam is not touched, so the preset counts as a change until Create is
                // pressed.
                OnDmsParamChanged(_param, CheckParamDataChanged());
            }
        }
        #endregion

        #region neu

        /// <summary>
        /// Copies every value of _param into the controls. Numbers are converted with ToString in
        /// the current culture, so CreateFromGui's TryParse calls, which also use the current
        /// culture, can read them back. Because the controls are wired to Value_Changed, each
        /// changed value triggers CheckParamDataChanged while this method is still running.
        /// </summary>
        public void SetParams()
        {
            if (_param != null)
            {
                // Reading through a local keeps every assignment below on the object present at
                // entry, even when Value_Changed handlers raised by these assignments replace
                // _param before the method ends.
                var par = _param;
                this.txtMaxDifferenceColoumnX.Text = par.MaxDistanceColoumnX.ToString();
                this.txtMaxDifferenceLineY.Text = par.MaxDistanceLineY.ToString();
                this.txtMaxDifferenceVectors.Text = par.MaxDistance.ToString();
                this.txtMinPercentKeywords.Text = par.MinPercentKeywords.ToString();
                this.txtMinPercentVectors.Text = par.MinPercentVectors.ToString();
                this.txtRegionResize.Text = par.MaxRegionSizeDifference.ToString();
                this.txtRegionShift.Text = par.MaxRegionShifting.ToString();
                this.chkIgnoreCase.Checked = par.IgnoreCase;
                this.chkShortGroups.Checked = par.ShortGroupsEnabled;
                // The angle is read through the degree getter and written back through
                // SetMaxAngleDifferenceForScalingByDegree. The "0.0" format rounds to one decimal,
                // for example 12.34 shows as 12.3, so a round trip through the fields can change
                // the stored value slightly.
                this.txtAngle.Text = par.GetMaxAngleDifferenceForScalingInDegree().ToString("0.0");
                this.txtMinVectorCount.Text = par.MinCountVectors.ToString();
                this.chkUseMinvectorCount.Checked = par.UseMinCountVectors;
                this.chkGetFirst.Checked = par.GetFirst;
                this.txtKeywordsPercent.Text = par.MinPercentForKeywordSearch.ToString();
                this.txtKeywordsCount.Text = par.MinCountForKeywordSearch.ToString();
                this.chkRemoveBackVectors.Checked = par.RemoveBackVectors;
                this.chkUseAngleForScaling.Checked = par.UseAnlgeForScaling;
                // Only GetPageByVectors checks the box. GetPageMatchingMethod maps an unchecked
                // box back to GetPageByKeywords.
                this.chkPagesByVectors.Checked = (par.PageMatching == DmsParametersV2.PageMatchingMethod.GetPageByVectors);
                // If KeywordSearch matches none of the three methods, all radio buttons end up
                // unchecked. GetKeywordSearchMethod then falls back to OnAll.
                this.rdOnAll.Checked = (par.KeywordSearch == DmsParametersV2.KeywordSearchMethod.OnAll);
                // All three buttons sit in panelV2, so setting one to true clears its siblings
                // automatically, and each assignment that changes a button raises Value_Changed.
                this.rdMinCount.Checked = (par.KeywordSearch == DmsParametersV2.KeywordSearchMethod.MinCount);
                this.rdPercent.Checked = (par.KeywordSearch == DmsParametersV2.KeywordSearchMethod.Percent);
                
                // Werte für AM-Ende-entfernen bestimmen und setzen
                String removeItems = "";
                // A null array shows as an empty box. Otherwise each character is appended, for
                // example { '.', ':' } gives ".:". CreateFromGui turns the text back with
                // ToCharArray, so an empty box becomes an empty array, not null.
                if (par.ItemsToRemoveAtEnd != null)
                {
                    foreach (var c in par.ItemsToRemoveAtEnd)
                    {
                        removeItems += c.ToString();
                    }
                }
                this.txtRemoveItems.Text = removeItems;
                this.chkRemoveAtEnd.Checked = par.RemoveAtEnd;
                this.chkGenerateGroups.Checked = par.GenerateColoumnAndLineGroups;
                this.chkGenerateOneDimesionalVectors.Checked = par.GenerateOnedimensionalRelations;
                this.txtMinCountX.Text = par.MinCountXRealtions.ToString();
                this.txtMinCountY.Text = par.MinCountYRealtions.ToString();
                this.txtXDif.Text = par.MaxDifferenceXRealtions.ToString();
                this.txtYDif.Text = par.MaxDifferenceYRealtions.ToString();

                this.chkUseXRelationOrderMatching.Checked = par.UseXRelationOrderMatching;
                this.chkUseYRelationOrderMatching.Checked = par.UseYRelationOrderMatching;
                this.chkUseLineMatching.Checked = par.UseLineMatching;
                this.chkUseColumnMatching.Checked = par.UseColoumnMatching;

                this.txtXPercent.Text = par.MinPercentXVectors.ToString();
                this.txtYPercent.Text = par.MinPercentYVectors.ToString();
                // Maps the enum to the combo positions added in the constructor, in the same order
                // that CreateFromGui maps them back.
                switch (par.RelationMatching)
                {
                    case DmsParametersV2.RelationMatchingMethod.AND:
                        this.cmbRelationMatching.SelectedIndex = 0;
                        break;
                    case DmsParametersV2.RelationMatchingMethod.OR:
                        this.cmbRelationMatching.SelectedIndex = 1;
                        break;
                    case DmsParametersV2.RelationMatchingMethod.MEDIAN:
                        this.cmbRelationMatching.SelectedIndex = 2;
                        break;
                    default:
                        // An enum value without a position throws here, after all the earlier
                        // values have already been written to the controls.
                        throw new NotImplementedException("Ubekannter Matching-Typ für 1D-Vektoren.");
                }
            }
        }

        /// <summary>
        /// Parses and range-checks every text field, collecting one message line per failed field
        /// so the user sees all problems in a single dialog; an empty angle box and a keyword
        /// percent of 150, for example, produce two lines. Only when every check passes is a new
        /// DmsParametersV2 filled from the parsed values and the check boxes, and true returned.
        /// Otherwise the dialog is shown, param is null and the result is false. It reads only
        /// controls, never _param or _loadedParam.
        /// </summary>
        private bool CreateFromGui(out DmsParametersV2 param)
        {
            bool result = false;

            // The remove-at-end text is taken as it is, without validation; each character becomes
            // one entry of ItemsToRemoveAtEnd.
            string removeItems = this.txtRemoveItems.Text;
            int minCountVectors = 2;
            int minNumberkeywords = 2;
            int maxDifLine = 10;
            int maxDifColumn = 10;
            int maxRegionshift = 10;
            int maxResize = 5;
            bool useAngleForScaling = this.chkUseAngleForScaling.Checked;
            bool ignoreCase = this.chkIgnoreCase.Checked;
            bool shortGroups = this.chkShortGroups.Checked;
            bool useMinCount = this.chkUseMinvectorCount.Checked;
            bool getFirst = this.chkGetFirst.Checked;
            bool removeBackVectors = this.chkRemoveBackVectors.Checked;
            bool removeAtEnd = this.chkRemoveAtEnd.Checked;
            double minKeywords = 80.0;
            double minVectors = 40.0;
            double maxDifference = 10.0;
            double percentKeywords = 100;
            double angle = 0;
            int minCountX = 0;
            int minCountY = 0;
            int maxDifX = 0;
            int maxDifY = 0;
            int minPercentX = 0;
            int minPercentY = 0;
            bool generateGroups = this.chkGenerateGroups.Checked;
            bool generateOne = this.chkGenerateOneDimesionalVectors.Checked;
            // These two choices come from check box and radio button states rather than from
            // parsed text, so they cannot fail validation.
            DmsParametersV2.PageMatchingMethod pageMatching = GetPageMatchingMethod();
            DmsParametersV2.KeywordSearchMethod keywordSearch = GetKeywordSearchMethod();
            //prüfen, ob alle Werte angemessen angegeben sind.

            bool finished = true;
            string infoMessage = "Es sind folgende Fehler beim Erstellen der Parameter aufgetreten:" + Environment.NewLine;

            // int.TryParse sets the out value to 0 when it fails, and the else-if structure makes
            // each range check run only on input that parsed successfully.
            if (!int.TryParse(this.txtXPercent.Text, out minPercentX))
            {
                finished = false;
                infoMessage += "Falsche Eingabe für maximale Diferenz eindimensionaler X-Vektoren.\n";
            }
            else if (minPercentX < 0)
            {
                finished = false;
                infoMessage += "Fehlerhafte Eingabe: Maximale Diferenz eindimensionaler X-Vektoren darf nicht kleiner als 0 sein.\n";
            }

            if (!int.TryParse(this.txtYPercent.Text, out minPercentY))
            {
                finished = false;
                infoMessage += "Falsche Eingabe für maximale Diferenz eindimensionaler Y-Vektoren.\n";
            }
            else if (minPercentY < 0)
            {
                finished = false;
                infoMessage += "Fehlerhafte Eingabe: Maximale Diferenz eindimensionaler Y-Vektoren darf nicht kleiner als 0 sein.\n";
            }

            // The minimum counts for the X and Y one-dimensional relations must be at least 1,
            // while the percent and difference fields around them only need to be non-negative.
            if (!int.TryParse(this.txtMinCountX.Text, out minCountX))
            {
                finished = false;
                infoMessage += "Falsche Eingabe für Mindestanzahl eindimensionaler X-Vektoren.\n";
            }
            else if (minCountX < 1)
            {
                finished = false;
                infoMessage += "Fehlerhafte Eingabe: Mindestanzahl eindimensionaler X-Vektoren darf nicht kleiner als 1 sein.\n";
            }

            if (!int.TryParse(this.txtMinCountY.Text, out minCountY))
            {
                finished = false;
                infoMessage += "Falsche Eingabe für Mindestanzahl eindimensionaler Y-Vektoren.\n";
            }
            else if (minCountY < 1)
            {
                finished = false;
                infoMessage += "Fehlerhafte Eingabe: Mindestanzahl eindimensionaler Y-Vektoren darf nicht kleiner als 1 sein.\n";
            }

            if (!int.TryParse(this.txtXDif.Text, out maxDifX))
            {
                finished = false;
                infoMessage += "Falsche Eingabe für maximale Abweichung eindimensionaler X-Vektoren.\n";
            }
            else if (maxDifX < 0)
            {
                finished = false;
                infoMessage += "Fehlerhafte Eingabe: Maximale Abweichung eindimensionaler X-Vektoren darf nicht kleiner als 0 sein.\n";
            }

            if (!int.TryParse(this.txtYDif.Text, out maxDifY))
            {
                finished = false;
                infoMessage += "Falsche Eingabe für maximale Abweichung eindimensionaler Y-Vektoren.\n";
            }
            else if (maxDifY < 0)
            {
                finished = false;
                infoMessage += "Fehlerhafte Eingabe: Maximale Abweichung eindimensionaler Y-Vektoren darf nicht kleiner als 0 sein.\n";
            }

            // The keyword count has the same lower bound of 1, so an entry of 0 parses but is
            // rejected with the second message.
            if (!int.TryParse(this.txtKeywordsCount.Text, out minNumberkeywords))
            {
                finished = false;
                infoMessage += "Falsche Eingabe für Anzahl Keywords für Fingerprint.\n";
            }
            else if (minNumberkeywords < 1)
            {
                finished = false;
                infoMessage += "Fehlerhafte Eingabe: Anzahl Keywords für Fingerprint darf nicht kleiner als 1 sein.\n";
            }

            if (!int.TryParse(this.txtMaxDifferenceLineY.Text, out maxDifLine))
            {
                finished = false;
                infoMessage += "Falsche Eingabe für die maximale Abeweichung bei Zeilen.\n";
            }
            else if (maxDifLine < 0)
            {
                finished = false;
                infoMessage += "Fehlerhafte Eingabe: Die maximale Abweichung bei Zeilen darf nicht kleiner als 0 sein.\n";
            }

            // Only negative values are rejected by this check, so 0 is accepted.
            if (!int.TryParse(this.txtMinVectorCount.Text, out minCountVectors))
            {
                finished = false;
                infoMessage += "Falsche Eingabe für die minimale Anzahl an Vektoren.\n";
            }
            else if (minCountVectors < 0)
            {
                finished = false;
                infoMessage += "Fehlerhafte Eingabe: Die minimale Anzahl Anzahl an Vektoren muss größer als 0 sein.\n";
            }


            if (!int.TryParse(this.txtMaxDifferenceColoumnX.Text, out maxDifColumn))
            {
                finished = false;
                infoMessage += "Falsche Eingabe für die maximale Abeweichung bei Spalten.\n";
            }
            else if (maxDifColumn < 0)
            {
                finished = false;
                infoMessage += "Fehlerhafte Eingabe: Die maximale Abweichung bei Spalten darf nicht kleiner als 0 sein.\n";
            }

            // The angle is parsed as a double in degrees and accepted from 0 through 360
            // inclusive; 360 passes, 360.5 fails.
            if (!double.TryParse(this.txtAngle.Text, out angle))
            {
                finished = false;
                infoMessage += "Falsche Eingabe bei der maximalen Abweichung des Winkels für die Skalierung.\n";
            }
            else if (angle < 0 || angle > 360)
            {
                finished = false;
                infoMessage += "Fehlerhafte Eingabe: Die maximale Abweichung des Winkels für die Skalierung darf nicht kleiner als 0 oder größer als 360 sein.\n";
            }

            // This field and the two percentage fields further below share the inclusive range 0
            // to 100.
            if (!double.TryParse(this.txtKeywordsPercent.Text, out percentKeywords))
            {
                finished = false;
                infoMessage += "Falsche Eingabe bei der Prozentzahl für Keywords auf Musterdokumenten.\n";
            }
            else if (percentKeywords < 0 || percentKeywords > 100)
            {
                finished = false;
                infoMessage += "Fehlerhafte Eingabe: Die maximale Prozentzahl für Keywords auf Musterdokumenten darf nicht kleiner als 0 oder größer als 100 sein.\n";
            }

            if (!double.TryParse(this.txtMaxDifferenceVectors.Text, out maxDifference))
            {
                finished = false;
                infoMessage += "Falsche Eingabe bei der maximalen Abweichung von Vektoren.\n";
            }
            else if (maxDifference < 0)
            {
                finished = false;
                infoMessage += "Fehlerhafte Eingabe: Die maximale Abweichung von Vektoren darf nicht kleiner als 0 sein.\n";
            }

            if (!double.TryParse(this.txtMinPercentVectors.Text, out minVectors))
            {
                finished = false;
                infoMessage += "Falsche Eingabe beim minimalen Prozentwert erkannter Vektoren.\n";
            }
            else if (minVectors < 0 || minVectors > 100)
            {
                finished = false;
                infoMessage += "Fehlerhafte Eingabe: Der Prozentwert erkannter Vektoren muss zwischen 0 und 100 liegen.\n";
            }

            if (!double.TryParse(this.txtMinPercentKeywords.Text, out minKeywords))
            {
                finished = false;
                infoMessage += "Falsche Eingabe beim minimalen Prozentwert erkannter Schlüsselworte.\n";
            }
            else if (minKeywords < 0 || minKeywords > 100)
            {
                finished = false;
                infoMessage += "Fehlerhafte Eingabe: Der Prozentwert erkannter Schlüsselworte muss zwischen 0 und 100 liegen.\n";
            }

            // Region resize and region shift are parsed as integers, so a decimal entry such as
            // 2.5 fails parsing instead of being rounded.
            if (!int.TryParse(this.txtRegionResize.Text, out maxResize))
            {
                finished = false;
                infoMessage += "Falsche Eingabe für MinPoints.\n";
            }
            else if (maxResize < 0)
            {
                finished = false;
                infoMessage += "Fehlerhafte Eingabe: Regionsvergrößeung darf nicht kleiner als 0 sein.\n";
            }

            if (!int.TryParse(this.txtRegionShift.Text, out maxRegionshift))
            {
                finished = false;
                infoMessage += "Falsche Eingabe für Regionsabweichung.\n";
            }
            else if (maxRegionshift < 0)
            {
                finished = false;
                infoMessage += "Fehlerhafte Eingabe: Regionsabweichung darf nicht kleiner als 0 sein.\n";
            }


            // Nothing is constructed unless every field passed, so a partly filled object is never
            // handed out.
            if (finished)
            {
                param = new DmsParametersV2();
                param.IgnoreCase = ignoreCase;
                param.ShortGroupsEnabled = shortGroups;
                param.MaxDistance = maxDifference;
                param.MaxDistanceColoumnX = maxDifColumn;
                param.MaxDistanceLineY = maxDifLine;
                param.MinPercentKeywords = minKeywords;
                param.MinPercentVectors = minVectors;
                param.MaxRegionShifting = maxRegionshift;
                param.MaxRegionSizeDifference = maxResize;
                param.PageMatching = pageMatching;
                param.MinCountVectors = minCountVectors;
                param.UseMinCountVectors = useMinCount;
                param.MinCountForKeywordSearch = minNumberkeywords;
                param.MinPercentForKeywordSearch = percentKeywords;
                param.RemoveBackVectors = removeBackVectors;
                param.UseAnlgeForScaling = useAngleForScaling;
                // The degree value goes through a setter method rather than a property, matching
                // the degree getter that SetParams uses.
                param.SetMaxAngleDifferenceForScalingByDegree(angle);
                param.KeywordSearch = keywordSearch;
                param.GetFirst = getFirst;
                param.RemoveAtEnd = removeAtEnd;
                // Written even when the remove-at-end box is unchecked; the check box sets only
                // RemoveAtEnd.
                param.ItemsToRemoveAtEnd = removeItems.ToCharArray();
                param.GenerateColoumnAndLineGroups = generateGroups;
                param.GenerateOnedimensionalRelations = generateOne;
                param.MinCountXRealtions = minCountX;
                param.MinCountYRealtions = minCountY;
                param.MaxDifferenceXRealtions = maxDifX;
                param.MaxDifferenceYRealtions = maxDifY;
                param.MinPercentXVectors = minPercentX;
                param.MinPercentYVectors = minPercentY;
                // Maps the combo index back to the enum in the same order SetParams uses. Any
                // index outside 0 to 2, such as -1 when nothing is selected, throws here after all
                // the other values have been parsed.
                switch (this.cmbRelationMatching.SelectedIndex)
                {
                    case 0:
                        param.RelationMatching = DmsParametersV2.RelationMatchingMethod.AND;
                        break;
                    case 1:
                        param.RelationMatching = DmsParametersV2.RelationMatchingMethod.OR;
                        break;
                    case 2:
                        param.RelationMatching = DmsParametersV2.RelationMatchingMethod.MEDIAN;
                        break;
                    default:
                        throw new NotImplementedException("Unbekannte Matchingmethode für 1D-Vektoren");
                }
                // These five flags are copied directly from their check boxes, without validation.
                param.UseRelationMatching = this.chkUseRelationMatching.Checked;
                param.UseLineMatching = this.chkUseLineMatching.Checked;
                param.UseColoumnMatching = this.chkUseColumnMatching.Checked;
                param.UseXRelationOrderMatching = this.chkUseXRelationOrderMatching.Checked;
                param.UseYRelationOrderMatching = this.chkUseYRelationOrderMatching.Checked;                

                result = true;
            }
            else
            {
                // The dialog is shown from inside this method, so every caller can open it,
                // including Value_Changed on each edit.
                MessageBoxAdapter.Show(
                    infoMessage,
                    "Fehler bei der Erstellung der DMS-Parameter",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                // The out parameter must be assigned on every path; null tells callers that
                // nothing usable was built.
                param = null;
            }

            return result;
        }

        /// <summary>
        /// An unchecked box gives GetPageByKeywords and a checked box gives GetPageByVectors.
        /// </summary>
        private DmsParameters.PageMatchingMethod GetPageMatchingMethod()
        {
            DmsParameters.PageMatchingMethod result = DmsParameters.PageMatchingMethod.GetPageByKeywords;
            if (chkPagesByVectors.Checked == true)
            {
                result = DmsParameters.PageMatchingMethod.GetPageByVectors;
            }
            return result;
        }

        /// <summary>
        /// Tests OnAll, MinCount and Percent in that order. Because the buttons are mutually
        /// exclusive within panelV2, the order only matters when none of them is checked.
        /// </summary>
        private DmsParameters.KeywordSearchMethod GetKeywordSearchMethod()
        {
            DmsParameters.KeywordSearchMethod result;
            if (rdOnAll.Checked == true)
            {
                result = DmsParameters.KeywordSearchMethod.OnAll;
            }
            else if (rdMinCount.Checked == true)
            {
                result = DmsParameters.KeywordSearchMethod.MinCount;
            }
            else if (rdPercent.Checked == true)
            {
                result = DmsParameters.KeywordSearchMethod.Percent;
            }
            else
            {
                result = DmsParameters.KeywordSearchMethod.OnAll;
            }
            return result;
        }

        /// <summary>
        /// EventHandler für eine Änderung der dms Params.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void DmsParamChangedEventHandler(object sender, DmsParamChangedEventArgs e);

        /// <summary>
        /// EventHandler für eine Änderung der DMS Params.
        /// </summary>
        public event DmsParamChangedEventHandler DmsParamChanged;

        /// <summary>
        /// Raises DmsParamChanged only when a handler is attached. save carries the result of
        /// CheckParamDataChanged, that is, whether the field values differed from the baseline at
        /// that moment.
        /// </summary>
        private void OnDmsParamChanged(DmsParametersV2 param, bool save)
        {
            if (this.DmsParamChanged != null)
            {
                DmsParamChangedEventArgs ea = new DmsParamChangedEventArgs();
                ea.param = param;
                ea.save = save;
                this.DmsParamChanged(this, ea);
            }
        }

        /// <summary>
        /// Prüft ob sich Daten (die mit in einem Parameterobjekt gesichert werden) im GUI gegenüber dem als Grundlage geladenen Objekt geändert haben.
        /// Die geänderten Werte setzen einen Schalter, so dass der Erstellen-Button aktiviert wird. 
        /// </summary>
        /// <returns>True wenn geändert.</returns>
        private bool CheckParamDataChanged()
        {
            DmsParametersV2 currentParams = null;
            // On a parse failure _param keeps its previous object, btnCreate keeps its state, and
            // false is returned even though the fields may differ from the baseline.
            if(CreateFromGui(out currentParams))
                _param = currentParams;
            else
                return false;

            // This comparison decides whether Create is offered. Because the result is true when
            // the sets are equal, both the button state and the return value use its negation.
            bool result = _param.Equals(_loadedParam);

            btnCreate.Enabled = (!result);
            return !result;
        }

        #endregion

        #region GUI-Events

        /// <summary>
        /// Erstellen der Parameter.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCreate_Click(object sender, System.EventArgs e)
        {
            // The warning is shown before anything is parsed, so answering Yes with invalid fields
            // ends at CreateFromGui's error dialog and nothing changes.
            if (MessageBoxAdapter.Show("Mit dem Erstellen neuer Parameter werden die bisher angelegten Fingerprints gelöscht. Möchten Sie fortfahren?", "WARNUNG",
                System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation,
                System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
            {
                DmsParametersV2 param;
                if (this.CreateFromGui(out param))
                {
                    // _param gets the parsed set, but CheckParamDataChanged on the next line
                    // parses the fields again and stores that second object in _param. The event
                    // receives the first one, because arguments are evaluated left to right.
                    this._param = param;
                    // Order matters: the flag compares the fields against the old baseline, and
                    // _loadedParam moves to a clone of the created set only afterwards. Assigning
                    // it first would compare the fields with a copy of the values just read from
                    // them. btnCreate keeps the state this call gives it until the next edit.
                    OnDmsParamChanged(_param, CheckParamDataChanged());
                    // die geladenen Parameter haben sich zu den angezeigten bzw. zu den Parametern mit denen die Fingerprints erstellt wurden. durch Standardbelegng Weglöschen unterschieden. in dem Sinne sind
                    // die geladenen Paremter timmer die, die auch zur Fingerprint-Erstellung genutzt wurden.
                    _loadedParam = (DmsParametersV2)param.Clone();
                }
            }
        }

        /// <summary>
        /// Parameter laden per Dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLoad_Click(object sender, System.EventArgs e)
        {
            // The hint appears before the file dialog, so it is shown even if the user then
            // cancels.
            MessageBoxAdapter.Show(
                  "Die geladenen Parameter werden zunächst nur angezeigt. Zum Verwenden der geladenen Parameter muss noch auch \"Erstellen\" geklickt werden?",
                  "Hinweis",
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Information);
            System.Windows.Forms.OpenFileDialog filedialog = new OpenFileDialog();
            filedialog.Filter = "DMS Parameter | *.DMSPARAMV2";
            if (filedialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // The static service reads the file into a new object; if it throws, _param is
                    // unchanged. If SetParams throws after the assignment, for example on an
                    // unknown RelationMatching, _param already holds the loaded set while the
                    // fields are only partly updated.
                    _param = DmsVectorFingerprintV2Service.CreateDmsParametersV2(filedialog.FileName);
                    SetParams();
                }
                catch (Exception ex)
                {
                    // Any exception ends the load with a message. Loading never changes the
                    // baseline.
                    MessageBoxAdapter.Show("Fehler beim Laden: " + ex.Message);
                    return;
                }
                // nach Ladeaktion kann Fingerprint-Parameter-Daten gleich sein, dann muss Erstellen nicht möglich sein, wird per Checkmethode entschieden
                if (CheckParamDataChanged())
                {
                    // CheckParamDataChanged has already set btnCreate.Enabled, so a loaded set
                    // equal to the baseline leaves Create disabled. The loaded values are only
                    // shown until Create is pressed.
                    btnCreate.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Parameter speichern per Dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSaveToFile_Click(object sender, System.EventArgs e)
        {
            string message = "Es werden die aktuell eingestellten DMS-Parameter gespeichert." +
                "\nWenn ihre Änderungen auch zur Erstellung von Fingerprints übernommen werden sollen, müssen die neuen DMS-Parameter erst erstellt werden.\n\n" +
                "Aktuell angezeigte DMS-Parameter in Datei speichern?\n";
            // Saves what the fields currently show, not _param or _loadedParam, so a saved file
            // can differ from the set that fingerprints were created with.
            if (MessageBoxAdapter.Show(message,
                "Aktuelle Parameter speichern?",
                System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question,
                System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
            {
                DmsParametersV2 param = null;
                // Invalid fields stop the save here, after CreateFromGui's error dialog, and
                // nothing is written.
                bool correct = this.CreateFromGui(out param);
                if (correct)
                {
                    // CreateFromGui constructs exactly a DmsParametersV2, so this exact-type check
                    // passes on this path.
                    if (param.GetType() == typeof(DmsParametersV2))
                    {
                        SaveFileDialog fileDialog = new SaveFileDialog();
                        fileDialog.Filter = "DMS Parameter V2|*.DMSPARAMV2";
                        if (fileDialog.ShowDialog() == DialogResult.OK)
                        {
                            try
                            {
                                // Save receives the chosen path. Any exception it throws is caught
                                // and shown, and the control's state is left unchanged.
                                param.Save(fileDialog.FileName);
                            }
                            catch (Exception ex)
                            {
                                MessageBoxAdapter.Show("Fehler beim Speichern: " + ex.Message, "Fehler",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error,
                                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// EventHandler für eine Wertänderung der Parameter.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Value_Changed(object sender, EventArgs e)
        {
            // Shared handler for the text boxes, check boxes, radio buttons and relation combo. It
            // ignores the returned flag and relies on CheckParamDataChanged to update _param and
            // btnCreate.
            CheckParamDataChanged();
        }
        #endregion

        /// <summary>
        /// Both color check boxes recompute the whole coloring from both states, so the order in
        /// which they change does not affect the result.
        /// </summary>
        private void chkColorCreate_CheckedChanged(object sender, EventArgs e)
        {
            ColorLabels();
        }

        private void chkColorMatching_CheckedChanged(object sender, EventArgs e)
        {
            ColorLabels();
        }

        #region Component-Designer generated code

        /// <summary> Clean up any resources being used.
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases designer components only on an explicit dispose, then lets the base class
            // release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code
        /// <summary>
        /// Creates and lays out the header, the two bordered panels, the color check boxes and the
        /// buttons, and wires the events. Value controls go to Value_Changed, the preset combo to
        /// its own handler, the color boxes to the ColorLabels handlers and the buttons to their
        /// click handlers. The initial texts set here are replaced when Initialize runs. The load
        /// and save buttons start hidden, and chkShortGroups is created hidden and disabled but is
        /// still read and written like the others.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelParameter = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lbV3V4 = new System.Windows.Forms.Label();
            this.chkGenerateGroups = new DevExpress.XtraEditors.CheckEdit();
            this.lbColoumnDif = new System.Windows.Forms.Label();
            this.chkUseRelationMatching = new DevExpress.XtraEditors.CheckEdit();
            this.txtMaxDifferenceColoumnX = new System.Windows.Forms.TextBox();
            this.chkUseYRelationOrderMatching = new DevExpress.XtraEditors.CheckEdit();
            this.lbLineDif = new System.Windows.Forms.Label();
            this.chkUseXRelationOrderMatching = new DevExpress.XtraEditors.CheckEdit();
            this.txtMaxDifferenceLineY = new System.Windows.Forms.TextBox();
            this.txtXPercent = new System.Windows.Forms.TextBox();
            this.chkGenerateOneDimesionalVectors = new DevExpress.XtraEditors.CheckEdit();
            this.lbPercentXVectors = new System.Windows.Forms.Label();
            this.lbXVecotrDif = new System.Windows.Forms.Label();
            this.txtYPercent = new System.Windows.Forms.TextBox();
            this.txtXDif = new System.Windows.Forms.TextBox();
            this.lbPercentYVectors = new System.Windows.Forms.Label();
            this.lbMinCountXVectors = new System.Windows.Forms.Label();
            this.cmbRelationMatching = new System.Windows.Forms.ComboBox();
            this.txtMinCountX = new System.Windows.Forms.TextBox();
            this.lbMatchingMethod = new System.Windows.Forms.Label();
            this.lbYVecotrDif = new System.Windows.Forms.Label();
            this.chkUseLineMatching = new DevExpress.XtraEditors.CheckEdit();
            this.txtYDif = new System.Windows.Forms.TextBox();
            this.chkUseColumnMatching = new DevExpress.XtraEditors.CheckEdit();
            this.lbMinCountYVectors = new System.Windows.Forms.Label();
            this.txtMinCountY = new System.Windows.Forms.TextBox();
            this.panelV2 = new System.Windows.Forms.Panel();
            this.lbV2 = new System.Windows.Forms.Label();
            this.lbPreDefined = new System.Windows.Forms.Label();
            this.chkIgnoreCase = new DevExpress.XtraEditors.CheckEdit();
            this.lbKeywordPercent = new System.Windows.Forms.Label();
            this.txtMinPercentKeywords = new System.Windows.Forms.TextBox();
            this.lbVectorsPercent = new System.Windows.Forms.Label();
            this.txtMinPercentVectors = new System.Windows.Forms.TextBox();
            this.lbMaxDifVector = new System.Windows.Forms.Label();
            this.txtMaxDifferenceVectors = new System.Windows.Forms.TextBox();
            this.lbRegionShifting = new System.Windows.Forms.Label();
            this.txtRegionShift = new System.Windows.Forms.TextBox();
            this.lbRegionResize = new System.Windows.Forms.Label();
            this.txtRegionResize = new System.Windows.Forms.TextBox();
            this.chkShortGroups = new DevExpress.XtraEditors.CheckEdit();
            this.lbMaxDifAngle = new System.Windows.Forms.Label();
            this.txtAngle = new System.Windows.Forms.TextBox();
            this.chkPagesByVectors = new DevExpress.XtraEditors.CheckEdit();
            this.chkUseMinvectorCount = new DevExpress.XtraEditors.CheckEdit();
            this.txtMinVectorCount = new System.Windows.Forms.TextBox();
            this.lbMinVectorCount = new System.Windows.Forms.Label();
            this.lbPercentKeywords = new System.Windows.Forms.Label();
            this.txtKeywordsPercent = new System.Windows.Forms.TextBox();
            this.lbKeywordsCount = new System.Windows.Forms.Label();
            this.txtKeywordsCount = new System.Windows.Forms.TextBox();
            this.rdOnAll = new System.Windows.Forms.RadioButton();
            this.rdPercent = new System.Windows.Forms.RadioButton();
            this.cmbDefaultParam = new System.Windows.Forms.ComboBox();
            this.rdMinCount = new System.Windows.Forms.RadioButton();
            this.chkGetFirst = new DevExpress.XtraEditors.CheckEdit();
            this.chkRemoveAtEnd = new DevExpress.XtraEditors.CheckEdit();
            this.chkRemoveBackVectors = new DevExpress.XtraEditors.CheckEdit();
            this.lbRemoveAtEnd = new System.Windows.Forms.Label();
            this.chkUseAngleForScaling = new DevExpress.XtraEditors.CheckEdit();
            this.txtRemoveItems = new System.Windows.Forms.TextBox();
            this.btnSaveToFile = new DevExpress.XtraEditors.SimpleButton();
            this.btnLoad = new DevExpress.XtraEditors.SimpleButton();
            this.btnCreate = new DevExpress.XtraEditors.SimpleButton();
            this.lbDmsParamHeader = new System.Windows.Forms.Label();
            this.chkColorCreate = new DevExpress.XtraEditors.CheckEdit();
            this.chkColorMatching = new DevExpress.XtraEditors.CheckEdit();
            this.panelParameter.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelV2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.panelParameter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelParameter.Controls.Add(this.chkColorMatching);
            this.panelParameter.Controls.Add(this.chkColorCreate);
            this.panelParameter.Controls.Add(this.panel1);
            this.panelParameter.Controls.Add(this.panelV2);
            this.panelParameter.Controls.Add(this.btnSaveToFile);
            this.panelParameter.Controls.Add(this.btnLoad);
            this.panelParameter.Controls.Add(this.btnCreate);
            this.panelParameter.Controls.Add(this.lbDmsParamHeader);
            this.panelParameter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelParameter.Location = new System.Drawing.Point(0, 0);
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(321, 646);
            this.panelParameter.TabIndex = 25;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lbV3V4);
            this.panel1.Controls.Add(this.chkGenerateGroups);
            this.panel1.Controls.Add(this.lbColoumnDif);
            this.panel1.Controls.Add(this.chkUseRelationMatching);
            this.panel1.Controls.Add(this.txtMaxDifferenceColoumnX);
            this.panel1.Controls.Add(this.chkUseYRelationOrderMatching);
            this.panel1.Controls.Add(this.lbLineDif);
            this.panel1.Controls.Add(this.chkUseXRelationOrderMatching);
            this.panel1.Controls.Add(this.txtMaxDifferenceLineY);
            this.panel1.Controls.Add(this.txtXPercent);
            this.panel1.Controls.Add(this.chkGenerateOneDimesionalVectors);
            this.panel1.Controls.Add(this.lbPercentXVectors);
            this.panel1.Controls.Add(this.lbXVecotrDif);
            this.panel1.Controls.Add(this.txtYPercent);
            this.panel1.Controls.Add(this.txtXDif);
            this.panel1.Controls.Add(this.lbPercentYVectors);
            this.panel1.Controls.Add(this.lbMinCountXVectors);
            this.panel1.Controls.Add(this.cmbRelationMatching);
            this.panel1.Controls.Add(this.txtMinCountX);
            this.panel1.Controls.Add(this.lbMatchingMethod);
            this.panel1.Controls.Add(this.lbYVecotrDif);
            this.panel1.Controls.Add(this.chkUseLineMatching);
            this.panel1.Controls.Add(this.txtYDif);
            this.panel1.Controls.Add(this.chkUseColumnMatching);
            this.panel1.Controls.Add(this.lbMinCountYVectors);
            this.panel1.Controls.Add(this.txtMinCountY);
            this.panel1.Location = new System.Drawing.Point(2, 297);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(312, 301);
            this.panel1.TabIndex = 78;
            // 
            // lbV3V4
            // 
            this.lbV3V4.AutoSize = true;
            this.lbV3V4.Location = new System.Drawing.Point(3, 4);
            this.lbV3V4.Name = "lbV3V4";
            this.lbV3V4.Size = new System.Drawing.Size(44, 13);
            this.lbV3V4.TabIndex = 77;
            this.lbV3V4.Text = "V3 / V4";
            // 
            // chkGenerateGroups
            // 
            this.chkGenerateGroups.AutoSize = true;
            this.chkGenerateGroups.Location = new System.Drawing.Point(14, 20);
            this.chkGenerateGroups.Name = "chkGenerateGroups";
            this.chkGenerateGroups.Size = new System.Drawing.Size(168, 17);
            this.chkGenerateGroups.TabIndex = 53;
            this.chkGenerateGroups.Text = "Schlüsselwortgruppen suchen";
            this.chkGenerateGroups.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // lbColoumnDif
            // 
            this.lbColoumnDif.AutoSize = true;
            this.lbColoumnDif.Location = new System.Drawing.Point(30, 39);
            this.lbColoumnDif.Name = "lbColoumnDif";
            this.lbColoumnDif.Size = new System.Drawing.Size(65, 13);
            this.lbColoumnDif.TabIndex = 17;
            this.lbColoumnDif.Text = "Spalten-Dif.:";
            // 
            // chkUseRelationMatching
            // 
            this.chkUseRelationMatching.AutoSize = true;
            this.chkUseRelationMatching.Location = new System.Drawing.Point(128, 194);
            this.chkUseRelationMatching.Name = "chkUseRelationMatching";
            this.chkUseRelationMatching.Size = new System.Drawing.Size(127, 17);
            this.chkUseRelationMatching.TabIndex = 76;
            this.chkUseRelationMatching.Text = "Matching einschalten";
            this.chkUseRelationMatching.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // txtMaxDifferenceColoumnX
            // 
            this.txtMaxDifferenceColoumnX.Location = new System.Drawing.Point(33, 53);
            this.txtMaxDifferenceColoumnX.Name = "txtMaxDifferenceColoumnX";
            this.txtMaxDifferenceColoumnX.Size = new System.Drawing.Size(100, 20);
            this.txtMaxDifferenceColoumnX.TabIndex = 18;
            this.txtMaxDifferenceColoumnX.Text = "5";
            this.txtMaxDifferenceColoumnX.TextChanged += new System.EventHandler(this.Value_Changed);
            // 
            // chkUseYRelationOrderMatching
            // 
            this.chkUseYRelationOrderMatching.AutoSize = true;
            this.chkUseYRelationOrderMatching.Location = new System.Drawing.Point(175, 273);
            this.chkUseYRelationOrderMatching.Name = "chkUseYRelationOrderMatching";
            this.chkUseYRelationOrderMatching.Size = new System.Drawing.Size(109, 17);
            this.chkUseYRelationOrderMatching.TabIndex = 75;
            this.chkUseYRelationOrderMatching.Text = "Reihenf. Y prüfen";
            this.chkUseYRelationOrderMatching.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // lbLineDif
            // 
            this.lbLineDif.AutoSize = true;
            this.lbLineDif.Location = new System.Drawing.Point(174, 39);
            this.lbLineDif.Name = "lbLineDif";
            this.lbLineDif.Size = new System.Drawing.Size(58, 13);
            this.lbLineDif.TabIndex = 19;
            this.lbLineDif.Text = "Zeilen-Dif.:";
            // 
            // chkUseXRelationOrderMatching
            // 
            this.chkUseXRelationOrderMatching.AutoSize = true;
            this.chkUseXRelationOrderMatching.Location = new System.Drawing.Point(31, 273);
            this.chkUseXRelationOrderMatching.Name = "chkUseXRelationOrderMatching";
            this.chkUseXRelationOrderMatching.Size = new System.Drawing.Size(109, 17);
            this.chkUseXRelationOrderMatching.TabIndex = 74;
            this.chkUseXRelationOrderMatching.Text = "Reihenf. X prüfen";
            this.chkUseXRelationOrderMatching.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // txtMaxDifferenceLineY
            // 
            this.txtMaxDifferenceLineY.Location = new System.Drawing.Point(177, 53);
            this.txtMaxDifferenceLineY.Name = "txtMaxDifferenceLineY";
            this.txtMaxDifferenceLineY.Size = new System.Drawing.Size(100, 20);
            this.txtMaxDifferenceLineY.TabIndex = 20;
            this.txtMaxDifferenceLineY.Text = "5";
            this.txtMaxDifferenceLineY.TextChanged += new System.EventHandler(this.Value_Changed);
            // 
            // txtXPercent
            // 
            this.txtXPercent.Location = new System.Drawing.Point(32, 250);
            this.txtXPercent.Name = "txtXPercent";
            this.txtXPercent.Size = new System.Drawing.Size(100, 20);
            this.txtXPercent.TabIndex = 73;
            this.txtXPercent.Text = "10";
            this.txtXPercent.TextChanged += new System.EventHandler(this.Value_Changed);
            // 
            // chkGenerateOneDimesionalVectors
            // 
            this.chkGenerateOneDimesionalVectors.AutoSize = true;
            this.chkGenerateOneDimesionalVectors.Location = new System.Drawing.Point(14, 101);
            this.chkGenerateOneDimesionalVectors.Name = "chkGenerateOneDimesionalVectors";
            this.chkGenerateOneDimesionalVectors.Size = new System.Drawing.Size(186, 17);
            this.chkGenerateOneDimesionalVectors.TabIndex = 52;
            this.chkGenerateOneDimesionalVectors.Text = "Eindimensionale Vektoren suchen";
            this.chkGenerateOneDimesionalVectors.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // lbPercentXVectors
            // 
            this.lbPercentXVectors.AutoSize = true;
            this.lbPercentXVectors.Location = new System.Drawing.Point(29, 236);
            this.lbPercentXVectors.Name = "lbPercentXVectors";
            this.lbPercentXVectors.Size = new System.Drawing.Size(99, 13);
            this.lbPercentXVectors.TabIndex = 72;
            this.lbPercentXVectors.Text = "Prozent X-Vektoren";
            // 
            // lbXVecotrDif
            // 
            this.lbXVecotrDif.AutoSize = true;
            this.lbXVecotrDif.Location = new System.Drawing.Point(174, 119);
            this.lbXVecotrDif.Name = "lbXVecotrDif";
            this.lbXVecotrDif.Size = new System.Drawing.Size(70, 13);
            this.lbXVecotrDif.TabIndex = 54;
            this.lbXVecotrDif.Text = "X-Vektor Dif.:";
            // 
            // txtYPercent
            // 
            this.txtYPercent.Location = new System.Drawing.Point(176, 250);
            this.txtYPercent.Name = "txtYPercent";
            this.txtYPercent.Size = new System.Drawing.Size(100, 20);
            this.txtYPercent.TabIndex = 71;
            this.txtYPercent.Text = "5";
            this.txtYPercent.TextChanged += new System.EventHandler(this.Value_Changed);
            // 
            // txtXDif
            // 
            this.txtXDif.Location = new System.Drawing.Point(177, 133);
            this.txtXDif.Name = "txtXDif";
            this.txtXDif.Size = new System.Drawing.Size(100, 20);
            this.txtXDif.TabIndex = 55;
            this.txtXDif.Text = "5";
            this.txtXDif.TextChanged += new System.EventHandler(this.Value_Changed);
            // 
            // lbPercentYVectors
            // 
            this.lbPercentYVectors.AutoSize = true;
            this.lbPercentYVectors.Location = new System.Drawing.Point(173, 236);
            this.lbPercentYVectors.Name = "lbPercentYVectors";
            this.lbPercentYVectors.Size = new System.Drawing.Size(99, 13);
            this.lbPercentYVectors.TabIndex = 70;
            this.lbPercentYVectors.Text = "Prozent Y-Vektoren";
            // 
            // lbMinCountXVectors
            // 
            this.lbMinCountXVectors.AutoSize = true;
            this.lbMinCountXVectors.Location = new System.Drawing.Point(30, 119);
            this.lbMinCountXVectors.Name = "lbMinCountXVectors";
            this.lbMinCountXVectors.Size = new System.Drawing.Size(120, 13);
            this.lbMinCountXVectors.TabIndex = 56;
            this.lbMinCountXVectors.Text = "Mindestanz. X-Vektoren";
            // 
            // cmbRelationMatching
            // 
            this.cmbRelationMatching.FormattingEnabled = true;
            this.cmbRelationMatching.Location = new System.Drawing.Point(33, 210);
            this.cmbRelationMatching.Name = "cmbRelationMatching";
            this.cmbRelationMatching.Size = new System.Drawing.Size(244, 21);
            this.cmbRelationMatching.TabIndex = 69;
            this.cmbRelationMatching.SelectedIndexChanged += new System.EventHandler(this.Value_Changed);
            // 
            // txtMinCountX
            // 
            this.txtMinCountX.Location = new System.Drawing.Point(33, 133);
            this.txtMinCountX.Name = "txtMinCountX";
            this.txtMinCountX.Size = new System.Drawing.Size(100, 20);
            this.txtMinCountX.TabIndex = 57;
            this.txtMinCountX.Text = "10";
            this.txtMinCountX.TextChanged += new System.EventHandler(this.Value_Changed);
            // 
            // lbMatchingMethod
            // 
            this.lbMatchingMethod.AutoSize = true;
            this.lbMatchingMethod.Location = new System.Drawing.Point(30, 197);
            this.lbMatchingMethod.Name = "lbMatchingMethod";
            this.lbMatchingMethod.Size = new System.Drawing.Size(96, 13);
            this.lbMatchingMethod.TabIndex = 68;
            this.lbMatchingMethod.Text = "Matching-Methode";
            // 
            // lbYVecotrDif
            // 
            this.lbYVecotrDif.AutoSize = true;
            this.lbYVecotrDif.Location = new System.Drawing.Point(174, 155);
            this.lbYVecotrDif.Name = "lbYVecotrDif";
            this.lbYVecotrDif.Size = new System.Drawing.Size(70, 13);
            this.lbYVecotrDif.TabIndex = 58;
            this.lbYVecotrDif.Text = "Y-Vektor Dif.:";
            // 
            // chkUseLineMatching
            // 
            this.chkUseLineMatching.AutoSize = true;
            this.chkUseLineMatching.Location = new System.Drawing.Point(177, 76);
            this.chkUseLineMatching.Name = "chkUseLineMatching";
            this.chkUseLineMatching.Size = new System.Drawing.Size(131, 17);
            this.chkUseLineMatching.TabIndex = 67;
            this.chkUseLineMatching.Text = "Reihenf. Zeilen prüfen";
            this.chkUseLineMatching.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // txtYDif
            // 
            this.txtYDif.Location = new System.Drawing.Point(177, 169);
            this.txtYDif.Name = "txtYDif";
            this.txtYDif.Size = new System.Drawing.Size(100, 20);
            this.txtYDif.TabIndex = 59;
            this.txtYDif.Text = "5";
            this.txtYDif.TextChanged += new System.EventHandler(this.Value_Changed);
            // 
            // chkUseColumnMatching
            // 
            this.chkUseColumnMatching.AutoSize = true;
            this.chkUseColumnMatching.Location = new System.Drawing.Point(33, 76);
            this.chkUseColumnMatching.Name = "chkUseColumnMatching";
            this.chkUseColumnMatching.Size = new System.Drawing.Size(138, 17);
            this.chkUseColumnMatching.TabIndex = 66;
            this.chkUseColumnMatching.Text = "Reihenf. Spalten prüfen";
            this.chkUseColumnMatching.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // lbMinCountYVectors
            // 
            this.lbMinCountYVectors.AutoSize = true;
            this.lbMinCountYVectors.Location = new System.Drawing.Point(30, 155);
            this.lbMinCountYVectors.Name = "lbMinCountYVectors";
            this.lbMinCountYVectors.Size = new System.Drawing.Size(120, 13);
            this.lbMinCountYVectors.TabIndex = 60;
            this.lbMinCountYVectors.Text = "Mindestanz. Y-Vektoren";
            // 
            // txtMinCountY
            // 
            this.txtMinCountY.Location = new System.Drawing.Point(33, 169);
            this.txtMinCountY.Name = "txtMinCountY";
            this.txtMinCountY.Size = new System.Drawing.Size(100, 20);
            this.txtMinCountY.TabIndex = 61;
            this.txtMinCountY.Text = "10";
            this.txtMinCountY.TextChanged += new System.EventHandler(this.Value_Changed);
            // 
            // panelV2
            // 
            this.panelV2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelV2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelV2.Controls.Add(this.lbV2);
            this.panelV2.Controls.Add(this.lbPreDefined);
            this.panelV2.Controls.Add(this.chkIgnoreCase);
            this.panelV2.Controls.Add(this.lbKeywordPercent);
            this.panelV2.Controls.Add(this.txtMinPercentKeywords);
            this.panelV2.Controls.Add(this.lbVectorsPercent);
            this.panelV2.Controls.Add(this.txtMinPercentVectors);
            this.panelV2.Controls.Add(this.lbMaxDifVector);
            this.panelV2.Controls.Add(this.txtMaxDifferenceVectors);
            this.panelV2.Controls.Add(this.lbRegionShifting);
            this.panelV2.Controls.Add(this.txtRegionShift);
            this.panelV2.Controls.Add(this.lbRegionResize);
            this.panelV2.Controls.Add(this.txtRegionResize);
            this.panelV2.Controls.Add(this.chkShortGroups);
            this.panelV2.Controls.Add(this.lbMaxDifAngle);
            this.panelV2.Controls.Add(this.txtAngle);
            this.panelV2.Controls.Add(this.chkPagesByVectors);
            this.panelV2.Controls.Add(this.chkUseMinvectorCount);
            this.panelV2.Controls.Add(this.txtMinVectorCount);
            this.panelV2.Controls.Add(this.lbMinVectorCount);
            this.panelV2.Controls.Add(this.lbPercentKeywords);
            this.panelV2.Controls.Add(this.txtKeywordsPercent);
            this.panelV2.Controls.Add(this.lbKeywordsCount);
            this.panelV2.Controls.Add(this.txtKeywordsCount);
            this.panelV2.Controls.Add(this.rdOnAll);
            this.panelV2.Controls.Add(this.rdPercent);
            this.panelV2.Controls.Add(this.cmbDefaultParam);
            this.panelV2.Controls.Add(this.rdMinCount);
            this.panelV2.Controls.Add(this.chkGetFirst);
            this.panelV2.Controls.Add(this.chkRemoveAtEnd);
            this.panelV2.Controls.Add(this.chkRemoveBackVectors);
            this.panelV2.Controls.Add(this.lbRemoveAtEnd);
            this.panelV2.Controls.Add(this.chkUseAngleForScaling);
            this.panelV2.Controls.Add(this.txtRemoveItems);
            this.panelV2.Location = new System.Drawing.Point(2, 16);
            this.panelV2.Name = "panelV2";
            this.panelV2.Size = new System.Drawing.Size(312, 283);
            this.panelV2.TabIndex = 77;
            // 
            // lbV2
            // 
            this.lbV2.AutoSize = true;
            this.lbV2.Location = new System.Drawing.Point(1, 0);
            this.lbV2.Name = "lbV2";
            this.lbV2.Size = new System.Drawing.Size(20, 13);
            this.lbV2.TabIndex = 78;
            this.lbV2.Text = "V2";
            // 
            // lbPreDefined
            // 
            this.lbPreDefined.AutoSize = true;
            this.lbPreDefined.Location = new System.Drawing.Point(5, 13);
            this.lbPreDefined.Name = "lbPreDefined";
            this.lbPreDefined.Size = new System.Drawing.Size(63, 13);
            this.lbPreDefined.TabIndex = 50;
            this.lbPreDefined.Text = "Vordefiniert:";
            // 
            // chkIgnoreCase
            // 
            this.chkIgnoreCase.AutoSize = true;
            this.chkIgnoreCase.Location = new System.Drawing.Point(120, 244);
            this.chkIgnoreCase.Name = "chkIgnoreCase";
            this.chkIgnoreCase.Size = new System.Drawing.Size(187, 17);
            this.chkIgnoreCase.TabIndex = 10;
            this.chkIgnoreCase.Text = "Groß- / Kleinschreibung ignorieren";
            this.chkIgnoreCase.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // lbKeywordPercent
            // 
            this.lbKeywordPercent.AutoSize = true;
            this.lbKeywordPercent.Location = new System.Drawing.Point(8, 48);
            this.lbKeywordPercent.Name = "lbKeywordPercent";
            this.lbKeywordPercent.Size = new System.Drawing.Size(101, 13);
            this.lbKeywordPercent.TabIndex = 13;
            this.lbKeywordPercent.Text = "Keywords (Prozent):";
            // 
            // txtMinPercentKeywords
            // 
            this.txtMinPercentKeywords.Location = new System.Drawing.Point(11, 63);
            this.txtMinPercentKeywords.Name = "txtMinPercentKeywords";
            this.txtMinPercentKeywords.Size = new System.Drawing.Size(100, 20);
            this.txtMinPercentKeywords.TabIndex = 14;
            this.txtMinPercentKeywords.Text = "80";
            this.txtMinPercentKeywords.TextChanged += new System.EventHandler(this.Value_Changed);
            // 
            // lbVectorsPercent
            // 
            this.lbVectorsPercent.AutoSize = true;
            this.lbVectorsPercent.Location = new System.Drawing.Point(8, 84);
            this.lbVectorsPercent.Name = "lbVectorsPercent";
            this.lbVectorsPercent.Size = new System.Drawing.Size(98, 13);
            this.lbVectorsPercent.TabIndex = 15;
            this.lbVectorsPercent.Text = "Vektoren (Prozent):";
            // 
            // txtMinPercentVectors
            // 
            this.txtMinPercentVectors.Location = new System.Drawing.Point(11, 98);
            this.txtMinPercentVectors.Name = "txtMinPercentVectors";
            this.txtMinPercentVectors.Size = new System.Drawing.Size(100, 20);
            this.txtMinPercentVectors.TabIndex = 16;
            this.txtMinPercentVectors.Text = "40";
            this.txtMinPercentVectors.TextChanged += new System.EventHandler(this.Value_Changed);
            // 
            // lbMaxDifVector
            // 
            this.lbMaxDifVector.AutoSize = true;
            this.lbMaxDifVector.Location = new System.Drawing.Point(8, 119);
            this.lbMaxDifVector.Name = "lbMaxDifVector";
            this.lbMaxDifVector.Size = new System.Drawing.Size(93, 13);
            this.lbMaxDifVector.TabIndex = 23;
            this.lbMaxDifVector.Text = "Max. Vektorendif.:";
            // 
            // txtMaxDifferenceVectors
            // 
            this.txtMaxDifferenceVectors.Location = new System.Drawing.Point(11, 133);
            this.txtMaxDifferenceVectors.Name = "txtMaxDifferenceVectors";
            this.txtMaxDifferenceVectors.Size = new System.Drawing.Size(100, 20);
            this.txtMaxDifferenceVectors.TabIndex = 24;
            this.txtMaxDifferenceVectors.Text = "10";
            this.txtMaxDifferenceVectors.TextChanged += new System.EventHandler(this.Value_Changed);
            // 
            // lbRegionShifting
            // 
            this.lbRegionShifting.AutoSize = true;
            this.lbRegionShifting.Location = new System.Drawing.Point(8, 192);
            this.lbRegionShifting.Name = "lbRegionShifting";
            this.lbRegionShifting.Size = new System.Drawing.Size(107, 13);
            this.lbRegionShifting.TabIndex = 25;
            this.lbRegionShifting.Text = "Regionsabweichung:";
            // 
            // txtRegionShift
            // 
            this.txtRegionShift.Location = new System.Drawing.Point(11, 208);
            this.txtRegionShift.Name = "txtRegionShift";
            this.txtRegionShift.Size = new System.Drawing.Size(100, 20);
            this.txtRegionShift.TabIndex = 26;
            this.txtRegionShift.Text = "10";
            this.txtRegionShift.TextChanged += new System.EventHandler(this.Value_Changed);
            // 
            // lbRegionResize
            // 
            this.lbRegionResize.AutoSize = true;
            this.lbRegionResize.Location = new System.Drawing.Point(9, 156);
            this.lbRegionResize.Name = "lbRegionResize";
            this.lbRegionResize.Size = new System.Drawing.Size(112, 13);
            this.lbRegionResize.TabIndex = 27;
            this.lbRegionResize.Text = "Regionsvergrößerung:";
            // 
            // txtRegionResize
            // 
            this.txtRegionResize.Location = new System.Drawing.Point(12, 171);
            this.txtRegionResize.Name = "txtRegionResize";
            this.txtRegionResize.Size = new System.Drawing.Size(100, 20);
            this.txtRegionResize.TabIndex = 28;
            this.txtRegionResize.Text = "5";
            this.txtRegionResize.TextChanged += new System.EventHandler(this.Value_Changed);
            // 
            // chkShortGroups
            // 
            this.chkShortGroups.AutoSize = true;
            this.chkShortGroups.Enabled = false;
            this.chkShortGroups.Location = new System.Drawing.Point(120, 259);
            this.chkShortGroups.Name = "chkShortGroups";
            this.chkShortGroups.Size = new System.Drawing.Size(140, 17);
            this.chkShortGroups.TabIndex = 29;
            this.chkShortGroups.Text = "Shortgroups einschalten";
            this.chkShortGroups.Visible = false;
            this.chkShortGroups.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // lbMaxDifAngle
            // 
            this.lbMaxDifAngle.AutoSize = true;
            this.lbMaxDifAngle.Location = new System.Drawing.Point(152, 118);
            this.lbMaxDifAngle.Name = "lbMaxDifAngle";
            this.lbMaxDifAngle.Size = new System.Drawing.Size(115, 13);
            this.lbMaxDifAngle.TabIndex = 30;
            this.lbMaxDifAngle.Text = "Winkeldifferenz (Grad):";
            // 
            // txtAngle
            // 
            this.txtAngle.Location = new System.Drawing.Point(155, 133);
            this.txtAngle.Name = "txtAngle";
            this.txtAngle.Size = new System.Drawing.Size(100, 20);
            this.txtAngle.TabIndex = 31;
            this.txtAngle.Text = "5";
            this.txtAngle.TextChanged += new System.EventHandler(this.Value_Changed);
            // 
            // chkPagesByVectors
            // 
            this.chkPagesByVectors.AutoSize = true;
            this.chkPagesByVectors.Location = new System.Drawing.Point(121, 69);
            this.chkPagesByVectors.Name = "chkPagesByVectors";
            this.chkPagesByVectors.Size = new System.Drawing.Size(179, 17);
            this.chkPagesByVectors.TabIndex = 34;
            this.chkPagesByVectors.Text = "Seiten über Vektoren bestimmen";
            this.chkPagesByVectors.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // chkUseMinvectorCount
            // 
            this.chkUseMinvectorCount.AutoSize = true;
            this.chkUseMinvectorCount.Location = new System.Drawing.Point(256, 99);
            this.chkUseMinvectorCount.Name = "chkUseMinvectorCount";
            this.chkUseMinvectorCount.Size = new System.Drawing.Size(15, 14);
            this.chkUseMinvectorCount.TabIndex = 35;
            this.chkUseMinvectorCount.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // txtMinVectorCount
            // 
            this.txtMinVectorCount.Location = new System.Drawing.Point(156, 98);
            this.txtMinVectorCount.Name = "txtMinVectorCount";
            this.txtMinVectorCount.Size = new System.Drawing.Size(100, 20);
            this.txtMinVectorCount.TabIndex = 36;
            this.txtMinVectorCount.Text = "5";
            this.txtMinVectorCount.TextChanged += new System.EventHandler(this.Value_Changed);
            // 
            // lbMinVectorCount
            // 
            this.lbMinVectorCount.AutoSize = true;
            this.lbMinVectorCount.Location = new System.Drawing.Point(154, 85);
            this.lbMinVectorCount.Name = "lbMinVectorCount";
            this.lbMinVectorCount.Size = new System.Drawing.Size(124, 13);
            this.lbMinVectorCount.TabIndex = 37;
            this.lbMinVectorCount.Text = "Mindestanzahl Vektoren:";
            // 
            // lbPercentKeywords
            // 
            this.lbPercentKeywords.AutoSize = true;
            this.lbPercentKeywords.Location = new System.Drawing.Point(154, 156);
            this.lbPercentKeywords.Name = "lbPercentKeywords";
            this.lbPercentKeywords.Size = new System.Drawing.Size(147, 13);
            this.lbPercentKeywords.TabIndex = 38;
            this.lbPercentKeywords.Text = "Prozent Keywords Fingerprint:";
            // 
            // txtKeywordsPercent
            // 
            this.txtKeywordsPercent.Location = new System.Drawing.Point(157, 171);
            this.txtKeywordsPercent.Name = "txtKeywordsPercent";
            this.txtKeywordsPercent.Size = new System.Drawing.Size(100, 20);
            this.txtKeywordsPercent.TabIndex = 39;
            this.txtKeywordsPercent.Text = "10";
            this.txtKeywordsPercent.TextChanged += new System.EventHandler(this.Value_Changed);
            // 
            // lbKeywordsCount
            // 
            this.lbKeywordsCount.AutoSize = true;
            this.lbKeywordsCount.Location = new System.Drawing.Point(152, 192);
            this.lbKeywordsCount.Name = "lbKeywordsCount";
            this.lbKeywordsCount.Size = new System.Drawing.Size(143, 13);
            this.lbKeywordsCount.TabIndex = 40;
            this.lbKeywordsCount.Text = "Anzahl Keywords Fingerprint:";
            // 
            // txtKeywordsCount
            // 
            this.txtKeywordsCount.Location = new System.Drawing.Point(155, 208);
            this.txtKeywordsCount.Name = "txtKeywordsCount";
            this.txtKeywordsCount.Size = new System.Drawing.Size(100, 20);
            this.txtKeywordsCount.TabIndex = 41;
            this.txtKeywordsCount.Text = "10";
            this.txtKeywordsCount.TextChanged += new System.EventHandler(this.Value_Changed);
            // 
            // rdOnAll
            // 
            this.rdOnAll.AutoSize = true;
            this.rdOnAll.Location = new System.Drawing.Point(8, 228);
            this.rdOnAll.Name = "rdOnAll";
            this.rdOnAll.Size = new System.Drawing.Size(108, 17);
            this.rdOnAll.TabIndex = 21;
            this.rdOnAll.Text = "Auf allen Dokumenten";
            this.rdOnAll.UseVisualStyleBackColor = true;
            this.rdOnAll.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // rdPercent
            // 
            this.rdPercent.AutoSize = true;
            this.rdPercent.Location = new System.Drawing.Point(8, 243);
            this.rdPercent.Name = "rdPercent";
            this.rdPercent.Size = new System.Drawing.Size(90, 17);
            this.rdPercent.TabIndex = 42;
            this.rdPercent.Text = "Auf X Prozent";
            this.rdPercent.UseVisualStyleBackColor = true;
            this.rdPercent.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // cmbDefaultParam
            // 
            this.cmbDefaultParam.FormattingEnabled = true;
            this.cmbDefaultParam.Location = new System.Drawing.Point(8, 25);
            this.cmbDefaultParam.Name = "cmbDefaultParam";
            this.cmbDefaultParam.Size = new System.Drawing.Size(159, 21);
            this.cmbDefaultParam.TabIndex = 51;
            this.cmbDefaultParam.SelectedIndexChanged += new System.EventHandler(this.cmbDefaultParam_SelectedIndexChanged);
            // 
            // rdMinCount
            // 
            this.rdMinCount.AutoSize = true;
            this.rdMinCount.Location = new System.Drawing.Point(8, 257);
            this.rdMinCount.Name = "rdMinCount";
            this.rdMinCount.Size = new System.Drawing.Size(93, 17);
            this.rdMinCount.TabIndex = 43;
            this.rdMinCount.Text = "Auf X Dokumenten";
            this.rdMinCount.UseVisualStyleBackColor = true;
            this.rdMinCount.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // chkGetFirst
            // 
            this.chkGetFirst.AutoSize = true;
            this.chkGetFirst.Location = new System.Drawing.Point(120, 229);
            this.chkGetFirst.Name = "chkGetFirst";
            this.chkGetFirst.Size = new System.Drawing.Size(191, 17);
            this.chkGetFirst.TabIndex = 44;
            this.chkGetFirst.Text = "Ersten gefundenen Vektor nehmen";
            this.chkGetFirst.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // chkRemoveAtEnd
            // 
            this.chkRemoveAtEnd.AutoSize = true;
            this.chkRemoveAtEnd.Location = new System.Drawing.Point(291, 26);
            this.chkRemoveAtEnd.Name = "chkRemoveAtEnd";
            this.chkRemoveAtEnd.Size = new System.Drawing.Size(15, 14);
            this.chkRemoveAtEnd.TabIndex = 49;
            this.chkRemoveAtEnd.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // chkRemoveBackVectors
            // 
            this.chkRemoveBackVectors.AutoSize = true;
            this.chkRemoveBackVectors.Location = new System.Drawing.Point(121, 54);
            this.chkRemoveBackVectors.Name = "chkRemoveBackVectors";
            this.chkRemoveBackVectors.Size = new System.Drawing.Size(139, 17);
            this.chkRemoveBackVectors.TabIndex = 45;
            this.chkRemoveBackVectors.Text = "Rückvektoren enfernen";
            this.chkRemoveBackVectors.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // lbRemoveAtEnd
            // 
            this.lbRemoveAtEnd.AutoSize = true;
            this.lbRemoveAtEnd.Location = new System.Drawing.Point(189, 12);
            this.lbRemoveAtEnd.Name = "lbRemoveAtEnd";
            this.lbRemoveAtEnd.Size = new System.Drawing.Size(101, 13);
            this.lbRemoveAtEnd.TabIndex = 48;
            this.lbRemoveAtEnd.Text = "Am Ende entfernen:";
            // 
            // chkUseAngleForScaling
            // 
            this.chkUseAngleForScaling.AutoSize = true;
            this.chkUseAngleForScaling.Location = new System.Drawing.Point(255, 133);
            this.chkUseAngleForScaling.Name = "chkUseAngleForScaling";
            this.chkUseAngleForScaling.Size = new System.Drawing.Size(15, 14);
            this.chkUseAngleForScaling.TabIndex = 46;
            this.chkUseAngleForScaling.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // txtRemoveItems
            // 
            this.txtRemoveItems.Location = new System.Drawing.Point(192, 26);
            this.txtRemoveItems.Name = "txtRemoveItems";
            this.txtRemoveItems.Size = new System.Drawing.Size(100, 20);
            this.txtRemoveItems.TabIndex = 47;
            this.txtRemoveItems.Text = ".:";
            this.txtRemoveItems.TextChanged += new System.EventHandler(this.Value_Changed);
            // 
            // btnSaveToFile
            // 
            this.btnSaveToFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.btnSaveToFile.Location = new System.Drawing.Point(198, 601);
            this.btnSaveToFile.Name = "btnSaveToFile";
            this.btnSaveToFile.Size = new System.Drawing.Size(75, 37);
            this.btnSaveToFile.TabIndex = 64;
            this.btnSaveToFile.Text = "In Datei speichern";
            this.btnSaveToFile.Visible = false;
            this.btnSaveToFile.Click += new System.EventHandler(this.btnSaveToFile_Click);
            // 
            // btnLoad
            // 
            this.btnLoad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.btnLoad.Location = new System.Drawing.Point(121, 601);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(75, 37);
            this.btnLoad.TabIndex = 63;
            this.btnLoad.Text = "Aus Datei laden";
            this.btnLoad.Visible = false;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // btnCreate
            // 
            this.btnCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.btnCreate.Location = new System.Drawing.Point(43, 601);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(75, 37);
            this.btnCreate.TabIndex = 62;
            this.btnCreate.Text = "Erstellen";
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // lbDmsParamHeader
            // 
            this.lbDmsParamHeader.AutoSize = true;
            this.lbDmsParamHeader.Location = new System.Drawing.Point(0, 0);
            this.lbDmsParamHeader.Name = "lbDmsParamHeader";
            this.lbDmsParamHeader.Size = new System.Drawing.Size(101, 13);
            this.lbDmsParamHeader.TabIndex = 9;
            this.lbDmsParamHeader.Text = "DMS-PARAMETER";
            // 
            // chkColorCreate
            // 
            this.chkColorCreate.AutoSize = true;
            this.chkColorCreate.Location = new System.Drawing.Point(119, -1);
            this.chkColorCreate.Name = "chkColorCreate";
            this.chkColorCreate.Size = new System.Drawing.Size(66, 17);
            this.chkColorCreate.TabIndex = 79;
            this.chkColorCreate.Text = "Erstellen";
            this.chkColorCreate.CheckedChanged += new System.EventHandler(this.chkColorCreate_CheckedChanged);
            // 
            // chkColorMatching
            // 
            this.chkColorMatching.AutoSize = true;
            this.chkColorMatching.Location = new System.Drawing.Point(198, -1);
            this.chkColorMatching.Name = "chkColorMatching";
            this.chkColorMatching.Size = new System.Drawing.Size(72, 17);
            this.chkColorMatching.TabIndex = 80;
            this.chkColorMatching.Text = "Erkennen";
            this.chkColorMatching.CheckedChanged += new System.EventHandler(this.chkColorMatching_CheckedChanged);
            // 
            // DmsParameterConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelParameter);
            this.Name = "DmsParameterConfigControl";
            this.Size = new System.Drawing.Size(321, 646);
            this.panelParameter.ResumeLayout(false);
            this.panelParameter.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelV2.ResumeLayout(false);
            this.panelV2.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion


    }
}
