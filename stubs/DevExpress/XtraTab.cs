// Stand-in for the DevExpress WinForms tab control (DevExpress.XtraTab and its Buttons and ViewInfo namespaces),
// written for this project. XtraTabControl is a TabControl; hidden pages (PageVisible = false) are taken off it
// and put back in their place; custom header buttons are a small button strip at the right of the headers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab.Buttons;
using DevExpress.XtraTab.ViewInfo;

namespace DevExpress.XtraTab
{
    public enum TabHeaderLocation { Top, Bottom, Left, Right }
    public enum ClosePageButtonShowMode { Default, InActiveTabPageHeader, InAllTabPageHeaders, InActiveTabPageAndTabControlHeader, InAllTabPagesAndTabControlHeader, InTabControlHeader, InActiveTabPageHeaderAndOnMouseHover }

    public class PageAppearance
    {
        public AppearanceObject Header { get; } = new AppearanceObject();
        public AppearanceObject HeaderActive { get; } = new AppearanceObject();
        public AppearanceObject HeaderDisabled { get; } = new AppearanceObject();
        public AppearanceObject HeaderHotTracked { get; } = new AppearanceObject();
        public AppearanceObject PageClient { get; } = new AppearanceObject();
    }

    public class XtraTabPage : TabPage
    {
        bool _pageVisible = true;
        public XtraTabPage() { UseVisualStyleBackColor = true; Appearance.PageClient.Bind(this); }
        public XtraTabPage(string text) : this() { Text = text; }
        public PageAppearance Appearance { get; } = new PageAppearance();
        public string Tooltip { get => ToolTipText; set => ToolTipText = value; }
        /// <summary>
        /// ShowCloseButton is only stored in this stub, and no close button is ever drawn on the
        /// page header, unlike DevExpress, which shows one according to this value and the
        /// control's ClosePageButtonShowMode.
        /// </summary>
        public DefaultBoolean ShowCloseButton { get; set; }
        /// <summary>
        /// Image is stored but never drawn, whereas DevExpress shows it in the page header.
        /// </summary>
        public Image Image { get; set; }
        public bool PageEnabled { get => Enabled; set => Enabled = value; }
        public XtraTabControl TabControl => Parent as XtraTabControl ?? _owner;
        internal XtraTabControl _owner;
        public bool PageVisible { get => _pageVisible; set { if (_pageVisible == value) return; _pageVisible = value; (Parent as XtraTabControl ?? _owner)?.UpdateVisibility(this); } }
    }

