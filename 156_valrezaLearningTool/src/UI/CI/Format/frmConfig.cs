/*
 * Provides a fixed-size dialog that hosts one control passed in by the caller and sizes itself
 * around it. If that control implements ICiControl, the dialog subscribes to its
 * FormatButtonClicked event. The dialog then closes with OK or Cancel, depending on the event's
 * Save flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Presentation;
using DevExpress.XtraEditors;
using valreza.AF.Common.Tools;
using valreza.Translation;

namespace valreza.LearningTool.UI.CI.Format
{
    public partial class frmConfig : FormBaseWithServices
    {
        #region ctor
        /// <summary>
        /// ctor
        /// </summary>
        public frmConfig()
        {
            InitializeComponent();
            // The size is computed in SetControl for each hosted control.
            StoreOrLoadSizeAndLocation = false;

            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                Translate();
            }
        }
        #endregion ctor

        #region public methods
        /// <summary>
        /// Translate
        /// </summary>
        public void Translate()
        {
            this.Text = TranslationService.Translate(TranslationKeys.Konfigurieren, TranslationKeys.Konfigurieren);
        }

        /// <summary>
        /// Dieser Methode das zum Formatieren verwendete Control übergeben
        /// </summary>
        /// <param name="control">Control wie z.B. UCProzessDauer</param>
        public void SetControl(Control control)
        {
            if (control == null) throw new ArgumentNullException("control");

            // Removes any earlier hosted control, so the form holds exactly one.
            Controls.Clear();
            control.Dock = DockStyle.Fill;

            // Width and Height are read before the control is added, so they are its own size; a
            // 562 by 297 FormatEditor gives a 582 by 347 form.
            Size = new Size(control.Width + 20, control.Height + 50);
            Controls.Add(control);

            CaptureThis.Common.CaptureIntelligence.ICiControl ciControl = control as CaptureThis.Common.CaptureIntelligence.ICiControl;
            // A control not implementing ICiControl cannot close the dialog through this event.
            if (ciControl != null)
            {
                //FormatButtonClicked-EventHandler registrieren, um auf Klick des Speichern-Buttons reagieren zu können
                ciControl.FormatButtonClicked += new FormatButtonClickedEventHandler(frmConfig_FormatButtonClicked);
            }

            MaximizeBox = false;
            MinimizeBox = false;
            FormBorderStyle = FormBorderStyle.Fixed3D;
        }
        #endregion public methods

        #region private methods

        void frmConfig_FormatButtonClicked(object sender, FormatButtonClickedEventArgs e)
        {
            // With Save true the result is OK, otherwise Cancel; a caller using ShowDialog
            // receives it after Close.
            this.DialogResult = e.Save
                ? DialogResult.OK
                : DialogResult.Cancel;

            Close();
        }
        #endregion private methods
    } //end class
} //namespace valreza.LearningTool.UI.CI.Format
