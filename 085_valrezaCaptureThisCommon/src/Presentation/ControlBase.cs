/*
 * Base user control that, outside the designer and the Visual Studio host, resolves a translation
 * service from the IoC kernel, takes its background from the current LayoutContainer and adds an
 * info label on Load. Derived controls route errors through HandleException, which logs them and
 * picks a message box by message text or exception type, falling back to a kernel-registered
 * IExceptionHandler. InitializationState lets subclasses react in OnInitializationStateChanged,
 * which runs only on an actual change.
 */
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Controls.Helper;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Exceptions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Tools;

using valreza.Translation.Service;

using Ninject;

using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace valreza.CaptureThis.Common.Presentation
{
    public class ControlBase : UserControl
    {
        /// <summary>
        /// Assigned only when not hosted by Visual Studio; every use in this class sits behind the
        /// same DesignMode or IsVisualStudio guard.
        /// </summary>
        private static readonly ILog _log;
        private InitializationState _initializationState;

        readonly ITranslationService _translationService;

        private System.ComponentModel.IContainer components = null;

        static ControlBase()
        {
            if (!DebugTools.IsVisualStudio)
            {
                _log = LogManager.GetLogger(typeof(ControlBase));
            }
        }

        private readonly DateTime _createdOn = DateTime.Now;

        public ControlBase()
        {
            this.InitializeComponent();

            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                try
                {
                    _translationService = IoC_Kernel.Kernel.Instance.TryGet<ITranslationService>();

                    // A missing translation service is only logged; construction continues and
                    // TranslationService then returns null.
                    if ( _translationService == null)
                    {
                        _log.Error("ITranslationService konnte nicht geladen werden");
                    }

                    LayoutContainer layoutContainer = LayoutContainer.CurrentLayoutContainer;

                    // Requires a current LayoutContainer: with none, this throws, and the catch
                    // below logs and rethrows, so construction fails.
                    this.BackColor = layoutContainer.DefaultPanelBackground;
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }
        }

        public string Prefix { get; set; }
        
        protected void WriteLine4Debug(string message)
        {
            // Messages are prefixed with Prefix, or with the full type name when Prefix is blank,
            // e.g. "MyApp.OrderControl: loaded".
            string prefix = this.Prefix;

            if ( string.IsNullOrWhiteSpace(prefix))
            {
                prefix = this.GetType().FullName;
            }

            DebugCTTools.WriteLine4Debug(prefix + ": " + message);
        }

        protected void HandleException(Exception ex, bool logOnly = false)
        {
            // An empty caption makes the other overload substitute its generic error caption.
            HandleException(ex, string.Empty, logOnly);

        }
  
        protected void HandleException(Exception ex, String caption, bool logOnly = false)
        {
            // Developer exceptions break into an attached debugger before anything else, even at
            // design time.
            if (ex.IsDeveloperException())
            {
                DebugCTTools.BreakIfDebuggerIsAttached(ex.Message ?? "");
            }
            if (string.IsNullOrWhiteSpace(caption))
            {
                caption = "Es ist ein unerwarteter Fehler aufgetreten, bitte wenden Sie sich an Ihren Produktsupport";
            }

            // In the designer or the Visual Studio host nothing is shown or logged, so design-time
            // errors never open message boxes.
            if (DesignMode || DebugTools.IsVisualStudio)
            {
                return;
            }

            // Resets the cursor before a dialog opens, so a wait cursor set by the failing
            // operation does not stay.
            this.Cursor = Cursors.Default;
            Debug.Assert(ex != null, "Es soll eine leere Exception gehandelt werden!");

            DebugCTTools.WriteLine4Debug(nameof(HandleException) +": " + ex.Message);

            try
            {
                if (_log.IsErrorEnabled) _log.Error(ex);

                // Checks run in order on the lower-cased message, so text wins over type: an
                // IOException whose message contains "Timeout" gets the timeout box, not the IO
                // one.
                string innerExceptionMessage = ex.Message.ToLower();

                if (innerExceptionMessage.Contains("timeout"))
                {
                    MessageBoxAdapter.Show(ex.Message, "Timeout! Bitte erneut versuchen!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else if (ex is System.IO.IOException)
                {
                    MessageBoxAdapter.Show(ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else if ( ex is TrainLoadingAbortedException)
                {
                    MessageBoxAdapter.Show(ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else if (innerExceptionMessage.Contains("update returned unexpected row count"))
                {
                    MessageBoxAdapter.Show("Fehler beim Aktualisieren des Datensatzes! Ggf. wurde dieser bereits gelöscht?", "!", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                }
                else
                {
                    // Only exceptions matching none of the cases above reach the registered
                    // IExceptionHandler, or the generic message box when the kernel has none.
                    var exceptionHandlers = IoC_Kernel.Kernel.Instance.TryGet<IExceptionHandler>();

                    if ( exceptionHandlers != null)
                    {
                        exceptionHandlers.HandleException(ex);
                    }
                    else
                    {
                        MessageBoxAdapter.Show(ex.Message, "Es ist ein unerwarteter Fehler aufgetreten, bitte wenden Sie sich an Ihren Produktsupport", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
            catch (Exception exception)
            {
                // A failure while reporting is logged as fatal and not rethrown to the caller.
                _log.Fatal(exception);
                Debug.Fail("Es ist ein unerwarteter Fehler aufgetreten, bitte wenden Sie sich an Ihren Produktsupport");
            }
        }

        [Bindable(false)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]      
        public InitializationState InitializationState
        {
            get
            {
                return this._initializationState;
            }
            protected set
            {
                // Only a real change assigns and notifies, so setting the current value again does
                // not call OnInitializationStateChanged.
                if (this._initializationState != value)
                {
                    this._initializationState = value;
                    this.OnInitializationStateChanged(this._initializationState);
                }
            }
        }

        /// <summary>
        /// Empty hook for subclasses; it runs after the field already holds the new state.
        /// </summary>
        public virtual void OnInitializationStateChanged(InitializationState newInitializationState)
        {
        }

        [Bindable(false)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITranslationService TranslationService
        {
            get
            {
                return this._translationService;
            }
        }

        private void ControlBase_Load(object sender, EventArgs e)
        {
            if (DesignMode || DebugTools.IsVisualStudio)
            {
                return;
            }
            else
            {
                try
                {
                    // Runs only at run time, and a failure here is reported through
                    // HandleException instead of escaping the Load event.
                    ControlNameLabelCreator.AddInfoLabel(this);
                }
                catch (Exception ex)
                {
                    HandleException(ex, false);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ControlBase";
            this.Load += new System.EventHandler(this.ControlBase_Load);
            this.ResumeLayout(false);
        }
    }
}
