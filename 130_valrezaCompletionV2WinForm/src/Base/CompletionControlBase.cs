namespace valreza.CompletionV2.WinForm.Base
{
    using LayoutContainer = valreza.CaptureThis.Common.Presentation.LayoutContainer;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using valreza.Learning.Domain.Entities.Doctypes;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
    using Translation.Service;
    using AF.Presentation;
    using AF.Common;
    using AF.Common.Tools;
    using DevExpress.XtraEditors;
    using Ninject;
using CaptureThis.Common.Recognition;
using WinForm.Base.BaseControls;
using WinForm.BaseControls;
using Validation.Core;
using Learning.Core.IServices.Completion;
    using CaptureThis.Common.Presentation;
    using System.Drawing;
    using AF.Common.Logging;
    using CaptureThis.Common.Tools;
    using CompletionV2.Common;

    /// <summary>
    /// The base control for Completion controls
    /// </summary>
    public class CompletionControlBase : XtraUserControl,
        ICompletionContainer
    {
        #region Fields
        private static readonly ILog _log = LogManager.GetLogger(typeof(CompletionControlBase));
        private ValidityContainer _validity;
        protected readonly ITranslationService _translationService;
        private bool _needsValidation;
        private IContainer components = null;

        #endregion

        #region Public Properties

        public ITranslationService TranslationService => _translationService;
        #endregion

        public CompletionControlBase()
        {
            InitializeComponent();

            // No translation service is resolved in the designer or when running inside Visual
            // Studio, and TryGet may also return null, so subclasses must handle a null
            // _translationService.
            if (!DesignMode && !DebugTools.IsVisualStudio)
                _translationService = IoC_Kernel.Kernel.Instance.TryGet<ITranslationService>();

            // Takes the panel colour from the current layout container when the control is built.
            // BackColor is sealed so that subclasses cannot override it.
            BackColor = LayoutContainer.CurrentLayoutContainer.DefaultPanelBackground;
        }

        private CompletionFieldBehavior _behavior = CompletionFieldBehavior.OptionalField;

        /// <summary>
        /// Completion control background color
        /// </summary>
        public sealed override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        /// <summary>
        /// Does this control take the focus when focused?
        /// </summary>
        public virtual bool MustFocus => true;

        public virtual bool SearchForSubControls => true;

        /// <summary>
        /// The current behavior of the control (is it mandatory, inclusive...)
        /// </summary>
        public virtual CompletionFieldBehavior Behavior
        {
            get { return _behavior; }
            set
            {
                // Setting the behaviour raises no event and does not mark the control for
                // validation. IsMandatory and MustBeSafe read the new value the next time they are
                // called.
                _behavior = value;
            }
        }

        /// <summary>
        /// Is the value mandatory for this control?
        /// </summary>
        public bool IsMandatory => _behavior == CompletionFieldBehavior.MandatoryField;

        /// <summary>
        /// Does this control need to be in an acceptable state to be valid?
        /// </summary>
        public virtual bool MustBeSafe
        {
            get
            {
                // Derived from Behavior through the virtual property, so an override of Behavior
                // changes this result. IsMandatory reads the field directly instead.
                return CompletionFieldBehaviorAnalyzer.MustBeSafe(Behavior);
            }
        }

        /// <summary>
        /// Gets or sets the validity.
        /// </summary>
        /// <value>The validity.</value>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public virtual ValidityContainer Validity
        {
            get
            {
                // Lazily creates a NotValidated container from the Init source, so the getter
                // never returns null. Creating it this way raises no ValidityChanged.
                if (_validity == null)
                    _validity = new ValidityContainer(ValidityState.NotValidated, ValiditySource.Init, MatchingValidity.Unknown);

                return _validity;
            }

            set
            {
                // Reference comparison: a new container with the same state still counts as a
                // change and raises ValidityChanged, while reassigning the same instance raises
                // nothing.
                if (_validity != value)
                {
                    _validity = value;
                    OnValidityChanged(_validity);
                }

                // Runs even when the value is unchanged, so assigning Validity, even the same
                // instance, always clears NeedsValidation and may raise NeedsValidationChanged.
                NeedsValidation = false;
            }
        }

        /// <summary>
        /// Context description of this control
        /// </summary>
        public virtual string Context
        {
            get
            {
                // Defaults to the control's Name, which can be empty until the control has been
                // named.
                return Name;
            }
        }

        #region ICanValidateInput Members

        /// <summary>
        /// Does this control need validation ?
        /// </summary>
        public virtual bool NeedsValidation
        {
            get
            {
                // The getter overwrites the stored flag with the result of NeedsAChildValidation
                // on every read, so a value set through the setter holds only until the next read.
                // Change notification comes only from the setter.
                _needsValidation = NeedsAChildValidation.Execute(this);
                return _needsValidation;
            }

            set
            {

                if (_needsValidation != value)
                {

                    _needsValidation = value;
                    OnNeedsValidationChanged(_needsValidation);
                }

            }
        }

        /// <summary>
        /// Validate the content of the controls
        /// </summary>
        /// <param name="force">Force the validation even if NeedsValidation == false</param>
        public virtual void ValidateInput(bool force = false)
        {
            _log.DebugFormat("ValidateInput of {0}", GetType());

            // Without force, the getter's recomputation from child controls decides whether
            // validation runs. When it does not run, Validity and its events stay untouched.
            if (NeedsValidation || force)
            {
                IValidityCollector validityCollector = IoC_Kernel.Kernel.Instance.Get<IValidityCollector>();
                // The control takes the worst state among the controls that must be valid, so one
                // invalid child makes the whole container invalid.
                ValidityState worstValidityStateOfAllMustBeValidControls = validityCollector.GetWorstValidityStateOfAllMustBeValidControls(this);
                // Assigning through the property raises ValidityChanged, because a new instance is
                // always created, and clears NeedsValidation.
                Validity = new ValidityContainer(worstValidityStateOfAllMustBeValidControls);
            }
        }

        /// <summary>
        /// Event raised to inform caller about need validation change.
        /// </summary>
        public event NeedsValidationChangedEventHandler NeedsValidationChanged;

        /// <summary>
        /// Event raised to inform caller about a change in validity
        /// </summary>
        public event ValidityChangedEventHandler ValidityChanged;
        #endregion

        /// <summary>
        /// Do something after all fields have been validated (processing must be done on another validated field like Inclusive)
        /// </summary>
        public virtual void PostValidation()
        {

        }

        /// <summary>
        /// Initialize the control from a Profile
        /// </summary>
        /// <param name="profile">The profile to get information from</param>
        public virtual void Initialize(Profile profile)
        {

        }

        /// <summary>
        /// Initialize the control from a Doctype
        /// </summary>
        /// <param name="doctype">The doctype to get information from</param>
        public virtual void Initialize(Doctype doctype)
        {

        }

        /// <summary>
        /// Give the focus to the first focusable control
        /// </summary>
        public virtual void FocusFirstControl()
        {

        }

        /// <summary>
        /// Reset this control to its initial state. 
        /// This mean empty inputs and validity to ValidatityState.NotValidated
        /// </summary>
        public virtual void Reset()
        {
            _log.DebugFormat("Reset {0}", GetType());
            // Goes through the Validity setter, so ValidityChanged is raised for the new container
            // and NeedsValidation is cleared first. NeedsValidation is then set to true on the
            // next line, so the order matters.
            Validity = Validity = new ValidityContainer(ValidityState.NotValidated, ValiditySource.Reset, MatchingValidity.Unknown);
            NeedsValidation = true;
        }

        /// <summary>
        /// Called when ValidateInput has completed on this object
        /// </summary>
        public virtual void OnValidateInputCompleted()
        {
            _log.DebugFormat("OnValidateCompleted {0}", GetType());
        }


        /// <summary>
        /// Raises the <see cref="NeedsValidationChanged"/> event.
        /// </summary>
        /// <param name="needsValidation">if set to <c>true</c> the value need validation.</param>
        protected void OnNeedsValidationChanged(bool needsValidation)
        {
            // Reads the event field twice, so a handler removed between the check and the call
            // from another thread could cause a null call. Callers should keep this on the UI
            // thread.
            if (NeedsValidationChanged != null)
                NeedsValidationChanged(this, new NeedsValidationChangedEventHandlerArgs(needsValidation));

        }

        /// <summary>
        /// Called when the Validity property has changed
        /// </summary>
        /// <param name="validityState"></param>
        protected virtual void OnValidityChanged(ValidityContainer validityState)
        {
            if (ValidityChanged != null)
            {
                ValidityChanged(this, new ValidityChangedEventArgs(this, validityState));
            }
        }

        /// <summary>
        /// Logs the exception and, when a debugger is attached, breaks into it once. The exception
        /// is not rethrown, so the caller carries on.
        /// </summary>
        protected void HandleException(Exception ex)
        {
            _log.Error(ex);
            //try to trigger breakpoint in attac to develop.
            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(ex.Message);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            ICanValidateInput validateInput = e.Control as ICanValidateInput;
            if (validateInput != null)
            {
                // Every child that can validate is subscribed, so a child's validity change is
                // raised again from this control with the child's container. This control's own
                // _validity is not changed by it.
                validateInput.ValidityChanged += new ValidityChangedEventHandler(completionControl_ValidityChanged);
            }
        }

        private void completionControl_ValidityChanged(object sender, ValidityChangedEventArgs e)
        {
            // Forwards only the child's container and leaves _validity alone, so the Validity
            // property can differ from the last state that was raised.
            OnValidityChanged(e.Validity);
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            ICanValidateInput validateInput = e.Control as ICanValidateInput;
            if (validateInput != null)
            {
                // A new delegate for the same instance method still removes the earlier
                // subscription, because delegate equality compares target and method. The handler
                // is removed before the base call.
                validateInput.ValidityChanged -= new ValidityChangedEventHandler(completionControl_ValidityChanged);
            }
            base.OnControlRemoved(e);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is always created in InitializeComponent. The null check
            // only guards a Dispose that runs before construction has finished.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

        #region IControl Implementation

       /// <summary>
       /// The explicit IControl members below pass straight through to the matching Control
       /// properties, so callers using the interface see the same values.
       /// </summary>
       bool IControl.IsDisposed
        {
            get { return IsDisposed; }
        }

        int IControl.TabIndex
        {
            get
            {
                return TabIndex;
            }
            set
            {
                TabIndex = value;
            }
        }

        bool IControl.TabStop
        {
            get
            {
                return TabStop;
            }
            set
            {
                TabStop = value;
            }
        }

        Point IControl.Location
        {
            get
            {
                return Location;
            }
            set
            {
                Location = value;
            }
        }

        Region IControl.Region
        {
            get
            {
                return Region;
            }
            set
            {
                Region = value;
            }
        }

        int IControl.Top
        {
            get
            {
                return Top;
            }
            set
            {
                Top = value;
            }
        }

        int IControl.Width
        {
            get
            {
                return Width;
            }
            set
            {
                Width = value;
            }
        }

        int IControl.Height
        {
            get
            {
                return Height;
            }
            set
            {
                Height = value;
            }
        }

        /// <summary>
        /// Read-only, because Control.Bottom is derived from Top and Height.
        /// </summary>
        int IControl.Bottom
        {
            get { return Bottom; }

        }

        int IControl.Left
        {
            get
            {
                return Left;
            }
            set
            {
                Left = value;
            }
        }

        Control IControl.TopLevelControl
        {
            get { return TopLevelControl; }
        }

        bool IControl.UseWaitCursor
        {
            get
            {
                return UseWaitCursor;
            }
            set
            {
                UseWaitCursor = value;
            }
        }

        bool IControl.Visible
        {
            get
            {
                return Visible;
            }
            set
            {
                Visible = value;
            }
        }

        bool IControl.IsHandleCreated
        {
            get { return IsHandleCreated; }
        }

        string IControl.Name
        {
            get
            {
                return Name;
            }
            set
            {
                Name = value;
            }
        }

        Control IControl.Parent
        {
            get
            {
                return Parent;
            }
            set
            {
                Parent = value;
            }
        }

        Padding IControl.Margin
        {
            get
            {
                return Margin;
            }
            set
            {
                Margin = value;
            }
        }
        #endregion
    }
}
