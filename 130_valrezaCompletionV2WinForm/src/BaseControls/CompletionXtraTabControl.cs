/*
 * Keeps the tabs of a DevExpress tab control coloured by each completion page's validity, and
 * moves pages to a chosen position. When the selected page changes, that page is validated and
 * recomputes its Validity, and then every page header is repainted. Colours come from the
 * ILayoutForValidityStateFactory and are written through SetTabHeader, which also caches them in
 * TabColors. Showing, inserting and sorting pages all end in SetIndex, which walks a page to its
 * target index by repeated neighbour swaps. SwapTabPages rebuilds the whole TabPages collection
 * for each swap.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Layout;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Translation;
using valreza.Translation.Service;
using DevExpress.XtraTab;
using Ninject;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    public sealed class CompletionXtraTabControl : XtraTabControl, INextTabSelector, ICompletionTabControl
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CompletionTabControl));

        /// <summary>
        /// Header colour cache keyed by page. Entries are added the first time a page is coloured
        /// and are not removed here when the page is hidden.
        /// </summary>
        private readonly Dictionary<XtraTabPage, Color> TabColors = new Dictionary<XtraTabPage, Color>();

        /// <summary>
        /// Services come from the global Ninject kernel, so it must be set up before this control
        /// is built. The paint style name comes from the translation service rather than a fixed
        /// string.
        /// </summary>
        public CompletionXtraTabControl()
        {
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            SelectedPageChanged += CompletionXtraTabControl_SelectedPageChanged;

            PaintStyleName = translationService.Translate(TranslationKeys.Standard, "Standard");
        }

        /// <summary>
        /// Once a window handle exists, the base size handling is queued on the UI thread instead
        /// of running inside the current resize. BeginInvoke needs a handle, so before one exists
        /// the base handler runs directly.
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
        /// Runs after the selection has moved, so the page returned is the newly selected one.
        /// ValidateInput(true) runs first so that PostValidation collects up-to-date child states.
        /// All pages are then repainted, not only the new one. Exceptions are logged and swallowed
        /// so that a validation error cannot break tab switching.
        /// </summary>
        private void CompletionXtraTabControl_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            try
            {
                var tabPage = GetCurrentCompletionTabPage();
                if (tabPage != null)
                {
                    tabPage.ValidateInput(true);
                    tabPage.PostValidation();
                }

                PaintTabForValiditityState();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Only pages that are CompletionXtraTabPage get subscribed here, and OnControlRemoved
        /// unsubscribes the same type.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

            var completionTabPage = e.Control as CompletionXtraTabPage;
            if (completionTabPage != null)
            {
                completionTabPage.ValidityChanged += completionTabPage_ValidityChanged;
            }
        }

        /// <summary>
        /// Whichever page raised the event, only the currently selected page is recoloured here.
        /// Errors are logged rather than propagated back to the page's Validity setter.
        /// </summary>
        private void completionTabPage_ValidityChanged(object sender, ValidityChangedEventArgs e)
        {
            try
            {
                var tabPage = GetCurrentCompletionTabPage();
                if (tabPage != null)
                {
                    var layoutForValidityStateFactory = IoC_Kernel.Kernel.Instance.Get<ILayoutForValidityStateFactory>();
                    SetValidityStateColor(tabPage, layoutForValidityStateFactory);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Unsubscribes before the base removal, mirroring the subscription in OnControlAdded, so
        /// that a removed page no longer triggers recolouring.
        /// </summary>
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            var completionTabPage = e.Control as CompletionXtraTabPage;
            if (completionTabPage != null)
            {
                completionTabPage.ValidityChanged -= completionTabPage_ValidityChanged;
            }

            base.OnControlRemoved(e);
        }

        public CompletionXtraTabPage GetCurrentCompletionTabPage()
        {
            return SelectedTabPage as CompletionXtraTabPage;
        }

        /// <summary>
        /// Stores the colour in TabColors, puts the validity into the page's Tag and sets the
        /// header back colour, then invalidates the control so the strip is redrawn with the new
        /// colour.
        /// </summary>
        public void SetTabHeader(XtraTabPage tabPage, LayoutForValidityState layoutForValidityState)
        {
            if (!TabColors.ContainsKey(tabPage))
            {
                TabColors.Add(tabPage, SystemColors.Control);
            }

            TabColors[tabPage] = layoutForValidityState.Color;
            tabPage.Tag = layoutForValidityState.Validity;

            tabPage.Appearance.Header.BackColor = layoutForValidityState.Color;

            OnBackColorChanged(null);

            Invalidate();

            OnBackColorChanged(new EventArgs());
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
        }

        /// <summary>
        ///     initialises the labels and tabs for the page over object validation
        /// </summary>
        public void ResetValidityStateForTabs()
        {
            foreach (var tabPage in TabPages)
            {
                var completionTabPage = tabPage as CompletionXtraTabPage;
                if (completionTabPage != null)
                {
                    completionTabPage.Validity = new ValidityContainer();
                    completionTabPage.BackColor = SystemColors.Control;
                }
            }

            PaintTabForValiditityState();
        }

        /// <summary>
        /// The factory is resolved once and shared across the loop. Pages that are not
        /// CompletionXtraTabPage keep their current header colour.
        /// </summary>
        private void PaintTabForValiditityState()
        {
            var layoutForValidityStateFactory = IoC_Kernel.Kernel.Instance.Get<ILayoutForValidityStateFactory>();
            foreach (var t in TabPages)
            {
                var tabPage = t as CompletionXtraTabPage;
                if (tabPage != null)
                {
                    SetValidityStateColor(tabPage, layoutForValidityStateFactory);
                }
            }
        }

        /// <summary>
        /// The page's validity is wrapped with CompletionFieldBehavior.None and passed through the
        /// factory, which returns the layout whose Color and Validity are applied to the header.
        /// </summary>
        private void SetValidityStateColor(CompletionXtraTabPage completionTabPage, ILayoutForValidityStateFactory layoutForValidityStateFactory)
        {
            var layoutForValidityState = new LayoutForValidityState(completionTabPage.Validity, CompletionFieldBehavior.None);
            layoutForValidityState = layoutForValidityStateFactory.Create(layoutForValidityState);

            completionTabPage.Tag = layoutForValidityState.Validity;
            SetTabHeader(completionTabPage, layoutForValidityState);
        }

        /// <summary>
        /// Falls back to SystemColors.Control for a page that has no cached colour yet, then
        /// reapplies the cached colour to that page's header.
        /// </summary>
        private void CompletionStepTabControlDrawItem(object sender, DrawItemEventArgs e)
        {
            var tabPage = TabPages[e.Index];
            if (!TabColors.ContainsKey(tabPage))
            {
                TabColors.Add(tabPage, SystemColors.Control);
            }

            var tabColor = TabColors[tabPage];

            tabPage.Appearance.Header.BackColor = tabColor;
        }

        /// <summary>
        ///     sets the first tab as active
        /// </summary>
        public void SelectFirstTab()
        {
            if (TabPages.Count > 0) SelectTab(0);
        }

        /// <summary>
        /// Selects a page by position. SelectFirstTab guards against an empty collection before
        /// calling this.
        /// </summary>
        public void SelectTab(int index)
        {
            var selectedTab = TabPages[index];

            if (selectedTab != null)
            {
                SelectedTabPage = selectedTab;
            }
        }

        /// <summary>
        /// Scans forward from the current tab, inclusive, to the last tab. Each
        /// CompletionXtraTabPage whose Validity is not safe is selected and focused, and the
        /// next-control engine is asked to move focus into it. The method returns true as soon as
        /// the engine succeeds. If the engine never succeeds, the last non-safe page stays
        /// selected, and the result only tells whether the selection moved. Example: on tab 0 with
        /// tabs 1 and 3 not safe, and the engine failing on tab 1, tab 3 is tried next.
        /// </summary>
        public bool SelectNextNonSafeTab()
        {
            var hasSelectionChanged = false;
            for (var i = SelectedTabPageIndex; i < TabCount; i++)
            {
                var tabPage = TabPages[i];
                var completionTabPage = tabPage as CompletionXtraTabPage;
                if (completionTabPage != null && !completionTabPage.Validity.IsSafe())
                {
                    if (SelectedTabPage != tabPage)
                        hasSelectionChanged = true;

                    SelectedTabPage = tabPage;
                    tabPage.Select();
                    tabPage.Focus();

                    if (CompletionSession.Instance.SelectNextControlEngine.SelectNextControl(true))
                        return true;
                }
            }

            return hasSelectionChanged;
        }

        /// <summary>
        /// Removes the page from the collection only if it is present, so hiding twice is harmless.
        /// </summary>
        public void HideTabPage(XtraTabPage tp)
        {
            if (TabPages.Contains(tp))
                TabPages.Remove(tp);
        }


        /// <summary>
        /// Appends at the end. Because SetIndex leaves a page alone when the target is the last
        /// position, the page simply stays where Add put it.
        /// </summary>
        public void ShowTabPage(XtraTabPage tp)
        {
            ShowTabPage(tp, TabPages.Count);
        }

        /// <summary>
        /// Does nothing if the page is already shown. Otherwise the page is inserted and then
        /// selected.
        /// </summary>
        public void ShowTabPage(XtraTabPage tp, int index)
        {
            if (TabPages.Contains(tp))
                return;

            InsertTabPage(tp, index, true);
        }

        /// <summary>
        ///     A Flaw in the TabControl class is that you cannot actually control
        ///     the order in which tab pages appear in the tab strip.
        ///     They just follow the order in which they are added to the collection.
        ///     This is a little workaround that will allow us to move
        ///     a tab page to the desired index.
        /// </summary>
        public void SortByTabPageIndex()
        {
            // Pages are ordered by their TabIndex property, and each one is moved into place in
            // turn. Pages already moved to lower positions stay put, because later moves only
            // shift pages at or after the target index.
            var tabs = TabPages.OfType<XtraTabPage>().OrderBy(x => x.TabIndex).ToList();

            for (var i = 0; i < tabs.Count; i++)
            {
                var tabPage = tabs[i];
                var itranslationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

                // For the page whose text matches the translated amounts caption, auto-scroll is
                // switched off. Every grandchild control that is not an IFieldCompletionControl is
                // docked to the top. The other statements in this block only write layout
                // properties to the debug output.
                if (tabPage.Text == itranslationService.Translate(TranslationKeys.Betraege, "Beträge"))
                {
                    tabPage.AutoScroll = false;
                    Debug.WriteLine(tabPage.Name + " Dock: " + tabPage.Dock);
                    Debug.WriteLine(tabPage.Name + " AutoScroll: " + tabPage.AutoScroll);
                    Debug.WriteLine(tabPage.Name + " AutoSize: " + tabPage.AutoSize);
                    Debug.WriteLine(tabPage.Name + " MaximumSize: " + tabPage.MaximumSize);
                    Debug.WriteLine(tabPage.Name + " Anchor: " + tabPage.Anchor);
                    Debug.WriteLine(tabPage.Name + " MinimumSize: " + tabPage.MinimumSize);
                    Debug.WriteLine(tabPage.Name + " Size: " + tabPage.Size);
                    Debug.WriteLine("----------------------------------------------------");

                    foreach (var control in tabPage.Controls)
                    {
                        Debug.WriteLine("c1 ----------------------------------------------------");
                        Debug.WriteLine(((Control) control).Name + " Dock: " + ((Control) control).Dock);
                        if (control is ScrollableControl)
                            Debug.WriteLine(((Control) control).Name + " AutoScroll: " +
                                            ((ScrollableControl) control).AutoScroll);
                        Debug.WriteLine(((Control) control).Name + " AutoSize: " + ((Control) control).AutoSize);
                        Debug.WriteLine(((Control) control).Name + " MaximumSize: " +
                                        ((Control) control).MaximumSize);
                        Debug.WriteLine(((Control) control).Name + " Anchor: " + ((Control) control).Anchor);
                        Debug.WriteLine(((Control) control).Name + " RightToLeft: " + ((Control) control).RightToLeft);
                        Debug.WriteLine(((Control) control).Name + " MinimumSize: " +
                                        ((Control) control).MinimumSize);
                        Debug.WriteLine(((Control) control).Name + " Size: " + ((Control) control).Size);
                        Debug.WriteLine("----------------------------------------------------");

                        foreach (var children in ((Control) control).Controls)
                        {
                            Debug.WriteLine("c2 --------------------------------------------------");
                            Debug.WriteLine(((Control) children).Name + " Dock: " + ((Control) children).Dock);
                            if (children is ScrollableControl)
                                Debug.WriteLine(((Control) children).Name + " AutoScroll: " +
                                                ((ScrollableControl) children).AutoScroll);
                            Debug.WriteLine(((Control) children).Name + " AutoSize: " +
                                            ((Control) children).AutoSize);
                            Debug.WriteLine(((Control) children).Name + " MaximumSize: " +
                                            ((Control) children).MaximumSize);
                            Debug.WriteLine(((Control) children).Name + " Anchor: " + ((Control) children).Anchor);
                            Debug.WriteLine(((Control) children).Name + " RightToLeft: " +
                                            ((Control) children).RightToLeft);
                            Debug.WriteLine(((Control) children).Name + " MinimumSize: " +
                                            ((Control) children).MinimumSize);
                            Debug.WriteLine(((Control) children).Name + " Size: " + ((Control) children).Size);
                            Debug.WriteLine("----------------------------------------------------");

                            if (!(children is IFieldCompletionControl))
                                ((Control) children).Dock = DockStyle.Top;

                            foreach (var child in ((Control) children).Controls)
                            {
                                Debug.WriteLine("c3 ----------------------------------------------------");
                                Debug.WriteLine(((Control) child).Name + " Dock: " + ((Control) child).Dock);
                                if (child is ScrollableControl)
                                    Debug.WriteLine(((Control) child).Name + " AutoScroll: " +
                                                    ((ScrollableControl) child).AutoScroll);
                                Debug.WriteLine(((Control) child).Name + " AutoSize: " + ((Control) child).AutoSize);
                                Debug.WriteLine(((Control) child).Name + " MaximumSize: " +
                                                ((Control) child).MaximumSize);
                                Debug.WriteLine(((Control) child).Name + " Anchor: " + ((Control) child).Anchor);
                                Debug.WriteLine(((Control) child).Name + " RightToLeft: " +
                                                ((Control) child).RightToLeft);
                                Debug.WriteLine(((Control) child).Name + " MinimumSize: " +
                                                ((Control) child).MinimumSize);
                                Debug.WriteLine(((Control) child).Name + " Size: " + ((Control) child).Size);
                                Debug.WriteLine("----------------------------------------------------");
                            }
                        }
                    }
                }

                SetIndex(tabPage, i);
            }
        }

        /// <summary>
        ///     this function inserts a tabPage to a specific index position
        /// </summary>
        public void InsertTabPage(XtraTabPage tabpageToInsert, int index, bool selectNewTab = false)
        {
            // A negative index throws an ArgumentException. An index past the end is clamped to
            // TabCount, which means append. Example: with 3 pages, index 7 becomes 3.
            if (index < 0)
                throw new ArgumentException("Index out of Range.");

            if (index > TabCount)
                index = TabCount;

            SuspendLayout();

            // The page is appended first, so that SetIndex can find it in the collection and walk
            // it to the target position.
            if (!TabPages.Contains(tabpageToInsert))
                TabPages.Add(tabpageToInsert);

            SetIndex(tabpageToInsert, index);

            ResumeLayout();

            if (selectNewTab)
            {
                SelectedTabPage = tabpageToInsert;
            }
        }


        private int TabCount => TabPages.Count;

        /// <summary>
        /// Moves the page one step at a time toward the target by swapping it with its neighbour
        /// until IndexOf returns the target index. Example: for pages [A,B,C,D,E] and
        /// SetIndex(E,1), the swaps give [A,B,C,E,D], then [A,B,E,C,D], then [A,E,B,C,D]. When the
        /// target is the last index or beyond, no move happens.
        /// </summary>
        private void SetIndex(XtraTabPage tabPage, int index)
        {
            if (index < TabCount - 1)
            {
                do
                {
                    var fromIndex = TabPages.IndexOf(tabPage);
                    if (fromIndex == index)
                        return;

                    int toIndex;
                    if (fromIndex > index)
                        toIndex = fromIndex - 1;
                    else
                        toIndex = fromIndex + 1;

                    var tabPage2 = TabPages[toIndex];

                    SwapTabPages(tabPage, tabPage2);
                } while (TabPages.IndexOf(tabPage) != index);
            }
        }

        /// <summary>
        /// Both pages must already be in the collection, otherwise an ArgumentException is thrown
        /// before layout is suspended. The new order is built in an array with the two positions
        /// exchanged, then the collection is cleared and refilled from that array. Errors during
        /// the rebuild are logged, and ResumeLayout still runs afterwards.
        /// </summary>
        public void SwapTabPages(XtraTabPage tp1, XtraTabPage tp2)
        {
            if (!TabPages.Contains(tp1) || !TabPages.Contains(tp2))
                throw new ArgumentException("TabPages must be in the TabControls TabPageCollection.");

            SuspendLayout();

            try
            {
                var idx1 = TabPages.IndexOf(tp1);
                var idx2 = TabPages.IndexOf(tp2);
                var tmp = new XtraTabPage[TabPages.Count];
                for (var i = 0; i < TabPages.Count; i++)
                {
                    if (i == idx1)
                    {
                        tmp[i] = tp2;
                    }
                    else if (i == idx2)
                    {
                        tmp[i] = tp1;
                    }
                    else
                    {
                        tmp[i] = TabPages[i];
                    }
                }

                TabPages.Clear();
                foreach (var tp in tmp) TabPages.Add(tp);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            ResumeLayout();
        }


        /// <summary>
        ///     selects a specific tab
        /// </summary>
        public void SelectTabPage(ICompletionTabPage tabPage)
        {
            // The page is cast with as, so an ICompletionTabPage that is not an XtraTabPage sets
            // the selection to null.
            if (SelectedTabPage != tabPage)
                SelectedTabPage = tabPage as XtraTabPage;
        }
    }
}