    /// <summary>All pages of the control, shown or hidden, in their order.</summary>
    public class XtraTabPageCollection : IEnumerable<XtraTabPage>
    {
        readonly XtraTabControl _owner;
        readonly List<XtraTabPage> _pages = new List<XtraTabPage>();
        internal XtraTabPageCollection(XtraTabControl owner) { _owner = owner; }
        public XtraTabPage this[int index] => _pages[index];
        public int Count => _pages.Count;
        public XtraTabPage Add(string text) { var page = new XtraTabPage(text); Add(page); return page; }
        public void Add(XtraTabPage page) { Insert(_pages.Count, page); }
        public void AddRange(XtraTabPage[] pages) { foreach (var page in pages) Add(page); }
        public void Insert(int index, XtraTabPage page) { _pages.Insert(index, page); page._owner = _owner; _owner.UpdateVisibility(page); }
        public void Remove(XtraTabPage page) { _pages.Remove(page); _owner.BaseTabPages.Remove(page); page._owner = null; }
        public void RemoveAt(int index) => Remove(_pages[index]);
        public void Clear() { _owner.BaseTabPages.Clear(); foreach (var page in _pages) page._owner = null; _pages.Clear(); }
        public bool Contains(XtraTabPage page) => _pages.Contains(page);
        public int IndexOf(XtraTabPage page) => _pages.IndexOf(page);
        public void Move(int newPosition, XtraTabPage page)
        {
            _pages.Remove(page);
            _pages.Insert(Math.Max(0, Math.Min(newPosition, _pages.Count)), page);
            var selected = _owner.SelectedTabPage;
            _owner.BaseTabPages.Remove(page);
            _owner.UpdateVisibility(page);
            if (selected != null) _owner.SelectedTabPage = selected;
        }
        internal int VisibleIndexOf(XtraTabPage page) => _pages.TakeWhile(p => p != page).Count(p => p.PageVisible);
        public IEnumerator<XtraTabPage> GetEnumerator() => _pages.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);
    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page) { PrevPage = prevPage; Page = page; }
        public XtraTabPage PrevPage { get; }
        public XtraTabPage Page { get; }
    }
    public delegate void TabPageChangingEventHandler(object sender, TabPageChangingEventArgs e);
    public class TabPageChangingEventArgs : TabPageChangedEventArgs
    {
        public TabPageChangingEventArgs(XtraTabPage prevPage, XtraTabPage page) : base(prevPage, page) { }
        public bool Cancel { get; set; }
    }
    public delegate void TabPageEventHandler(object sender, TabPageEventArgs e);
    public class TabPageEventArgs : EventArgs
    {
        public TabPageEventArgs(XtraTabPage page) { Page = page; }
        public XtraTabPage Page { get; }
    }

    public class XtraTabControl : TabControl, ISupportInitialize
    {
        XtraTabPage _lastSelected;
        readonly FlowLayoutPanel _headerButtons = new FlowLayoutPanel { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false, Padding = System.Windows.Forms.Padding.Empty, Margin = System.Windows.Forms.Padding.Empty };
        public XtraTabControl()
        {
            TabPages = new XtraTabPageCollection(this);
            Appearance.Bind(this);
            CustomHeaderButtons.CollectionChanged += (s, e) => LayoutHeaderButtons();
        }
        public new XtraTabPageCollection TabPages { get; }
        internal TabPageCollection BaseTabPages => base.TabPages;
        public new AppearanceObject Appearance { get; } = new AppearanceObject();
        public PageAppearance AppearancePage { get; } = new PageAppearance();
        public CustomHeaderButtonCollection CustomHeaderButtons { get; } = new CustomHeaderButtonCollection();
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel(null);
        /// <summary>
        /// This mode is only stored, and CloseButtonClick is never raised in this stub because it
        /// draws no close buttons; DevExpress shows close buttons by this mode and raises the event
        /// when one is clicked.
        /// </summary>
        public ClosePageButtonShowMode ClosePageButtonShowMode { get; set; }
        /// <summary>
        /// PaintStyleName is only stored, so every header is painted the standard TabControl way,
        /// whereas DevExpress picks its header painting from this name.
        /// </summary>
        public string PaintStyleName { get; set; }
        public TabHeaderLocation HeaderLocation { get => (TabHeaderLocation)(int)Alignment; set => Alignment = (TabAlignment)(int)value; }
        /// <summary>
        /// Hiding headers is imitated with fixed tab items one pixel high. Setting True or Default
        /// afterwards leaves SizeMode and ItemSize unchanged, so the headers stay hidden;
        /// DevExpress hides and shows the header area itself.
        /// </summary>
        public DefaultBoolean ShowTabHeader { get => _showHeader; set { _showHeader = value; if (value == DefaultBoolean.False) { SizeMode = TabSizeMode.Fixed; ItemSize = new Size(0, 1); } } }
        DefaultBoolean _showHeader;
        public event TabPageChangedEventHandler SelectedPageChanged;
        public event TabPageChangingEventHandler SelectedPageChanging;
        /// <summary>The page that was just selected (DevExpress passes the page, not the TabControl arguments).</summary>
        public new event TabPageEventHandler Selected;
        public event CustomHeaderButtonEventHandler CustomHeaderButtonClick;
        public event EventHandler CloseButtonClick;

        public XtraTabPage SelectedTabPage { get => SelectedTab as XtraTabPage; set { if (value != null && base.TabPages.Contains(value)) SelectedTab = value; } }
        public int SelectedTabPageIndex { get => SelectedTabPage == null ? -1 : TabPages.IndexOf(SelectedTabPage); set { if (value >= 0 && value < TabPages.Count) SelectedTabPage = TabPages[value]; } }
        public void BeginUpdate() => SuspendLayout();
        public void EndUpdate() => ResumeLayout();
        /// <summary>
        /// BeginInit and EndInit do nothing in this stub, so changes made between them take effect
        /// at once.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }

        internal void UpdateVisibility(XtraTabPage page)
        {
            bool shown = base.TabPages.Contains(page);
            if (page.PageVisible && !shown && TabPages.Contains(page)) base.TabPages.Insert(TabPages.VisibleIndexOf(page), page);
            else if (!page.PageVisible && shown) base.TabPages.Remove(page);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is XtraTabPage page && !TabPages.Contains(page)) { TabPages.Insert(TabPages.Count, page); }
        }

        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            base.OnSelecting(e);
            var args = new TabPageChangingEventArgs(_lastSelected, e.TabPage as XtraTabPage);
            SelectedPageChanging?.Invoke(this, args);
            e.Cancel = args.Cancel;
        }
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            var previous = _lastSelected; _lastSelected = SelectedTabPage;
            if (previous != _lastSelected) SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(previous, _lastSelected));
        }
        protected override void OnSelected(TabControlEventArgs e)
        {
            base.OnSelected(e);
            Selected?.Invoke(this, new TabPageEventArgs(e.TabPage as XtraTabPage));
        }
        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); _lastSelected = SelectedTabPage; }

        /// <summary>
        /// The custom header buttons here are plain Button controls in a panel that is added to the
        /// control's parent over its top-right corner, whereas DevExpress draws them inside the tab
        /// header. Width, appearance, button kind and HeaderLocation are ignored. The panel appears
        /// only once the control has a parent, either at this call or later in OnParentChanged.
        /// </summary>
        void LayoutHeaderButtons()
        {
            _headerButtons.Controls.Clear();
            foreach (CustomHeaderButton headerButton in CustomHeaderButtons)
            {
                if (!headerButton.Visible) continue;
                var button = new Button { Text = headerButton.Caption, Image = headerButton.ImageOptions.Image, Enabled = headerButton.Enabled, AutoSize = true, FlatStyle = FlatStyle.Flat, Margin = new Padding(1), Height = 20, TabStop = false };
                var current = headerButton;
                button.Click += (s, e) => CustomHeaderButtonClick?.Invoke(this, new CustomHeaderButtonEventArgs(current, SelectedTabPage));
                if (!string.IsNullOrEmpty(current.ToolTip)) ToolTipController.DefaultController.SetToolTip(button, current.ToolTip);
                _headerButtons.Controls.Add(button);
            }
            if (_headerButtons.Parent == null && _headerButtons.Controls.Count > 0) { Parent?.Controls.Add(_headerButtons); PlaceHeaderButtons(); }
        }
        void PlaceHeaderButtons()
        {
            if (_headerButtons.Parent == null) return;
            _headerButtons.Location = new Point(Right - _headerButtons.Width - 2, Top);
            _headerButtons.Anchor = Anchor.HasFlag(AnchorStyles.Right) ? AnchorStyles.Top | AnchorStyles.Right : AnchorStyles.Top | AnchorStyles.Left;
            _headerButtons.BringToFront();
        }
        protected override void OnParentChanged(EventArgs e) { base.OnParentChanged(e); if (_headerButtons.Controls.Count > 0) { _headerButtons.Parent?.Controls.Remove(_headerButtons); Parent?.Controls.Add(_headerButtons); PlaceHeaderButtons(); } }
        protected override void OnLocationChanged(EventArgs e) { base.OnLocationChanged(e); PlaceHeaderButtons(); }
        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); PlaceHeaderButtons(); }
        protected override void OnVisibleChanged(EventArgs e) { base.OnVisibleChanged(e); _headerButtons.Visible = Visible; }
    }
}

