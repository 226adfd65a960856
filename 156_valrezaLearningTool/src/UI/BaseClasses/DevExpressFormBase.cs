/*
 * Base form that saves each form's window size, position and state to a binary file when it closes
 * and restores them when it loads. The file lives in a FormSizes folder under the app-data path
 * and is named after the form's runtime type. OnLoad moves a saved position that lies on no
 * current screen back onto a visible one; with no saved file it applies a default layout chosen
 * from the form's Name. Errors are logged and passed to an exception handler taken from the IoC
 * kernel. Both saving and restoring are skipped in the designer and under Visual Studio.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Serialization;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Controls.Helper;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using Ninject;
using SizeContainer = valreza.CompletionV2.WinForm.Programmability.SizeContainerCompletion;

namespace valreza.LearningTool.UI.BaseClasses
{
    /// <summary>
    /// Basisklasse für alle LearningTool-Formulare
    /// </summary>
    public class DevExpressFormBase : FormBaseWithServices, IWorkingObjectBase
    {
        /// <summary>
        /// Static, so one logger is shared by every derived form.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DevExpressFormBase));

        /// <summary>
        /// When true, OnClosing writes no size file and OnLoad restores nothing; ShowDialogForm
        /// sets it for its temporary host forms.
        /// </summary>
        private bool _disableSizing;
        private WorkingObject _workingObject;

        public bool DisableSizing
        {
            get { return _disableSizing; }
            set { _disableSizing = value; }
        }

        public WorkingObject WorkingObject
        {
            get { return _workingObject; }
            set { _workingObject = value; }
        }

        private System.ComponentModel.IContainer components = null;

        public DevExpressFormBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes a null message, so the registered handler uses its own default text.
        /// </summary>
        public override void HandleException(Exception ex)
        {
            HandleException(null, ex);
        }

        protected void HandleException(string message, Exception ex)
        {
            // In the designer or under Visual Studio the exception is neither logged nor shown.
            if (DesignMode || DebugTools.IsVisualStudio) return;

            //Ausgabe im Logging
            if (_log.IsErrorEnabled) _log.Error(ex);

            //Ausgabe der Messagebox etc.
            var exceptionHandler = Kernel.Instance.TryGet<IExceptionHandler>();
            // With no IExceptionHandler registered, the full ex.ToString() text, including the
            // stack trace, is shown in a plain message box.
            if (exceptionHandler != null)
            {
                // A blank or whitespace-only message is treated the same as no message.
                if (string.IsNullOrWhiteSpace(message))
                {
                    exceptionHandler.HandleException(ex);
                }
                else
                {
                    exceptionHandler.HandleException(message, ex);
                }
            }
            else
            {
                MessageBoxAdapter.Show(ex.ToString(), null, MessageBoxButtons.OK, MessageBoxIcon.None,
                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Speichert vor dem Schließen die Formular-Eigenschaften:
        /// 
        /// -Position
        /// -Größe
        /// -Zustand des Fensters (minimiert usw.)
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            try
            {
                // Returning here still runs the finally block, so base.OnClosing is called on
                // every path.
                if (DesignMode || DebugTools.IsVisualStudio) return;

                if (!_disableSizing)
                {
                    string filename = GetFilename();

                    var container = new SizeContainer();
                    container.State = WindowState;
                    // For a maximized or minimized window, Size and Location describe that state,
                    // so RestoreBounds is stored instead to keep the normal-window geometry for
                    // the next load.
                    if (WindowState == FormWindowState.Normal)
                    {
                        container.FormSize = Size;
                        container.Location = Location;
                    }
                    else
                    {
                        container.FormSize = RestoreBounds.Size;
                        container.Location = RestoreBounds.Location;

                    }
                    // The file is overwritten on each close, so only the most recent geometry is
                    // kept.
                    BinarySerializer.Serialize(container, filename);
                }
            }
            catch (Exception ex)
            {
                // A failure while saving is reported, but closing continues because base.OnClosing
                // runs in finally.
                HandleException(ex, "");
            }
            finally
            {
                base.OnClosing(e);
            }
        }

        /// <summary>
        /// Beim Laden des Formulars wird die Position eingestellt:
        /// Diese wird - sofern gespeichert - wieder hergestellt.
        /// Sofern sie nicht vorliegt, wird auf die zuletzt benutzte 
        /// Größe zurückgegriffen. Das Formular wird immer an die 
        /// Position 1,1 verschoben
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                // The base call runs first, so the Load event handlers run before the saved
                // geometry is applied.
                base.OnLoad(e);

                if (DesignMode || DebugTools.IsVisualStudio) return;

                ControlNameLabelCreator.AddInfoLabel(this);

                if (!_disableSizing)
                {
                    var oldSize = Size;
                    // Only resizable border styles are restored; forms with fixed borders keep
                    // their designed size and position.
                    if (FormBorderStyle != FormBorderStyle.FixedSingle &&
                         FormBorderStyle != FormBorderStyle.FixedDialog &&
                             FormBorderStyle != FormBorderStyle.Fixed3D &&
                                 FormBorderStyle != FormBorderStyle.FixedToolWindow)
                    {
                        try
                        {
                            var filename = GetFilename();
                            if (File.Exists(filename))
                            {
                                var container = CompletionV2.WinForm.Programmability.BinarySerializer.Deserialize<SizeContainer>(filename);
                                if (container != null)
                                {
                                    var size = container.FormSize;
                                    var location = container.Location;

                                    var screens = Screen.AllScreens;
                                    // Only the saved top-left point is tested. For example, a
                                    // saved location of (3000, 100) with a single 1920x1080 screen
                                    // lies on no screen, so the form moves to the primary screen's
                                    // origin, or to (1, 1) if no screen is marked primary.
                                    if (!screens.Any(x => x.Bounds.Contains(location)))
                                    {
                                        var screen = screens.FirstOrDefault(x => x.Primary);
                                        location = screen != null
                                            ? new Point(screen.Bounds.X, screen.Bounds.Y)
                                            : new Point(1, 1);
                                    }

                                    Location = location;
                                    Size = size;


                                    // A minimized state is not restored, so the form never opens
                                    // minimized; it keeps its current state at the restored size.
                                    if (container.State != FormWindowState.Minimized)
                                    {
                                        WindowState = container.State;
                                    }
                                }
                            }
                            else
                            {
                                // With no saved file, the screen containing the current location
                                // decides the default. For a working area of 1920x1040, a "Viewer"
                                // form gets 960x1040 at x = 960 and a "Learn" form gets the left
                                // half at 0,0. "Viewer" is tested first, so a name containing both
                                // words gets the Viewer layout.
                                var screen = Screen.FromPoint(Location);
                                if (Name.Contains("Viewer"))
                                {
                                    Size = new Size(screen.WorkingArea.Width / 2, screen.WorkingArea.Height);
                                    SetDesktopLocation(screen.WorkingArea.Width / 2, 0);
                                }
                                else if (Name.Contains("Learn"))
                                {
                                    Size = new Size(screen.WorkingArea.Width / 2, screen.WorkingArea.Height);
                                    SetDesktopLocation(0, 0);
                                }
                                else
                                {
                                    CenterToScreen();
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Any failure while reading or applying the saved geometry falls back
                            // to the size the form had before, a normal state and location (1, 1).
                            Size = oldSize;
                            WindowState = FormWindowState.Normal;
                            Location = new Point(1, 1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, "");
            }
        }

        /// <summary>
        /// Creates the FormSizes folder when it is missing. The file has no extension, and its name
        /// is the full type name of the form.
        /// </summary>
        private string GetFilename()
        {
            var path = CaptureThisPathHelper.GetAppDataPath() + "\\FormSizes";
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);

            //den aktuellen Laufzeit-Typ ermitteln, weil sonst der Name
            //für alle abgeleiteten Forms gleich wäre
            string filename = GetType().FullName;
            var result = Path.Combine(path, filename);

            return result;
        }
        /// <summary>
        /// Key codes are written only when debug logging is enabled.
        /// </summary>
        private void DevExpressFormBase_PreviewKeyDown(Object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            try
            {
                if (_log.IsDebugEnabled) _log.Debug(e.KeyCode);
            }
            catch (Exception ex)
            {
                HandleException(ex, "");
            }
        }
        /// <summary>
        /// Shows the control, docked to fill, inside a new modal host form that neither saves nor
        /// restores geometry. The window takes its title from parentForm, or is left empty, and its
        /// size limits from the control. The dialog's result is returned.
        /// </summary>
        public static DialogResult ShowDialogForm(Control control, System.Windows.Forms.Form parentForm)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            control.Dock = DockStyle.Fill;

            var form = new DevExpressFormBase();
            form.DisableSizing = true;
            // Layout is suspended while the form is configured, and ResumeLayout(false) skips an
            // immediate layout pass; layout then happens when the form is shown.
            form.SuspendLayout();
            form.StoreOrLoadSizeAndLocation = false;
            form.WorkingObject = WorkingObject.Instance;
            form.Text = (parentForm != null) ? parentForm.Text ?? "" : "";
            form.Controls.Add(control);
            form.Size = control.Size;
            form.MinimumSize = control.MinimumSize;
            form.MaximumSize = control.MaximumSize;
            form.ResumeLayout(false);

            var result = form.ShowDialog(parentForm);
            return result;
        }
        /// <summary>
        /// The designer's components are disposed only on an explicit Dispose, not from a
        /// finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DevExpressFormBase));
            this.SuspendLayout();
            // 
            // DevExpressFormBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(721, 484);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DevExpressFormBase";
            this.Text = "DevExpressFormBase";
            this.PreviewKeyDown += new PreviewKeyDownEventHandler(DevExpressFormBase_PreviewKeyDown);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
