// Stand-in for the DevExpress WinForms editors (DevExpress.XtraEditors and its Controls, Repository, ViewInfo,
// Popup and DXErrorProvider namespaces), written for this project. Each control is the Windows Forms control that
// does the same work (TextEdit a TextBox, ComboBoxEdit a ComboBox, CheckEdit a CheckBox, XtraForm a Form, ...);
// its Properties object (a RepositoryItem) passes its settings on to the control it belongs to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }
    public enum LineLocation { Default, Left, Right, Top, Bottom, Center }
    public enum ImageLocation { Default, TopCenter, TopLeft, TopRight, MiddleCenter, MiddleLeft, MiddleRight, BottomCenter, BottomLeft, BottomRight }

    /// <summary>What the styling code of the project asks of any of these controls (a Panel, Label or Button too).</summary>
    public interface BaseStyleControl
    {
        Color BackColor { get; set; }
        void ResetBackColor();
        AppearanceObject Appearance { get; }
        BorderStyles BorderStyle { get; set; }
    }

    /// <summary>Applies the active skin's colours to forms and user controls that still show their own.</summary>
    internal static class SkinPainter
    {
        public static void Attach(Control control, UserLookAndFeel lookAndFeel)
        {
            Color applied = Color.Empty;
            EventHandler apply = (s, e) =>
            {
                var skin = lookAndFeel.ActiveSkin;
                if (skin == null || (control.BackColor != applied && control.BackColor != Control.DefaultBackColor)) return;
                if (!skin.BackColor.IsEmpty) control.BackColor = applied = skin.BackColor; else if (!applied.IsEmpty) { control.ResetBackColor(); applied = Color.Empty; }
                if (!skin.ForeColor.IsEmpty) control.ForeColor = skin.ForeColor;
            };
            control.HandleCreated += apply;
            UserLookAndFeel.Default.StyleChanged += apply;
            lookAndFeel.StyleChanged += apply;
            control.Disposed += (s, e) => UserLookAndFeel.Default.StyleChanged -= apply;
        }
    }

    public class XtraForm : Form
    {
        public XtraForm() { LookAndFeel = new UserLookAndFeel(this); SkinPainter.Attach(this, LookAndFeel); }
        public UserLookAndFeel LookAndFeel { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public bool AllowFormSkin { get; set; } = true;
    }

    public class XtraUserControl : UserControl
    {
        public XtraUserControl() { LookAndFeel = new UserLookAndFeel(this); Appearance.Bind(this); }
        public UserLookAndFeel LookAndFeel { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class XtraScrollableControl : ScrollableControl
    {
        public XtraScrollableControl() { AutoScroll = true; Appearance.Bind(this); }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class SimpleButton : Button, BaseStyleControl
    {
        public SimpleButton()
        {
            Appearance.Bind(this);
            ImageOptions.Changed = () => { Image = ImageOptions.Image; ImageAlign = ImageOptions.Location == ImageLocation.MiddleCenter ? ContentAlignment.MiddleCenter : ImageOptions.Location == ImageLocation.Default ? ContentAlignment.MiddleLeft : ToAlignment(ImageOptions.Location); if (ImageOptions.ImageIndex >= 0) ImageIndex = ImageOptions.ImageIndex; };
            EnabledChanged += (s, e) => (Enabled ? Appearance : AppearanceDisabled.Options.UseBackColor ? AppearanceDisabled : Appearance).ApplyTo(this);
        }
        static ContentAlignment ToAlignment(ImageLocation l) => (ContentAlignment)Enum.Parse(typeof(ContentAlignment), l.ToString());
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        /// <summary>
        /// AppearanceHovered and AppearancePressed are never applied in this stub; DevExpress uses
        /// them while the pointer is over the button or while it is pressed.
        /// </summary>
        public AppearanceObject AppearanceHovered { get; } = new AppearanceObject();
        public AppearanceObject AppearancePressed { get; } = new AppearanceObject();
        public SimpleButtonImageOptions ImageOptions { get; } = new SimpleButtonImageOptions();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public BorderStyles ButtonStyle { get; set; }
        public BorderStyles BorderStyle { get => ButtonStyle; set { ButtonStyle = value; FlatStyle = value == BorderStyles.Simple || value == BorderStyles.Flat || value == BorderStyles.UltraFlat ? FlatStyle.Flat : value == BorderStyles.NoBorder ? FlatStyle.Flat : FlatStyle.Standard; FlatAppearance.BorderSize = value == BorderStyles.NoBorder ? 0 : 1; } }
        public string ToolTip { get => _toolTip; set { _toolTip = value; ToolTipController.DefaultController.SetToolTip(this, value); } }
        string _toolTip;
        public bool AllowFocus { get => GetStyle(ControlStyles.Selectable); set => SetStyle(ControlStyles.Selectable, value); }
        public ImageLocation ImageLocation { get => ImageOptions.Location; set => ImageOptions.Location = value; }
        public object ImageList { get => base.ImageList; set => base.ImageList = value as ImageList ?? (value as ImageCollection)?.ImageList; }
    }

    public class SimpleButtonImageOptions
    {
        internal Action Changed;
        Image _image; int _index = -1; ImageLocation _location;
        public Image Image { get => _image; set { _image = value; Changed?.Invoke(); } }
        public int ImageIndex { get => _index; set { _index = value; Changed?.Invoke(); } }
        public ImageLocation Location { get => _location; set { _location = value; Changed?.Invoke(); } }
        public object ImageList { get; set; }
    }

    public class LabelControl : Label, BaseStyleControl
    {
        LabelAutoSizeMode _autoSizeMode;
        public LabelControl()
        {
            AutoSize = true;
            Appearance.Changed += (s, e) => { Appearance.ApplyTo(this); if (Appearance.Options.UseTextOptions || Appearance.TextOptions.HAlignment != HorzAlignment.Default) TextAlign = Appearance.TextOptions.ToContentAlignment(); };
        }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        /// <summary>
        /// In DevExpress, LabelAutoSizeMode.Vertical keeps the width, wraps the text and grows the
        /// height; here Vertical, like None, only turns AutoSize off.
        /// </summary>
        public LabelAutoSizeMode AutoSizeMode { get => _autoSizeMode; set { _autoSizeMode = value; AutoSize = value != LabelAutoSizeMode.None && value != LabelAutoSizeMode.Vertical; } }
        public LineLocation LineLocation { get; set; }
        public bool LineVisible { get; set; }
        /// <summary>
        /// LineVisible, LineLocation and AllowHtmlString are only stored: no line is drawn and
        /// markup tags show as plain text. DevExpress draws the line and renders the tags when
        /// AllowHtmlString is true.
        /// </summary>
        public bool AllowHtmlString { get; set; }
        public new BorderStyles BorderStyle { get => _border; set { _border = value; base.BorderStyle = value == BorderStyles.NoBorder || value == BorderStyles.Default ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; } }
        BorderStyles _border;
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public string ToolTip { get => _toolTip; set { _toolTip = value; ToolTipController.DefaultController.SetToolTip(this, value); } }
        string _toolTip;
    }

    public class XtraPanel : Panel { }

    public class PanelControl : Panel, BaseStyleControl
    {
        public PanelControl() { Appearance.Bind(this); BorderStyle = BorderStyles.Default; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public new BorderStyles BorderStyle { get => _border; set { _border = value; base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; } }
        BorderStyles _border;
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public bool ContentImageAlignment { get; set; }
    }

    public class GroupControl : GroupBox, BaseStyleControl
    {
        public GroupControl() { Appearance.Bind(this); AppearanceCaption.Changed += (s, e) => { if (AppearanceCaption.Font != null) Font = AppearanceCaption.Font; if (!AppearanceCaption.ForeColor.IsEmpty) ForeColor = AppearanceCaption.ForeColor; }; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();
        public BorderStyles BorderStyle { get; set; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        string _caption;
        bool _showCaption = true;
        public bool ShowCaption { get => _showCaption; set { if (!value && _showCaption) _caption = base.Text; _showCaption = value; base.Text = value ? (_caption ?? base.Text) : string.Empty; } }
    }

    public class SplitContainerControl : SplitContainer
    {
        public bool Horizontal { get => Orientation == Orientation.Vertical; set => Orientation = value ? Orientation.Vertical : Orientation.Horizontal; }
        public int SplitterPosition { get => SplitterDistance; set => SplitterDistance = value; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
    }

    /// <summary>The message box of the editors; its buttons read their captions from the active Localizer.</summary>
    public static class XtraMessageBox
    {
        public static bool AllowCustomLookAndFeel { get; set; }
        public static DialogResult Show(string text) => Show((IWin32Window)null, text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None);
        public static DialogResult Show(string text, string caption) => Show((IWin32Window)null, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => Show((IWin32Window)null, text, caption, buttons, MessageBoxIcon.None);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => Show((IWin32Window)null, text, caption, buttons, icon);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => Show((IWin32Window)null, text, caption, buttons, icon, defaultButton);
        public static DialogResult Show(IWin32Window owner, string text) => Show(owner, text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None);
        public static DialogResult Show(IWin32Window owner, string text, string caption) => Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons) => Show(owner, text, caption, buttons, MessageBoxIcon.None);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => Show(owner, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            var results = buttons == MessageBoxButtons.OK ? new[] { DialogResult.OK }
                : buttons == MessageBoxButtons.OKCancel ? new[] { DialogResult.OK, DialogResult.Cancel }
                : buttons == MessageBoxButtons.YesNo ? new[] { DialogResult.Yes, DialogResult.No }
                : buttons == MessageBoxButtons.YesNoCancel ? new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }
                : buttons == MessageBoxButtons.RetryCancel ? new[] { DialogResult.Retry, DialogResult.Cancel }
                : new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
            using (var form = new XtraForm { Text = caption ?? string.Empty, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Padding = new Padding(12) })
            {
                var layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Dock = DockStyle.Fill };
                if (icon != MessageBoxIcon.None)
                    layout.Controls.Add(new PictureBox { Image = IconOf(icon).ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize }, 0, 0);
                layout.Controls.Add(new Label { Text = text ?? string.Empty, AutoSize = true, MaximumSize = new Size(600, 0), Margin = new Padding(8) }, 1, 0);
                var buttonPanel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
                foreach (var result in results.Reverse())
                {
                    var button = new SimpleButton { Text = Localizer.Active.GetLocalizedString(CaptionOf(result)), DialogResult = result };
                    buttonPanel.Controls.Add(button);
                    if (result == DialogResult.Cancel || (results.Length == 1)) form.CancelButton = button;
                }
                int defaultIndex = Math.Min((int)defaultButton >> 8, results.Length - 1);
                form.AcceptButton = (IButtonControl)buttonPanel.Controls[results.Length - 1 - defaultIndex];
                layout.Controls.Add(buttonPanel, 0, 1);
                layout.SetColumnSpan(buttonPanel, 2);
                form.Controls.Add(layout);
                return owner == null ? form.ShowDialog() : form.ShowDialog(owner);
            }
        }
        static Icon IconOf(MessageBoxIcon icon) => icon == MessageBoxIcon.Error ? SystemIcons.Error : icon == MessageBoxIcon.Warning ? SystemIcons.Warning : icon == MessageBoxIcon.Question ? SystemIcons.Question : SystemIcons.Information;
        static StringId CaptionOf(DialogResult result)
        {
            switch (result)
            {
                case DialogResult.Cancel: return StringId.XtraMessageBoxCancelButtonText;
                case DialogResult.Yes: return StringId.XtraMessageBoxYesButtonText;
                case DialogResult.No: return StringId.XtraMessageBoxNoButtonText;
                case DialogResult.Abort: return StringId.XtraMessageBoxAbortButtonText;
                case DialogResult.Retry: return StringId.XtraMessageBoxRetryButtonText;
                case DialogResult.Ignore: return StringId.XtraMessageBoxIgnoreButtonText;
                default: return StringId.XtraMessageBoxOkButtonText;
            }
        }
    }

    /// <summary>What every editor offers: EditValue with its change events, and Properties.</summary>
    public interface IEditValue
    {
        object EditValue { get; set; }
    }

    internal sealed class EditValueHelper
    {
        /// <summary>
        /// Only Cancel is read back from the handler, so a NewValue replaced in EditValueChanging
        /// is ignored here; DevExpress editors take the replaced NewValue as the new value.
        /// </summary>
        public static bool Changing(ChangingEventHandler handler, object sender, object oldValue, object newValue)
        {
            if (handler == null) return true;
            var args = new ChangingEventArgs(oldValue, newValue);
            handler(sender, args);
            return !args.Cancel;
        }
    }

    public class TextEdit : TextBox, IEditValue
    {
        RepositoryItemTextEdit _properties;
        string _lastText = string.Empty;
        bool _reverting;
        public TextEdit() { _properties = CreateProperties(); _properties.Attach(this); }
        protected virtual RepositoryItemTextEdit CreateProperties() => new RepositoryItemTextEdit();
        public RepositoryItemTextEdit Properties => _properties;
        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        /// <summary>
        /// DevExpress keeps the object given to EditValue, so an int stays an int until the user
        /// types. This stub turns it into display text, so reading it back gives a string, or null
        /// while the box is empty and no value was set.
        /// </summary>
        public virtual object EditValue { get => Text.Length == 0 && _nullValue ? null : (object)Text; set { _nullValue = value == null || value is DBNull; Text = Properties.DisplayFormat.GetDisplayText(_nullValue ? null : value); } }
        bool _nullValue = true;
        public UserLookAndFeel LookAndFeel => Properties.LookAndFeel;
        public string ToolTip { get => _toolTip; set { _toolTip = value; ToolTipController.DefaultController.SetToolTip(this, value); } }
        string _toolTip;
        public bool IsModified { get => Modified; set => Modified = value; }
        public void DoValidate() => OnValidating(new CancelEventArgs());
        protected override void OnTextChanged(EventArgs e)
        {
            if (_reverting) return;
            if (!EditValueHelper.Changing(EditValueChanging, this, _lastText, Text)) { _reverting = true; Text = _lastText; _reverting = false; return; }
            if (Text.Length > 0) _nullValue = false;
            _lastText = Text;
            base.OnTextChanged(e);
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            Properties.RaiseEditValueChanged(this);
        }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit() { Multiline = true; ScrollBars = ScrollBars.Vertical; AcceptsReturn = true; }
        public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;
        protected override RepositoryItemTextEdit CreateProperties() => new RepositoryItemMemoEdit();
    }

    /// <summary>A text box with buttons docked at its edge; ButtonClick tells which one was clicked.</summary>
    public class ButtonEdit : TextEdit
    {
        /// <summary>
        /// Every button goes into one panel docked on the right and shows its Kind as a text glyph.
        /// DevExpress places buttons with IsLeft set at the left edge and paints its own button
        /// images.
        /// </summary>
        readonly FlowLayoutPanel _buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false, Margin = Padding.Empty, Padding = Padding.Empty };
        public ButtonEdit() { Controls.Add(_buttonPanel); Properties.Buttons.CollectionChanged += (s, e) => LayoutButtons(); LayoutButtons(); }
        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;
        protected override RepositoryItemTextEdit CreateProperties() => new RepositoryItemButtonEdit();
        public event ButtonPressedEventHandler ButtonClick { add => Properties.ButtonClick += value; remove => Properties.ButtonClick -= value; }
        public event ButtonPressedEventHandler ButtonPressed { add => Properties.ButtonPressed += value; remove => Properties.ButtonPressed -= value; }
        public void PerformClick(EditorButton button) { Properties.RaiseButtonPressed(this, button); Properties.RaiseButtonClick(this, button); }
        void LayoutButtons()
        {
            _buttonPanel.Controls.Clear();
            foreach (EditorButton editorButton in Properties.Buttons)
            {
                if (!editorButton.Visible) continue;
                var button = new Button { Text = editorButton.DisplayText, Image = editorButton.ImageOptions.Image, Enabled = editorButton.Enabled, Width = editorButton.Width > 0 ? editorButton.Width : 20, Height = Math.Max(ClientSize.Height, 16), Margin = Padding.Empty, FlatStyle = FlatStyle.Flat, TabStop = false, Cursor = Cursors.Default };
                button.FlatAppearance.BorderSize = 0;
                var current = editorButton;
                button.MouseDown += (s, e) => Properties.RaiseButtonPressed(this, current);
                button.Click += (s, e) => Properties.RaiseButtonClick(this, current);
                if (!string.IsNullOrEmpty(current.ToolTip)) ToolTipController.DefaultController.SetToolTip(button, current.ToolTip);
                _buttonPanel.Controls.Add(button);
            }
            // The panel shows whenever it holds at least one button, and the text part stays
            // visible with HideTextEditor; DevExpress hides the text part in that mode and leaves
            // only the buttons.
            _buttonPanel.Visible = _buttonPanel.Controls.Count > 0 && Properties.TextEditStyle != TextEditStyles.HideTextEditor || _buttonPanel.Controls.Count > 0;
        }
        protected override void OnResize(EventArgs e) { base.OnResize(e); foreach (Control c in _buttonPanel.Controls) c.Height = Math.Max(ClientSize.Height, 16); }
    }

    public class ComboBoxEdit : ComboBox, IEditValue
    {
        RepositoryItemComboBox _properties;
        object _lastValue;
        public ComboBoxEdit() { _properties = CreateProperties(); _properties.Attach(this); }
        protected virtual RepositoryItemComboBox CreateProperties() => new RepositoryItemComboBox();
        public RepositoryItemComboBox Properties => _properties;
        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public UserLookAndFeel LookAndFeel => Properties.LookAndFeel;
        public virtual object EditValue
        {
            get => SelectedIndex >= 0 ? SelectedItem : (DropDownStyle == ComboBoxStyle.DropDownList || Text.Length == 0 ? _lastValue : Text);
            set { int index = value == null ? -1 : Items.IndexOf(value); if (index >= 0) SelectedIndex = index; else { SelectedIndex = -1; _lastValue = value; if (DropDownStyle != ComboBoxStyle.DropDownList) Text = value?.ToString() ?? string.Empty; OnEditValueChanged(); } }
        }
        public string ToolTip { get => _toolTip; set { _toolTip = value; ToolTipController.DefaultController.SetToolTip(this, value); } }
        string _toolTip;
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            var newValue = SelectedIndex >= 0 ? SelectedItem : null;
            if (!Equals(newValue, _lastValue) && !EditValueHelper.Changing(EditValueChanging, this, _lastValue, newValue)) { SelectedIndex = _lastValue == null ? -1 : Items.IndexOf(_lastValue); return; }
            _lastValue = newValue;
            base.OnSelectedIndexChanged(e);
            OnEditValueChanged();
        }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); if (SelectedIndex < 0 && DropDownStyle != ComboBoxStyle.DropDownList && Focused) OnEditValueChanged(); }
        protected void OnEditValueChanged() { EditValueChanged?.Invoke(this, EventArgs.Empty); Properties.RaiseEditValueChanged(this); }
        public event ButtonPressedEventHandler ButtonClick { add => Properties.ButtonClick += value; remove => Properties.ButtonClick -= value; }
        public void ShowPopup() => DroppedDown = true;
        public void ClosePopup() => DroppedDown = false;
    }

    public class ImageComboBoxEdit : ComboBoxEdit { }

    /// <summary>A combo box over Properties.DataSource: shows DisplayMember, EditValue is ValueMember.</summary>
    public class LookUpEdit : ComboBox, IEditValue
    {
        public LookUpEdit() { DropDownStyle = ComboBoxStyle.DropDownList; Properties.Attach(this); }
        public RepositoryItemLookUpEdit Properties { get; } = new RepositoryItemLookUpEdit();
        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        object _pending;
        public object EditValue
        {
            get => SelectedIndex >= 0 ? (string.IsNullOrEmpty(ValueMember) ? SelectedItem : SelectedValue) : _pending;
            set { _pending = value; if (value == null || value is DBNull) SelectedIndex = -1; else if (string.IsNullOrEmpty(ValueMember)) SelectedItem = value; else SelectedValue = value; }
        }
        public object GetSelectedDataRow() => SelectedIndex >= 0 ? (SelectedItem is DataRowView view ? view : SelectedItem) : null;
        public UserLookAndFeel LookAndFeel => Properties.LookAndFeel;
        protected override void OnSelectedIndexChanged(EventArgs e) { _pending = null; base.OnSelectedIndexChanged(e); EditValueChanged?.Invoke(this, EventArgs.Empty); Properties.RaiseEditValueChanged(this); }
        internal void Rebind()
        {
            var value = EditValue;
            DisplayMember = Properties.DisplayMember ?? string.Empty;
            ValueMember = Properties.ValueMember ?? string.Empty;
            DataSource = Properties.DataSource;
            if (value != null) EditValue = value;
        }
    }

    /// <summary>
    /// GridLookUpEdit and SearchLookUpEdit are the plain LookUpEdit combo box here, with no grid
    /// popup or search box as in DevExpress.
    /// </summary>
    public class GridLookUpEdit : LookUpEdit { }
    public class SearchLookUpEdit : LookUpEdit { }

    /// <summary>A drop-down list whose items are checked in a popup list; EditValue joins the checked values.</summary>
    public class CheckedComboBoxEdit : ComboBox, IEditValue
    {
        public CheckedComboBoxEdit() { DropDownStyle = ComboBoxStyle.DropDownList; Properties.Attach(this); Properties.Items.CollectionChanged += (s, e) => ShowText(); }
        public RepositoryItemCheckedComboBoxEdit Properties { get; } = new RepositoryItemCheckedComboBoxEdit();
        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public UserLookAndFeel LookAndFeel => Properties.LookAndFeel;
        public object EditValue
        {
            get => string.Join(Properties.SeparatorChar + " ", Properties.Items.Cast<CheckedListBoxItem>().Where(i => i.CheckState == System.Windows.Forms.CheckState.Checked).Select(i => i.Value));
            set
            {
                var values = (value?.ToString() ?? string.Empty).Split(Properties.SeparatorChar).Select(v => v.Trim()).ToList();
                foreach (CheckedListBoxItem item in Properties.Items) item.CheckState = values.Contains(item.Value?.ToString()) ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
                ShowText();
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public void CheckAll() { foreach (CheckedListBoxItem item in Properties.Items) item.CheckState = System.Windows.Forms.CheckState.Checked; ShowText(); EditValueChanged?.Invoke(this, EventArgs.Empty); }
        public void SetEditValue(object value) => EditValue = value;
        void ShowText()
        {
            var text = string.Join(Properties.SeparatorChar + " ", Properties.Items.Cast<CheckedListBoxItem>().Where(i => i.CheckState == System.Windows.Forms.CheckState.Checked).Select(i => i.ToString()));
            Items.Clear();
            if (text.Length > 0) { Items.Add(text); SelectedIndex = 0; }
        }
        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            BeginInvoke(new Action(() =>
            {
                DroppedDown = false;
                // The popup lists only the items, without the Select All entry that DevExpress
                // shows at the top of this list by default.
                var list = new CheckedListBox { CheckOnClick = true, BorderStyle = System.Windows.Forms.BorderStyle.None, Width = Width, Height = Math.Min(200, Math.Max(1, Properties.Items.Count) * ItemHeight + 8) };
                foreach (CheckedListBoxItem item in Properties.Items) list.Items.Add(item, item.CheckState);
                var oldValue = EditValue;
                var popup = new ToolStripDropDown { Padding = Padding.Empty };
                popup.Items.Add(new ToolStripControlHost(list) { Padding = Padding.Empty, Margin = Padding.Empty, AutoSize = false, Size = list.Size });
                popup.Closed += (s, a) =>
                {
                    for (int i = 0; i < list.Items.Count; i++) ((CheckedListBoxItem)list.Items[i]).CheckState = list.GetItemCheckState(i);
                    var newValue = EditValue;
                    if (!Equals(oldValue, newValue) && !EditValueHelper.Changing(EditValueChanging, this, oldValue, newValue)) { EditValue = oldValue; return; }
                    ShowText();
                    if (!Equals(oldValue, newValue)) EditValueChanged?.Invoke(this, EventArgs.Empty);
                };
                popup.Show(this, new Point(0, Height));
            }));
        }
    }

    public class CheckEdit : CheckBox, IEditValue
    {
        public CheckEdit() { Properties.Attach(this); }
        public RepositoryItemCheckEdit Properties { get; } = new RepositoryItemCheckEdit();
        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public UserLookAndFeel LookAndFeel => Properties.LookAndFeel;
        public object EditValue
        {
            get => CheckState == System.Windows.Forms.CheckState.Indeterminate ? null : (object)Checked;
            set { if (value == null || value is DBNull) CheckState = Properties.AllowGrayed ? System.Windows.Forms.CheckState.Indeterminate : System.Windows.Forms.CheckState.Unchecked; else Checked = Convert.ToBoolean(value); }
        }
        public bool AutoSizeInLayoutControl { get; set; }
        public string ToolTip { get => _toolTip; set { _toolTip = value; ToolTipController.DefaultController.SetToolTip(this, value); } }
        string _toolTip;
        bool _reverting;
        protected override void OnCheckStateChanged(EventArgs e)
        {
            if (_reverting) return;
            var old = CheckState == System.Windows.Forms.CheckState.Checked ? (object)false : true;
            if (!EditValueHelper.Changing(EditValueChanging, this, old, EditValue)) { _reverting = true; Checked = !Checked; _reverting = false; return; }
            base.OnCheckStateChanged(e);
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            Properties.RaiseEditValueChanged(this);
        }
    }

    public class DateEdit : DateTimePicker, IEditValue
    {
        bool _isNull;
        public DateEdit() { Properties.Attach(this); Format = DateTimePickerFormat.Short; }
        public RepositoryItemDateEdit Properties { get; } = new RepositoryItemDateEdit();
        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public UserLookAndFeel LookAndFeel => Properties.LookAndFeel;
        public DateTime DateTime { get => Value; set { _isNull = false; Value = value < MinDate ? MinDate : value > MaxDate ? MaxDate : value; } }
        public virtual object EditValue
        {
            get => _isNull ? null : (object)Value;
            // A null EditValue only sets the flag, so the picker keeps showing its last date;
            // DevExpress DateEdit shows empty text (its NullText) for null.
            set { if (value == null || value is DBNull) { _isNull = true; EditValueChanged?.Invoke(this, EventArgs.Empty); } else DateTime = value is DateTime d ? d : Convert.ToDateTime(value); }
        }
        protected override void OnValueChanged(EventArgs e) { _isNull = false; base.OnValueChanged(e); EditValueChanged?.Invoke(this, EventArgs.Empty); Properties.RaiseEditValueChanged(this); }
    }

    public class TimeEdit : DateEdit
    {
        public TimeEdit() { Format = DateTimePickerFormat.Time; ShowUpDown = true; }
        public TimeSpan Time { get => DateTime.TimeOfDay; set => DateTime = DateTime.Date + value; }
    }

    public class SpinEdit : NumericUpDown, IEditValue
    {
        public SpinEdit() { Properties.Attach(this); Maximum = decimal.MaxValue; Minimum = decimal.MinValue; }
        public RepositoryItemSpinEdit Properties { get; } = new RepositoryItemSpinEdit();
        public event EventHandler EditValueChanged;
        public object EditValue { get => Value; set => Value = value == null || value is DBNull ? 0 : Convert.ToDecimal(value); }
        protected override void OnValueChanged(EventArgs e) { base.OnValueChanged(e); EditValueChanged?.Invoke(this, EventArgs.Empty); Properties.RaiseEditValueChanged(this); }
    }

    public class TrackBarControl : TrackBar, IEditValue
    {
        public TrackBarControl() { Properties.Attach(this); }
        public RepositoryItemTrackBar Properties { get; } = new RepositoryItemTrackBar();
        public event EventHandler EditValueChanged;
        public object EditValue { get => Value; set => Value = Math.Max(Minimum, Math.Min(Maximum, Convert.ToInt32(value))); }
        protected override void OnValueChanged(EventArgs e) { base.OnValueChanged(e); EditValueChanged?.Invoke(this, EventArgs.Empty); }
    }

    public class ProgressBarControl : ProgressBar, IEditValue
    {
        public ProgressBarControl() { Properties.Attach(this); }
        public RepositoryItemProgressBar Properties { get; } = new RepositoryItemProgressBar();
        public int Position { get => Value; set => Value = Math.Max(Minimum, Math.Min(Maximum, value)); }
        public object EditValue { get => Value; set => Position = Convert.ToInt32(value); }
        public void Increment() => PerformStep();
    }

    public class MarqueeProgressBarControl : ProgressBarControl { public MarqueeProgressBarControl() { Style = ProgressBarStyle.Marquee; } }

    public class PictureEdit : PictureBox, IEditValue
    {
        public PictureEdit() { Properties.Attach(this); SizeMode = PictureBoxSizeMode.Zoom; }
        public RepositoryItemPictureEdit Properties { get; } = new RepositoryItemPictureEdit();
        /// <summary>
        /// Only an Image is kept, so any other value, such as a byte array of image data, clears
        /// the picture; DevExpress PictureEdit also loads a picture from a byte array.
        /// </summary>
        public object EditValue { get => Image; set => Image = value as Image; }
    }

    public class HyperLinkEdit : LinkLabel, IEditValue
    {
        public HyperLinkEdit() { Properties.Attach(this); }
        public RepositoryItemHyperLinkEdit Properties { get; } = new RepositoryItemHyperLinkEdit();
        public object EditValue { get => Text; set => Text = value?.ToString() ?? string.Empty; }
        public event OpenLinkEventHandler OpenLink;
        protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);
            var args = new OpenLinkEventArgs(EditValue);
            OpenLink?.Invoke(this, args);
            if (!args.Handled && !string.IsNullOrEmpty(Text)) System.Diagnostics.Process.Start(Text);
        }
    }

    /// <summary>Radio buttons for Properties.Items; EditValue is the value of the checked one.</summary>
    public class RadioGroup : FlowLayoutPanel, IEditValue
    {
        int _selectedIndex = -1;
        public RadioGroup() { Properties.Items.CollectionChanged += (s, e) => Rebuild(); }
        public RepositoryItemRadioGroup Properties { get; } = new RepositoryItemRadioGroup();
        public event EventHandler EditValueChanged;
        public event EventHandler SelectedIndexChanged;
        public int SelectedIndex
        {
            get => _selectedIndex;
            set { if (_selectedIndex == value) return; _selectedIndex = value; for (int i = 0; i < Controls.Count; i++) ((RadioButton)Controls[i]).Checked = i == value; SelectedIndexChanged?.Invoke(this, EventArgs.Empty); EditValueChanged?.Invoke(this, EventArgs.Empty); }
        }
        public object EditValue { get => _selectedIndex >= 0 ? Properties.Items[_selectedIndex].Value : null; set => SelectedIndex = Properties.Items.FindIndex(i => Equals(i.Value, value)); }
        void Rebuild()
        {
            Controls.Clear();
            for (int i = 0; i < Properties.Items.Count; i++)
            {
                int index = i;
                var radio = new RadioButton { Text = Properties.Items[i].Description, AutoSize = true, Checked = i == _selectedIndex };
                radio.CheckedChanged += (s, e) => { if (radio.Checked) SelectedIndex = index; };
                Controls.Add(radio);
            }
        }
    }

    public class ListBoxControl : ListBox, ISupportInitialize
    {
        public ListBoxControl() { Appearance.Bind(this); }
        public void BeginInit() { }
        public void EndInit() { }
        public int ItemCount => Items.Count;
        /// <summary>An index outside the items clears the selection instead of throwing (e.g. index 0 of an empty list).</summary>
        public override int SelectedIndex { get => base.SelectedIndex; set => base.SelectedIndex = value >= -1 && value < Items.Count ? value : -1; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public bool HotTrackItems { get; set; }
        public new SortOrder SortOrder { get => _sortOrder; set { _sortOrder = value; Sorted = value != SortOrder.None; } }
        SortOrder _sortOrder;
        public int IndexFromPoint(Point p, bool _) => IndexFromPoint(p);
        public object GetItem(int index) => Items[index];
        public string GetItemText(int index) => GetItemText(Items[index]);
        public new ListBoxItemCollection Items => (ListBoxItemCollection)base.Items;
        protected override ObjectCollection CreateItemCollection() => new ListBoxItemCollection(this);
    }

    /// <summary>The items of a ListBoxControl; BeginUpdate/EndUpdate hold the redrawing of the list while it is refilled.</summary>
    public class ListBoxItemCollection : ListBox.ObjectCollection
    {
        readonly ListBox _owner;
        public ListBoxItemCollection(ListBox owner) : base(owner) { _owner = owner; }
        public void BeginUpdate() => _owner.BeginUpdate();
        public void EndUpdate() => _owner.EndUpdate();
    }

    public class ImageListBoxControl : ListBoxControl { }

    /// <summary>A checked list of CheckedListBoxItem (value, description, check state). ItemCheck follows the change.</summary>
    public class CheckedListBoxControl : CheckedListBox, ISupportInitialize
    {
        SelectionMode _selectionMode = SelectionMode.One;
        public void BeginInit() { }
        public void EndInit() { }
        bool _syncing;
        public CheckedListBoxControl()
        {
            Items = new CheckedListBoxItemCollection(this);
            base.ItemCheck += (s, e) =>
            {
                if (_syncing) return;
                var item = Items[e.Index];
                item.SetState(e.NewValue);
                // ItemCheck is posted with BeginInvoke, so handlers run only after the current
                // message is done, and the control's handle must already exist. DevExpress raises
                // ItemCheck right when the state changes.
                BeginInvoke(new Action(() => ItemCheck?.Invoke(this, new DevExpress.XtraEditors.Controls.ItemCheckEventArgs(e.Index, e.NewValue))));
            };
        }
        public new CheckedListBoxItemCollection Items { get; }
        public int ItemCount => Items.Count;
        public new event DevExpress.XtraEditors.Controls.ItemCheckEventHandler ItemCheck;
        /// <summary>
        /// Only None and One reach the list box, so MultiSimple and MultiExtended give single
        /// selection here, unlike DevExpress, which lets several items be selected. SortOrder below
        /// is only stored and does not sort the items.
        /// </summary>
        public new SelectionMode SelectionMode { get => _selectionMode; set { _selectionMode = value; base.SelectionMode = value == SelectionMode.None ? SelectionMode.None : SelectionMode.One; } }
        public new SortOrder SortOrder { get; set; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public new IList<CheckedListBoxItem> CheckedItems => Items.Cast<CheckedListBoxItem>().Where(i => i.CheckState == System.Windows.Forms.CheckState.Checked).ToList();
        public new IList<int> CheckedIndices => Enumerable.Range(0, Items.Count).Where(i => Items[i].CheckState == System.Windows.Forms.CheckState.Checked).ToList();
        public void CheckAll() { for (int i = 0; i < Items.Count; i++) SetItemChecked(i, true); }
        public void UnCheckAll() { for (int i = 0; i < Items.Count; i++) SetItemChecked(i, false); }
        public object GetItemValue(int index) => Items[index].Value;
        public object GetItem(int index) => Items[index];
        internal object BaseItem(int index) => base.Items[index];
        internal void SyncState(int index, System.Windows.Forms.CheckState state) { _syncing = true; try { SetItemCheckState(index, state); } finally { _syncing = false; } }
        internal ObjectCollection BaseItems => base.Items;
    }

    public class CheckedListBoxItemCollection : IList
    {
        readonly CheckedListBoxControl _owner;
        internal CheckedListBoxItemCollection(CheckedListBoxControl owner) { _owner = owner; }
        public CheckedListBoxItem this[int index] { get => (CheckedListBoxItem)_owner.BaseItems[index]; set => _owner.BaseItems[index] = Wrap(value); }
        object IList.this[int index] { get => this[index]; set => this[index] = (CheckedListBoxItem)Wrap(value); }
        /// <summary>The item that holds the value (or is it); null when none does.</summary>
        public CheckedListBoxItem this[object value] { get { int index = IndexOf(value); return index >= 0 ? this[index] : null; } }
        public int Count => _owner.BaseItems.Count;
        CheckedListBoxItem Wrap(object value)
        {
            var item = value as CheckedListBoxItem ?? new CheckedListBoxItem(value);
            item.Owner = _owner;
            return item;
        }
        public int Add(object value) { var item = Wrap(value); int index = _owner.BaseItems.Add(item); _owner.SyncState(index, item.CheckState); return index; }
        public int Add(object value, bool isChecked) => Add(new CheckedListBoxItem(value, isChecked));
        public int Add(object value, string description) => Add(new CheckedListBoxItem(value, description));
        public int Add(object value, System.Windows.Forms.CheckState state, bool enabled) => Add(new CheckedListBoxItem(value, state) { Enabled = enabled });
        public void AddRange(object[] items) { _owner.BeginUpdate(); foreach (var item in items) Add(item); _owner.EndUpdate(); }
        public void Insert(int index, object value) { var item = Wrap(value); _owner.BaseItems.Insert(index, item); _owner.SyncState(index, item.CheckState); }
        public void Remove(object value) { int index = IndexOf(value); if (index >= 0) RemoveAt(index); }
        public void RemoveAt(int index) => _owner.BaseItems.RemoveAt(index);
        public void Clear() => _owner.BaseItems.Clear();
        public bool Contains(object value) => IndexOf(value) >= 0;
        public int IndexOf(object value) { for (int i = 0; i < Count; i++) if (ReferenceEquals(this[i], value) || Equals(this[i].Value, value)) return i; return -1; }
        public void BeginUpdate() => _owner.BeginUpdate();
        public void EndUpdate() => _owner.EndUpdate();
        public bool IsReadOnly => false;
        public bool IsFixedSize => false;
        public object SyncRoot => this;
        public bool IsSynchronized => false;
        public void CopyTo(Array array, int index) { for (int i = 0; i < Count; i++) array.SetValue(this[i], index + i); }
        public IEnumerator GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
    }

    public class LabelControlAppearanceObject : AppearanceObject { }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Ellipsis, Delete, OK, Plus, Minus, Redo, Undo, Down, Up, Left, Right, SpinUp, SpinDown, SpinLeft, SpinRight, Combo, Close, Glyph, Separator, Clear, Search, DropDown }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
    public enum BorderStyles { Default, NoBorder, Flat, HotFlat, UltraFlat, Simple, Style3D, Office2003 }
    public enum CheckStyles { Standard, Radio, UserDefined, Style1, Style2 }
    public enum PictureSizeMode { Clip, Stretch, Zoom, StretchHorizontal, StretchVertical, Squeeze }
    public enum BestFitMode { None, BestFit, BestFitResizePopup }
    public enum SearchMode { OnlyInPopup, AutoComplete, AutoFilter, AutoSearch }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);
    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; }
    }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);
    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; }
        public object NewValue { get; set; }
    }

    public delegate void ItemCheckEventHandler(object sender, ItemCheckEventArgs e);
    public class ItemCheckEventArgs : EventArgs
    {
        public ItemCheckEventArgs(int index, System.Windows.Forms.CheckState state) { Index = index; State = state; }
        public int Index { get; }
        public System.Windows.Forms.CheckState State { get; }
    }

    public delegate void OpenLinkEventHandler(object sender, OpenLinkEventArgs e);
    public class OpenLinkEventArgs : EventArgs
    {
        public OpenLinkEventArgs(object editValue) { EditValue = editValue; }
        public object EditValue { get; set; }
        public bool Handled { get; set; }
    }

    public class EditorButtonImageOptions
    {
        public Image Image { get; set; }
        public int ImageIndex { get; set; } = -1;
        public object ImageList { get; set; }
        public DevExpress.XtraEditors.ImageLocation Location { get; set; }
    }

    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        /// <summary>
        /// Only the first appearance is copied. appearanceHovered, appearancePressed,
        /// appearanceDisabled, superTip and toolTipAnchor are ignored, whereas DevExpress keeps
        /// them all on the button.
        /// </summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, EditorButtonImageOptions imageOptions, KeyShortcut shortcut, AppearanceObject appearance, AppearanceObject appearanceHovered, AppearanceObject appearancePressed, AppearanceObject appearanceDisabled, string toolTip, object tag, object superTip, ToolTipAnchor toolTipAnchor)
        {
            Kind = kind; Caption = caption; Width = width; Enabled = enabled; Visible = visible; IsLeft = isLeft;
            ImageOptions = imageOptions ?? new EditorButtonImageOptions(); Shortcut = shortcut; ToolTip = toolTip; Tag = tag;
            if (appearance != null) Appearance.Assign(appearance);
        }
        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; } = string.Empty;
        public int Width { get; set; } = -1;
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool IsLeft { get; set; }
        public object Tag { get; set; }
        public string ToolTip { get; set; }
        public KeyShortcut Shortcut { get; set; } = KeyShortcut.Empty;
        public EditorButtonImageOptions ImageOptions { get; set; } = new EditorButtonImageOptions();
        public Image Image { get => ImageOptions.Image; set => ImageOptions.Image = value; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public int Index { get; internal set; }
        internal string DisplayText
        {
            get
            {
                if (!string.IsNullOrEmpty(Caption) || Kind == ButtonPredefines.Glyph) return Caption ?? string.Empty;
                switch (Kind)
                {
                    case ButtonPredefines.Combo: case ButtonPredefines.Down: case ButtonPredefines.DropDown: return "▾";
                    case ButtonPredefines.Delete: case ButtonPredefines.Close: case ButtonPredefines.Clear: return "×";
                    case ButtonPredefines.Plus: return "+";
                    case ButtonPredefines.Minus: return "−";
                    case ButtonPredefines.OK: return "✓";
                    case ButtonPredefines.Right: return "›";
                    case ButtonPredefines.Left: return "‹";
                    case ButtonPredefines.Up: return "▴";
                    default: return "…";
                }
            }
        }
    }

    public class EditorButtonCollection : CollectionBase
    {
        public event EventHandler CollectionChanged;
        public EditorButton this[int index] => (EditorButton)List[index];
        public int Add(EditorButton button) => List.Add(button);
        public void AddRange(EditorButton[] buttons) { foreach (var button in buttons) List.Add(button); }
        public void Insert(int index, EditorButton button) => List.Insert(index, button);
        public void Remove(EditorButton button) => List.Remove(button);
        public int IndexOf(EditorButton button) => List.IndexOf(button);
        protected override void OnInsertComplete(int index, object value) { ((EditorButton)value).Index = index; CollectionChanged?.Invoke(this, EventArgs.Empty); }
        protected override void OnRemoveComplete(int index, object value) => CollectionChanged?.Invoke(this, EventArgs.Empty);
        protected override void OnClearComplete() => CollectionChanged?.Invoke(this, EventArgs.Empty);
    }

    public class ListBoxItem
    {
        public ListBoxItem() { }
        public ListBoxItem(object value) { Value = value; }
        public object Value { get; set; }
        public object Tag { get; set; }
        public override string ToString() => Value?.ToString() ?? string.Empty;
    }

    public class CheckedListBoxItem : ListBoxItem
    {
        System.Windows.Forms.CheckState _state;
        public CheckedListBoxItem() { }
        public CheckedListBoxItem(object value) : base(value) { }
        public CheckedListBoxItem(object value, bool isChecked) : base(value) { _state = isChecked ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked; }
        public CheckedListBoxItem(object value, System.Windows.Forms.CheckState state) : base(value) { _state = state; }
        public CheckedListBoxItem(object value, string description) : base(value) { Description = description; }
        public CheckedListBoxItem(object value, string description, System.Windows.Forms.CheckState state) : base(value) { Description = description; _state = state; }
        public CheckedListBoxItem(object value, string description, System.Windows.Forms.CheckState state, bool enabled) : this(value, description, state) { Enabled = enabled; }
        public string Description { get; set; }
        public bool Enabled { get; set; } = true;
        internal DevExpress.XtraEditors.CheckedListBoxControl Owner;
        internal void SetState(System.Windows.Forms.CheckState state) => _state = state;
        public System.Windows.Forms.CheckState CheckState
        {
            get => _state;
            set { _state = value; if (Owner != null) { int index = Owner.Items.IndexOf(this); if (index >= 0) Owner.SyncState(index, value); } }
        }
        public override string ToString() => !string.IsNullOrEmpty(Description) ? Description : base.ToString();
    }

    public class ComboBoxItem
    {
        public ComboBoxItem(object value) { Value = value; }
        public object Value { get; set; }
        public override string ToString() => Value?.ToString() ?? string.Empty;
    }

    public class ImageComboBoxItem : ComboBoxItem
    {
        public ImageComboBoxItem(string description, object value, int imageIndex) : base(value) { Description = description; ImageIndex = imageIndex; }
        public ImageComboBoxItem(string description, object value) : this(description, value, -1) { }
        public string Description { get; set; }
        public int ImageIndex { get; set; }
        public override string ToString() => Description ?? base.ToString();
    }

    public class RadioGroupItem
    {
        public RadioGroupItem() { }
        public RadioGroupItem(object value, string description) { Value = value; Description = description; }
        public object Value { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; } = true;
    }

    public class RadioGroupItemCollection : List<RadioGroupItem>
    {
        public event EventHandler CollectionChanged;
        public new void Add(RadioGroupItem item) { base.Add(item); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        public new void AddRange(IEnumerable<RadioGroupItem> items) { base.AddRange(items); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        public new void Clear() { base.Clear(); CollectionChanged?.Invoke(this, EventArgs.Empty); }
    }

    public class LookUpColumnInfo
    {
        public LookUpColumnInfo() { }
        public LookUpColumnInfo(string fieldName) { FieldName = fieldName; }
        public LookUpColumnInfo(string fieldName, string caption) { FieldName = fieldName; Caption = caption; }
        public LookUpColumnInfo(string fieldName, string caption, int width) : this(fieldName, caption) { Width = width; }
        public LookUpColumnInfo(string fieldName, int width) : this(fieldName) { Width = width; }
        /// <summary>
        /// formatType, formatString and alignment are dropped here, and so are sortOrder and
        /// allowSort in the longer overloads; DevExpress applies them to the column in the lookup
        /// popup.
        /// </summary>
        public LookUpColumnInfo(string fieldName, string caption, int width, FormatType formatType, string formatString, bool visible, HorzAlignment alignment) : this(fieldName, caption, width) { Visible = visible; }
        public LookUpColumnInfo(string fieldName, string caption, int width, FormatType formatType, string formatString, bool visible, HorzAlignment alignment, DevExpress.Data.ColumnSortOrder sortOrder) : this(fieldName, caption, width, formatType, formatString, visible, alignment) { }
        public LookUpColumnInfo(string fieldName, string caption, int width, FormatType formatType, string formatString, bool visible, HorzAlignment alignment, DevExpress.Data.ColumnSortOrder sortOrder, DefaultBoolean allowSort) : this(fieldName, caption, width, formatType, formatString, visible, alignment) { }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public int Width { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class LookUpColumnInfoCollection : List<LookUpColumnInfo>
    {
        public LookUpColumnInfo this[string fieldName] => Find(c => c.FieldName == fieldName);
    }

    /// <summary>The items of a combo box: its own list when the editor is there, else a list of their own (grid cells).</summary>
    public class ComboBoxItemCollection : IList
    {
        IList _items = new ArrayList();
        internal event EventHandler CollectionChanged;
        internal void Attach(ComboBox owner) { foreach (var item in _items) owner.Items.Add(item); _items = owner.Items; }
        public object this[int index] { get => _items[index]; set { _items[index] = value; CollectionChanged?.Invoke(this, EventArgs.Empty); } }
        public int Count => _items.Count;
        public int Add(object item) { int index = _items.Add(item); CollectionChanged?.Invoke(this, EventArgs.Empty); return index; }
        public void AddRange(object[] items) { foreach (var item in items) _items.Add(item); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        public void AddRange(ICollection items) { foreach (var item in items) _items.Add(item); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        public void Insert(int index, object item) { _items.Insert(index, item); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        public void Remove(object item) { _items.Remove(item); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        public void RemoveAt(int index) { _items.RemoveAt(index); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        public void Clear() { _items.Clear(); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        public bool Contains(object item) => _items.Contains(item);
        public int IndexOf(object item) => _items.IndexOf(item);
        /// <summary>
        /// BeginUpdate and EndUpdate do nothing here, so each change made between them still raises
        /// CollectionChanged at once and reaches the bound ComboBox; DevExpress holds the updates
        /// until EndUpdate.
        /// </summary>
        public void BeginUpdate() { }
        public void EndUpdate() { }
        public bool IsReadOnly => false;
        public bool IsFixedSize => false;
        public object SyncRoot => this;
        public bool IsSynchronized => false;
        public void CopyTo(Array array, int index) => _items.CopyTo(array, index);
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class CheckedComboBoxItemCollection : List<CheckedListBoxItem>
    {
        internal event EventHandler CollectionChanged;
        public void Add(object value) { base.Add(value as CheckedListBoxItem ?? new CheckedListBoxItem(value)); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        public void Add(object value, bool isChecked) { base.Add(new CheckedListBoxItem(value, isChecked)); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        public void Add(object value, string description) { base.Add(new CheckedListBoxItem(value, description)); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        public void AddRange(object[] items) { foreach (var item in items) base.Add(item as CheckedListBoxItem ?? new CheckedListBoxItem(item)); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        public new void Clear() { base.Clear(); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        /// <summary>
        /// BeginUpdate does nothing and each Add still raises CollectionChanged, so EndUpdate only
        /// adds one more notice; DevExpress batches the changes made between the two calls.
        /// </summary>
        public void BeginUpdate() { }
        public void EndUpdate() { CollectionChanged?.Invoke(this, EventArgs.Empty); }
    }
}
