/*
 * Defines a tab page that tracks the worst validity of its child input controls and reports
 * changes through ValidityChanged, which the owning tab control uses to colour headers. Each child
 * implementing ICanValidateInput is subscribed when added. A child turning non-safe sets the page
 * validity directly, while a child turning safe triggers a fresh collection over all must-be-valid
 * controls. Entering the page can move focus to its first selectable field once document loading
 * has finished.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Validations;
using valreza.Learning.Core.IServices.Completion;
using valreza.Translation;
using valreza.Translation.Service;
using DevExpress.XtraTab;
using Ninject;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    public class CompletionXtraTabPage : XtraTabPage, ICompletionContainer, ICanValidateInput, ICanBeValidated, ICompletionTabPage
    {
        private ValidityContainer _validity;

        private bool _onFocusToFirstControl = true;

        public CompletionXtraTabPage()
        {
        }

        /// <summary>
        /// Only acts on the page whose Name is the translated validation key followed by "TabPage".
        /// On that page it forwards the call to direct children whose Context is the
        /// formal-validation key. On every other page it does nothing apart from the developer-only
        /// debug output.
        /// </summary>
        public void ValidateInput(bool force = false)
        {
            if (Environment.UserInteractive && DebugTools.IsDeveloperPC())
            {
                DebugCTTools.WriteLine4Debug($"CompletionXtraTabPage.ValidateInput(force={force}) - {Text} {Name}");
            }

            var sFormaleValidation = IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(
                TranslationKeys.Pruefung) + "TabPage";

            if (Name.Equals(sFormaleValidation))
            {
                foreach (var cControl in Controls)
                {
                    if (cControl is ICanValidateInput canValidateInput &&
                        canValidateInput.Context.Equals(TranslationKeys.Formale_Pruefung))
                        canValidateInput?.ValidateInput(force);
                }
            }
        }

        /// <summary>
        /// Context is the page caption. In ValidateInput, the children's Context values are
        /// compared against a translation key.
        /// </summary>
        public string Context => Text;

        /// <summary>
        /// Always reports false, and assignments are ignored.
        /// </summary>
        public virtual bool NeedsValidation
        {
            get => false;
            set { }
        }

        /// <summary>
        ///     holds the last valid validation status for this tab page, based upon the child fields
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public virtual ValidityContainer Validity
        {
            // Lazily starts as Safe, so a page with no recorded result is treated as valid. The
            // setter raises ValidityChanged only when the new value != the stored one.
            get
            {
                //calculated in the moment of changing the active tab
                if (_validity == null)
                    _validity = new ValidityContainer(ValidityState.Safe);

                return _validity;
            }
            set
            {
                if (value != _validity)
                {
                    _validity = value;

                    ValidityChanged?.Invoke(this, new ValidityChangedEventArgs(this, _validity));
                }
            }
        }

        public event ValidityChangedEventHandler ValidityChanged;

        /// <summary>
        /// Recomputes the page validity from all must-be-valid child controls. Assigning a new
        /// container raises ValidityChanged for the owning tab control.
        /// </summary>
        public void PostValidation()
        {
            var validityCollector = IoC_Kernel.Kernel.Instance.Get<IValidityCollector>();
            var validity = validityCollector.GetWorstValidityStateOfAllMustBeValidControls(this);

            Validity = new ValidityContainer(validity);
        }

        public bool MustBeSafe => false;

        /// <summary>
        ///     indicates whether the focus shall be set to the first child control.
        ///     used in conjunction with tab key events.
        ///     if set to false, then the tab page will not set focus.
        /// </summary>
        public bool OnFocusToFirstControl
        {
            get => _onFocusToFirstControl;
            set => _onFocusToFirstControl = value;
        }

        /// <summary>
        ///     Raises the <see cref="E:System.Windows.Forms.Control.Enter" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);

            if (OnFocusToFirstControl)
            {
                FocusFirstControl();
            }
        }

        public event NeedsValidationChangedEventHandler NeedsValidationChanged;

        /// <summary>
        ///     sets the focus on the first child control
        /// </summary>
        public void FocusFirstControl()
        {
            // Does nothing until the session reports that document loading is finished. It then
            // picks the ISelectNextControlBehaviour control with the lowest TabIndex that is a
            // Control and wants selection, skipping NextTabButton and CompletionTextbox.
            if (!CompletionSession.Instance.IsDocumentLoadingFinished)
                return;

            var controlsAvailable = ControlTools.GetListOfControls<ISelectNextControlBehaviour>(this);
            if (controlsAvailable != null)
            {
                var cFirstControlToSelect =
                    controlsAvailable
                        .Where(x => x is Control && x.ShouldBeSelected() && !(x is NextTabButton) &&
                                    !(x is CompletionTextbox))
                        .OrderBy(x => ((Control) x).TabIndex).FirstOrDefault() as Control;
                if (cFirstControlToSelect != null)
                {
                    cFirstControlToSelect.Select();
                    cFirstControlToSelect.Focus();
                }
            }
        }

        /// <summary>
        /// Only direct children implementing ICanValidateInput are subscribed. OnControlRemoved
        /// unsubscribes the same set.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

            var completionControl = e.Control as ICanValidateInput;
            if (completionControl != null)
            {
                completionControl.ValidityChanged += completionControl_ValidityChanged;
            }
        }

        /// <summary>
        /// A non-safe child result is adopted at once. A safe result cannot clear the page on its
        /// own, because other children may still be non-safe, so the worst state over all
        /// must-be-valid controls is recomputed instead.
        /// </summary>
        private void completionControl_ValidityChanged(object sender, ValidityChangedEventArgs e)
        {
            if (Validity == e.Validity)
                return;

            if (!e.Validity.IsSafe())
            {
                Validity = e.Validity;
                return;
            }

            var validityCollector = IoC_Kernel.Kernel.Instance.Get<ValidityCollector>();
            var validity = validityCollector.GetWorstValidityStateOfAllMustBeValidControls(this);

            Validity = new ValidityContainer(validity);
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            var completionControl = e.Control as ICanValidateInput;
            if (completionControl != null)
            {
                completionControl.ValidityChanged -= completionControl_ValidityChanged;
            }

            base.OnControlRemoved(e);
        }

        /// <summary>
        /// Defers the base size handling through BeginInvoke once a handle exists, and runs it
        /// directly before that, as the tab control does.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(() => { base.OnSizeChanged(e); }));
            }
            else
            {
                base.OnSizeChanged(e);
            }
        }

        /// <summary>
        /// Exposes the control's Parent through the ICompletionTabPage interface.
        /// </summary>
        Control ICompletionTabPage.Parent => Parent;
    }
}
