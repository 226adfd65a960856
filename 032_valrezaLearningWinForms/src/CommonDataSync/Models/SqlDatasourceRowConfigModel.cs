/*
 * Describes one data source row: its source name, import table, test result and progress, plus the
 * organisational-unit value rows it is assigned to. For each of the two value-row lists, the model
 * keeps a comma-joined display string in step with it. Assigning a value-row list rebuilds the
 * matching string through that string's own property, and the string property raises
 * PropertyChanged. Switching Cou3IsGlobal on empties both lists and strings. IsActive is derived
 * from the global flag and the two strings, and Clone copies the row, including both lists, for
 * the parent config model's copies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common;
using valreza.ImportExport.ExternalDataImport;
using valreza.Learning.Domain.Annotations;

namespace valreza.Learning.WinForms.CommonDataSync.Models
{
    public class SqlDatasourceRowConfigModel : INotifyPropertyChanged, ICloneable
    {
        private Guid _objectId;
        /// <summary>
        /// ObjectId is never returned as Guid.Empty: the first read of an unset id creates and
        /// stores a new Guid. Assigning Guid.Empty therefore leads to a fresh id on the next read.
        /// </summary>
        public Guid ObjectId
        {
            get
            {
                if (_objectId == Guid.Empty)
                {
                    _objectId = Guid.NewGuid();
                }

                return _objectId;
            }
            set
            {
                if (value == _objectId)
                    return;

                _objectId = value;
                OnPropertyChanged();
            }
        }

        [Browsable(false)]
        public int Id { get; set; }

        private string _companyOrganizationalUnits2= string.Empty;
        private string _companyOrganizationalUnits3= string.Empty;
        private string _sourceName;
        private string _importTable;
        private ExternalDataImportTestResult _testResult;
        private bool _cou3IsGlobal;
        private int? _progress;

        public int? Progress
        {
            get => _progress;
            set
            {
                if (value == _progress)
                    return;
                _progress = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The parent config model's ResetIsAvailableInSource clears this flag on every row. It
        /// raises no change notification.
        /// </summary>
        public bool IsAvailableInSource { get; set; }

        /// <summary>
        /// Builds the display string from each value row's DisplayValue. For example, rows showing
        /// "A" and "B" give "A, B", and an empty list gives "". Assigning through the property
        /// raises PropertyChanged only if the text differs.
        /// </summary>
        private void CreateCou2DisplayValue()
        {
            CompanyOrganizationalUnits2 =
                string.Join(", ", CompanyOrganizationalUnits2ValueRows.Select(row => row.DisplayValue));
        }

        private void CreateCou3DisplayValue()
        {
            CompanyOrganizationalUnits3 =
                string.Join(", ", CompanyOrganizationalUnits3ValueRows.Select(row => row.DisplayValue));
        }

        [Browsable(false)]
        public List<IValueRow> CompanyOrganizationalUnits2ValueRows
        {
            get => _companyOrganizationalUnits2ValueRows;
            // There is no equality guard, so every assignment rebuilds the display string. The
            // value must not be null, because the rebuild enumerates it.
            set
            {
                _companyOrganizationalUnits2ValueRows = value;
                CreateCou2DisplayValue();
            }
        }
        
        [Browsable(false)]
        public List<IValueRow> CompanyOrganizationalUnits3ValueRows
        {
            get => _companyOrganizationalUnits3ValueRows;
            set
            {
                _companyOrganizationalUnits3ValueRows = value;
                CreateCou3DisplayValue();
            }
        }

        /// <summary>
        /// Turning the flag on discards both unit assignments. Turning it off leaves the lists as
        /// they are and does not restore earlier content.
        /// </summary>
        public bool Cou3IsGlobal
        {
            get => _cou3IsGlobal;
            set
            {
                if (value == _cou3IsGlobal)
                    return;

                _cou3IsGlobal = value;
                OnPropertyChanged();
                if (_cou3IsGlobal)
                {
                    // Lists are cleared in place, so any other holder of these list references
                    // also sees them emptied. The display strings are rebuilt afterwards so that
                    // they read "".
                    _companyOrganizationalUnits2ValueRows.Clear();
                    _companyOrganizationalUnits3ValueRows.Clear();
                    CreateCou2DisplayValue();
                    CreateCou3DisplayValue();
                }
            }
        }

        private List<IValueRow> _companyOrganizationalUnits2ValueRows = new List<IValueRow>();
        private List<IValueRow> _companyOrganizationalUnits3ValueRows = new List<IValueRow>();

        public string SourceName
        {
            get => _sourceName;
            set
            {
                if (value == _sourceName)
                    return;
                _sourceName = value;
                OnPropertyChanged();
            }
        }

        public string ImportTable
        {
            get => _importTable;
            set
            {
                if (value == _importTable)
                    return;
                _importTable = value;
                OnPropertyChanged();
            }
        }


        public ExternalDataImportTestResult TestResult
        {
            get => _testResult;
            set
            {
                if (value == _testResult)
                    return;
                _testResult = value;
                OnPropertyChanged();
            }
        }


        public string CompanyOrganizationalUnits2
        {
            get => _companyOrganizationalUnits2;
            set
            {
                if (value == _companyOrganizationalUnits2)
                    return;
                _companyOrganizationalUnits2 = value;
                OnPropertyChanged();
            }
        }
        public string CompanyOrganizationalUnits3
        {
            get => _companyOrganizationalUnits3;
            set
            {
                if (value == _companyOrganizationalUnits3)
                    return;
                _companyOrganizationalUnits3 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True when the row is global or when either display string has text. It is computed on
        /// each read and raises no PropertyChanged of its own.
        /// </summary>
        [Browsable(false)]
        public bool IsActive => (Cou3IsGlobal || !String.IsNullOrEmpty(CompanyOrganizationalUnits2)) || !String.IsNullOrEmpty(CompanyOrganizationalUnits3);

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Copies through the ObjectId getter, so an original without an id gets one here, and the
        /// clone shares that same id. Progress and IsAvailableInSource are not copied, so the clone
        /// starts with null and false.
        /// </summary>
        public object Clone()
        {
            var clone = new SqlDatasourceRowConfigModel();
            clone.Id = Id;
            clone._objectId = ObjectId;
            clone.CompanyOrganizationalUnits2 = _companyOrganizationalUnits2;
            clone.CompanyOrganizationalUnits3 = _companyOrganizationalUnits3;
            clone.SourceName = _sourceName;
            clone.ImportTable = _importTable;
            clone.TestResult = _testResult;
            // Cou3IsGlobal is set after the strings. If it is true, the clone's lists and strings
            // are cleared at this point. The lists are still empty here, so the later AddRange
            // refills them.
            clone.Cou3IsGlobal = _cou3IsGlobal;

            // AddRange copies references into the clone's own lists: the lists are separate, but
            // the IValueRow objects are shared. The two rebuild calls then bring the display
            // strings back in step with the lists.
            clone.CompanyOrganizationalUnits2ValueRows.AddRange(_companyOrganizationalUnits2ValueRows);
            clone.CompanyOrganizationalUnits3ValueRows.AddRange(_companyOrganizationalUnits3ValueRows);
            clone.CreateCou2DisplayValue();
            clone.CreateCou3DisplayValue();

            return clone;
        }
    }
}
