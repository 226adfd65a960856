// Stand-in for the DevExpress WinForms grid (DevExpress.XtraGrid, its Views and Columns), written for this project.
// GridControl is a DataGridView that shows the rows of its DataSource; its MainView (a GridView) holds the columns,
// options and events, and maps row handles to the DataGridView's row indices.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class GridControl : DataGridView
    {
        public const int InvalidRowHandle = int.MinValue;
        public const int NewItemRowHandle = int.MinValue + 1;
        BaseView _mainView;

        public GridControl()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            BackgroundColor = SystemColors.Window;
            RowHeadersWidth = 24;
            MainView = new GridView();
        }

        public BaseView MainView
        {
            get => _mainView;
            set { _mainView = value; if (value != null) { if (!ViewCollection.Contains(value)) ViewCollection.Add(value); value.GridControl = this; } }
        }
        public BaseView DefaultView => _mainView;
        public BaseView FocusedView => _mainView;
        public List<BaseView> ViewCollection { get; } = new List<BaseView>();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        /// <summary>
        /// UseEmbeddedNavigator is only stored here, and no navigator ever appears. In DevExpress,
        /// setting it to true shows the record navigator under the grid.
        /// </summary>
        public bool UseEmbeddedNavigator { get; set; }
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel(null);

        public new object DataSource { get => base.DataSource; set { base.DataSource = value; (_mainView as ColumnView)?.Sync(); } }
        // A view without columns takes one per property of the data source (GridOptionsBehavior.AutoPopulateColumns), named as the
        // grid's own generated columns; columns taken so are taken again from a new data source.
        protected override void OnDataSourceChanged(EventArgs e)
        {
            if (_mainView is ColumnView view && (view.Columns.Count == 0 || _autoColumns) && (view as DevExpress.XtraGrid.Views.Grid.GridView)?.OptionsBehavior.AutoPopulateColumns != false)
            {
                view.PopulateColumns();
                foreach (var column in view.Columns) column.Name = column.FieldName;
                _autoColumns = view.Columns.Count > 0;
            }
            base.OnDataSourceChanged(e);
        }
        bool _autoColumns;
        public void BeginUpdate() => SuspendLayout();
        public void EndUpdate() { ResumeLayout(); (_mainView as ColumnView)?.Sync(); }
        public void RefreshDataSource()
        {
            if (base.DataSource != null && BindingContext != null && !(base.DataSource is IBindingList)) (BindingContext[base.DataSource, DataMember] as CurrencyManager)?.Refresh();
            Refresh();
        }
        public void ForceInitialize() => (_mainView as ColumnView)?.Sync();
        protected override void OnCreateControl() { (_mainView as ColumnView)?.Sync(); base.OnCreateControl(); }
        protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e) { base.OnDataBindingComplete(e); (_mainView as ColumnView)?.OnRowsChanged(); }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public enum FixedStyle { None, Left, Right }

    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool FixedWidth { get; set; }
        public bool AllowSize { get; set; } = true;
        public DevExpress.Utils.DefaultBoolean AllowSort { get; set; } = DevExpress.Utils.DefaultBoolean.Default;
        public bool AllowMove { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool AllowIncrementalSearch { get; set; } = true;
        public bool TabStop { get; set; } = true;
        public bool ShowCaption { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
    }

    public class OptionsColumnFilter
    {
        public bool AllowAutoFilter { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
    }

    public class GridColumn : Component
    {
        bool _visible;
        int _visibleIndex = -1;
        string _caption, _fieldName;
        int _width = 75;
        internal DataGridViewColumn GridViewColumn;

        public string Name { get; set; }
        public string FieldName { get => _fieldName ?? string.Empty; set { _fieldName = value; Changed(); } }
        public string Caption { get => _caption ?? string.Empty; set { _caption = value; if (GridViewColumn != null) GridViewColumn.HeaderText = GetCaption(); } }
        public string GetCaption() => string.IsNullOrEmpty(_caption) ? FieldName : _caption;
        public bool Visible { get => _visible; set { _visible = value; if (value && _visibleIndex < 0) _visibleIndex = View?.Columns.Count(c => c != this && c.Visible) ?? 0; if (!value) _visibleIndex = -1; Changed(); } }
        public int VisibleIndex { get => _visibleIndex; set { _visibleIndex = value; _visible = value >= 0; Changed(); } }
        public int Width { get => GridViewColumn?.Width ?? _width; set { _width = value; if (GridViewColumn != null) GridViewColumn.Width = value; } }
        /// <summary>
        /// MinWidth and MaxWidth are stored but never passed to the DataGridView column, so they
        /// limit nothing. In DevExpress they bound the width the user can drag the column to.
        /// </summary>
        public int MinWidth { get; set; }
        public int MaxWidth { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        /// <summary>
        /// RealColumnEdit returns ColumnEdit as it is, so it is null when no editor is assigned. In
        /// DevExpress it falls back to the default editor for the column's data type.
        /// </summary>
        public RepositoryItem RealColumnEdit => ColumnEdit;
        public ShowButtonModeEnum ShowButtonMode { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public string ToolTip { get => _toolTip; set { _toolTip = value; if (GridViewColumn != null) GridViewColumn.ToolTipText = value; } }
        string _toolTip;
        public string CustomizationCaption { get; set; }
        /// <summary>
        /// SortOrder and SortIndex are only stored and are never applied to the rows. In
        /// DevExpress, setting SortOrder sorts the view by this column.
        /// </summary>
        public DevExpress.Data.ColumnSortOrder SortOrder { get; set; }
        public int SortIndex { get; set; } = -1;
        public DevExpress.Data.UnboundColumnType UnboundType { get; set; }
        /// <summary>
        /// Fixed is stored, but Sync never freezes the column. In DevExpress a Left or Right fixed
        /// column stays in place while the grid scrolls horizontally.
        /// </summary>
        public FixedStyle Fixed { get; set; }
        public object Tag { get; set; }
        public ColumnView View { get; internal set; }
        public int AbsoluteIndex => View?.Columns.IndexOf(this) ?? -1;
        public void BestFit() => GridViewColumn?.DataGridView?.AutoResizeColumn(GridViewColumn.Index, DataGridViewAutoSizeColumnMode.AllCells);
        void Changed() => View?.Sync();
        public override string ToString() => GetCaption();
    }

    public class GridColumnCollection : CollectionBase, IEnumerable<GridColumn>
    {
        readonly ColumnView _view;
        public GridColumnCollection(ColumnView view) { _view = view; }
        public GridColumn this[int index] => (GridColumn)List[index];
        public GridColumn this[string fieldName] => ColumnByFieldName(fieldName) ?? ColumnByName(fieldName);
        public GridColumn ColumnByFieldName(string fieldName) => this.FirstOrDefault(c => c.FieldName == fieldName);
        public GridColumn ColumnByName(string name) => this.FirstOrDefault(c => c.Name == name);
        public GridColumn Add() { var column = new GridColumn(); Add(column); return column; }
        public int Add(GridColumn column) => List.Add(column);
        public GridColumn AddField(string fieldName) { var column = new GridColumn { FieldName = fieldName, Name = "col" + fieldName }; Add(column); return column; }
        public GridColumn AddVisible(string fieldName) => AddVisible(fieldName, fieldName);
        public GridColumn AddVisible(string fieldName, string caption) { var column = AddField(fieldName); column.Caption = caption; column.Visible = true; return column; }
        public void AddRange(GridColumn[] columns) { foreach (var column in columns) List.Add(column); }
        public void Insert(int index, GridColumn column) => List.Insert(index, column);
        public void Remove(GridColumn column) => List.Remove(column);
        public int IndexOf(GridColumn column) => List.IndexOf(column);
        public bool Contains(GridColumn column) => List.Contains(column);
        protected override void OnInsertComplete(int index, object value) { ((GridColumn)value).View = _view; _view.Sync(); }
        protected override void OnRemoveComplete(int index, object value) { ((GridColumn)value).View = null; _view.Sync(); }
        protected override void OnClearComplete() => _view.Sync();
        public new IEnumerator<GridColumn> GetEnumerator() => InnerList.Cast<GridColumn>().GetEnumerator();
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedCell, ShowForFocusedRow, ShowOnlyInEditor }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle) { PrevFocusedRowHandle = prevFocusedRowHandle; FocusedRowHandle = focusedRowHandle; }
        public int PrevFocusedRowHandle { get; }
        public int FocusedRowHandle { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, DevExpress.XtraGrid.Columns.GridColumn column, object value) { RowHandle = rowHandle; Column = column; Value = value; }
        public int RowHandle { get; }
        public DevExpress.XtraGrid.Columns.GridColumn Column { get; }
        public object Value { get; }
    }

    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);
    public class RowCellCustomDrawEventArgs : EventArgs
    {
        public int RowHandle { get; internal set; }
        public DevExpress.XtraGrid.Columns.GridColumn Column { get; internal set; }
        public object CellValue { get; internal set; }
        public string DisplayText { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public Graphics Graphics { get; internal set; }
        public DevExpress.Utils.GraphicsCache Cache => new DevExpress.Utils.GraphicsCache(Graphics);
        public Rectangle Bounds { get; internal set; }
        public bool Handled { get; set; }
    }

    public class BaseView : Component, ISupportInitialize
    {
        /// <summary>
        /// BeginInit and EndInit do nothing in this stub. In DevExpress they bracket designer
        /// initialization, so layout updates wait until EndInit.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }

        DevExpress.XtraGrid.GridControl _grid;
        public string Name { get; set; }
        public DevExpress.XtraGrid.GridControl GridControl
        {
            get => _grid;
            set { if (_grid == value) return; _grid = value; if (value != null) { if (value.MainView != this) value.MainView = this; OnAttached(value); } }
        }
        protected virtual void OnAttached(DevExpress.XtraGrid.GridControl grid) { }
        public virtual int RowCount => 0;
        public virtual void RefreshData() => _grid?.RefreshDataSource();
        public virtual object GetRow(int rowHandle) => null;
        public virtual int FocusedRowHandle { get; set; }
        public bool IsValidRowHandle(int rowHandle) => rowHandle >= 0 && rowHandle < RowCount;
        public virtual bool UpdateCurrentRow() => true;
        public virtual void CloseEditor() { }
        public object DataSource => _grid?.DataSource;
        public void BeginUpdate() => _grid?.SuspendLayout();
        public void EndUpdate() { _grid?.ResumeLayout(); (this as ColumnView)?.Sync(); }
        public void LayoutChanged() => (this as ColumnView)?.Sync();
        public string GroupPanelText { get; set; }
        public event KeyEventHandler KeyDown;
        public event KeyPressEventHandler KeyPress;
        public event EventHandler DoubleClick;
        public event EventHandler Click;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        protected void Forward(DevExpress.XtraGrid.GridControl grid)
        {
            grid.KeyDown += (s, e) => KeyDown?.Invoke(this, e);
            grid.KeyPress += (s, e) => KeyPress?.Invoke(this, e);
            grid.DoubleClick += (s, e) => DoubleClick?.Invoke(this, e);
            grid.Click += (s, e) => Click?.Invoke(this, e);
            grid.MouseDown += (s, e) => MouseDown?.Invoke(this, e);
            grid.MouseUp += (s, e) => MouseUp?.Invoke(this, e);
        }
    }

    /// <summary>Columns and rows of the grid: builds the DataGridView's columns from Columns, and maps row handles.</summary>
    public class ColumnView : BaseView
    {
        bool _syncing;
        int _lastFocused = DevExpress.XtraGrid.GridControl.InvalidRowHandle;
        public ColumnView() { Columns = new GridColumnCollection(this); }
        public GridColumnCollection Columns { get; }
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event CellValueChangedEventHandler CellValueChanged;
        public event CellValueChangedEventHandler CellValueChanging;
        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event CancelEventHandler ShowingEditor;
        public event EventHandler ShownEditor;
        public event EventHandler HiddenEditor;
        public event EventHandler ColumnFilterChanged;
        public event EventHandler SelectionChanged;
        /// <summary>
        /// ActiveFilterEnabled and ActiveFilterString are only stored, and no row is ever hidden by
        /// them. In DevExpress an active filter string limits the rows the view shows.
        /// </summary>
        public bool ActiveFilterEnabled { get; set; } = true;
        public string ActiveFilterString { get; set; }
        public bool Editable => OptionsBehaviorEditable;
        protected virtual bool OptionsBehaviorEditable => true;

        protected override void OnAttached(DevExpress.XtraGrid.GridControl grid)
        {
            Forward(grid);
            grid.CurrentCellChanged += (s, e) =>
            {
                int focused = FocusedRowHandle;
                if (focused == _lastFocused) return;
                int previous = _lastFocused; _lastFocused = focused;
                FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(previous, focused));
            };
            grid.SelectionChanged += (s, e) => SelectionChanged?.Invoke(this, EventArgs.Empty);
            grid.CellValueChanged += (s, e) => { if (e.RowIndex >= 0 && e.ColumnIndex >= 0) CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(e.RowIndex, ColumnOf(grid.Columns[e.ColumnIndex]), grid[e.ColumnIndex, e.RowIndex].Value)); };
            grid.CurrentCellDirtyStateChanged += (s, e) =>
            {
                if (!grid.IsCurrentCellDirty || grid.CurrentCell == null) return;
                if (grid.CurrentCell is DataGridViewCheckBoxCell || grid.CurrentCell is DataGridViewComboBoxCell) grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                CellValueChanging?.Invoke(this, new CellValueChangedEventArgs(grid.CurrentCell.RowIndex, ColumnOf(grid.CurrentCell.OwningColumn), grid.CurrentCell.EditedFormattedValue));
            };
            grid.CellBeginEdit += (s, e) => { var args = new CancelEventArgs(); ShowingEditor?.Invoke(this, args); e.Cancel = args.Cancel; };
            grid.EditingControlShowing += (s, e) => ShownEditor?.Invoke(this, EventArgs.Empty);
            grid.CellEndEdit += (s, e) => HiddenEditor?.Invoke(this, EventArgs.Empty);
            grid.CellPainting += (s, e) =>
            {
                if (CustomDrawCell == null || e.RowIndex < 0 || e.ColumnIndex < 0) return;
                var args = new RowCellCustomDrawEventArgs { RowHandle = e.RowIndex, Column = ColumnOf(grid.Columns[e.ColumnIndex]), CellValue = e.Value, DisplayText = e.FormattedValue?.ToString(), Graphics = e.Graphics, Bounds = e.CellBounds };
                CustomDrawCell(this, args);
                if (args.Appearance.Options.UseBackColor) e.CellStyle.BackColor = args.Appearance.BackColor;
                if (args.Appearance.Options.UseForeColor) e.CellStyle.ForeColor = args.Appearance.ForeColor;
                if (args.Appearance.Options.UseFont) e.CellStyle.Font = args.Appearance.Font;
                if (args.Handled) e.Handled = true;
                else if (args.DisplayText != e.FormattedValue?.ToString()) { e.PaintBackground(e.ClipBounds, true); TextRenderer.DrawText(e.Graphics, args.DisplayText, e.CellStyle.Font, e.CellBounds, e.CellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left); e.Handled = true; }
            };
            grid.CellContentClick += (s, e) =>
            {
                if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
                var column = ColumnOf(grid.Columns[e.ColumnIndex]);
                if (column?.ColumnEdit is RepositoryItemButtonEdit buttonEdit && grid.Columns[e.ColumnIndex] is DataGridViewButtonColumn)
                {
                    FocusedRowHandle = e.RowIndex;
                    buttonEdit.RaiseButtonPressed(grid, buttonEdit.Buttons.Count > 0 ? buttonEdit.Buttons[0] : new EditorButton());
                    buttonEdit.RaiseButtonClick(grid, buttonEdit.Buttons.Count > 0 ? buttonEdit.Buttons[0] : new EditorButton());
                }
            };
            grid.DataError += (s, e) => e.ThrowException = false;
            Sync();
        }

        internal GridColumn ColumnOf(DataGridViewColumn column) => Columns.FirstOrDefault(c => c.GridViewColumn == column);

        /// <summary>Builds the DataGridView's columns from Columns (or lets it generate them when there are none) and applies the options.</summary>
        internal virtual void Sync()
        {
            var grid = GridControl;
            if (grid == null || _syncing) return;
            _syncing = true;
            try
            {
                if (Columns.Count == 0) { grid.AutoGenerateColumns = true; ApplyOptions(grid); return; }
                grid.AutoGenerateColumns = false;
                foreach (var c in Columns) c.GridViewColumn = null;
                grid.Columns.Clear();
                foreach (var column in Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).Concat(Columns.Where(c => !c.Visible)))
                {
                    var gridColumn = CreateGridColumn(column);
                    gridColumn.Name = string.IsNullOrEmpty(column.Name) ? column.FieldName : column.Name;
                    gridColumn.DataPropertyName = column.FieldName;
                    gridColumn.HeaderText = column.GetCaption();
                    gridColumn.Visible = column.Visible;
                    gridColumn.ToolTipText = column.ToolTip;
                    gridColumn.Width = column.Width;
                    gridColumn.Resizable = column.OptionsColumn.AllowSize && !column.OptionsColumn.FixedWidth ? DataGridViewTriState.True : DataGridViewTriState.False;
                    if (column.OptionsColumn.FixedWidth) gridColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                    gridColumn.SortMode = column.OptionsColumn.AllowSort != DevExpress.Utils.DefaultBoolean.False ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
                    gridColumn.ReadOnly = !column.OptionsColumn.AllowEdit || column.OptionsColumn.ReadOnly || (column.ColumnEdit?.ReadOnly ?? false) || !OptionsBehaviorEditable;
                    if (!string.IsNullOrEmpty(column.DisplayFormat.FormatString)) gridColumn.DefaultCellStyle.Format = column.DisplayFormat.FormatString;
                    if (column.AppearanceCell.Options.UseBackColor) gridColumn.DefaultCellStyle.BackColor = column.AppearanceCell.BackColor;
                    if (column.AppearanceCell.Options.UseForeColor) gridColumn.DefaultCellStyle.ForeColor = column.AppearanceCell.ForeColor;
                    if (column.AppearanceHeader.Options.UseTextOptions || column.AppearanceHeader.TextOptions.HAlignment != HorzAlignment.Default)
                        gridColumn.HeaderCell.Style.Alignment = (DataGridViewContentAlignment)column.AppearanceHeader.TextOptions.ToContentAlignment();
                    column.GridViewColumn = gridColumn;
                    grid.Columns.Add(gridColumn);
                }
                ApplyOptions(grid);
            }
            finally { _syncing = false; }
        }

        static DataGridViewColumn CreateGridColumn(GridColumn column)
        {
            switch (column.ColumnEdit)
            {
                case RepositoryItemCheckEdit _: return new DataGridViewCheckBoxColumn();
                case RepositoryItemLookUpEdit lookUp:
                    var lookUpColumn = new DataGridViewComboBoxColumn { DisplayMember = lookUp.DisplayMember, ValueMember = lookUp.ValueMember, DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing };
                    if (lookUp.DataSource != null) lookUpColumn.DataSource = lookUp.DataSource;
                    return lookUpColumn;
                case RepositoryItemComboBox comboBox:
                    var comboColumn = new DataGridViewComboBoxColumn { DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing };
                    foreach (var item in comboBox.Items) comboColumn.Items.Add(item);
                    return comboColumn;
                case RepositoryItemButtonEdit buttonEdit when buttonEdit.TextEditStyle == TextEditStyles.HideTextEditor:
                    var buttons = buttonEdit.Buttons.Cast<EditorButton>().ToList();
                    return new DataGridViewButtonColumn { Text = buttons.Count > 0 ? buttons[0].DisplayText : "…", UseColumnTextForButtonValue = true };
                default: return new DataGridViewTextBoxColumn();
            }
        }

        protected virtual void ApplyOptions(DevExpress.XtraGrid.GridControl grid) { }
        internal virtual void OnRowsChanged() { }

        DevExpress.XtraGrid.GridControl Grid => GridControl;
        int NewRowOffset => Grid != null && Grid.AllowUserToAddRows ? 1 : 0;
        public override int RowCount => Grid == null ? 0 : Grid.Rows.Count - NewRowOffset;
        public int DataRowCount => RowCount;
        public override int FocusedRowHandle
        {
            get => Grid?.CurrentCell?.RowIndex ?? (Grid?.SelectedRows.Count > 0 ? Grid.SelectedRows[0].Index : DevExpress.XtraGrid.GridControl.InvalidRowHandle);
            set
            {
                if (Grid == null || value < 0 || value >= Grid.Rows.Count) return;
                var cell = Grid.Rows[value].Cells.Cast<DataGridViewCell>().FirstOrDefault(c => c.Visible);
                if (cell != null) Grid.CurrentCell = cell;
                Grid.Rows[value].Selected = true;
            }
        }
        public GridColumn FocusedColumn
        {
            get => Grid?.CurrentCell == null ? null : ColumnOf(Grid.CurrentCell.OwningColumn);
            set { if (Grid?.CurrentCell != null && value?.GridViewColumn != null && value.GridViewColumn.Visible) Grid.CurrentCell = Grid.Rows[Grid.CurrentCell.RowIndex].Cells[value.GridViewColumn.Index]; }
        }
        public override object GetRow(int rowHandle) => Grid != null && rowHandle >= 0 && rowHandle < Grid.Rows.Count ? Grid.Rows[rowHandle].DataBoundItem : null;
        public DataRow GetDataRow(int rowHandle) => (GetRow(rowHandle) as DataRowView)?.Row;
        public object GetFocusedRow() => GetRow(FocusedRowHandle);
        public DataRow GetFocusedDataRow() => GetDataRow(FocusedRowHandle);
        /// <summary>
        /// Row handles and data source indices are the same number in this stub. In DevExpress they
        /// differ once the view is sorted, filtered or grouped, and these two methods convert
        /// between them.
        /// </summary>
        public int GetDataSourceRowIndex(int rowHandle) => rowHandle;
        public int GetRowHandle(int dataSourceIndex) => dataSourceIndex;
        public int[] GetSelectedRows() => Grid == null ? new int[0] : Grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).Concat(Grid.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex)).Distinct().OrderBy(i => i).ToArray();
        public void SelectRow(int rowHandle) { if (Grid != null && rowHandle >= 0 && rowHandle < Grid.Rows.Count) Grid.Rows[rowHandle].Selected = true; }
        public void UnselectRow(int rowHandle) { if (Grid != null && rowHandle >= 0 && rowHandle < Grid.Rows.Count) Grid.Rows[rowHandle].Selected = false; }
        public void ClearSelection() => Grid?.ClearSelection();
        public void SelectAll() => Grid?.SelectAll();

        public object GetRowCellValue(int rowHandle, GridColumn column) => column == null ? null : GetRowCellValue(rowHandle, column.FieldName);
        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            var row = GetRow(rowHandle);
            if (row != null) return row is DataRowView view ? (view.Row.Table.Columns.Contains(fieldName) ? view[fieldName] : null) : TypeDescriptor.GetProperties(row)[fieldName]?.GetValue(row);
            var column = Columns.ColumnByFieldName(fieldName);
            return Grid != null && column?.GridViewColumn != null && rowHandle >= 0 && rowHandle < Grid.Rows.Count ? Grid[column.GridViewColumn.Index, rowHandle].Value : null;
        }
        /// <summary>
        /// Only DisplayFormat shapes the text here. In DevExpress the column's editor also takes
        /// part, so a lookup column gives its display member rather than the stored key.
        /// </summary>
        public string GetRowCellDisplayText(int rowHandle, GridColumn column) => column?.DisplayFormat.GetDisplayText(GetRowCellValue(rowHandle, column)) ?? string.Empty;
        public object GetFocusedRowCellValue(GridColumn column) => GetRowCellValue(FocusedRowHandle, column);
        public object GetFocusedRowCellValue(string fieldName) => GetRowCellValue(FocusedRowHandle, fieldName);
        public object GetFocusedValue() => Grid?.CurrentCell?.Value;
        public bool SetRowCellValue(int rowHandle, GridColumn column, object value) => column != null && SetRowCellValue(rowHandle, column.FieldName, value);
        public bool SetRowCellValue(int rowHandle, string fieldName, object value)
        {
            var row = GetRow(rowHandle);
            if (row is DataRowView view) view[fieldName] = value ?? DBNull.Value;
            else if (row != null) TypeDescriptor.GetProperties(row)[fieldName]?.SetValue(row, value);
            else { var column = Columns.ColumnByFieldName(fieldName); if (Grid == null || column?.GridViewColumn == null || rowHandle < 0 || rowHandle >= Grid.Rows.Count) return false; Grid[column.GridViewColumn.Index, rowHandle].Value = value; }
            Grid?.InvalidateRow(rowHandle);
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(rowHandle, Columns.ColumnByFieldName(fieldName), value));
            return true;
        }
        public void SetFocusedRowCellValue(GridColumn column, object value) => SetRowCellValue(FocusedRowHandle, column, value);
        public void SetFocusedRowCellValue(string fieldName, object value) => SetRowCellValue(FocusedRowHandle, fieldName, value);

        public void DeleteRow(int rowHandle)
        {
            if (Grid == null || rowHandle < 0 || rowHandle >= RowCount) return;
            var row = Grid.Rows[rowHandle];
            if (row.DataBoundItem is DataRowView view) view.Delete();
            else if (Grid.DataSource is IList list && !list.IsReadOnly && !list.IsFixedSize) list.Remove(row.DataBoundItem);
            else if (Grid.DataSource == null) Grid.Rows.RemoveAt(rowHandle);
            RefreshData();
        }
        public void DeleteSelectedRows() { foreach (var handle in GetSelectedRows().Reverse()) DeleteRow(handle); }
        public override void CloseEditor() { if (Grid != null && Grid.IsCurrentCellInEditMode) Grid.EndEdit(); }
        public void PostEditor() { Grid?.CommitEdit(DataGridViewDataErrorContexts.Commit); }
        public void ShowEditor() => Grid?.BeginEdit(true);
        public void HideEditor() => Grid?.CancelEdit();
        /// <summary>
        /// This always returns true, even if ending the edit fails. In DevExpress, UpdateCurrentRow
        /// returns false when the row cannot be posted, such as when validation fails.
        /// </summary>
        public override bool UpdateCurrentRow()
        {
            if (Grid == null) return true;
            CloseEditor();
            if (Grid.DataSource != null && Grid.BindingContext != null) (Grid.BindingContext[Grid.DataSource, Grid.DataMember] as CurrencyManager)?.EndCurrentEdit();
            return true;
        }
        public void RefreshRow(int rowHandle) { if (Grid != null && rowHandle >= 0 && rowHandle < Grid.Rows.Count) Grid.InvalidateRow(rowHandle); }
        public void PopulateColumns()
        {
            Columns.Clear();
            var source = Grid?.DataSource;
            var list = (source as IListSource)?.GetList() ?? source as IList;
            if (list is ITypedList typed) { int i = 0; foreach (PropertyDescriptor p in typed.GetItemProperties(null)) Columns.Add(new GridColumn { FieldName = p.Name, Name = "col" + p.Name, VisibleIndex = i++ }); }
            else if (list != null && list.Count > 0) { int i = 0; foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(list[0])) Columns.Add(new GridColumn { FieldName = p.Name, Name = "col" + p.Name, VisibleIndex = i++ }); }
        }
        public GridColumn GetVisibleColumn(int visibleIndex) => Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ElementAtOrDefault(visibleIndex);
        public IEnumerable<GridColumn> VisibleColumns => Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex);
        public void BestFitColumns() => Grid?.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        /// <summary>
        /// These are empty because this stub has no grouping. In DevExpress they expand or collapse
        /// every group row in the view.
        /// </summary>
        public void ExpandAllGroups() { }
        public void CollapseAllGroups() { }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum NewItemRowPosition { None, Top, Bottom }
    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }
    public enum GridEditingMode { Default, Inplace, EditForm, EditFormInplace }

    public class GridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
        public DefaultBoolean AllowAddRows { get; set; } = DefaultBoolean.Default;
        public DefaultBoolean AllowDeleteRows { get; set; } = DefaultBoolean.Default;
        public bool AutoPopulateColumns { get; set; } = true;
        public bool FocusLeaveOnTab { get; set; }
        public bool ImmediateUpdateRowPosition { get; set; } = true;
        public bool AllowIncrementalSearch { get; set; }
        public GridEditingMode EditingMode { get; set; }
        public DevExpress.Utils.EditorShowMode EditorShowMode { get; set; }
    }
    public class GridOptionsView
    {
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public NewItemRowPosition NewItemRowPosition { get; set; }
        public bool ShowAutoFilterRow { get; set; }
        public bool ShowDetailButtons { get; set; } = true;
        public bool ColumnAutoWidth { get; set; } = true;
        public bool ShowColumnHeaders { get; set; } = true;
        public bool RowAutoHeight { get; set; }
        public bool ShowFooter { get; set; }
        public DefaultBoolean ShowHorizontalLines { get; set; }
        public DefaultBoolean ShowVerticalLines { get; set; }
        public bool EnableAppearanceEvenRow { get; set; }
        public bool EnableAppearanceOddRow { get; set; }
        public bool ShowGroupExpandCollapseButtons { get; set; } = true;
    }
    public class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
        public bool EnableAppearanceHideSelection { get; set; } = true;
        public bool MultiSelect { get; set; }
        public GridMultiSelectMode MultiSelectMode { get; set; }
    }
    public enum GridMultiSelectMode { RowSelect, CellSelect, CheckBoxRowSelect }
    public class GridOptionsCustomization
    {
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowColumnResizing { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowQuickHideColumns { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool AllowRowSizing { get; set; }
    }
    public class GridOptionsDetail
    {
        public bool AllowZoomDetail { get; set; } = true;
        public bool EnableMasterViewMode { get; set; } = true;
        public bool ShowDetailTabs { get; set; } = true;
        public bool SmartDetailExpand { get; set; } = true;
    }
    public class GridOptionsFilter
    {
        public bool AllowColumnMRUFilterList { get; set; } = true;
        public bool AllowFilterEditor { get; set; } = true;
        public bool AllowMRUFilterList { get; set; } = true;
    }
    public class GridOptionsHint
    {
        public bool ShowCellHints { get; set; } = true;
        public bool ShowColumnHeaderHints { get; set; } = true;
        public bool ShowFooterHints { get; set; } = true;
    }
    public class OptionsLayoutGrid
    {
        public bool StoreDataSettings { get; set; } = true;
        public bool StoreAllOptions { get; set; }
        public bool StoreAppearance { get; set; }
    }
    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public bool EnableGroupPanelMenu { get; set; } = true;
    }

    public class GridViewAppearances
    {
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedCell { get; } = new AppearanceObject();
        public AppearanceObject SelectedRow { get; } = new AppearanceObject();
        public AppearanceObject HideSelectionRow { get; } = new AppearanceObject();
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject EvenRow { get; } = new AppearanceObject();
        public AppearanceObject OddRow { get; } = new AppearanceObject();
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
        public AppearanceObject Empty { get; } = new AppearanceObject();
        public AppearanceObject GroupPanel { get; } = new AppearanceObject();
    }

    public delegate void RowClickEventHandler(object sender, RowClickEventArgs e);
    public class RowClickEventArgs : MouseEventArgs
    {
        public RowClickEventArgs(MouseEventArgs e, int rowHandle) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { RowHandle = rowHandle; }
        public int RowHandle { get; }
        public bool Handled { get; set; }
    }

    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);
    public class RowStyleEventArgs : EventArgs
    {
        public RowStyleEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        /// <summary>
        /// HighPriority is never read. RowStyle colors go onto the row's DefaultCellStyle, so the
        /// DataGridView's selection colors still cover selected rows. In DevExpress, HighPriority
        /// lets the row appearance override the focused and selected row appearance.
        /// </summary>
        public bool HighPriority { get; set; }
    }

    public delegate void InitNewRowEventHandler(object sender, InitNewRowEventArgs e);
    public class InitNewRowEventArgs : EventArgs
    {
        public InitNewRowEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
    }

    public class GridView : ColumnView
    {
        public GridView() { }
        public GridView(DevExpress.XtraGrid.GridControl grid) { GridControl = grid; }
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
        public GridOptionsFilter OptionsFilter { get; } = new GridOptionsFilter();
        public GridOptionsHint OptionsHint { get; } = new GridOptionsHint();
        public OptionsLayoutGrid OptionsLayout { get; } = new OptionsLayoutGrid();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public Rectangle CustomizationFormBounds { get; set; }
        public string GroupFormat { get; set; }
        public int RowHeight { get; set; } = -1;
        public int IndicatorWidth { get; set; } = -1;
        public event RowClickEventHandler RowClick;
        public event RowStyleEventHandler RowStyle;
        public event InitNewRowEventHandler InitNewRow;
        protected override bool OptionsBehaviorEditable => OptionsBehavior.Editable && !OptionsBehavior.ReadOnly;

        protected override void OnAttached(DevExpress.XtraGrid.GridControl grid)
        {
            base.OnAttached(grid);
            grid.CellMouseClick += (s, e) => { if (e.RowIndex >= 0) RowClick?.Invoke(this, new RowClickEventArgs(e, e.RowIndex)); };
            grid.RowPrePaint += (s, e) =>
            {
                if (RowStyle == null || e.RowIndex < 0) return;
                var args = new RowStyleEventArgs(e.RowIndex);
                RowStyle(this, args);
                var style = grid.Rows[e.RowIndex].DefaultCellStyle;
                style.BackColor = args.Appearance.Options.UseBackColor ? args.Appearance.BackColor : Color.Empty;
                style.ForeColor = args.Appearance.Options.UseForeColor ? args.Appearance.ForeColor : Color.Empty;
                if (args.Appearance.Options.UseFont) style.Font = args.Appearance.Font;
            };
            // The handle passed is the index of the row just added, one before the DataGridView's
            // new placeholder row. In DevExpress, InitNewRow receives GridControl.NewItemRowHandle
            // instead.
            grid.UserAddedRow += (s, e) => InitNewRow?.Invoke(this, new InitNewRowEventArgs(e.Row.Index - 1));
        }

        protected override void ApplyOptions(DevExpress.XtraGrid.GridControl grid)
        {
            grid.ReadOnly = !OptionsBehaviorEditable;
            grid.AllowUserToAddRows = OptionsBehaviorEditable && (OptionsBehavior.AllowAddRows == DefaultBoolean.True || (OptionsBehavior.AllowAddRows == DefaultBoolean.Default && OptionsView.NewItemRowPosition != NewItemRowPosition.None));
            grid.AllowUserToDeleteRows = OptionsBehaviorEditable && OptionsBehavior.AllowDeleteRows != DefaultBoolean.False;
            grid.RowHeadersVisible = OptionsView.ShowIndicator;
            grid.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
            grid.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            grid.AutoSizeRowsMode = OptionsView.RowAutoHeight ? DataGridViewAutoSizeRowsMode.AllCells : DataGridViewAutoSizeRowsMode.None;
            if (RowHeight > 0) grid.RowTemplate.Height = RowHeight;
            grid.AllowUserToOrderColumns = OptionsCustomization.AllowColumnMoving;
            grid.AllowUserToResizeColumns = OptionsCustomization.AllowColumnResizing;
            grid.AllowUserToResizeRows = OptionsCustomization.AllowRowSizing;
            grid.MultiSelect = OptionsSelection.MultiSelect;
            grid.SelectionMode = OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect || (OptionsSelection.EnableAppearanceFocusedCell && !OptionsSelection.EnableAppearanceFocusedRow) ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
            grid.ShowCellToolTips = OptionsHint.ShowCellHints;
            if (Appearance.FocusedRow.Options.UseBackColor) grid.DefaultCellStyle.SelectionBackColor = Appearance.FocusedRow.BackColor;
            if (Appearance.FocusedRow.Options.UseForeColor) grid.DefaultCellStyle.SelectionForeColor = Appearance.FocusedRow.ForeColor;
            if (!OptionsSelection.EnableAppearanceFocusedRow && !OptionsSelection.EnableAppearanceFocusedCell) { grid.DefaultCellStyle.SelectionBackColor = grid.DefaultCellStyle.BackColor.IsEmpty ? SystemColors.Window : grid.DefaultCellStyle.BackColor; grid.DefaultCellStyle.SelectionForeColor = SystemColors.ControlText; }
            if (Appearance.Row.Options.UseBackColor) grid.DefaultCellStyle.BackColor = Appearance.Row.BackColor;
            if (Appearance.Row.Options.UseForeColor) grid.DefaultCellStyle.ForeColor = Appearance.Row.ForeColor;
            if (OptionsView.EnableAppearanceOddRow && Appearance.OddRow.Options.UseBackColor) grid.AlternatingRowsDefaultCellStyle.BackColor = Appearance.OddRow.BackColor;
            if (Appearance.Empty.Options.UseBackColor) grid.BackgroundColor = Appearance.Empty.BackColor;
        }
    }
}

namespace DevExpress.Utils
{
    public enum EditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused }
}
