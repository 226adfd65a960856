// Stand-in for the DevExpress WinForms editor settings (DevExpress.XtraEditors.Repository), written for this
// project. A RepositoryItem is the Properties object of an editor: what is set on it is set on the editor's
// Windows Forms control; in a grid column (ColumnEdit) it tells the grid how to show and edit the cells.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        protected Control Owner { get; private set; }
        internal virtual void Attach(Control owner)
        {
            Owner = owner;
            Appearance.Changed += (s, e) => Appearance.ApplyTo(owner);
            owner.EnabledChanged += (s, e) => { if (!owner.Enabled && AppearanceDisabled.Options.UseBackColor) AppearanceDisabled.ApplyTo(owner); else Appearance.ApplyTo(owner); };
        }
        protected void Apply<T>(Action<T> action) where T : class { if (Owner is T owner) action(owner); }
        public string Name { get; set; }
        public object Tag { get; set; }
        public bool AutoHeight { get => _autoHeight; set { _autoHeight = value; Apply<TextBox>(t => t.AutoSize = value); } }
        bool _autoHeight = true;
        /// <summary>
        /// ReadOnly disables a ComboBox here, so it is greyed out and cannot take focus, whereas a
        /// read-only DevExpress editor stays enabled and focusable but rejects changes.
        /// </summary>
        public bool ReadOnly { get => _readOnly; set { _readOnly = value; Apply<TextBoxBase>(t => t.ReadOnly = value); Apply<ComboBox>(c => c.Enabled = !value); Apply<CheckBox>(c => c.AutoCheck = !value); } }
        bool _readOnly;
        public bool UseReadOnlyAppearance { get; set; } = true;
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        /// <summary>
        /// AppearanceFocused and AppearanceReadOnly are only stored here. Attach applies just
        /// Appearance and AppearanceDisabled, whereas DevExpress switches to these appearances when
        /// the editor is focused or read-only.
        /// </summary>
        public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();
        public AppearanceObject AppearanceReadOnly { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public BorderStyles BorderStyle { get => _borderStyle; set { _borderStyle = value; Apply<TextBoxBase>(t => t.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle); Apply<ComboBox>(c => c.FlatStyle = value == BorderStyles.Simple || value == BorderStyles.Flat ? FlatStyle.Flat : FlatStyle.Standard); } }
        BorderStyles _borderStyle;
        /// <summary>
        /// DisplayFormat and EditFormat are only stored and never applied to the control's text,
        /// unlike DevExpress, which formats the shown value with them.
        /// </summary>
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();
        public string NullText { get; set; } = string.Empty;
        public DefaultBoolean AllowFocused { get; set; }
        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        internal void RaiseEditValueChanged(object sender) => EditValueChanged?.Invoke(sender, EventArgs.Empty);
        internal bool RaiseEditValueChanging(object sender, object oldValue, object newValue)
        {
            if (EditValueChanging == null) return true;
            var args = new ChangingEventArgs(oldValue, newValue);
            EditValueChanging(sender, args);
            return !args.Cancel;
        }
        /// <summary>
        /// BeginUpdate and EndUpdate do nothing here, so every setter reaches the control at once,
        /// whereas DevExpress collects changes made between them and applies them on EndUpdate.
        /// </summary>
        public void BeginUpdate() { }
        public void EndUpdate() { }
    }

    public class MaskProperties
    {
        public string EditMask { get; set; }
        public DevExpress.XtraEditors.Mask.MaskType MaskType { get; set; }
        public bool UseMaskAsDisplayFormat { get; set; }
        public bool IgnoreMaskBlank { get; set; } = true;
        public bool ShowPlaceHolders { get; set; } = true;
    }

    public class ContextImageOptions
    {
        public Image Image { get; set; }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        /// <summary>
        /// A MaxLength of 0 or less gives the TextBox a limit of 32767 characters here, whereas
        /// DevExpress takes 0 as no limit.
        /// </summary>
        public int MaxLength { get => _maxLength; set { _maxLength = value; Apply<TextBox>(t => t.MaxLength = value <= 0 ? 32767 : value); Apply<ComboBox>(c => c.MaxLength = value); } }
        int _maxLength;
        public char PasswordChar { get => _passwordChar; set { _passwordChar = value; Apply<TextBox>(t => t.PasswordChar = value); } }
        char _passwordChar;
        public bool UseSystemPasswordChar { get => _useSystemPasswordChar; set { _useSystemPasswordChar = value; Apply<TextBox>(t => t.UseSystemPasswordChar = value); } }
        bool _useSystemPasswordChar;
        public CharacterCasing CharacterCasing { get => _casing; set { _casing = value; Apply<TextBox>(t => t.CharacterCasing = value); } }
        CharacterCasing _casing;
        /// <summary>
        /// The mask settings are only stored here, and no input mask is applied to the control,
        /// whereas DevExpress enforces the mask while the user types.
        /// </summary>
        public MaskProperties Mask { get; } = new MaskProperties();
        public ContextImageOptions ContextImageOptions { get; } = new ContextImageOptions();
        public Image ContextImage { get => ContextImageOptions.Image; set => ContextImageOptions.Image = value; }
        public bool ValidateOnEnterKey { get; set; }
        public DefaultBoolean AllowNullInput { get; set; }
        public HorzAlignment HAlignment { get; set; }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        public ScrollBars ScrollBars { get => _scrollBars; set { _scrollBars = value; Apply<TextBox>(t => t.ScrollBars = value); } }
        ScrollBars _scrollBars = ScrollBars.Vertical;
        public bool WordWrap { get => _wordWrap; set { _wordWrap = value; Apply<TextBox>(t => t.WordWrap = value); } }
        bool _wordWrap = true;
        public bool AcceptsTab { get => _acceptsTab; set { _acceptsTab = value; Apply<TextBox>(t => t.AcceptsTab = value); } }
        bool _acceptsTab;
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public RepositoryItemButtonEdit() { Buttons.Add(new EditorButton()); }
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle
        {
            get => _textEditStyle;
            set { _textEditStyle = value; Apply<TextBox>(t => t.ReadOnly = value != TextEditStyles.Standard || ReadOnly); Apply<ComboBox>(c => c.DropDownStyle = value == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList); }
        }
        TextEditStyles _textEditStyle;
        public event ButtonPressedEventHandler ButtonClick;
        public event ButtonPressedEventHandler ButtonPressed;
        internal void RaiseButtonClick(object sender, EditorButton button) => ButtonClick?.Invoke(sender, new ButtonPressedEventArgs(button));
        internal void RaiseButtonPressed(object sender, EditorButton button) => ButtonPressed?.Invoke(sender, new ButtonPressedEventArgs(button));
        public void PerformClick(object sender, EditorButton button) => RaiseButtonClick(sender, button);
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        public RepositoryItemComboBox() { Buttons.Clear(); Buttons.Add(new EditorButton(ButtonPredefines.Combo)); }
        internal override void Attach(Control owner) { base.Attach(owner); Items.Attach((ComboBox)owner); }
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        public bool Sorted { get => _sorted; set { _sorted = value; Apply<ComboBox>(c => c.Sorted = value); } }
        bool _sorted;
        public int DropDownRows { get => _rows; set { _rows = value; Apply<ComboBox>(c => c.MaxDropDownItems = Math.Max(1, Math.Min(100, value))); } }
        int _rows = 7;
        public bool AutoComplete { get => _autoComplete; set { _autoComplete = value; Apply<ComboBox>(c => { if (c.DropDownStyle != ComboBoxStyle.DropDownList) { c.AutoCompleteMode = value ? AutoCompleteMode.Append : AutoCompleteMode.None; c.AutoCompleteSource = value ? AutoCompleteSource.ListItems : AutoCompleteSource.None; } }); } }
        bool _autoComplete = true;
        public bool ImmediatePopup { get; set; }
        public bool CycleOnDblClick { get; set; } = true;
    }

    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        public object SmallImages { get; set; }
    }

    public class RepositoryItemLookUpEdit : RepositoryItemButtonEdit
    {
        object _dataSource; string _displayMember, _valueMember;
        public RepositoryItemLookUpEdit() { Buttons.Clear(); Buttons.Add(new EditorButton(ButtonPredefines.Combo)); }
        void Rebind() => Apply<LookUpEdit>(l => l.Rebind());
        public object DataSource { get => _dataSource; set { _dataSource = value; Rebind(); } }
        public string DisplayMember { get => _displayMember; set { _displayMember = value; Rebind(); } }
        public string ValueMember { get => _valueMember; set { _valueMember = value; Rebind(); } }
        public LookUpColumnInfoCollection Columns { get; } = new LookUpColumnInfoCollection();
        public bool ShowHeader { get; set; } = true;
        public bool ShowFooter { get; set; } = true;
        public bool ShowLines { get; set; } = true;
        public int PopupWidth { get; set; }
        public int DropDownRows { get => _rows; set { _rows = value; Apply<ComboBox>(c => c.MaxDropDownItems = Math.Max(1, Math.Min(100, value))); } }
        int _rows = 7;
        public BestFitMode BestFitMode { get; set; }
        public SearchMode SearchMode { get; set; }
        public string GetDisplayText(object value)
        {
            if (_dataSource == null || value == null) return NullText;
            var list = (_dataSource as System.ComponentModel.IListSource)?.GetList() ?? _dataSource as System.Collections.IList;
            if (list == null) return value.ToString();
            foreach (var row in list)
            {
                var rowValue = string.IsNullOrEmpty(_valueMember) ? row : TypeDescriptor.GetProperties(row)[_valueMember]?.GetValue(row);
                if (Equals(rowValue, value)) return string.IsNullOrEmpty(_displayMember) ? row?.ToString() : TypeDescriptor.GetProperties(row)[_displayMember]?.GetValue(row)?.ToString();
            }
            return value.ToString();
        }
    }

    public class RepositoryItemGridLookUpEdit : RepositoryItemLookUpEdit { }
    public class RepositoryItemSearchLookUpEdit : RepositoryItemLookUpEdit { }

    public class RepositoryItemCheckedComboBoxEdit : RepositoryItemButtonEdit
    {
        public RepositoryItemCheckedComboBoxEdit() { Buttons.Clear(); Buttons.Add(new EditorButton(ButtonPredefines.Combo)); }
        public CheckedComboBoxItemCollection Items { get; } = new CheckedComboBoxItemCollection();
        public char SeparatorChar { get; set; } = ',';
        public bool SelectAllItemVisible { get; set; } = true;
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        public string Caption { get => Owner?.Text ?? _caption; set { _caption = value; Apply<CheckBox>(c => c.Text = value); } }
        string _caption = string.Empty;
        public bool AllowGrayed { get => _allowGrayed; set { _allowGrayed = value; Apply<CheckBox>(c => c.ThreeState = value); } }
        bool _allowGrayed;
        public CheckStyles CheckStyle { get; set; }
        public HorzAlignment GlyphAlignment { get => _glyph; set { _glyph = value; Apply<CheckBox>(c => c.CheckAlign = value == HorzAlignment.Far ? ContentAlignment.MiddleRight : value == HorzAlignment.Center ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft); } }
        HorzAlignment _glyph;
        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;
        public object ValueGrayed { get; set; }
        public event EventHandler CheckedChanged { add => EditValueChanged += value; remove => EditValueChanged -= value; }
    }

    public class RepositoryItemDateEdit : RepositoryItemButtonEdit
    {
        public RepositoryItemDateEdit() { Buttons.Clear(); Buttons.Add(new EditorButton(ButtonPredefines.Combo)); }
        public RepositoryItemTimeEdit VistaTimeProperties { get; } = new RepositoryItemTimeEdit();
        public DefaultBoolean VistaDisplayMode { get; set; }
        public DefaultBoolean VistaEditTime { get; set; }
        public DateTime MinValue { get => _min; set { _min = value; Apply<DateTimePicker>(d => d.MinDate = value < DateTimePicker.MinimumDateTime ? DateTimePicker.MinimumDateTime : value); } }
        DateTime _min;
        public DateTime MaxValue { get => _max; set { _max = value; Apply<DateTimePicker>(d => d.MaxDate = value == DateTime.MinValue || value > DateTimePicker.MaximumDateTime ? DateTimePicker.MaximumDateTime : value); } }
        DateTime _max;
    }

    public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
    {
        public RepositoryItemTimeEdit() { Buttons.Clear(); Buttons.Add(new EditorButton(ButtonPredefines.SpinUp)); }
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        public decimal MinValue { get => _min; set { _min = value; Apply<NumericUpDown>(n => n.Minimum = value); } }
        decimal _min;
        /// <summary>
        /// Values pass to the NumericUpDown as given, so setting both MinValue and MaxValue to 0
        /// pins it to 0, whereas DevExpress takes both 0 as an unlimited range.
        /// </summary>
        public decimal MaxValue { get => _max; set { _max = value; Apply<NumericUpDown>(n => n.Maximum = value); } }
        decimal _max;
        public decimal Increment { get => _inc; set { _inc = value; Apply<NumericUpDown>(n => n.Increment = value); } }
        decimal _inc = 1;
        public bool IsFloatValue { get => _float; set { _float = value; Apply<NumericUpDown>(n => n.DecimalPlaces = value ? 2 : 0); } }
        bool _float = true;
    }

    public class RepositoryItemTrackBar : RepositoryItem
    {
        public int Minimum { get => _min; set { _min = value; Apply<TrackBar>(t => t.Minimum = value); } }
        int _min;
        public int Maximum { get => _max; set { _max = value; Apply<TrackBar>(t => t.Maximum = value); } }
        int _max = 10;
        public int SmallChange { get => _small; set { _small = value; Apply<TrackBar>(t => t.SmallChange = value); } }
        int _small = 1;
        public int LargeChange { get => _large; set { _large = value; Apply<TrackBar>(t => t.LargeChange = value); } }
        int _large = 5;
        public TickStyle TickStyle { get => _tick; set { _tick = value; Apply<TrackBar>(t => t.TickStyle = value); } }
        TickStyle _tick = TickStyle.BottomRight;
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        public int Minimum { get => _min; set { _min = value; Apply<ProgressBar>(p => p.Minimum = value); } }
        int _min;
        public int Maximum { get => _max; set { _max = value; Apply<ProgressBar>(p => p.Maximum = value); } }
        int _max = 100;
        public int Step { get => _step; set { _step = value; Apply<ProgressBar>(p => p.Step = value); } }
        int _step = 10;
        public bool ShowTitle { get; set; }
        public bool PercentView { get; set; } = true;
        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        /// <summary>
        /// Squeeze is shown as Zoom here, so a small picture is enlarged to fill the box, whereas
        /// DevExpress's Squeeze keeps a picture that fits at its own size and only shrinks larger
        /// ones.
        /// </summary>
        public PictureSizeMode SizeMode { get => _mode; set { _mode = value; Apply<PictureBox>(p => p.SizeMode = value == PictureSizeMode.Clip ? PictureBoxSizeMode.Normal : value == PictureSizeMode.Zoom || value == PictureSizeMode.Squeeze ? PictureBoxSizeMode.Zoom : PictureBoxSizeMode.StretchImage); } }
        PictureSizeMode _mode = PictureSizeMode.Zoom;
        public bool ShowMenu { get; set; } = true;
    }

    public class RepositoryItemHyperLinkEdit : RepositoryItemButtonEdit
    {
        public Color LinkColor { get => _color; set { _color = value; Apply<LinkLabel>(l => l.LinkColor = value); } }
        Color _color;
        public string Caption { get; set; }
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
        public int Columns { get; set; }
    }

    public class RepositoryItemCollection : System.Collections.Generic.List<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items) => base.AddRange(items);
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, Custom }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public enum ErrorType { None, Default, Information, Warning, Critical, User1, User2 }

    /// <summary>Marks controls with an error text, on a WinForms ErrorProvider.</summary>
    public class DXErrorProvider : Component
    {
        readonly ErrorProvider _provider = new ErrorProvider();
        readonly System.Collections.Generic.Dictionary<Control, string> _errors = new System.Collections.Generic.Dictionary<Control, string>();
        public DXErrorProvider() { }
        public DXErrorProvider(IContainer container) { container?.Add(this); }
        public ContainerControl ContainerControl { get => _provider.ContainerControl; set => _provider.ContainerControl = value; }
        public object DataSource { get => _provider.DataSource; set => _provider.DataSource = value; }
        public bool HasErrors => _errors.Count > 0;
        public void SetError(Control control, string text) => SetError(control, text, ErrorType.Default);
        /// <summary>
        /// The errorType is ignored here, so every error shows the same icon, whereas DevExpress
        /// picks the icon from the error type.
        /// </summary>
        public void SetError(Control control, string text, ErrorType errorType)
        {
            _provider.SetError(control, text ?? string.Empty);
            if (string.IsNullOrEmpty(text)) _errors.Remove(control); else _errors[control] = text;
        }
        public string GetError(Control control) => _provider.GetError(control);
        public void ClearErrors() { foreach (var control in new System.Collections.Generic.List<Control>(_errors.Keys)) SetError(control, null); }
        public void SetIconAlignment(Control control, ErrorIconAlignment alignment) => _provider.SetIconAlignment(control, alignment);
        protected override void Dispose(bool disposing) { if (disposing) _provider.Dispose(); base.Dispose(disposing); }
    }
}
