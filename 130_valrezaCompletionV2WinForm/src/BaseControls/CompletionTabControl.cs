/*
 * Owner-draws a tab strip whose header colors reflect each CompletionTabPage's validity, and
 * offers ordering, showing, hiding and next-unsafe-tab navigation. Page ValidityChanged events and
 * tab switches both go through SetValidityStateColor. That method asks the IoC-resolved
 * ILayoutForValidityStateFactory for a layout and stores its color in TabColors. The DrawItem
 * handler then paints each header from TabColors, falling back to SystemColors.Control for pages
 * without an entry. Reordering is done by repeated neighbor swaps in SetIndex, used by
 * InsertTabPage and SortByTabPageIndex, and exceptions in the validity and selection handlers are
 * logged through _log rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.Layout;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using Ninject;
using valreza.CompletionV2.WinForm.Base.BaseControls;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    using LayoutContainer = valreza.CaptureThis.Common.Presentation.LayoutContainer;
    /// <summary>
    /// CompletionTabControl class
    /// 
    /// </summary>
    public class CompletionTabControl : TabControl, INextTabSelector, ICompletionTabControl
    {
        #region Override

        /// <summary>
        /// Once a window handle exists, the base call, and with it every SizeChanged subscriber, is
        /// queued with BeginInvoke and runs after the current message is handled. Before that
        /// BeginInvoke cannot be used, so the base call runs at once.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (IsHandleCreated)
            {
                BeginInvoke((MethodInvoker)delegate { base.OnSizeChanged(e); });
                return;
            }
            base.OnSizeChanged(e);
        }
        #endregion
        /// <summary>
        /// Header fill color per page, written by SetTabHeader and read by the draw handler; a page
        /// without an entry gets SystemColors.Control added on its first paint or first
        /// SetTabHeader call.
        /// </summary>
        private readonly Dictionary<TabPage, Color> TabColors = new Dictionary<TabPage, Color>();

        public CompletionTabControl()
        {
            if (!DesignMode)
            {
                if (!DebugTools.IsVisualStudio)
                {
                    // #18282: -- ThemeStandard
                    BackColor = LayoutContainer.CurrentLayoutContainer.DefaultControlBackground;
                }
            }

            // OwnerDrawFixed makes the control raise DrawItem for every header, so
            // CompletionStepTabControlDrawItem alone decides how headers look.
            DrawMode = TabDrawMode.OwnerDrawFixed;
            DrawItem += CompletionStepTabControlDrawItem;
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
        }

        #region Event-Handling for Validity Changed:

        /// <summary>
        /// Adds the eventhandler to the Validity Change of this tabpage
        /// </summary>
        /// <param name="e"></param>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

            // Pages added through TabPages reach this override too, so each CompletionTabPage is
            // subscribed as it is added, including a page shown again after HideTabPage removed
            // it.
            CompletionTabPage completionTabPage = e.Control as CompletionTabPage;
            if (completionTabPage != null)
            {
                completionTabPage.ValidityChanged += completionTabPage_ValidityChanged;
            }
        }

        /// <summary>
        /// Is fired if the any completion control is raising the ValidityChange Event
        /// </summary>
        /// <param name="sender">The CompletionTabPage of the Completion Control</param>
        /// <param name="e"></param>
        private void completionTabPage_ValidityChanged(object sender, ValidityChangedEventArgs e)
        {
            try
            {
                // Validity is now evaluated within CompletionTabPage, valid for standard controls
                var completionTabPage = GetCurrentCompletionTabPage();
                // The selected page is recolored, not the sender, so a change on a page in the
                // background shows in its header only when all pages are repainted, as on the next
                // tab switch or a reset.
                if (completionTabPage != null)
                {
                    var layoutForValidityStateFactory = IoC_Kernel.Kernel.Instance.Get<ILayoutForValidityStateFactory>();
                    SetValidityStateColor(completionTabPage, layoutForValidityStateFactory);
                }
            }
            catch (Exception ex)
            {
                // Errors from the factory or the color update are logged and not rethrown, so the
                // Validity setter of the raising page still returns normally.
                _log.Error(ex);
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            CompletionTabPage completionTabPage = e.Control as CompletionTabPage;
            if (completionTabPage != null)
            {
                // Unsubscribing keeps a removed or hidden page from recoloring this control; its
                // TabColors entry stays and is reused if the page is shown again.
                completionTabPage.ValidityChanged -= completionTabPage_ValidityChanged;
            }
            base.OnControlRemoved(e);
        }
        #endregion

        #region Event-Handling for Tabchanging:

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            try
            {
                // The base call runs first, so SelectedIndexChanged subscribers see the new tab
                // before it is revalidated.
                base.OnSelectedIndexChanged(e);

                var completionTabPage = GetCurrentCompletionTabPage();
                if (completionTabPage != null)
                {
                    // PostValidation assigns a new ValidityContainer, which raises ValidityChanged
                    // and, through completionTabPage_ValidityChanged, recolors the newly selected
                    // page; the repaint afterwards then recolors every page.
                    completionTabPage.ValidateInput(force: true);
                    completionTabPage.PostValidation();
                }
                PaintTabForValiditityState();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Null when nothing is selected or the selected page is a plain TabPage.
        /// </summary>
        public CompletionTabPage GetCurrentCompletionTabPage()
        {
            return SelectedTab as CompletionTabPage;
        }
        #endregion

        #region Tab Color Handling
        public void SetTabHeader(TabPage tabPage, LayoutForValidityState layoutForValidityState)
        {
            //Key of tabpage exists?
            if (!TabColors.ContainsKey(tabPage))
            {
                TabColors.Add(tabPage, SystemColors.Control);
            }

            // Tag receives the validity, so code reading a page's Tag sees the same state as the
            // header; Invalidate queues a repaint of the headers through DrawItem.
            TabColors[tabPage] = layoutForValidityState.Color;
            tabPage.Tag = layoutForValidityState.Validity;
            this.Invalidate();
        }

        /// <summary>
        /// Replaces each CompletionTabPage's validity with a fresh default ValidityContainer, which
        /// raises its ValidityChanged, and resets its background before all headers are recolored.
        /// Plain TabPages are left unchanged.
        /// </summary>
        public void ResetValidityStateForTabs()
        {
            foreach (TabPage tabPage in this.TabPages)
            {
                CompletionTabPage completionTabPage = tabPage as CompletionTabPage;
                if (completionTabPage != null)
                {
                    completionTabPage.Validity = new ValidityContainer();
                    completionTabPage.BackColor = SystemColors.Control;
                }
            }
            PaintTabForValiditityState();
        }

        /// <summary>
        /// Recolors every CompletionTabPage in tab order with one factory instance; each call ends
        /// in SetTabHeader, so the control is invalidated once per page.
        /// </summary>
        private void PaintTabForValiditityState()
        {
            var layoutForValidityStateFactory = IoC_Kernel.Kernel.Instance.Get<ILayoutForValidityStateFactory>();

            foreach (TabPage tabPage in this.TabPages)
            {
                CompletionTabPage completionTabPage = tabPage as CompletionTabPage;
                if (completionTabPage != null)
                {
                    SetValidityStateColor(completionTabPage, layoutForValidityStateFactory);
                }
            }
        }
        private void SetValidityStateColor(CompletionTabPage completionTabPage,ILayoutForValidityStateFactory layoutForValidityStateFactory)
        {
            // The page's validity is paired with CompletionFieldBehavior.CopyType, and the factory
            // returns the layout whose Color and Validity are used. Tag is written here and again
            // in SetTabHeader with the same value.
            LayoutForValidityState layoutForValidityState = new LayoutForValidityState(completionTabPage.Validity, CompletionFieldBehavior.CopyType);
            layoutForValidityState = layoutForValidityStateFactory.Create(layoutForValidityState);
            completionTabPage.Tag = layoutForValidityState.Validity;
            SetTabHeader(completionTabPage, layoutForValidityState);
        }
        #endregion

        #region DrawItemMethod:
        private void CompletionStepTabControlDrawItem(object sender, DrawItemEventArgs e)
        {
            // e.Index is the position of the header being painted, so the page is looked up by
            // position in TabPages.
            TabPage activeTabPage = TabPages[e.Index];
            //Key of tabpage exists?
            if (!TabColors.ContainsKey(activeTabPage))
            {
                TabColors.Add(activeTabPage, SystemColors.Control);
            }
            Color tabColor = TabColors[activeTabPage] ;

            using (Brush brBkgnd = new SolidBrush(tabColor))
            {
                e.Graphics.FillRectangle(brBkgnd, e.Bounds);
                SizeF sizeF = e.Graphics.MeasureString(TabPages[e.Index].Text, e.Font);
                // The text is centered. For bounds with Left 10 and Width 80 and a measured text
                // width of 40, x is 10 + (80 - 40) / 2 = 30. The vertical position gets one extra
                // pixel downwards.
                e.Graphics.DrawString(TabPages[e.Index].Text, e.Font, Brushes.Black, e.Bounds.Left + (e.Bounds.Width - sizeF.Width) / 2,
                    e.Bounds.Top + (e.Bounds.Height - sizeF.Height) / 2 + 1);

                // The border rectangle is moved down one pixel and then shrunk by one pixel at top
                // and bottom, so bounds (0, 0, 80, 20) become (0, 2, 80, 18). It is drawn in the
                // same color as the fill.
                Rectangle rect = e.Bounds;
                rect.Offset(0, 1);
                rect.Inflate(0, -1);
                Pen p = new Pen(tabColor);
                e.Graphics.DrawRectangle(p, rect);
                e.DrawFocusRectangle();
            }
        }
        #endregion
       
        #region Interface-Implementation (INextTabSelector , ICompletionTabControl)
        // --------------------------------- NextTabButton (CT-656)-------------------------------
        // INextTabSelector-Implementation:

        public void SelectFirstTab()
        {
            // Does nothing when there are no tabs.
            if (TabCount > 0) SelectTab(0);
        }

        /// <summary>
        /// Scans from the selected tab, inclusive, to the last tab for pages whose validity is not
        /// safe. Each such page is selected and focused, then the session's SelectNextControlEngine
        /// is asked to move to the next control. If that succeeds, the method returns true at once;
        /// otherwise the scan goes on to later unsafe pages. The result is also true when an unsafe
        /// page other than the one selected at that moment was selected, and false when no unsafe
        /// page caused a change.
        /// </summary>
        public bool SelectNextNonSafeTab()
        {
            bool success = false;
            for (int i = SelectedIndex; i < TabCount; i++)
            {
                TabPage tp_Checked = TabPages[i];
                CompletionTabPage ctp_Checked = tp_Checked as CompletionTabPage;
                if (ctp_Checked != null && !ctp_Checked.Validity.IsSafe())
                {
                    if (SelectedTab != tp_Checked)
                    {
                        success = true;
                    }

                    SelectTab(tp_Checked);
                    tp_Checked.Select();
                    tp_Checked.Focus();

                    if (CompletionSession.Instance.SelectNextControlEngine.SelectNextControl(true))
                        return true;

                }
            }

            return success;
        }
        #endregion
        #region CompletionTabControl-Implementation:

        // ICompletionTabControl-Implementation:

        /// <summary>
        ///   This method will hide a TabPage. It must be a TabPage of this TabControl.
        /// </summary>
        /// <param name="tp">The TabPage to hide</param>
        public void HideTabPage(TabPage tp)
        {

            // Removing the page also unsubscribes it in OnControlRemoved; a page not in this
            // control is ignored.
            if (TabPages.Contains(tp)) TabPages.Remove(tp);
        }

        public void ShowTabPage(TabPage tp)
        {
            // The current count places the page last. After the add in InsertTabPage the page sits
            // at the old count, which is not below TabCount - 1, so SetIndex leaves it there.
            ShowTabPage(tp, TabPages.Count);
        }

        public void ShowTabPage(TabPage tp, int index)
        {
            // This returns if the page is already in TabPages, so it only adds a page that is not
            // present.
            if (TabPages.Contains(tp)) return;
            // A newly shown page is always selected.
            InsertTabPage(tp, index, true);
        }

        // --------------------------------- CompletionTabPages sortieren (CT-238)---
        // CT-238:
        public void SortByTabPageIndex()
        {
            // OrderBy is stable, so pages sharing a TabIndex keep their current relative order.
            List<TabPage> tabPages = TabPages.OfType<TabPage>().OrderBy(x => x.TabIndex).ToList();

            for (int i = 0; i < tabPages.Count; i++)
            {
                TabPage tabPage = tabPages[i];

                // Only the page with this exact header text gets the handling below. The
                // Debug.WriteLine calls compile only into builds that define DEBUG.
                if (tabPage.Text == "Beträge")
                {
                    //Darf nicht aktiv gesetzt werden, es verschiebt sich alles im Client
                    tabPage.AutoScroll = false;

                    Debug.WriteLine(tabPage.Name + " Dock: " + tabPage.Dock);
                    Debug.WriteLine(tabPage.Name + " AutoScroll: " + tabPage.AutoScroll);
                    Debug.WriteLine(tabPage.Name + " AutoSize: " + tabPage.AutoSize);
                    Debug.WriteLine(tabPage.Name + " MaximumSize: " + tabPage.MaximumSize);
                    Debug.WriteLine(tabPage.Name + " Anchor: " + tabPage.Anchor);
                    Debug.WriteLine(tabPage.Name + " MinimumSize: " + tabPage.MinimumSize);
                    Debug.WriteLine(tabPage.Name + " Size: " + tabPage.Size);
                    Debug.WriteLine("----------------------------------------------------");

                    foreach (var c1 in tabPage.Controls)
                    {
                        var c1x = c1 as Control;
                        if (c1x != null)
                        {
                            Debug.WriteLine("c1 ----------------------------------------------------");
                            Debug.WriteLine(c1x.Name + " Dock: " + c1x.Dock);
                            if (c1x is ScrollableControl) Debug.WriteLine(c1x.Name + " AutoScroll: " + (c1x as ScrollableControl).AutoScroll);
                            Debug.WriteLine(c1x.Name + " AutoSize: " + c1x.AutoSize);
                            Debug.WriteLine(c1x.Name + " MaximumSize: " + c1x.MaximumSize);
                            Debug.WriteLine(c1x.Name + " Anchor: " + c1x.Anchor);
                            Debug.WriteLine(c1x.Name + " RightToLeft: " + c1x.RightToLeft);
                            Debug.WriteLine(c1x.Name + " MinimumSize: " + c1x.MinimumSize);
                            Debug.WriteLine(c1x.Name + " Size: " + c1x.Size);
                            Debug.WriteLine("----------------------------------------------------");

                            foreach (var c2 in c1x.Controls)
                            {
                                var c2x = c2 as Control;
                                if (c2x != null)
                                {
                                    Debug.WriteLine("c2 --------------------------------------------------");
                                    Debug.WriteLine(c2x.Name + " Dock: " + c2x.Dock);
                                    if (c2x is ScrollableControl) Debug.WriteLine(c2x.Name + " AutoScroll: " + (c2x as ScrollableControl).AutoScroll);
                                    Debug.WriteLine(c2x.Name + " AutoSize: " + c2x.AutoSize);
                                    Debug.WriteLine(c2x.Name + " MaximumSize: " + c2x.MaximumSize);
                                    Debug.WriteLine(c2x.Name + " Anchor: " + c2x.Anchor);
                                    Debug.WriteLine(c2x.Name + " RightToLeft: " + c2x.RightToLeft);
                                    Debug.WriteLine(c2x.Name + " MinimumSize: " + c2x.MinimumSize);
                                    Debug.WriteLine(c2x.Name + " Size: " + c2x.Size);
                                    Debug.WriteLine("----------------------------------------------------");

                                    // Second-level children that are not IFieldCompletionControl
                                    // are docked to the top. This happens in every build, not only
                                    // where the debug output is written.
                                    if (!(c2x is IFieldCompletionControl)) c2x.Dock = DockStyle.Top;

                                    foreach (var c3 in c2x.Controls)
                                    {
                                        var c3x = c3 as Control;
                                        if (c3x != null)
                                        {
                                            Debug.WriteLine("c3 ----------------------------------------------------");
                                            Debug.WriteLine(c3x.Name + " Dock: " + c3x.Dock);
                                            if (c3x is ScrollableControl) Debug.WriteLine(c3x.Name + " AutoScroll: " + (c3x as ScrollableControl).AutoScroll);
                                            Debug.WriteLine(c3x.Name + " AutoSize: " + c3x.AutoSize);
                                            Debug.WriteLine(c3x.Name + " MaximumSize: " + c3x.MaximumSize);
                                            Debug.WriteLine(c3x.Name + " Anchor: " + c3x.Anchor);
                                            Debug.WriteLine(c3x.Name + " RightToLeft: " + c3x.RightToLeft);
                                            Debug.WriteLine(c3x.Name + " MinimumSize: " + c3x.MinimumSize);
                                            Debug.WriteLine(c3x.Name + " Size: " + c3x.Size);
                                            Debug.WriteLine("----------------------------------------------------");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                

                // Pages are placed front to back, so positions 0 to i - 1 are already final when
                // page i is moved to position i.
                SetIndex(tabPage, i);
            }
        }

        public void InsertTabPage(TabPage tabpageToInsert, int index, bool selectNewTab = false)
        {
            // Negative indexes are rejected. Larger ones are clamped to the current count, so
            // index 10 with 3 tabs becomes 3.
            if (index < 0) throw new ArgumentException("Index out of Range.");
            if (index > TabCount) index = TabCount;
            this.SuspendLayout();
            // A new page is appended first and then moved. With 3 tabs and index 1, the page added
            // at position 3 is swapped to 2 and then to 1.
            if (!TabPages.Contains(tabpageToInsert)) TabPages.Add(tabpageToInsert);
            SetIndex(tabpageToInsert, index);
            this.ResumeLayout();
            if (selectNewTab) SelectedTab = tabpageToInsert;
        }

        /// <summary>
        /// Moves the page one position per step by swapping it with its neighbor toward the target,
        /// and returns early once it is there. The local named direction holds the neighbor's
        /// index, not a sign. Nothing moves when index is TabCount - 1 or higher. Example: a page
        /// at 4 with index 1 is swapped with the pages at 3, 2 and 1.
        /// </summary>
        private void SetIndex(TabPage tabPage, int index)
        {
            if (index < TabCount - 1)
            {
                do
                {
                    int oldIndex = TabPages.IndexOf(tabPage);
                    if (oldIndex == index) return;
                    int direction;
                    if (oldIndex > index) direction = oldIndex - 1;
                    else direction = oldIndex + 1;

                    TabPage tpToSwap = TabPages[direction];
                    SwapTabPages(tabPage, tpToSwap);

                } while (TabPages.IndexOf(tabPage) != index);
            }
        }

        /// <summary>
        ///   This method swaps the index of two TabPages.
        /// </summary>
        /// <param name="tp1">First TabPage</param>
        /// <param name="tp2">Second TabPage</param>
        public void SwapTabPages(TabPage tp1, TabPage tp2)
        {
            // Both pages must already be in this control; otherwise ArgumentException is thrown
            // before anything changes.
            if (!TabPages.Contains(tp1) || !TabPages.Contains(tp2))
                throw new ArgumentException("TabPages must be in the TabControls TabPageCollection.");

            int index1 = TabPages.IndexOf(tp1);
            int index2 = TabPages.IndexOf(tp2);
            // Writing through the indexer replaces the pages at both positions; passing the same
            // page twice leaves the order unchanged.
            TabPages[index1] = tp2;
            TabPages[index2] = tp1;
        }

        public void SelectTabPage(ICompletionTabPage tabPage)
        {
            // The page is compared by reference and is selected through its TabPage form.
            if (SelectedTab != tabPage) SelectTab(tabPage as TabPage);
        }
        #endregion
        #region Logging

        /// <summary>
        /// One logger shared by all instances.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CompletionTabControl));
        #endregion

    }
}
