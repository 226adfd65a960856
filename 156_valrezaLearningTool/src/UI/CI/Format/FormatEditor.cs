/*
 * Shows a combo box of candidate formats for a field, loads the configuration control declared for
 * the selected format into a panel, and on save reports the choice to its host. Initialize fills
 * the combo, and selecting an entry triggers cbFormat_SelectedIndexChanged, which builds the
 * configuration control and keeps it in _formatControl. btnSave_Click reads that field to block
 * saving while it reports errors, records a format whose Id is below 1 in NewFormats, and then
 * raises FormatButtonClicked. Initialize must be called before the user can pick or save anything.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.CI.Formats;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.Services.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Translation;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

namespace valreza.LearningTool.UI.CI.Format
{
    /// <summary>
    /// Das FormatEditor-Control
    /// </summary>
    public partial class FormatEditor : ControlBaseWithServices, CaptureThis.Common.CaptureIntelligence.ICiControl
    {
        #region PRIVATE MEMBER
        /// <summary>
        /// Liste der, in diesem Control neu anglegten Format-Objekte
        /// </summary>
        private List<valreza.Learning.Domain.Entities.CI.Format> _newFormats;

        /// <summary>
        /// Configuration control built for the current selection; it stays null when the created
        /// control does not implement ICiFormatControl, and then the error check on save is
        /// skipped.
        /// </summary>
        private ICiFormatControl _formatControl;
        #endregion PRIVATE MEMBER

        #region PUBLIC MEMBER
        /// <summary>
        /// Liste der, in diesem Control neu anglegten Format-Objekte
        /// </summary>
        public List<valreza.Learning.Domain.Entities.CI.Format> NewFormats
        {
            get { return _newFormats; }
            set { _newFormats = value; }
        }

        /// <summary>
        /// DialogResult des womöglich aufrufenden Controls
        /// </summary>
        public DialogResult DialogResult { get; set; }
        #endregion PUBLIC MEMBER

        /// <summary>
        /// ctor
        /// </summary>
        public FormatEditor()
        {
            // Controls are created and translated only outside the designer and Visual Studio;
            // otherwise the designer fields stay null.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                this.InitializeComponent();

                Translate();
            }
        }

        private void Translate()
        {
            // The translated text holds a placeholder, which is filled with Environment.NewLine so
            // the caption can wrap onto two lines.
            this.chkAllFields.Text = string.Format(TranslationService.Translate(TranslationKeys.Format_fuer_alle_Felder), System.Environment.NewLine);

            this.label1.Text = this.TranslationService.Translate(TranslationKeys.Format);
            btnSave.Text = this.TranslationService.Translate(TranslationKeys.Übernehmen);
        }

        #region PUBLIC FUNCTIONS
        /// <summary>
        /// Initialisiert die ausfüllegeräte Instanz
        /// </summary>
        /// <returns></returns>
        public FormatEditor Initialize(Learning.Domain.Entities.CI.Format format,
            CiDbContentContainer requestContainer, CiDbContentContainer saveToDbContainer)
        {
            //cleanup
            pnlConfig.Controls.Clear();

            // With a given format, the combo is locked to that one entry; setting SelectedIndex
            // from -1 to 0 raises SelectedIndexChanged, which builds its configuration control.
            if (format != null)
            {
                cbFormat.Enabled = false;
                cbFormat.Items.Add(format);
                cbFormat.SelectedIndex = 0;
                return this;
            }

            cbFormat.Enabled = true;

            //Format-Provider aller vorhandenen Typen zusammenstellen und übergeben
            List<IFormatProvider> providers = CiTypeManager.GetFormatProviders();
            // Entries are added only when the requested field type Id is 0; for any other Id the
            // loop adds nothing and the combo stays empty. Each entry wraps its own Clone of the
            // provider, so configuring one entry changes that copy.
            foreach (IFormatProvider provider in providers)
            {
                if (requestContainer.FieldTypeId == 0)
                {
                    // Unbekannte Typ-Id: Vorschläge aller Format-Provider anzeigen
                    Learning.Domain.Entities.CI.Format format2 = new Learning.Domain.Entities.CI.Format();
                    format2.FormatProvider = (IFormatProvider)provider.Clone();
                    cbFormat.Items.Add(format2);
                }
            }

            // An entry is selected automatically only when there is exactly one; with several the
            // user chooses, and with none saving has no effect.
            if (cbFormat.Items.Count == 1) cbFormat.SelectedIndex = 0;

            return this;
        }
        #endregion PUBLIC FUNCTIONS

        /// <summary>
        /// Schließen des Dialogs
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Saving is refused while the configuration control reports errors: a translated
                // message is shown and no event is raised.
                if (_formatControl != null && _formatControl.HasErrors)
                {
                    var titel = this.TranslationService.Translate(TranslationKeys.Fehler, TranslationKeys.Fehler);
                    var meldung = this.TranslationService.Translate(TranslationKeys.Format_nicht_gespeichert_fehler, TranslationKeys.Format_nicht_gespeichert_fehler);
                    MessageBoxAdapter.Show(meldung, titel, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                Learning.Domain.Entities.CI.Format format = cbFormat.SelectedItem as Learning.Domain.Entities.CI.Format;
                if (format != null)
                {
                    // An Id below 1 marks a format that is not stored yet; NewFormats is replaced
                    // by a list holding just it. For an existing format NewFormats is left as it
                    // was.
                    if (format.Id < 1)
                    {
                        _newFormats = new List<Learning.Domain.Entities.CI.Format>();
                        _newFormats.Add(format);
                    }

                    this.DialogResult = DialogResult.OK;
                    // Save is true here; frmConfig turns this into DialogResult.OK and closes.
                    OnFormatButtonClicked(new FormatButtonClickedEventArgs(true));
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void HandleException(Exception ex)
        {
            // The handler is resolved from the Ninject kernel each time it is needed.
            IoC_Kernel.Kernel.Instance.Get<IExceptionHandler>().HandleException(ex);
        }

        private void btnOcrNormalization_Click(object sender, EventArgs e)
        {
        }

        public event FormatButtonClickedEventHandler FormatButtonClicked;

        private void OnFormatButtonClicked(FormatButtonClickedEventArgs e)
        {
            // The null check keeps the call from failing when no handler is attached.
            if (FormatButtonClicked != null)
            {
                FormatButtonClicked(this, e);
            }
        }

        private void cbFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The previous configuration control is removed before another one is built, so
                // the panel holds at most one.
                pnlConfig.Controls.Clear();

                Learning.Domain.Entities.CI.Format format = cbFormat.SelectedItem as Learning.Domain.Entities.CI.Format;
                if (format != null)
                {
                    CiFormatAttribute attribute = format.FormatProvider.GetAttribute();
                    // A provider without the attribute cannot be configured; the FormatException
                    // carries the translated message filled with the format name and is passed to
                    // HandleException by the catch below.
                    if (attribute == null)
                    {
                        var taikey = TranslationService.Translate(TranslationKeys.Format_Typ_p0_nicht_konfiguriert, TranslationKeys.Format_Typ_p0_nicht_konfiguriert);
                        var message = string.Format(taikey, format.Name);
                        throw new FormatException(message);
                    }

                    if (!string.IsNullOrEmpty(attribute.UserControl))
                    {
                        // The type name is looked up only in the executing assembly, so it must be
                        // a full type name from that assembly.
                        Type controlType = Assembly.GetExecutingAssembly().GetType(attribute.UserControl);
                        if (null == controlType)
                        {
                            var taiHinweis = TranslationService.Translate(TranslationKeys.Hinweis, TranslationKeys.Hinweis);
                            var taiMessage = TranslationService.Translate(TranslationKeys.Typ_fuer_Konfiguration_nicht_erstellt, TranslationKeys.Typ_fuer_Konfiguration_nicht_erstellt);
                            MessageBoxAdapter.Show(taiMessage, taiHinweis, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }

                        // The type needs a parameterless constructor, and the cast fails if it is
                        // not a Control; the catch hands that exception to the handler.
                        Control control = (Control)Activator.CreateInstance(controlType);
                        var formatControl = control as ICiFormatControl;
                        // Only a control implementing ICiFormatControl receives the working object
                        // and the format it edits.
                        if (formatControl != null)
                            formatControl.Initialize(WorkingObject.Instance, format);

                        _formatControl = formatControl;

                        control.Dock = DockStyle.Fill;
                        pnlConfig.Controls.Add(control);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void chkAllFields_CheckedChanged(object sender, EventArgs e)
        {
        }
    }
}