namespace DevExpress.XtraTab.Buttons
{
    public class CustomHeaderButton : EditorButton
    {
        public CustomHeaderButton() : base(ButtonPredefines.Glyph) { }
        public CustomHeaderButton(ButtonPredefines kind) : base(kind) { }
        public CustomHeaderButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, EditorButtonImageOptions imageOptions, AppearanceObject appearance, string toolTip, object tag, object superTip)
            : base(kind, caption, width, enabled, visible, false, imageOptions, KeyShortcut.Empty, appearance, null, null, null, toolTip, tag, superTip, ToolTipAnchor.Default) { }
    }

    public class CustomHeaderButtonCollection : EditorButtonCollection
    {
        public new CustomHeaderButton this[int index] => (CustomHeaderButton)base[index];
        public void AddRange(CustomHeaderButton[] buttons) => base.AddRange(buttons);
    }
}

namespace DevExpress.XtraTab.ViewInfo
{
    public delegate void CustomHeaderButtonEventHandler(object sender, CustomHeaderButtonEventArgs e);
    public class CustomHeaderButtonEventArgs : EventArgs
    {
        public CustomHeaderButtonEventArgs(CustomHeaderButton button, XtraTabPage activePage) { Button = button; ActivePage = activePage; }
        public CustomHeaderButton Button { get; }
        public XtraTabPage ActivePage { get; }
    }
    public class ClosePageButtonEventArgs : EventArgs
    {
        public ClosePageButtonEventArgs(object prevPage, object page) { PrevPage = prevPage; Page = page; }
        public object PrevPage { get; }
        public object Page { get; }
    }
}
