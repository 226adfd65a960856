/*
 * A base form that, at runtime, takes its translation service, service factory, unit-of-work
 * helper and background colour from the IoC kernel and the layout container, and that sends
 * exceptions through one reporting routine. HandleException logs the exception first. It then
 * picks a message by its text or type, or passes it to a registered IExceptionHandler. The key,
 * load and close handlers wired in InitializeComponent write debug traces, and Ctrl+Shift+Delete
 * clears temp and app data after the user confirms. CreateNewForm wraps any control in a new
 * instance of this form, and OnShown records that the form has been displayed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Presentation.Controls.Helper;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Tools;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

// ReSharper disable once CheckNamespace
namespace valreza.CaptureThis.Common.Presentation
{
    /// <inheritdoc />
    /// <summary>
    /// Zentrale Basisklasse für Windows.Forms, die IoC- und Übersetzungs-Dienste bereitstellt.
    /// Siehe auch <see cref="FormBase"/>, allerdings mit der Möglichkeit dass <see cref="HandleException(System.Exception, string)"/> eine übergebene Exception anzeigt und ins Log schreibt.
    /// </summary>
    public class FormBaseWithServices : FormBase
    {
        /// <summary>
        /// Shared by all instances; the static constructor assigns it only when
        /// DebugTools.IsVisualStudio is false.
        /// </summary>
        private static readonly ILog _log;

        /// <summary>
        /// Becomes true in OnShown; nothing in this class sets it back to false.
        /// </summary>
        public bool IsShown
        {
            get; private set;
        }

	    static FormBaseWithServices()
	    {
			if (!DebugTools.IsVisualStudio)
			{
				// Logging
				_log = LogManager.GetLogger(typeof (FormBaseWithServices));
			}
		}

        /// <summary>
        /// In design mode or inside Visual Studio no service is resolved, so TranslationService,
        /// ServiceFactory and the unit-of-work helper stay null. Any exception during setup is
        /// caught and logged, so the form is still created, possibly with only some services set.
        /// </summary>
        public FormBaseWithServices()
        {
            try
            {
                // Call C#-Basis-Initialisierung 
                InitializeComponent();

                if (DesignMode || DebugTools.IsVisualStudio)
                {
                    // nichts
                }
                else
                {
                    // Derived forms whose own InitializeComponent sets AutoScaleMode run after
                    // this constructor and override this value; DateTimePickerDialog, for example,
                    // switches back to Font.
                    AutoScaleMode = AutoScaleMode.Dpi;

                    // Default-UoW-Helper
                    _unitOfWorkHelper = new UnitOfWorkHelper();

                    // Übersetzungsdienst
                    this._translationService = Kernel.Instance.Get<ITranslationService>();

                    var container = LayoutContainer.CurrentLayoutContainer;
                    this.BackColor = container.DefaultPanelBackground;

                    // Dienste am Framework
                    this._serviceFactory = Kernel.Instance.TryGet<IServiceFactory>();

                    // Verwendung von Shortcuts
                    this.KeyPreview = true;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
                _log.Error(ex);
            }
        }

        private readonly IServiceFactory _serviceFactory;

        /// <summary>
        /// Null whenever the kernel has no binding for IServiceFactory, because the constructor
        /// resolves it with TryGet.
        /// </summary>
        public IServiceFactory ServiceFactory
        {
            get
            {
                return this._serviceFactory;
            }
        }

        /// <summary>
        /// Web mode creates the transactional unit of work directly. Otherwise it asks the helper,
        /// which is only created at runtime, for the WithTransaction type. Derived forms can
        /// override this to supply another unit of work.
        /// </summary>
        protected virtual IUnitOfWork CreateUnitOfWork()
        {
	        if (ServiceBase.UseWeb)
	        {
		        return new UnitOfWorkWithTransaction();
	        }
			else
				return this._unitOfWorkHelper.CreateUnitOfWork(UnitOfWorkType.WithTransaction);
        }

        private InitializationState _initializationState;
        private readonly UnitOfWorkHelper _unitOfWorkHelper;

        /// <summary>
        /// Only derived forms may set this value; the attributes keep it out of the property grid
        /// and out of designer-generated code.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public InitializationState InitializationState
        {
            get
            {
                return this._initializationState;
            }
            protected set
            {
                this._initializationState = value;
            }
        }

        private readonly ITranslationService _translationService;

        /// <summary>
        /// Resolved with Get rather than TryGet, so a missing binding throws inside the constructor
        /// and ends up in its catch block, leaving this null.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public ITranslationService TranslationService
        {
            get
            {
                return this._translationService;
            }
        }

	    /// <summary>
	    /// Passes an empty caption, which the overload replaces with the default support message.
	    /// </summary>
	    public override void HandleException(Exception ex)
	    {
			this.HandleException(ex, string.Empty);
	    }

		/// <summary>
		/// The checks run in a fixed order, and the first match wins. For example, an IOException
		/// whose message contains "Timeout" gets the timeout box and not the IOException box. The
		/// caption argument is only used in the IOException branch; every other branch shows a
		/// fixed caption.
		/// </summary>
		public void HandleException(Exception ex, string caption = "")
        {
            if (ex.IsDeveloperException())
            {
                // Runs before the design-mode check, so developer exceptions break into an
                // attached debugger even in the designer.
                DebugCTTools.BreakIfDebuggerIsAttached(ex.Message ?? "");
            }

            if (string.IsNullOrWhiteSpace(caption))
            {
                caption = "Es ist ein unerwarteter Fehler aufgetreten, bitte wenden Sie sich an Ihren Produktsupport";
            }

            // In the designer or inside Visual Studio the exception is neither logged nor shown.
            if (DesignMode || DebugTools.IsVisualStudio)
            {
                // nichts
            }
            else
            {
                // Resets the cursor so that a wait cursor set by the failed operation does not
                // stay visible behind the message box.
                this.Cursor = Cursors.Default;

                Debug.Assert(ex != null, "Es soll eine leere Exception gehandelt werden!");
                DebugCTTools.WriteLine4Debug("HandleException: " + ex.Message);

                try
                {
	                if (_log.IsErrorEnabled) _log.Error(ex);

	                // The text is lowered once so that the following Contains checks ignore case.
	                var lowerExText = ex.Message.ToLower();

	                if (lowerExText.Contains("timeout"))
	                {
		                MessageBoxAdapter.Show(ex.Message, "Timeout! Bitte erneut versuchen!",
													MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1,
													MessageBoxOptions.DefaultDesktopOnly);
		                return;
	                }

	                if (ex is IOException)
	                {
		                MessageBoxAdapter.Show(ex.Message, caption,
													MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1,
													MessageBoxOptions.DefaultDesktopOnly);
		                return;
                    }

                    if (lowerExText.Contains("update returned unexpected row count"))
                    {
                        MessageBoxAdapter.Show("Fehler beim Aktualisieren des Datensatzes! Ggf. wurde dieser bereits gelöscht?", "!",
                                                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1,
                                                    MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }
                        // Without a registered handler the message box below is the only report
                        // the user gets, although the exception has already been logged above.
                        var exHandler = Kernel.Instance.TryGet<IExceptionHandler>();
									if (exHandler != null)
									{
										// muss in jedem Fall den Fehler loggen/per Mail versenden
										exHandler.HandleException(ex);
									}
									else
									{
										MessageBoxAdapter.Show(ex.Message, "Es ist ein unerwarteter Fehler aufgetreten, bitte wenden Sie sich an Ihren Produktsupport",
													MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1,
													MessageBoxOptions.DefaultDesktopOnly);
									}
                }
                catch (Exception x)
                {
                    // Failures while reporting are logged as fatal and asserted in debug builds,
                    // but never rethrown to the caller.
                    _log.Fatal(x);
                    Debug.Fail("Es ist ein unerwarteter Fehler aufgetreten, bitte wenden Sie sich an Ihren Produktsupport");
                }
            }
        }

		private void FormBaseWithServices_Load(object sender, EventArgs e)
	    {
	    	// The trace line only appears on developer machines, while the info label is added on
	    	// every load.
	    	if (DebugTools.IsDeveloperPC() || DebugTools.IsValrezaPC())
		    {
			    DebugCTTools.WriteLine4Debug($"Load {GetType()} {this.Text}");
		    }
			ControlNameLabelCreator.AddInfoLabel(this);	// Label für Control-Namen
	    }

	    /// <summary>
	    /// Returns the form without showing it, so the caller decides between Show and ShowDialog
	    /// and owns its disposal.
	    /// </summary>
	    public static Form CreateNewForm(Control controlToFillForm, Form parentForm = null)
        {
            if (controlToFillForm == null)
            {
                throw new ArgumentNullException("controlToFillForm");
            }
            
            // Formular erstellen inkl. Initialisierung
            var newForm = new FormBaseWithServices();
            // Docking to Fill before the control is added lets it take up the whole client area of
            // the new form.
            controlToFillForm.Dock = DockStyle.Fill;

            // Title titel
            var title = TranslationKeys.Details;

            // Titel übersetzen, falls Übersetzungsdienst verfügbar ist
            var sprachschlüsseldienst = Kernel.Instance.TryGet<ITranslationService>();
            // Without a bound translation service the untranslated Details key is used as the
            // title.
            if (sprachschlüsseldienst != null) 
                title = sprachschlüsseldienst.Translate(title);

            // Titel setzen
            newForm.Text = title;

            // Control einfügen
            newForm.Controls.Add(controlToFillForm);
            
            // Icon übernehmen
            if (parentForm != null)
            {
                // With a parent form, the new form shares its icon and, as an owned form,
                // minimizes and closes along with it.
                newForm.Icon = parentForm.Icon;
                newForm.Owner = parentForm;
            }

            return newForm;
        }

	    private void FormBaseWithServices_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
	    {
		    try
		    {
			    if (DebugTools.IsDeveloperPC())
			    {
				    DebugCTTools.WriteLine4Debug("FormBaseWithServices_" +
												 "PreviewKeyDown " + 
												 e.WriteAsString());
			    }
		    }
		    catch (Exception ex)
		    {
			    this.HandleException(ex);
		    }
	    }

	    /// <summary>
	    /// This only sees keys pressed in child controls because the constructor sets KeyPreview at
	    /// runtime. On machines that are not developer PCs the Handled check is skipped, so the
	    /// shortcut check below still runs.
	    /// </summary>
	    private void FormBaseWithServices_KeyDown(object sender, KeyEventArgs e)
	    {
		    try
		    {
			    if (DebugTools.IsDeveloperPC())
			    {
				    if (e.Handled) return;
				    DebugCTTools.WriteLine4Debug("FormBaseWithServices_" +
											 "KeyDown " + 
											 e.WriteAsString());
			    }

				// Ctrl+Shift+Delete is marked as handled whether or not the user confirms, so
				// child controls never receive it.
				if (e.Control && e.Shift && e.KeyCode == Keys.Delete)
				{
					var r = MessageBoxAdapter.Show("Alle TEMP und APP-Data Daten löschen?", "?", MessageBoxButtons.OKCancel, MessageBoxIcon.None,
						MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
					if (r == DialogResult.OK)
					{
						ConsoleTools.Clear();
						var cth = new ClearTempHelper();
						cth.ClearTempForClient();
						cth.ClearAppDataPath();
					}
					e.Handled = true;
				}
			}
		    catch (Exception ex)
		    {
			    this.HandleException(ex);
		    }
	    }

	    private void FormBaseWithServices_FormClosed(object sender, FormClosedEventArgs e)
	    {
			try
			{
				if (DebugTools.IsDeveloperPC())
				{
					DebugCTTools.WriteLine4Debug($"Closed {GetType()} {this.Text}");
				}
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
		}

	    /// <summary>
	    /// The base constructor calls this before any service setup, so the four event handlers are
	    /// wired on every instance, including in the designer.
	    /// </summary>
	    private void InitializeComponent()
	    {
		    this.SuspendLayout();
		    // 
		    // FormBaseWithServices
		    // 
		    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		    this.ClientSize = new System.Drawing.Size(542, 436);
		    this.Name = "FormBaseWithServices";
		    this.Text = "VALREZA";
		    this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormBaseWithServices_FormClosed);
		    this.Load += new System.EventHandler(this.FormBaseWithServices_Load);
		    this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormBaseWithServices_KeyDown);
		    this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.FormBaseWithServices_PreviewKeyDown);
		    this.ResumeLayout(false);

	    }

	    protected override void OnShown(EventArgs e)
	    {
		    DebugCTTools.WriteLine4Debug($"OnShown({this.Text} [{this.Name}] is shown) START");

			// Set before base.OnShown raises the Shown event, so Shown subscribers already see
			// IsShown as true.
			this.IsShown = true;
			base.OnShown(e);

			DebugCTTools.WriteLine4Debug($"OnShown({this.Text} [{this.Name}] is shown) END");
		}
	}
}
