/*
 * Holds the settings for one CSV data source as a bindable model: import folder, file name prefix,
 * suffix and extension, code page, column separator and quote character (each with an auto-detect
 * flag), mapping file extension, and a list of per-row configurations. Each scalar setter raises
 * PropertyChanged only on a real change. Clone builds a copy whose row list is a new BindingList
 * filled with clones of the rows. Import copies another model's values into this instance and
 * refills its existing row list with clones. ResetIsAvailableInSource clears a flag on each row.
 */
using System.ComponentModel;
using  valreza.Learning.Domain.Annotations;

namespace valreza.Learning.WinForms.CommonDataSync.Models
{
    public class CsvDatasourceConfigModel : IDatasourceConfigModel, INotifyPropertyChanged, System.ICloneable
    {
        private int _id;

        public int Id
        {
            get { return _id; }
            set
            {
                if (value == _id)
                {
                    return;
                }

                _id = value;
                OnPropertyChanged();
            }
        }

        private string _title;

        public string Title
        {
            get { return _title; }
            set
            {
                if (value == _title)
                {
                    return;
                }

                _title = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Both auto-detect flags start on, with ";" for ColumnSeparator and a double quote for
        /// QuoteChar as the preset values.
        /// </summary>
        private bool _autoDetectColumnSeparator = true;

        public bool AutoDetectColumnSeparator
        {
            get { return _autoDetectColumnSeparator; }
            set
            {
                if (value == _autoDetectColumnSeparator) return;
                _autoDetectColumnSeparator = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Prefix and suffix start as empty strings, not null.
        /// </summary>
        private string _fileNameSuffix = "";

        public string FileNameSuffix
        {
            get { return _fileNameSuffix; }
            set
            {
                if (value == _fileNameSuffix) return;
                _fileNameSuffix = value;
                OnPropertyChanged();
            }
        }

        private string _fileNamePrefix = "";

        public string FileNamePrefix
        {
            get { return _fileNamePrefix; }
            set
            {
                if (value == _fileNamePrefix) return;
                _fileNamePrefix = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Defaults to the root folder of drive C.
        /// </summary>
        private string _importPath = "C:\\";
        public string ImportPath
        {
            get { return _importPath; }
            set
            {
                if (value == _importPath) return;
                _importPath = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The default extensions, "csv" here and "mapping" for MappingFileExtension, carry no
        /// leading dot.
        /// </summary>
        private string _fileExtension = "csv";

        public string FileExtension
        {
            get { return _fileExtension; }
            set
            {
                if (value == _fileExtension) return;
                _fileExtension = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Defaults to Windows code page 1252.
        /// </summary>
        private int _fileEncodingCodePage = 1252;
        
        public int FileEncodingCodePage
        {
            get { return _fileEncodingCodePage; }
            set
            {
                if (value == _fileEncodingCodePage) return;
                _fileEncodingCodePage = value;
                OnPropertyChanged();
            }
        }

        private string _columnSeparator = ";";

        public string ColumnSeparator
        {
            get { return _columnSeparator; }
            set
            {
                if (value == _columnSeparator) return;
                _columnSeparator = value;
                OnPropertyChanged();
            }
        }

        private bool _autoDetectQuoteChar = true;

        public bool AutoDetectQuoteChar
        {
            get { return _autoDetectQuoteChar; }
            set
            {
                if (value == _autoDetectQuoteChar) return;
                _autoDetectQuoteChar = value;
                OnPropertyChanged();
            }
        }

        private string _quoteChar = "\"";

        public string QuoteChar
        {
            get { return _quoteChar; }
            set
            {
                if (value == _quoteChar) return;
                _quoteChar = value;
                OnPropertyChanged();
            }
        }

        private string _mappingFileExtension = "mapping";

        public string MappingFileExtension
        {
            get { return _mappingFileExtension; }
            set
            {
                if (value == _mappingFileExtension) return;
                _mappingFileExtension = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts as an empty list, so DatasourceRows is not null unless a caller assigns null.
        /// </summary>
        private BindingList<CsvDatasourceRowConfigModel> _datasourceRows = new BindingList<CsvDatasourceRowConfigModel>();
        public BindingList<CsvDatasourceRowConfigModel> DatasourceRows
        {
            get { return _datasourceRows; }
            set
            {
                // Equals compares list references here, so only assigning a different list raises
                // PropertyChanged. Adding or removing rows raises the list's own ListChanged
                // instead.
                if (Equals(_datasourceRows, value))
                {
                    return;
                }

                _datasourceRows = value;
                OnPropertyChanged();
            }
        }

        
        
        #region Overrides of INotifyPropertyChanged
        /// <summary>
        /// Raised with the property name supplied by CallerMemberName; the ?. call skips it when
        /// nobody listens.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Implementation of ICloneable

        /// <summary>
        /// Copies the settings through the setters of a fresh instance that has no listeners. Each
        /// row is added as the result of its own Clone into the new model's list, so the copy's
        /// list and the source's list are separate objects.
        /// </summary>
        public object Clone()
        {
            var model = new CsvDatasourceConfigModel();
            model.Id = _id;
            model.Title = _title;
            model.ImportPath = _importPath;
            model.FileNamePrefix = _fileNamePrefix;
            model.FileNameSuffix = _fileNameSuffix;
            model.FileExtension = _fileExtension;
            model.FileEncodingCodePage = _fileEncodingCodePage;
            model.AutoDetectColumnSeparator = _autoDetectColumnSeparator;
            model.ColumnSeparator = _columnSeparator;
            model.AutoDetectQuoteChar = _autoDetectQuoteChar;
            model.QuoteChar = _quoteChar;
            model.MappingFileExtension = _mappingFileExtension;
            foreach (var datasourceRow in _datasourceRows)
            {
                model.DatasourceRows.Add((CsvDatasourceRowConfigModel)datasourceRow.Clone());
            }
            return model;
        }
        #endregion

        /// <summary>
        /// Assigns through the setters so listeners on this instance see each changed setting. It
        /// then clears and refills the current DatasourceRows instance instead of replacing it, so
        /// anything bound to that list stays attached and receives its ListChanged events.
        /// </summary>
        public void Import(CsvDatasourceConfigModel csvDatasourceConfigModel)
        {
            Id = csvDatasourceConfigModel.Id;
            Title = csvDatasourceConfigModel.Title;
            ImportPath = csvDatasourceConfigModel.ImportPath;
            FileNamePrefix = csvDatasourceConfigModel.FileNamePrefix;
            FileNameSuffix = csvDatasourceConfigModel.FileNameSuffix;
            FileExtension = csvDatasourceConfigModel.FileExtension;
            FileEncodingCodePage = csvDatasourceConfigModel.FileEncodingCodePage;
            AutoDetectColumnSeparator = csvDatasourceConfigModel.AutoDetectColumnSeparator;
            ColumnSeparator = csvDatasourceConfigModel.ColumnSeparator;
            AutoDetectQuoteChar = csvDatasourceConfigModel.AutoDetectQuoteChar;
            QuoteChar = csvDatasourceConfigModel.QuoteChar;
            MappingFileExtension = csvDatasourceConfigModel.MappingFileExtension;
            
            DatasourceRows.Clear();
            foreach (var datasourceRow in csvDatasourceConfigModel.DatasourceRows)
            {
                DatasourceRows.Add((CsvDatasourceRowConfigModel)datasourceRow.Clone());
            }
        }

        /// <summary>
        /// Sets IsAvailableInSource to false on every row; with an empty list it does nothing.
        /// </summary>
        public void ResetIsAvailableInSource()
        {
            foreach (var datasourceRow in DatasourceRows)
            {
                datasourceRow.IsAvailableInSource = false;
            }
        }
    }
}
