/*
 * Hosts a single ViewerControl that fills a window with no control box and opens it in learning
 * mode. The constructor builds the controls, then translates the title. Outside the designer and
 * Visual Studio, it also applies an optional layout update, routes key presses to the shared
 * shortcut list and sets a minimum size. Closing can be made to ask for confirmation first.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.LearningTool.UI.BaseClasses;
using valreza.LearningTool.Viewer;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.LearningTool
{
    public class frmViewerNew : DevExpressFormBase
    {
        private ViewerControl _viewerControl;

        /// <summary>
        /// DisableForm and EnableForm toggle only the hosted viewer control, while the window
        /// itself stays enabled.
        /// </summary>
        public void DisableForm()
        {
            _viewerControl.Enabled = false;
        }

        public void EnableForm()
        {
            _viewerControl.Enabled = true;
        }

        private void Translate()
        {
            var ts = Kernel.Instance.Get<ITranslationService>();
            // The current Text, set by InitializeComponent, is passed as the second argument, so
            // this call must follow InitializeComponent.
            Text = ts.Translate(TranslationKeys.Form_OCR_Ansicht , Text);
        }

        private IContainer components = null;


        public frmViewerNew()
        {
            InitializeComponent();
            Translate();

            // Layout, shortcut and minimum-size setup are skipped in the designer and when
            // DebugTools reports Visual Studio.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                // TryGet allows no ILayoutUpdater to be registered, and the null-conditional call
                // then skips the update.
                var layoutUpdater = Kernel.Instance.TryGet<ILayoutUpdater>();
                layoutUpdater?.Update(this);
                // KeyPreview makes the form see KeyDown before the focused child control, so
                // shortcuts work anywhere in the viewer.
                KeyPreview = true;
                this.KeyDown += frmViewerNew_KeyDown;

                MinimumSize = new System.Drawing.Size(500,500);
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // AskOnClosing defaults to false, so the question appears only after a caller sets it.
            if (AskOnClosing)
            {
                var ts = Kernel.Instance.Get<ITranslationService>();
                var result = MessageBoxAdapter.Show(this, ts.Translate(TranslationKeys.Frage_Belegansicht_schließen, "Möchten Sie wirklich den Viewer schließen?"),
                    "",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                // Any answer other than Yes cancels the close, and base.OnClosing still runs with
                // the cancel flag set.
                if (result != DialogResult.Yes)
                    e.Cancel = true;
            }
            base.OnClosing(e);
        }

        private void frmViewerNew_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (DebugTools.IsVisualStudio == false)
                {
                    var shortCutList = Kernel.Instance.Get<IShortCutList>();
                    // The shortcut list decides whether the key counts as handled, and any
                    // exception goes to HandleException instead of escaping the event handler.
                    e.Handled = shortCutList.Handle(e, this);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, "");
            }
        }

        public ViewerControl ViewerControl => _viewerControl;

        public bool AskOnClosing { get; set; }

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmViewerNew));
            this._viewerControl = new valreza.LearningTool.Viewer.ViewerControl();
            this.SuspendLayout();
            // 
            // _viewerControl
            // 
            this._viewerControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._viewerControl.Location = new System.Drawing.Point(0, 0);
            this._viewerControl.Mode = LearningTool.Viewer.ViewerMode.Learning;
            this._viewerControl.Name = "_viewerControl";
            this._viewerControl.Size = new System.Drawing.Size(829, 780);
            this._viewerControl.TabIndex = 0;
            // 
            // frmViewerNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(829, 780);
            this.ControlBox = false;
            this.Controls.Add(this._viewerControl);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmViewerNew";
            this.Text = "Dokumentansicht";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
