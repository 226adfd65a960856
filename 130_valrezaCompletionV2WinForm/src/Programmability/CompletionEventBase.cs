/*
 * Gives derived classes a base that implements every ICompletionEvents handler as an empty virtual
 * method. A subclass overrides only the events it needs, and every other event does nothing.
 */
using System.Collections.Generic;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Programmability;
namespace valreza.CompletionV2.WinForm.Programmability
{
    public abstract class CompletionEventBase : CompletionProgrammabilityBase, ICompletionEvents
    {
        #region Public Methods

        public virtual void OnFieldLeaving(object sender, FieldLeavingEventArgs e) { }

        public virtual void OnControlEnter(object sender, OnControlEnterEventArgs e) { }

        public virtual void OnDocumentLoading(object sender, PreDocumentLoadingEventArgs e) { }

        public virtual void OnDocumentSaving(object sender, PreDocumentSavingEventArgs e)  {    }

        public virtual void OnKeyPress(object sender, OnKeyPressEventArgs e)  {    }

        public virtual void OnTextChanged(object sender, OnTextChangedEventArgs e) { }

        public virtual void OnValidityChanged(object sender, OnValidityChangedEventArgs e) { }

        /// <summary>
        /// Returns a new empty list on each call, so a subclass that defines no shortcuts
        /// contributes none. Callers may add to the result without touching shared state.
        /// </summary>
        public virtual ICollection<ShortCut> GetShortCuts()
        {
            return new List<ShortCut>();
        }

        public virtual void OnDocumentLoaded(object sender, PostDocumentLoadingEventArgs e) { }
        #region ICompletionLoadCloseEvents Members

        /// <summary>
        /// Takes PreDocumentSavingEventArgs, the same argument type that OnDocumentSaving receives.
        /// </summary>
        public virtual void OnDocumentClosing(object sender, PreDocumentSavingEventArgs e) { }
        #endregion

        #endregion
    }
}
