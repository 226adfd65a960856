using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Training;
using valreza.Translation;
using Ninject;

namespace valreza.LearningTool.UI.Training
{
    /// <summary>
    /// The field training (tab "Felder", "Trainieren"): a row for each field of the doctype in
    /// training (without a doctype, of the profile) that the header controls don't train, with
    /// the value found on the document. "Trainingsregeln speichern" trains the changed rows for
    /// the sender in training and then checks the sender's field rules for conflicts.
    /// </summary>
    public class FieldTrainingControl : ControlBaseWithServices
    {
        private readonly Panel _pnlFields = new Panel { Name = "pnlFields", Dock = DockStyle.Fill, AutoScroll = true };
        private readonly DevExpress.XtraEditors.SimpleButton _btnTrain = new DevExpress.XtraEditors.SimpleButton { Name = "btnTrain", Dock = DockStyle.Bottom, Text = "Trainingsregeln speichern" };
        private bool _readOnly;

        public FieldTrainingControl()
        {
            Controls.Add(_pnlFields);
            Controls.Add(_btnTrain);
            _btnTrain.Click += btnTrain_Click;
            if (!DesignMode && !AF.Common.Tools.DebugTools.IsVisualStudio)
                _btnTrain.Text = TranslationService.Translate(TranslationKeys.Trainingsregeln_speichern);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<LearningFieldElementControl> FieldElementControls { get; } = new List<LearningFieldElementControl>();

        /// <summary>The row the user worked in last.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LearningFieldElementControl ActiveFieldControl { get; private set; }

        /// <summary>Set while the user picks a thumbnail, so focus changes don't move the active row.</summary>
        public bool IsSelectingTumbnail { get; set; }

        public bool ReadOnly
        {
            get => _readOnly;
            set
            {
                _readOnly = value;
                _btnTrain.Enabled = !value;
                foreach (var control in FieldElementControls) control.Enabled = !value;
            }
        }

        /// <summary>Raised when training starts and when it ends, for the statistics graph's spinner.</summary>
        public event EventHandler ToggleStatsGraphSpinner;

        /// <summary>Builds the rows for the fields of the doctype (or profile) in training.</summary>
        public void Initialize()
        {
            var session = TrainingSession.Instance;
            var profile = session.ChosenProfile;
            _pnlFields.SuspendLayout();
            foreach (var control in FieldElementControls) control.Dispose();
            FieldElementControls.Clear();
            _pnlFields.Controls.Clear();
            ActiveFieldControl = null;
            if (profile != null)
            {
                var doctype = session.DoctypeFieldElementControl?.Doctype;
                var fields = doctype == null
                    ? Kernel.Instance.Get<IProfileService>().GetRelevantFieldsForProfile(profile)
                    : Kernel.Instance.Get<IDoctypeService>().GetFieldsForDoctype(doctype.Id);
                foreach (var field in (fields ?? new List<Field>()).Where(IsTrainedHere))
                {
                    var control = new LearningFieldElementControl(field) { Enabled = !_readOnly };
                    control.FieldElementControlActivated += (sender, e) => { if (!IsSelectingTumbnail) ActiveFieldControl = (LearningFieldElementControl)sender; };
                    FieldElementControls.Add(control);
                }
                // Top-docked controls stack in reverse order of adding, so the first field is added last.
                for (var i = FieldElementControls.Count - 1; i >= 0; i--) _pnlFields.Controls.Add(FieldElementControls[i]);
                if (session.LearningFile != null)
                    foreach (var control in FieldElementControls) control.Initialize(session.LearningFile, session.TrainControlMode);
            }
            session.FieldElementControls = FieldElementControls.Cast<IFieldElementControl>().ToList();
            _pnlFields.ResumeLayout();
        }

        /// <summary>The doctype, address, region and sender fields have controls of their own in the header training.</summary>
        private static bool IsTrainedHere(Field field)
        {
            return field.ShowInTraining && field.IsActive && !field.IsVirtual && !field.IsDoctypeField && !field.IsAddressType() && !field.IsRegionField()
                && field.InternalName != "SupplierRefId" && field.InternalName != "SenderGroup";
        }

        public void SetFieldListFocus()
        {
            (ActiveFieldControl ?? FieldElementControls.FirstOrDefault(c => c.Visible))?.SetFieldValueFocused();
        }

        /// <summary>
        /// Trains the changed rows for the sender in training, then checks the sender's field
        /// rules; a conflict comes back as FieldTrainingConflictException.
        /// </summary>
        public void TrainDocument()
        {
            var session = TrainingSession.Instance;
            var elementDatas = FieldElementControls.Where(c => c.Enabled && c.Visible).SelectMany(c => c.CreateFieldElementData()).ToList();
            ToggleStatsGraphSpinner?.Invoke(this, EventArgs.Empty);
            try
            {
                var trainingService = Kernel.Instance.Get<ITrainingService>();
                trainingService.Train(elementDatas, session.CurrentSupplierInTraining, session.ChosenProfile, session.LearningFile,
                    session.Login.User.Id, session.TrainControlMode, session.GetFingerprintId());
                foreach (var control in FieldElementControls) control.Changed = false;
                WorkingObject.Instance.MustLoadFieldOverview = true;
                if (session.CurrentSupplierInTraining != null) trainingService.CheckFieldRulesForConflicts(session.CurrentSupplierInTraining);
            }
            finally
            {
                ToggleStatsGraphSpinner?.Invoke(this, EventArgs.Empty);
            }
        }

        private void btnTrain_Click(object sender, EventArgs e)
        {
            try
            {
                TrainDocument();
            }
            catch (Learning.Domain.ValueObjects.Training.FieldConflict.FieldTrainingConflictException conflict)
            {
                frmFieldConflictSolver.SolveConflict(conflict);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
