/*
 * Small Windows form that writes a default fingerprint parameter file. The constructor fills the
 * drop-down with every ParameterType name, selects the first, sets an explanatory tooltip and
 * translates the labels. On click the chosen name is turned back into the enum, the vector
 * fingerprint service supplies the default parameters, a display name is set by type, and the user
 * picks where to save them. Any failure while building the parameters is shown in a message box
 * and nothing is saved.
 */
using System;
using System.Windows.Forms;

using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.VectorFingerprints.Services;
using valreza.Translation.Service;
using Ninject;
using valreza.Translation;

namespace valreza.LearningTool.Fingerprint
{
    public partial class frmGenerateDefaultFingerprintParameter : Form
    {
        public frmGenerateDefaultFingerprintParameter()
        {
            this.InitializeComponent();

            // Alle Parameter hinzufuegen.
            foreach (var name in Enum.GetNames(typeof(DmsParametersV2.ParameterType)))
                this.cmbDefaultTypes.Items.Add(name);

            // Falls welche vorhanden sind, eins auswaehlen.
            if (this.cmbDefaultTypes.Items.Count > 0)
                this.cmbDefaultTypes.SelectedIndex = 0;



            #region Fingerprints Types Description

            var toolTip = new ToolTip();
            // 100000 milliseconds keeps the info tooltip open for about 100 seconds.
            toolTip.AutoPopDelay = 100000;

            toolTip.SetToolTip(
                this.lbInfo, 
                "Standardparameter:\n\n" +
                " CE : SupplierTemplates\n" +
                "AO : KeywordMatching\n\n" +
                "Dms wurde nur angelegt, aber bisher nie verwendet.");

            #endregion


            this.Translate();
        }

        private void Translate()
        {
            // The translation service is resolved from the shared IoC kernel each time this runs.
            var translationService = Kernel.Instance.Get<ITranslationService>();

            translationService.Translate(this.btnGenerate);
            translationService.Translate(this.parameterLabel);
        }







        private void btnGenerate_Click(object sender, EventArgs e)
        {


            if (this.cmbDefaultTypes.SelectedItem != null)
            {
                var paramType = default(DmsParametersV2.ParameterType);
                // The items come from Enum.GetNames, so parsing succeeds; if it failed paramType
                // would stay at the enum's default value.
                Enum.TryParse((string)this.cmbDefaultTypes.SelectedItem, out paramType);

                // The dialog is prepared here but only shown once the parameters were built
                // without error.
                var saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "Fingerprint Parameter | *.DMSPARAMV2";
                saveFileDialog.AddExtension = true;
                saveFileDialog.DefaultExt = "DMSPARAMV2";

                // Den Service benutzem um sich den Default-Parameter zu holen.
                var fpService = new DmsVectorFingerprintV2Service();

                // Parameter holen.
                DmsParametersV2 param;
                try
                {
                    param = fpService.GetDefaultParametersV2(paramType);

                    switch (paramType)
                    {
                        case DmsParametersV2.ParameterType.Dms:
                            param.Name = "DMS";
                            break;
                        case DmsParametersV2.ParameterType.KeywordMatching:
                            param.Name = "KeywordMatching";
                            break;
                        case DmsParametersV2.ParameterType.SupplierTemplates:
                            param.Name = "Supplier Templates";
                            break;
                        default:
                            // Thrown into the surrounding catch, so a type without a name case
                            // ends in the error message and returns before any file is saved.
                            throw new ArgumentException("Parameter-Typ wurde nich nicht implementiert.");
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxAdapter.Show("Parameter konnten nicht erzeugt werden.\n\nFehler:\n" + ex.Message);
                    return;
                }



                // Den Parameter speichern
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Only a confirmed dialog saves; cancelling discards the generated parameters.
                    param.Save(saveFileDialog.FileName);
                }

            }
            else
                MessageBoxAdapter.Show("Bitte wählen Sie zuerst einen Typ aus der Liste aus.");
        }
    }
}
