/*
 * A dialog that has the user confirm a sender's IBAN by typing its last characters, checked
 * against the IBAN stored for that sender. Initialize shows the stored IBAN without its last N
 * characters, with N taken from a profile setting. It also restores two checkbox states from the
 * current document. On load, the BillIban regions are highlighted in the shared viewer. The mouse
 * wheel and the PageUp/PageDown keys page that viewer. OK runs SenderDatabaseValidationHelper, and
 * on success writes the checkbox states and the typed text back into document fields, then raises
 * ValidationInCheckFormSuccessful. All state comes from CompletionSession.Instance: the current
 * document, the chosen profile and the viewer.
 */
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Validations;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm.Controls
{
    public class frmSenderIbanValidation : FormBaseWithServices
    {
        /// <summary>
        /// Count of trailing IBAN characters the user must type, read from the profile in
        /// Initialize (default 0). It sets where the label text is cut and fills the hint text.
        /// </summary>
        int numbersToCheck = 0;

        /// <summary>
        /// Event raised when validation within the form is successful
        /// </summary>
        public event EventHandler ValidationInCheckFormSuccessful;

        /// <summary>
        /// Called when [validation in check form successful]
        /// </summary>
        protected virtual void OnValidationInCheckFormSuccessful()
        {
            // The null-conditional call makes raising the event harmless when no handler is
            // attached.
            ValidationInCheckFormSuccessful?.Invoke(this, EventArgs.Empty);
        }


        /// <summary>
        /// Set to true only while Initialize changes the checkbox states in code.
        /// </summary>
        bool _noEvent = false;

        public frmSenderIbanValidation()
        {
            this.InitializeComponent();
            MouseWheel += new MouseEventHandler(this.frmSenderIbanValidation_MouseWheel);
        }

        private void frmSenderIbanValidation_MouseWheel(object sender, MouseEventArgs e)
        {
            // A positive delta (wheel turned away from the user) goes to the previous page; a
            // negative delta goes to the next page; zero does nothing.
            if (e.Delta > 0) // wheel up
            {
                CompletionSession.Instance.Viewer.Page--;
            }
            else if (e.Delta < 0) // wheel down
            {
                CompletionSession.Instance.Viewer.Page++;
            }
        }

        private void frmSenderIbanValidation_Load(object sender, EventArgs e)
        {
            // Initialize runs before the highlights are drawn, so the labels are filled even when
            // there is no document.
            this.Initialize();

            // When no debugger is attached, the dialog stays above other windows.
            if (Debugger.IsAttached == false)
            {
                this.TopMost = true;
            }

            DocumentContainer dc = CompletionSession.Instance.CurrentDocument;

            if (dc != null)
            {
                List<HighlightRegion> rectangles = this.GetDocumentFieldsForIban(dc);
                // Existing regions are cleared only when there is something new to draw, so an
                // empty list leaves the viewer's highlights as they were.
                if (rectangles.Any())
                {
                    CompletionSession.Instance.Viewer.ClearRegions();
                    CompletionSession.Instance.Viewer.DrawRectangle(rectangles, PaintMode.SingleRectangle, false, true);
                }
            }
        }

        /// <summary>
        /// Reads BillIban1, BillIban2, and so on, and stops at the first index that returns null. A
        /// field with an empty Region adds nothing but does not end the loop. For example, if
        /// BillIban1 and BillIban2 exist and BillIban3 is null, the loop runs three times and
        /// returns at most two regions.
        /// </summary>
        private List<HighlightRegion> GetDocumentFieldsForIban(DocumentContainer dc)
        {
            List<HighlightRegion> rectangles = new List<HighlightRegion>();

            var ibanIndex = 1; // From 1..n
            bool exists = true;

            while (exists)
            {
                DocumentField fieldIban = dc.GetResult($"BillIban{ibanIndex}") ;

                if (fieldIban == null)
                    exists = false;

                if (fieldIban != null && fieldIban.Region != Rectangle.Empty)
                {
                    rectangles.Add(new HighlightRegion(fieldIban.Region, fieldIban.Page));
                }

                ibanIndex++;
            }

            return rectangles;
        }

        /// <summary>
        /// Returns true when the dialog is not needed: there is no document, the helper reports
        /// that no manual input is necessary, or the document already validates without user input.
        /// The validation message from that check is discarded.
        /// </summary>
        public bool MustClose()
        {
            DocumentContainer dc = CompletionSession.Instance.CurrentDocument;

            if (dc == null)
                return true;

            SenderDatabaseValidationHelper helper = new SenderDatabaseValidationHelper();
            Profile profile = CompletionSession.Instance.ChosenProfile;

            if (helper.ManualInputIsNecessary(dc, profile) == false)
            {
                return true;
            }

            string validationMessage = null;

            if (helper.Validate(dc, profile, out validationMessage))
            {
                return true;
            }

            return false;
        }

        public void Initialize()
        {
            DocumentContainer dc = CompletionSession.Instance.CurrentDocument;

            if (dc == null)
                return;

            // ChosenProfile is used without a null check, so a document without a chosen profile
            // fails here.
            numbersToCheck = CompletionSession.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_IBAN_LASTCHARS_TO_CHECK, 0);

            DocumentField fieldDatabaseIbanToCheck = dc.GetResult("SenderIbanFromDatabase");

            if (fieldDatabaseIbanToCheck != null && string.IsNullOrEmpty(fieldDatabaseIbanToCheck.Text) == false)
            {
                // Example: a 22-character stored IBAN with numbersToCheck = 5 shows its first 17
                // characters, and the user types the last 5. If the stored IBAN is no longer than
                // N, the label keeps its previous text.
                if (fieldDatabaseIbanToCheck.Text.Length > numbersToCheck)
                {
                    lblFirstIbanChars.Text = fieldDatabaseIbanToCheck.Text.Substring(0, fieldDatabaseIbanToCheck.Text.Length - numbersToCheck);
                }
            }

            // The label sizes itself to its text, so the text box is moved to 12 px right of the
            // label's current right edge.
            Point txtIbanPosition = new Point(lblFirstIbanChars.Location.X + lblFirstIbanChars.Width + 12, lblFirstIbanChars.Location.Y);
            txtIban.Location = txtIbanPosition;

            this._noEvent = true;

            if (dc.IsDocumentFieldTrue("SenderCheckedMissingIbanOnDocument"))
            {
                chkIbanOnDocumentMissing.Checked = true;
            }

            if (dc.IsDocumentFieldTrue("SenderCheckedWrongIbanInDatabase"))
            {
                chkIbanInDatabaseWrong.Checked = true;
            }

            this._noEvent = false;
            
            // Must run after numbersToCheck is set, because the hint text is formatted with it.
            this.Translation();
        }

        private void Translation()
        {
            ITranslationService translationService = Kernel.Instance.Get<ITranslationService>();
            string ibanNumbersText = translationService.Translate(TranslationKeys.Letzte_p0_Zeichen);
            lblHint.Text = string.Format(ibanNumbersText, numbersToCheck);
            chkIbanOnDocumentMissing.Text = translationService.Translate(TranslationKeys.IbanOnDocumentMissing);
            chkIbanInDatabaseWrong.Text = translationService.Translate(TranslationKeys.IbanInDatabaseWrong);
            this.Text = translationService.Translate(TranslationKeys.Iban_Eingabe);
        }

        /// <summary>
        /// Validates using the two checkbox states and the typed characters. On success, three
        /// document fields are written one after another. A field whose lookup or write throws is
        /// reported through HandleException and skipped, and the remaining fields are still
        /// written.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            DocumentContainer dc = CompletionSession.Instance.CurrentDocument;

            SenderDatabaseValidationHelper helper = new SenderDatabaseValidationHelper();
            Profile profile = CompletionSession.Instance.ChosenProfile;

            string validationMessage = null;

            bool isValidated = helper.Validate(
                dc,
                profile,
                chkIbanInDatabaseWrong.Checked,
                chkIbanOnDocumentMissing.Checked,
                txtIban.Text,
                out validationMessage
                );

            if (isValidated)
            {
                // Null unless GetField finds the field. In that case the write below is skipped.
                Field fieldSenderCheckedMissingIbanOnDocument = null;

                try
                {
                    // we need to find the field in the current root because it can exists or not
                    fieldSenderCheckedMissingIbanOnDocument = GetField("SenderCheckedMissingIbanOnDocument"); 
                }
                catch (Exception ex)
                {
                    this.HandleException(ex);
                }

                int clientId = CompletionSession.Instance.ClientId;

                if (fieldSenderCheckedMissingIbanOnDocument != null)
                {
                    DocumentField dfSenderCheckedWrongIbanInDatabase = dc.GetOrCreateDocumentField(fieldSenderCheckedMissingIbanOnDocument);

                    try
                    {
                        IValueService valueService = Kernel.Instance.Get<IValueService>();
                        // Boolean flags are passed as the strings "True"/"False" and converted by
                        // IValueService for the current client before being set.
                        string value = chkIbanOnDocumentMissing.Checked ? "True" : "False";
                        object iv = valueService.GetInternalValue(fieldSenderCheckedMissingIbanOnDocument, value, clientId);
                        dfSenderCheckedWrongIbanInDatabase.Set(iv);
                    }
                    catch (Exception ex)
                    {
                        // A failed conversion or Set is reported here but does not stop the other
                        // fields or the success event.
                        this.HandleException(ex);
                    }

                }

                Field fieldSenderCheckedWrongIbanInDatabase = null;

                try
                {
                    // we need to find the field in the current root because it can exists or not
                    fieldSenderCheckedWrongIbanInDatabase = GetField("SenderCheckedWrongIbanInDatabase");
                }
                catch (Exception ex)
                {
                    this.HandleException(ex);
                }

                if (fieldSenderCheckedWrongIbanInDatabase != null)
                {
                    DocumentField dfSenderCheckedWrongIbanInDatabase = dc.GetOrCreateDocumentField(fieldSenderCheckedWrongIbanInDatabase);

                    try
                    {
                        IValueService valueService = Kernel.Instance.Get<IValueService>();
                        string value = chkIbanInDatabaseWrong.Checked ? "True" : "False";
                        object iv = valueService.GetInternalValue(fieldSenderCheckedWrongIbanInDatabase, value, clientId);
                        dfSenderCheckedWrongIbanInDatabase.Set(iv);
                    }
                    catch (Exception ex)
                    {
                        this.HandleException(ex);
                    }
                }

                Field fieldSenderCheckedIbanChars = null;

                try
                {
                    // we need to find the field in the current root because it can exists or not
                    fieldSenderCheckedIbanChars = GetField("SenderCheckedIbanChars");
                }
                catch (Exception ex)
                {
                    this.HandleException(ex);
                }

                if (fieldSenderCheckedIbanChars != null)
                {
                    DocumentField dfSenderCheckedIbanChars = dc.GetOrCreateDocumentField(fieldSenderCheckedIbanChars);
                    // The typed characters are stored as plain text, without going through the
                    // value service.
                    dfSenderCheckedIbanChars.Text = txtIban.Text;
                }

                // Raised after all three write attempts, even if some of them were reported as
                // failures.
                this.OnValidationInCheckFormSuccessful();
            }
            else
            {
                // On failure the form stays open and shows the helper's message next to the text
                // box.
                errorProvider1.SetError(txtIban, validationMessage);
            }
        }

        /// <summary>
        /// Looks up a field by its internal name. When none is found, it shows a translated error
        /// box naming the field and returns null. The new Field() assigned first is always
        /// overwritten by the lookup result.
        /// </summary>
        private static Field GetField(string fieldName)
        {
            Field field = new Field();

            field = Kernel.Instance.Get<IFieldService>().GetFieldByInternalName(fieldName);

            if (field == null) // case technical name or internal name can not be found
            {
                var ts = Kernel.Instance.Get<ITranslationService>();
                string Feld_nicht_konfiguriert = ts.Translate(TranslationKeys.Feld_p0_nicht_konfiguriert);
                string s = string.Format(Feld_nicht_konfiguriert, fieldName);

                string FeldDerTYPForDasDokumentLadenFehlgeschlagen = ts.Translate(TranslationKeys.Fehler);
                frmMessageBox.Show(s, FeldDerTYPForDasDokumentLadenFehlgeschlagen, CustomMessageBoxIcon.Error);

                return field;
            }
            else
                return field;
        }

        /// <summary>
        /// Return acts like clicking OK, and PageUp/PageDown page the viewer. These keys are
        /// consumed and not passed on.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Return:
                    {
                        btnOK_Click(btnOK, new EventArgs());
                        return true;
                    }
                case Keys.Escape:
                    {
                        this.DialogResult = DialogResult.Cancel;
                        this.Close();
                        // After closing with Cancel, Escape still falls through to the base key
                        // handling.
                        break;
                    }
                case Keys.PageUp:
                    {
                        CompletionSession.Instance.Viewer.Page--;
                        return true;
                    }
                case Keys.PageDown:
                    {
                        CompletionSession.Instance.Viewer.Page++;
                        return true;
                    }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #region Designer Meths...

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the components container, which owns errorProvider1, only on explicit
            // disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Designer generierter Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.txtIban = new System.Windows.Forms.TextBox();
            this.lblHint = new System.Windows.Forms.Label();
            this.chkIbanOnDocumentMissing = new DevExpress.XtraEditors.CheckEdit();
            this.chkIbanInDatabaseWrong = new DevExpress.XtraEditors.CheckEdit();
            this.lblFirstIbanChars = new System.Windows.Forms.Label();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // txtIban
            // 
            this.txtIban.Location = new System.Drawing.Point(56, 32);
            this.txtIban.Name = "txtIban";
            this.txtIban.Size = new System.Drawing.Size(127, 21);
            this.txtIban.TabIndex = 0;
            // 
            // lblHint
            // 
            this.lblHint.AutoSize = true;
            this.lblHint.Location = new System.Drawing.Point(12, 9);
            this.lblHint.Name = "lblHint";
            this.lblHint.Size = new System.Drawing.Size(318, 13);
            this.lblHint.TabIndex = 1;
            this.lblHint.Text = "Bitte geben Sie die letzten 5 Zeichen der IBAN vom Dokument ein";
            // 
            // chkIbanOnDocumentMissing
            // 
            this.chkIbanOnDocumentMissing.AutoSize = true;
            this.chkIbanOnDocumentMissing.Location = new System.Drawing.Point(12, 62);
            this.chkIbanOnDocumentMissing.Name = "chkIbanOnDocumentMissing";
            this.chkIbanOnDocumentMissing.Size = new System.Drawing.Size(198, 17);
            this.chkIbanOnDocumentMissing.TabIndex = 2;
            this.chkIbanOnDocumentMissing.Text = "Keine IBAN auf Dokument gefunden";
            // 
            // chkIbanInDatabaseWrong
            // 
            this.chkIbanInDatabaseWrong.AutoSize = true;
            this.chkIbanInDatabaseWrong.Location = new System.Drawing.Point(12, 85);
            this.chkIbanInDatabaseWrong.Name = "chkIbanInDatabaseWrong";
            this.chkIbanInDatabaseWrong.Size = new System.Drawing.Size(171, 17);
            this.chkIbanInDatabaseWrong.TabIndex = 3;
            this.chkIbanInDatabaseWrong.Text = "IBAN in Datenbank ist veraltet";
            // 
            // lblFirstIbanChars
            // 
            this.lblFirstIbanChars.AutoSize = true;
            this.lblFirstIbanChars.Location = new System.Drawing.Point(12, 35);
            this.lblFirstIbanChars.Name = "lblFirstIbanChars";
            this.lblFirstIbanChars.Size = new System.Drawing.Size(38, 13);
            this.lblFirstIbanChars.TabIndex = 4;
            this.lblFirstIbanChars.Text = "DE123";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(339, 85);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(89, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // frmSenderIbanValidation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(440, 114);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblFirstIbanChars);
            this.Controls.Add(this.chkIbanInDatabaseWrong);
            this.Controls.Add(this.chkIbanOnDocumentMissing);
            this.Controls.Add(this.lblHint);
            this.Controls.Add(this.txtIban);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmSenderIbanValidation";
            this.Text = "Eingabe erforderlich";
            this.Load += new System.EventHandler(this.frmSenderIbanValidation_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox txtIban;
        private System.Windows.Forms.Label lblHint;
        private DevExpress.XtraEditors.CheckEdit chkIbanOnDocumentMissing;
        private DevExpress.XtraEditors.CheckEdit chkIbanInDatabaseWrong;
        private System.Windows.Forms.Label lblFirstIbanChars;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private System.Windows.Forms.ErrorProvider errorProvider1;

        #endregion
    }
}
