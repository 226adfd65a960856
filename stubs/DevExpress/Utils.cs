// Stand-in for the DevExpress WinForms utility types (DevExpress.Utils, DevExpress.Data), written for this project.
// Appearances hold the colours and font a control shows and hand every change on to that control.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum WordWrap { Default, Wrap, NoWrap }
    public enum FormatType { None, Numeric, DateTime, Custom }
    public enum ToolTipAnchor { Default, BoundsCenter, Cursor, Object }
    public enum ToolTipType { Default, Standard, SuperTip, Flyout }
    public enum ToolTipLocation { Default, BottomLeft, BottomCenter, BottomRight, TopLeft, TopCenter, TopRight, LeftTop, LeftCenter, LeftBottom, RightTop, RightCenter, RightBottom }

    public class KeyShortcut
    {
        public static readonly KeyShortcut Empty = new KeyShortcut(Keys.None);
        public KeyShortcut(Keys key) { Key = key; }
        public Keys Key { get; }
        public bool IsExist => Key != Keys.None;
        public override string ToString() => IsExist ? new KeysConverter().ConvertToString(Key) : string.Empty;
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
        public bool UseImage { get; set; }
        public void Reset() { UseBackColor = UseForeColor = UseBorderColor = UseFont = UseTextOptions = UseImage = false; }
    }

    public class TextOptions
    {
        internal Action Changed;
        HorzAlignment _h; VertAlignment _v; WordWrap _w;
        public HorzAlignment HAlignment { get => _h; set { _h = value; Changed?.Invoke(); } }
        public VertAlignment VAlignment { get => _v; set { _v = value; Changed?.Invoke(); } }
        public WordWrap WordWrap { get => _w; set { _w = value; Changed?.Invoke(); } }
        public ContentAlignment ToContentAlignment()
        {
            int col = _h == HorzAlignment.Center ? 1 : _h == HorzAlignment.Far ? 2 : 0;
            int row = _v == VertAlignment.Center ? 1 : _v == VertAlignment.Bottom ? 2 : _v == VertAlignment.Top ? 0 : 1;
            return (ContentAlignment)(1 << (row * 4 + col));
        }
        public void Reset() { _h = HorzAlignment.Default; _v = VertAlignment.Default; _w = WordWrap.Default; }
    }

    /// <summary>Colours, font and text alignment of a control or of a part of it.</summary>
    public class AppearanceObject
    {
        Color _back, _back2, _fore, _border; Font _font;
        public event EventHandler Changed;
        public AppearanceObject() { TextOptions.Changed = OnChanged; }
        public Color BackColor { get => _back; set { _back = value; Options.UseBackColor = !value.IsEmpty; OnChanged(); } }
        public Color BackColor2 { get => _back2; set { _back2 = value; OnChanged(); } }
        public Color ForeColor { get => _fore; set { _fore = value; Options.UseForeColor = !value.IsEmpty; OnChanged(); } }
        public Color BorderColor { get => _border; set { _border = value; Options.UseBorderColor = !value.IsEmpty; OnChanged(); } }
        public Font Font { get => _font; set { _font = value; Options.UseFont = value != null; OnChanged(); } }
        public Image Image { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
        public void Reset() { _back = _back2 = _fore = _border = Color.Empty; _font = null; Options.Reset(); TextOptions.Reset(); OnChanged(); }
        /// <summary>
        /// This stub copies only the four colours, the font and their four Use flags. TextOptions,
        /// Image and the UseTextOptions and UseImage flags keep their old values. DevExpress's
        /// Assign copies the whole appearance.
        /// </summary>
        public void Assign(AppearanceObject source)
        {
            _back = source._back; _back2 = source._back2; _fore = source._fore; _border = source._border; _font = source._font;
            Options.UseBackColor = source.Options.UseBackColor; Options.UseForeColor = source.Options.UseForeColor;
            Options.UseBorderColor = source.Options.UseBorderColor; Options.UseFont = source.Options.UseFont;
            OnChanged();
        }
        protected void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        /// <summary>Shows the set values on a control; unset values give the control its own again.</summary>
        internal void ApplyTo(Control control)
        {
            if (Options.UseBackColor && !_back.IsEmpty) control.BackColor = _back; else control.ResetBackColor();
            if (Options.UseForeColor && !_fore.IsEmpty) control.ForeColor = _fore; else control.ResetForeColor();
            if (Options.UseFont && _font != null) control.Font = _font; else control.ResetFont();
        }
        internal void Bind(Control control) => Changed += (s, e) => ApplyTo(control);

        /// <summary>Draws the text in the bounds with this appearance's font (the control default when unset) and text alignment.</summary>
        public void DrawString(GraphicsCache cache, string text, Rectangle bounds, Brush foreBrush)
        {
            var flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
            var align = TextOptions.HAlignment;
            flags |= align == HorzAlignment.Center ? TextFormatFlags.HorizontalCenter : align == HorzAlignment.Far ? TextFormatFlags.Right : TextFormatFlags.Left;
            var valign = TextOptions.VAlignment;
            flags |= valign == VertAlignment.Top ? TextFormatFlags.Top : valign == VertAlignment.Bottom ? TextFormatFlags.Bottom : TextFormatFlags.VerticalCenter;
            if (TextOptions.WordWrap == WordWrap.Wrap) flags |= TextFormatFlags.WordBreak;
            Color color = foreBrush is SolidBrush solid ? solid.Color : (_fore.IsEmpty ? SystemColors.ControlText : _fore);
            TextRenderer.DrawText(cache.Graphics, text ?? string.Empty, _font ?? Control.DefaultFont, bounds, color, flags);
        }
    }

    /// <summary>The graphics that a custom draw event paints on.</summary>
    public class GraphicsCache
    {
        public GraphicsCache(Graphics graphics) { Graphics = graphics; }
        public Graphics Graphics { get; }
    }

    public class SerializableAppearanceObject : AppearanceObject { }

    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = string.Empty;
        public IFormatProvider Format { get; set; }
        public string GetDisplayText(object value)
        {
            if (value == null) return string.Empty;
            if (FormatType != FormatType.None && !string.IsNullOrEmpty(FormatString) && value is IFormattable f) return f.ToString(FormatString, Format);
            return value.ToString();
        }
    }

    /// <summary>Shows tooltips of the controls it is given, on a WinForms ToolTip.</summary>
    public class ToolTipController : Component
    {
        public static ToolTipController DefaultController { get; } = new ToolTipController();
        readonly ToolTip _toolTip = new ToolTip();
        public ToolTipController() { }
        public ToolTipController(IContainer container) : this() { container?.Add(this); }
        public bool Active { get => _toolTip.Active; set => _toolTip.Active = value; }
        public int InitialDelay { get => _toolTip.InitialDelay; set => _toolTip.InitialDelay = value; }
        public int AutoPopDelay { get => _toolTip.AutoPopDelay; set => _toolTip.AutoPopDelay = value; }
        public int ReshowDelay { get => _toolTip.ReshowDelay; set => _toolTip.ReshowDelay = value; }
        /// <summary>
        /// This stub only stores Rounded, ShowBeak, AllowHtmlText, ToolTipType, ToolTipLocation and
        /// Appearance. Hints are shown by a plain WinForms ToolTip that never reads them, unlike
        /// DevExpress, which draws its own tooltips with these settings.
        /// </summary>
        public bool Rounded { get; set; }
        public bool ShowBeak { get; set; }
        public bool AllowHtmlText { get; set; }
        public ToolTipType ToolTipType { get; set; }
        public ToolTipLocation ToolTipLocation { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public void SetToolTip(Control control, string text) => _toolTip.SetToolTip(control, text);
        public string GetToolTip(Control control) => _toolTip.GetToolTip(control);
        public void ShowHint(string text, Point screenLocation) => _toolTip.Show(text, Form.ActiveForm ?? (IWin32Window)new NativeWindow(), Form.ActiveForm?.PointToClient(screenLocation) ?? screenLocation);
        public void HideHint() { if (Form.ActiveForm != null) _toolTip.Hide(Form.ActiveForm); }
        protected override void Dispose(bool disposing) { if (disposing) _toolTip.Dispose(); base.Dispose(disposing); }
    }

    public class ImageCollection : Component
    {
        public ImageCollection() { }
        public ImageCollection(IContainer container) { container?.Add(this); }
        public ImageList.ImageCollection Images => _list.Images;
        public Size ImageSize { get => _list.ImageSize; set => _list.ImageSize = value; }
        readonly ImageList _list = new ImageList();
        internal ImageList ImageList => _list;
    }
}

namespace DevExpress.Utils.Drawing
{
    public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2, Disabled = 4, Selected = 8 }
}

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}
