/*
 * Dialog that hosts the multi-selection control. On OK it takes over that control's
 * fingerprint-to-parameter dictionary as FpParamSelection and closes with DialogResult.OK. Cancel
 * closes with DialogResult.Cancel and leaves FpParamSelection unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Domain.Entities.Fingerprints;

using valreza.AF.Common;
using valreza.Translation;
using valreza.Translation.Service;

using Ninject;

namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
    public partial class frmFingerprintParameterSelection : Form
    {
        private Dictionary<DmsVectorFingerprintV2, DmsParametersV2> _fpParamSelection = null;

        public frmFingerprintParameterSelection()
        {
            InitializeComponent();
            this.Translate();
        }

        private void Translate()
        {
            // Resolved from the shared Ninject kernel each time the form is constructed.
            ITranslationService TranslationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            TranslationService.Translate(this);
        }

        public Dictionary<DmsVectorFingerprintV2, DmsParametersV2> FpParamSelection
        {
            get { return _fpParamSelection; }
            set { _fpParamSelection = value; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Copies the reference, not the entries, so the caller receives the child control's
            // own dictionary, which is null if that control was never initialized.
            this._fpParamSelection = this.fingerprintParameterMultiSelectionControl1.FpParamSelection;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

    }
}
