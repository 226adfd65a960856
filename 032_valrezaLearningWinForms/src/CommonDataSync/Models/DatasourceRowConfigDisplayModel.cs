/*
 * Display model for one row of the data source overview. Most properties are plain values. Only
 * Progress and TestResult raise PropertyChanged, so a bound view can follow a running import or
 * test.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using valreza.CaptureThis.Common.Recognition;
using valreza.ImportExport.ExternalDataImport;
using valreza.Learning.Domain.Annotations;

namespace valreza.Learning.WinForms.CommonDataSync.Models
{
    /// <summary>
    /// One row of a data source as the overview shows it: source, import target, the assigned
    /// organisational units (shown as their joined display values), progress and test result.
    /// </summary>
    public class DatasourceRowConfigDisplayModel : INotifyPropertyChanged
    {
        public Guid ObjectId { get; set; }

        [Browsable(false)]
        public int Id { get; set; }

        public string SourceName { get; set; }

        public string ImportTable { get; set; }

        public bool Cou3IsGlobal { get; set; }

        [Browsable(false)]
        public List<IValueRow> CompanyOrganizationalUnits2ValueRows { get; set; } = new List<IValueRow>();

        [Browsable(false)]
        public List<IValueRow> CompanyOrganizationalUnits3ValueRows { get; set; } = new List<IValueRow>();

        /// <summary>
        /// Recomputed on every read and never announced through PropertyChanged. For example, units
        /// with display values "A" and "B" give "A, B", and an empty list gives an empty string.
        /// </summary>
        public string CompanyOrganizationalUnits2 => string.Join(", ", CompanyOrganizationalUnits2ValueRows.Select(row => row.DisplayValue));

        public string CompanyOrganizationalUnits3 => string.Join(", ", CompanyOrganizationalUnits3ValueRows.Select(row => row.DisplayValue));

        private int? _progress;
        public int? Progress
        {
            get { return _progress; }
            set
            {
                // Setting the same value again raises no event.
                if (value == _progress) return;
                _progress = value;
                OnPropertyChanged();
            }
        }

        private ExternalDataImportTestResult _testResult;
        public ExternalDataImportTestResult TestResult
        {
            get { return _testResult; }
            set
            {
                if (value == _testResult) return;
                _testResult = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName fills in the calling property's name, so the setters call
            // OnPropertyChanged without arguments.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
