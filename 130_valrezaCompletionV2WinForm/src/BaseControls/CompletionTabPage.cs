/*
 * Keeps a tab page's overall validity and raises ValidityChanged when it is replaced, which
 * CompletionTabControl uses to color the header. Child controls implementing ICanValidateInput are
 * subscribed as they are added. An unsafe child validity is taken over directly, while a safe one
 * makes the page recompute the worst state of its must-be-valid controls through an IoC-resolved
 * collector. PostValidation does the same recomputation on demand. On entry the page can move
 * focus to its first selectable control once the document has finished loading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Layout;
using valreza.CompletionV2.WinForm.Validations;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using Ninject;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    using LayoutContainer = valreza.CaptureThis.Common.Presentation.LayoutContainer;
    /// <summary>
    /// CompletionTabPage 
    /// </summary>
    public class CompletionTabPage : TabPage, ICompletionContainer, ICanValidateInput, ICanBeValidated, ICompletionTabPage
    {
        /// <summary>
        /// The validity of this CompletionTabPage
        /// </summary>
        private ValidityContainer _validity;

        #region Constructors

        /// <summary>
        /// Standardconstructor with ??? as label
        /// </summary>
        public CompletionTabPage()
            : this("???")
        {

        }
        #region Constructor and Focus:
        /// <summary>
        /// Defaults to true, so entering a page moves focus to its first eligible control unless a
        /// caller sets this to false.
        /// </summary>
        private bool _onFocusToFirstControl = true;
        /// <summary>
        /// Standardconstructor with taxtset
        /// </summary>
        /// <param name="text"></param>
        public CompletionTabPage(string text)
            : base(text)
        {
            if (!DesignMode)
            {
                if (!DebugTools.IsVisualStudio)
                {
                    // #18282: -- ThemeStandard
                    BackColor = LayoutContainer.CurrentLayoutContainer.DefaultControlBackground;
                }
            }
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
        }

        /// <summary>
        /// Only writes a trace line on an interactive developer machine; force appears only in that
        /// message, and no validity is changed.
        /// </summary>
        public void ValidateInput(bool force = false)
        {
            var isUserInteractive = Environment.UserInteractive;
            if (isUserInteractive && DebugTools.IsDeveloperPC())
            {
                CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug(string.Format("CompletionTabPage.ValidateInput(force={0})", force));
            }
        }
        #endregion

        #endregion

        #region Interface Implementation (ICompletionContainer , ICanValidateInput , ICanBeValidated)
        //------------- ICompletionContainer-Implementation:

        /// <summary>
        /// Returns the Text of this TabPage as the context
        /// </summary>
        public string Context => Text;

        /// <summary>
        /// Just the standard for CompletionTabPages (false)
        /// </summary>
        public virtual bool NeedsValidation
        {
            // Always false; values assigned to it are ignored.
            get => false;
            set
            {

            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public virtual ValidityContainer Validity
        {
            get
            {
                // Created lazily with state Unknown, so reading Validity does not return null,
                // even after null was assigned.
                if (_validity == null) _validity = new ValidityContainer(ValidityState.Unknown, ValiditySource.CompletionProcessExpert, MatchingValidity.None, null);
                return _validity;
            }
            set
            {
                // Reference comparison: only a different container instance raises
                // ValidityChanged, and any new instance does, even one with the same state.
                if (value != _validity)
                {
                    _validity = value;
                    ValidityChanged?.Invoke(this, new ValidityChangedEventArgs(this, _validity));
                }
            }
        }

        public event ValidityChangedEventHandler ValidityChanged;

        public void PostValidation()
        {
            // Every call assigns a new container, so ValidityChanged is raised each time, which
            // makes the owning CompletionTabControl recolor its selected tab.
            IValidityCollector validityCollector = IoC_Kernel.Kernel.Instance.Get<IValidityCollector>();
            ValidityState worstValidityState = validityCollector.GetWorstValidityStateOfAllMustBeValidControls(this);
            Validity = new ValidityContainer(worstValidityState, ValiditySource.CompletionProcessExpert, MatchingValidity.None, null);
        }

        public bool MustBeSafe => false;
        #endregion

        #region Focus (OnFocusToFirstControl, FocusFirstControl )
        public bool OnFocusToFirstControl
        {
            get
            {
                return _onFocusToFirstControl;
            }
            set
            {
                _onFocusToFirstControl = value;
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);

            // The flag is read on each entry, so changing it takes effect the next time the page
            // is entered.
            if (OnFocusToFirstControl)
            {
                FocusFirstControl();
            }
        }

        public event NeedsValidationChangedEventHandler NeedsValidationChanged;
        #endregion

        #region FocusFirstControl
        public void FocusFirstControl()
        {
            // Until the session reports the document loaded, entering the page leaves focus where
            // it is.
            if (!CompletionSession.Instance.IsDocumentLoadingFinished)
                return;

            ICollection<ISelectNextControlBehaviour> SelectNextControlBehaviourControls = ControlTools.GetListOfControls<ISelectNextControlBehaviour>(this);
            if (SelectNextControlBehaviourControls != null)
            {
                // Candidates must be Controls that report ShouldBeSelected, excluding
                // NextTabButton and CompletionTextbox. The lowest TabIndex wins, and if none
                // qualify, focus is not moved.
                List<ISelectNextControlBehaviour> controlList = SelectNextControlBehaviourControls.Where(
                    x => (x is Control) && x.ShouldBeSelected()
                        && (!(x is NextTabButton))
                        && (!(x is CompletionTextbox))
                ).OrderBy(x => x.TabIndex).ToList();

                Control firstSelectedControl = controlList.FirstOrDefault() as Control;
                if (firstSelectedControl != null)
                {
                    firstSelectedControl.Select();
                    firstSelectedControl.Focus();
                }
            }
        }
        #endregion

        #region Event-Handling for Validity Changed:
        //Für jedes Control in der tabpage wird ein eventhandler hinzugefügt
        /// <summary>
        /// Adds the eventhandler to the Validity Change of this Completioncontrol
        /// </summary>
        /// <param name="e"></param>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

            // Only direct children added to this page are subscribed here; controls nested inside
            // other children are not subscribed by this override.
            ICanValidateInput completionControl = e.Control as ICanValidateInput;
            if (completionControl != null)
            {
                completionControl.ValidityChanged += completionControl_ValidityChanged;
            }
        }

        /// <summary>
        /// Is fired if the any completion control is raising the ValidityChange Event
        /// </summary>
        /// <param name="sender">The Completion Control</param>
        /// <param name="e"></param>
        private void completionControl_ValidityChanged(object sender, ValidityChangedEventArgs e)
        {
            // Reference equality, so a report carrying the page's own container is ignored.
            if (this.Validity == e.Validity) return;

            // Example: if one child reports an unsafe state, the page's validity becomes exactly
            // that container, even when other children are in a worse state.
            if (!e.Validity.IsSafe())
            {
                // Given Validity cannot mark this CompletionTabPage as being safe/unsafe, ... just forward
                Validity = e.Validity;
                return;
            }
            else
            {
                // CT-729
                ValidityCollector validityCollector = IoC_Kernel.Kernel.Instance.Get<ValidityCollector>();
                // A safe report cannot show whether the whole page is safe, so the collector scans
                // all must-be-valid controls, and the worst state becomes the page validity.
                ValidityState worstValidityState = validityCollector.GetWorstValidityStateOfAllMustBeValidControls(this);
                this.Validity = new ValidityContainer(worstValidityState, ValiditySource.CompletionProcessExpert, MatchingValidity.None);
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            ICanValidateInput completionControl = e.Control as ICanValidateInput;
            if (completionControl != null)
            {
                // Unsubscribing keeps a removed child from updating this page.
                completionControl.ValidityChanged -= completionControl_ValidityChanged;
            }
            base.OnControlRemoved(e);
        }
        #endregion

        #region Positioning
        protected override void OnSizeChanged(EventArgs e)
        {
            // Once a handle exists, the base call and the SizeChanged subscribers run later
            // through BeginInvoke; before that they run at once.
            if (IsHandleCreated)
            {
                BeginInvoke((MethodInvoker)delegate { base.OnSizeChanged(e); });
                return;
            }

            base.OnSizeChanged(e);

        }

        /// <summary>
        /// The explicit implementation exposes the WinForms parent through the ICompletionTabPage
        /// interface.
        /// </summary>
        Control ICompletionTabPage.Parent => Parent;
        #endregion
    }
}
