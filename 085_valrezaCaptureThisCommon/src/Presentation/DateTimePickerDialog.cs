using System;
using valreza.CaptureThis.Common.Extensions;
using valreza.Translation;

namespace valreza.CaptureThis.Common.Presentation
{
    /// <summary>
    /// Ein Dialog, der die Eingabe eines Datums ermöglicht und den eingegebenen Wert als Rückgabewert hat.
    /// </summary>
    public partial class DateTimePickerDialog : FormBaseWithServices
    {
        /// <summary>
        /// Initialisiert eine neue instanz der <see cref="DateTimePickerDialog"/>-Klasse.
        /// </summary>
        public DateTimePickerDialog()
        {
            this.InitializeComponent();
            // The dialog does not keep its size or position between uses.
            this.StoreOrLoadSizeAndLocation = false;
            // Translation runs in the constructor, so TranslationService must already be set by
            // the base constructor. In the Visual Studio environment it is null, and this call
            // would throw.
            Translate();
        }

        /// <summary>
        /// Übersetzt die Attribute der Form zu den von dem <see cref="FormBaseWithServices.TranslationService"/> ausgelesenen Zeichenfolgen.
        /// </summary>
        private void Translate()
        {
            this.btnOk.Text = this.TranslationService.Translate(TranslationKeys.Übernehmen, TranslationKeys.Übernehmen);
            this.btnCancel.Text = this.TranslationService.Translate(TranslationKeys.Abbrechen, TranslationKeys.Abbrechen);
            // The designer title is used both as the translation key and as the fallback text.
            this.Text = this.TranslationService.Translate(this.Text, this.Text);
        }

        /// <summary>
        /// Ruft ein <see cref="DateTime"/> ab, indem eine Maske angezeigt wird.
        /// </summary>
        /// <param name="headline">Die Überschrift, die in der Überschrift oberhalb der Eingabe angezeigt wird.</param>
        /// <param name="initValue">Der Datumswert, der initial in der Maske angezeigt werden soll. Falls der Parameter <code>null</code> ist, wird der Dialog ohne Inhalt dargestellt.</param>
        /// <param name="editMask">Die Angabe, in welchem Format das Datum eingegeben werden soll. Ein Beispiel finden Sie unter <seealso cref="DateTime.ToString(string)"/>.</param>
        /// <returns>Der eingegebene <see cref="DateTime"/>-Wert, oder <code>null</code>, wenn der Dialog abgebrochen wurde.</returns>
        public static DateTime? GetDateTime(string headline, DateTime? initValue, string editMask = "d")
        {
            // The using block disposes of the dialog after the value has been read, so the
            // controls are still valid when it is read below.
            using (var dlg = new DateTimePickerDialog())
            {
                dlg.lblUserText.Text = headline;
                dlg.datetimeEditControl.Properties.Mask.EditMask = editMask;
                // Without an initial value the designer's preset EditValue is cleared, so the
                // dialog is empty.
                if (initValue.HasValue)
                    dlg.datetimeEditControl.EditValue = initValue;
                else
                    dlg.datetimeEditControl.EditValue = null;

                var dg = dlg.ShowDialog();
                // Only Cancel returns null. Any other result, including closing by other means,
                // returns the current edit value.
                if (dg == System.Windows.Forms.DialogResult.Cancel)
                {
                    return null;
                }

                // The as-cast returns null when the edit value is empty or is not a DateTime.
                var returnValue = dlg.datetimeEditControl.EditValue as DateTime?;
                return returnValue;
            }
        }

        /// <summary>
        /// Behandelt die Klick-Ereignisse für den OK-Button.
        /// </summary>
        /// <param name="sender">Der Object, der das Ereignis ausgelöst hat.</param>
        /// <param name="e">Die Argumente des Ereignisses.</param>
        private void okButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Behandelt die Klick-Ereignisse für den Cancel-Button.
        /// </summary>
        /// <param name="sender">Der Object, der das Ereignis ausgelöst hat.</param>
        /// <param name="e">Die Argumente des Ereignisses.</param>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }
    }
}
