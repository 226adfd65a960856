/*
 * Holds one SQL data source's settings (connection, table naming, timeouts, difference-sync
 * options) and its list of per-row settings, in a form that data-bound UI can observe. Every
 * scalar setter raises PropertyChanged only when the value actually differs. The rows live in a
 * BindingList, so list edits reach bound controls through that list's own events, not through this
 * model's PropertyChanged. Clone builds an independent copy, while Import overwrites an existing
 * instance in place. Both copy every row through the row's own Clone, so the two models never
 * share row objects.
 */
using System;
using System.ComponentModel;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Annotations;
using System.Runtime.CompilerServices;
using valreza.Learning.Domain.Entities.ValueListEntities;

namespace valreza.Learning.WinForms.CommonDataSync.Models
{
    public class SqlDatasourceConfigModel : IDatasourceConfigModel, INotifyPropertyChanged, ICloneable
    {
        private int _id;
        private string _title;
        private string _connectionString;
        private string _tablePrefix;
        private string _tableSuffix;
        private int _commandTimeoutInSeconds;
        private bool _enableDifferenceSync;
        private int _differenceSyncOffsetInMinutes;
        private int _differenceSyncAdjustmentInMinutes;
        /// <summary>
        /// Starts as an empty list, so DatasourceRows, Add and ResetIsAvailableInSource can be used
        /// on a new instance without a null check.
        /// </summary>
        private BindingList<SqlDatasourceRowConfigModel> _datasourceRows = new BindingList<SqlDatasourceRowConfigModel>();

        public int Id
        {
            get => _id;
            set
            {
                // The equality guard means assigning the current value raises no event; the same
                // pattern is used by every scalar setter below.
                if (value == _id) return;
                _id = value;
                OnPropertyChanged();
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                if (value == _title) return;
                _title = value;
                OnPropertyChanged();
            }
        }

        public string ConnectionString
        {
            get => _connectionString;
            set
            {
                if (value == _connectionString) return;
                _connectionString = value;
                OnPropertyChanged();
            }
        }

        public string TablePrefix
        {
            get => _tablePrefix;
            set
            {
                if (_tablePrefix == value) return;
                _tablePrefix = value;
                OnPropertyChanged();
            }
        }

        public string TableSuffix
        {
            get => _tableSuffix;
            set
            {
                if (_tableSuffix == value) return;
                _tableSuffix = value;
                OnPropertyChanged();
            }
        }


        public int CommandTimeoutInSeconds
        {
            get => _commandTimeoutInSeconds;
            set
            {
                if (_commandTimeoutInSeconds == value) return;
                _commandTimeoutInSeconds = value;
                OnPropertyChanged();
            }
        }
        public bool EnableDifferenceSync
        {
            get => _enableDifferenceSync;
            set
            {
                if (_enableDifferenceSync == value) return;
                _enableDifferenceSync = value;
                OnPropertyChanged();
            }
        }

        public int DifferenceSyncOffsetInMinutes
        {
            get => _differenceSyncOffsetInMinutes;
            set
            {
                if (_differenceSyncOffsetInMinutes == value) return;
                _differenceSyncOffsetInMinutes = value;
                OnPropertyChanged();
            }
        }
        public int DifferenceSyncAdjustmentInMinutes
        {
            get => _differenceSyncAdjustmentInMinutes;
            set
            {
                if (_differenceSyncAdjustmentInMinutes == value) return;
                _differenceSyncAdjustmentInMinutes = value;
                OnPropertyChanged();
            }
        }

        public BindingList<SqlDatasourceRowConfigModel> DatasourceRows
        {
            get => _datasourceRows;
            set
            {
                // BindingList does not override Equals, so this compares list instances: only
                // assigning a different list raises PropertyChanged, and changes inside the list
                // do not.
                if (Equals(_datasourceRows, value)) return;
                _datasourceRows = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Sets the flag on each row to false; rows can then be marked available again one by one,
        /// and any row left false was not marked.
        /// </summary>
        public void ResetIsAvailableInSource()
        {
            foreach (var datasource in DatasourceRows)
            {
                // IsAvailableInSource is a plain auto-property, so clearing it raises no
                // PropertyChanged on the row.
                datasource.IsAvailableInSource = false;
            }
        }

        /// <summary>
        /// Appends to whichever list DatasourceRows currently holds, so a row added after the list
        /// has been replaced goes into the new list.
        /// </summary>
        public void Add(SqlDatasourceRowConfigModel row)
        {
            DatasourceRows.Add(row);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The clone gets its own BindingList from the field initialiser. Setting properties on it
        /// raises events only on the clone, which has no subscribers yet.
        /// </summary>
        public object Clone()
        {
            var clone = new SqlDatasourceConfigModel();

            clone.Id = _id;
            clone.Title = _title;
            clone.ConnectionString = _connectionString;
            clone.TablePrefix = _tablePrefix;
            clone.TableSuffix = _tableSuffix;
            clone.CommandTimeoutInSeconds = _commandTimeoutInSeconds;
            clone.EnableDifferenceSync = _enableDifferenceSync;
            clone.DifferenceSyncAdjustmentInMinutes = _differenceSyncAdjustmentInMinutes;
            clone.DifferenceSyncOffsetInMinutes = _differenceSyncOffsetInMinutes;


            // Each row is cloned rather than shared, so editing a row in the clone leaves the
            // original row unchanged.
            foreach (var row in _datasourceRows)
            {
                clone.DatasourceRows.Add((SqlDatasourceRowConfigModel) row.Clone());
            }

            return clone;
        }

        /// <summary>
        /// Copies all settings into this existing instance rather than replacing it, so UI bound to
        /// this object stays attached. Each property that changes raises its own PropertyChanged. A
        /// null argument fails on the first property read.
        /// </summary>
        public void Import(SqlDatasourceConfigModel sqlDatasourceConfigModel)
        {
            Id = sqlDatasourceConfigModel.Id;
            Title = sqlDatasourceConfigModel.Title;
            ConnectionString = sqlDatasourceConfigModel.ConnectionString;
            TablePrefix = sqlDatasourceConfigModel.TablePrefix;
            TableSuffix = sqlDatasourceConfigModel.TableSuffix;
            CommandTimeoutInSeconds = sqlDatasourceConfigModel.CommandTimeoutInSeconds;
            EnableDifferenceSync = sqlDatasourceConfigModel.EnableDifferenceSync;
            DifferenceSyncAdjustmentInMinutes = sqlDatasourceConfigModel.DifferenceSyncAdjustmentInMinutes;
            DifferenceSyncOffsetInMinutes = sqlDatasourceConfigModel.DifferenceSyncOffsetInMinutes;
            // Clearing and refilling the existing list keeps the same BindingList instance, so
            // bindings to DatasourceRows see list-change events instead of losing their list. Rows
            // are cloned so this model and the source do not share row objects.
            DatasourceRows.Clear();
            foreach (var datasource in sqlDatasourceConfigModel.DatasourceRows)
            {
                DatasourceRows.Add((SqlDatasourceRowConfigModel) datasource.Clone());
            }

        }
    }
}
