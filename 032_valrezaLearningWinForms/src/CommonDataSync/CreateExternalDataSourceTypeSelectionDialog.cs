using System;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Presentation.Forms;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Learning.WinForms.CommonDataSync
{
    /// <summary>
    /// Form which lets the administrator select the type of the new external data source
    /// that should be added.
    /// </summary>
    /// <seealso cref="Form" />
    public partial class CreateExternalDataSourceTypeSelectionDialog : Form
    {
        public CreateExternalDataSourceTypeSelectionDialog()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the translated texts replace the German designer
            // texts on the radio buttons.
            Translate();
        }

        private void Translate()
        {
            // The translation service is resolved from the Ninject kernel on each call, not
            // injected.
            ITranslationService translateService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            rdCsvDataSource.Text = translateService.Translate(TranslationKeys.CsvDatenquelle);
            rdSqlDataSource.Text = translateService.Translate(TranslationKeys.SqlDatenquelle);
            rdLdapDataSource.Text = translateService.Translate(TranslationKeys.LdapDatenquelle);
        }

        /// <summary>
        /// Determines which data source type was selected by the user.
        /// </summary>
        /// <returns>
        /// Enumeration value of <see cref="ExternalDataSourceType"/> which
        /// represents the user selection.
        /// </returns>
        /// <exception cref="OperationCanceledException">No data source type was selected by the user</exception>
        public ExternalDataSourceType SelectedExternalDataSourceType()
        {
            // The checks run in a fixed order, but only one button in the shared panel can be
            // checked, so the order does not change the result.
            if (rdSqlDataSource.Checked)
                return ExternalDataSourceType.SqlDataSource;

            if (rdCsvDataSource.Checked)
                return ExternalDataSourceType.CsvDataSource;

            if (rdLdapDataSource.Checked)
                return ExternalDataSourceType.LdapDataSource;

            // Reached when no radio button is checked, the same state that ValidateSelection
            // rejects. Callers should read the selection only after the dialog returned OK.
            throw new OperationCanceledException("Keine Datenwuelle ausgewählt!");
        }

        /// <summary>
        /// Handles the Click event of the btnContinue control.
        /// 
        /// Closes the dialog with OK when a data source type was selected.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void btnContinue_Click(object sender, EventArgs e)
        {
            // DialogResult is set only on a valid selection, which closes the modal dialog.
            // Otherwise the dialog stays open and a notice is shown instead.
            if (ValidateSelection())
                DialogResult = DialogResult.OK;
            else
            {
                var translateService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                MessageBoxAdapter.Show(this,
                    translateService.Translate(TranslationKeys.Bitte_waehlen_Sie_einen_Datenquellentyp_aus),
                    translateService.Translate(TranslationKeys.Hinweis), MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Verify that one of the radio buttons is selected.
        /// </summary>
        /// <returns>True if one of the radio buttons is selected; Otherwise False</returns>
        private bool ValidateSelection()
        {
            foreach (Control control in panRdButtons.Controls)
            {
                // Only RadioButton children count, so any other control added to this panel is
                // skipped. All three radio buttons share this panel, which makes their checks
                // mutually exclusive.
                if (control is RadioButton rdBtn && rdBtn.Checked)
                    return true;
            }

            return false;
        }
    }
}
