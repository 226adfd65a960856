/*
 * Holds one configurable row of a CSV datasource for data-bound WinForms views, and raises
 * PropertyChanged only when a bindable value actually changes. Two lists of IValueRow back the
 * level 2 and level 3 text properties: replacing a list rebuilds its comma-joined text, and
 * switching Cou3IsGlobal on empties both lists and texts. IsActive is derived from these values.
 * Clone produces a copy with its own lists and the same ObjectId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using valreza.CaptureThis.Common.Recognition;
using valreza.ImportExport.ExternalDataImport;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Annotations;

namespace valreza.Learning.WinForms.CommonDataSync.Models
{
    public class CsvDatasourceRowConfigModel : System.ComponentModel.INotifyPropertyChanged, ICloneable
    {


        private Guid _objectId;
        /// <summary>
        /// A Guid.Empty field is replaced by a fresh Guid on first read, so the getter never
        /// returns Guid.Empty. Assigning Guid.Empty stores it, and the next read generates a new
        /// id. The setter compares with the field rather than the getter, so it does not trigger
        /// that generation.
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
                {
                    return;
                }
                _objectId = value;
                OnPropertyChanged();
            }
        }

        public bool IsAvailableInSource { get; set; }


        /// <summary>
        /// Both start as empty strings, so the display texts and IsActive are defined before any
        /// list is assigned.
        /// </summary>
        private string _companyOrganizationalUnits2 = string.Empty;
        private string _companyOrganizationalUnits3 = string.Empty;

        /// <summary>
        /// Both start as empty lists, which Cou3IsGlobal clears in place and Clone appends to.
        /// </summary>
        private List<IValueRow> _companyOrganizationalUnits2ValueRows = new List<IValueRow>();
        private List<IValueRow> _companyOrganizationalUnits3ValueRows = new List<IValueRow>();

        /// <summary>
        /// Joins each row's DisplayValue with a comma and a space: rows showing A and B give "A,
        /// B", and an empty list gives an empty string. The result goes through the text setter, so
        /// PropertyChanged fires only when the text differs.
        /// </summary>
        private void CreateCou2DisplayValue()
        {
            CompanyOrganizationalUnits2 = string.Join(", ", CompanyOrganizationalUnits2ValueRows.Select(row => row.DisplayValue));
        }

        private void CreateCou3DisplayValue()
        {
            CompanyOrganizationalUnits3 = string.Join(", ", CompanyOrganizationalUnits3ValueRows.Select(row => row.DisplayValue));
        }

        /// <summary>
        /// Liste aller zugewiesenen OU Ebene 2 IValueRows
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public List<IValueRow> CompanyOrganizationalUnits2ValueRows
        {
            get
            {
                return _companyOrganizationalUnits2ValueRows;
            }
            // The list reference is stored as given, so later Add calls on that list do not
            // refresh the text. A null list makes the Select in CreateCou2DisplayValue throw.
            set
            {
                _companyOrganizationalUnits2ValueRows = value;

                CreateCou2DisplayValue();
            }
        }

        /// <summary>
        /// Liste aller zugewiesenen OU Ebene 3 IValueRows
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public List<IValueRow> CompanyOrganizationalUnits3ValueRows
        {
            get
            {
                return _companyOrganizationalUnits3ValueRows;
            }
            set
            {
                _companyOrganizationalUnits3ValueRows = value;

                CreateCou3DisplayValue();
            }
        }

        [System.ComponentModel.Browsable(false)]

        public int Id { get; set; }

        private bool _cou3IsGlobal;
        public bool Cou3IsGlobal
        {
            get { return _cou3IsGlobal; }
            set
            {
                // Only a real change goes on, so setting the current value neither raises an event
                // nor clears the lists.
                if (value == _cou3IsGlobal) return;

                _cou3IsGlobal = value;

                OnPropertyChanged();

                // Switching the flag off keeps whatever rows remain; only switching it on clears
                // them.
                if (!this._cou3IsGlobal) return;

                // Clearing acts on the stored list objects, so any other holder of these
                // references sees them emptied. The display texts are then rebuilt as empty
                // strings.
                _companyOrganizationalUnits2ValueRows.Clear();
                _companyOrganizationalUnits3ValueRows.Clear();

                CreateCou2DisplayValue();

                CreateCou3DisplayValue();
            }
        }

        private string _sourceName;
        public string SourceName
        {
            get { return _sourceName; }
            set
            {
                if (value == _sourceName) return;
                _sourceName = value;
                OnPropertyChanged();
            }
        }

        private string _importTable;
        public string ImportTable
        {
            get { return _importTable; }
            set
            {
                if (value == _importTable) return;
                _importTable = value;
                OnPropertyChanged();
            }
        }
        private ExternalDataImportTestResult _testResult;
        public ExternalDataImportTestResult TestResult
        {
            get { return _testResult; }
            set
            {
                // This compares references unless ExternalDataImportTestResult overloads the ==
                // operator.
                if (value == _testResult) return;
                _testResult = value;
                OnPropertyChanged();
            }
        }

        public string CompanyOrganizationalUnits2
        {
            get { return _companyOrganizationalUnits2; }
            set
            {
                if (value == _companyOrganizationalUnits2) return;
                _companyOrganizationalUnits2 = value;
                OnPropertyChanged();
            }
        }
        public string CompanyOrganizationalUnits3
        {
            get { return _companyOrganizationalUnits3; }
            set
            {
                if (value == _companyOrganizationalUnits3) return;
                _companyOrganizationalUnits3 = value;
                OnPropertyChanged();
            }
        }

        private int? _progress;

        /// <summary>
        /// IsActive is computed on each read and is never announced through PropertyChanged. It is
        /// true when the row is global or either level text is non-empty, and false for a fresh
        /// instance.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsActive => (Cou3IsGlobal || !string.IsNullOrEmpty(CompanyOrganizationalUnits2)) ||
                                                     !string.IsNullOrEmpty(CompanyOrganizationalUnits3);

        public int? Progress
        {
            get => _progress;
            set
            {
                if (value == _progress) return;
                _progress = value;
                OnPropertyChanged();
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName supplies the calling property's name, and the null-conditional call
            // skips raising the event when nothing is subscribed.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Reading ObjectId rather than the field first gives the original an id if it had none, so
        /// both objects share that id. Cou3IsGlobal is set before the rows are appended, because
        /// switching it on clears the clone's lists. The IValueRow items and TestResult are shared
        /// by reference, and the texts are then rebuilt from the copied rows. Progress and
        /// IsAvailableInSource keep their defaults in the clone.
        /// </summary>
        public object Clone()
        {
            CsvDatasourceRowConfigModel clone = new CsvDatasourceRowConfigModel();

            clone.Id = Id;
            clone._objectId = this.ObjectId;
            clone.CompanyOrganizationalUnits2 = this._companyOrganizationalUnits2;
            clone.CompanyOrganizationalUnits3 = this._companyOrganizationalUnits3;
            clone.SourceName = this._sourceName;
            clone.ImportTable = this._importTable;
            clone.TestResult = this._testResult;

            clone.Cou3IsGlobal = this._cou3IsGlobal;

            clone.CompanyOrganizationalUnits2ValueRows.AddRange(this._companyOrganizationalUnits2ValueRows);
            clone.CompanyOrganizationalUnits3ValueRows.AddRange(this._companyOrganizationalUnits3ValueRows);

            clone.CreateCou2DisplayValue();
            clone.CreateCou3DisplayValue();


            return clone;
        }


    }
}
