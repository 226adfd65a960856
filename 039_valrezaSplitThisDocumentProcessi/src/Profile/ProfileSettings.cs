using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using valreza.SplitThis.DocumentProcessing.ExportNameComposing;
using valreza.SplitThis.DocumentProcessing.Profiles;
using log4net;
using valreza.BarcodeRecognition;
using log4net.Core;

namespace valreza.SplitThis.DocumentProcessing.Profile
{
    /// <summary>
    /// ProfileSettings is the configuration class of a SplitThis profile
    /// </summary>
    public partial class ProfileSettings
    {
        private static ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private int _serviceIntervalInSeconds = 5;

        public int MinFileSizeInBytes { get; set; } = 0;
        #region Properties-and-IniReaderOperations

        private enum SplitMode { FirstPage, LastPage, SeparatorSheet };

        private string _version;

        private string _name;

        private int _minimalFileAgeInSeconds;

        public bool HideNoFilesForImportPresentInLog = false;


        private NameConfiguration nameConfiguration = new NameConfiguration();

        public bool DeleteEmptyPages { get; set; } = true;

        public bool KeepBarcodePage { get; set; } = true;

        public bool FirstPageBarcode { get; set; } = true;

        private bool atLeastOneExportNameComponent;

        private string importPath;

        private string exportPath;

        private string backupPath;
        private int whitePageTolerance = 1;

        private bool exportXml;

        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        [XmlIgnore]
        public string Name
        {
            get { return _name; }
            set
            {
                if (IsValidFileName(value))
                {
                    _name = value;
                }
            }
        }

        protected bool IsValidFileName(string fileName)
        {
            bool valid = !Path.GetInvalidFileNameChars().Any(x => fileName.Contains(x));
            return valid;
        }

        public ProfileBarcodesAll ProfileBarcodesAll { get; set; } = new ProfileBarcodesAll();



        public bool ReplaceDuplicateFiles { get; set; }

        /// <summary>
        /// waiting Time before the target directory will be checked for new files in seconds
        /// </summary>
        public int ServiceIntervalInSeconds
        {
            get { return _serviceIntervalInSeconds < 5 ? 5 : _serviceIntervalInSeconds; }
            set { _serviceIntervalInSeconds = value < 5 ? 5 : value; }
        }

        public int MinimalFileAgeInSeconds
        {
            get { return _minimalFileAgeInSeconds; }
            set { _minimalFileAgeInSeconds = value; }
        }

        public NameConfiguration NameConfiguration
        {
            get
            {
                if (nameConfiguration == null)
                {
                    nameConfiguration = new NameConfiguration();
                }

                return nameConfiguration;
            }
            set { nameConfiguration = value; }
        }

        #endregion

        #region param-Functions-Events-and-Backingvalues

        #region Methods and Events
        private bool NoInvalidFileNameChars(string input)
        {
            var invalidFileNameChars = Path.GetInvalidFileNameChars().ToList();

            foreach (var c in input)
                foreach (var invalidFileNameChar in invalidFileNameChars)
                    if (c == invalidFileNameChar)
                        return false;

            return true;
        }


        #endregion

        #region parameters
        [XmlIgnore]
        public string ErrorPath => Path.Combine(exportPath, "Fehler");

        [XmlIgnore]
        public bool IsValid => AllPathValid && ProfileBarcodesAll.OneOrMoreBarcode;

        [XmlIgnore]
        public bool AllPathValid => ValidImportPath && ValidExportPath && ValidBackupPath;

        [XmlIgnore]
        public bool UseSubDirectoryExport => !string.IsNullOrWhiteSpace(NameConfiguration.FileNameSeparator) &&
                                             (NameConfiguration.FileNameSeparator.Equals(@"\") |
                                              NameConfiguration.FileNameSeparator.Equals(@"\\"));

        public event EventHandler OnAtLeastOneExportNameComponentStateChanged;

        [XmlIgnore]
        public bool AtLeastOneExportNameComponent
        {
            get { return atLeastOneExportNameComponent; }
            private set
            {
                atLeastOneExportNameComponent = value;
                OnAtLeastOneExportNameComponentStateChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        public string ImportPath
        {
            get { return importPath; }
            set
            {
                importPath = value;
                ValidImportPath = IsValidPath(importPath);
                OnImportPathChanged?.Invoke(this, EventArgs.Empty);
            }
        }


        [XmlIgnore] public bool ValidImportPath { get; private set; }

        public event EventHandler OnImportPathChanged;

        public string ExportPath
        {
            get { return exportPath; }
            set
            {
                exportPath = value;
                ValidExportPath = IsValidPath(exportPath);
                OnExportPathChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [XmlIgnore] public bool ValidExportPath { get; private set; }

        public event EventHandler OnExportPathChanged;

        public string BackupPath
        {
            get { return backupPath; }
            set
            {
                backupPath = value;
                ValidBackupPath = IsValidPath(backupPath);
                OnBackupPathChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [XmlIgnore] public bool ValidBackupPath { get; private set; }

        public event EventHandler OnBackupPathChanged;



        /// <summary>
        /// value how much percent in a picture must be black to identify this sheet as not white.
        /// by default value is 1
        /// </summary>
        public int WhitePageTolerance
        {
            get { return whitePageTolerance; }
            set
            {
                whitePageTolerance = value;
            }
        }

        public bool ExportXml
        {
            get { return exportXml; }
            set
            {
                exportXml = value;
            }
        }

        public int GetSplitMode
        {
            get
            {
                var splitMode = 0;

                if (this.KeepBarcodePage)
                {
                    if (this.FirstPageBarcode)
                        splitMode = (int)SplitMode.FirstPage;
                    else splitMode = (int)SplitMode.LastPage;
                }
                else
                {
                    if (this.FirstPageBarcode)
                        splitMode = (int)SplitMode.SeparatorSheet;
                    else splitMode = 3;
                }

                return splitMode;
            }
        }

        public bool SeparatorSheet { get; set; }

        public bool AppendFiles { get; set; }


        #endregion

        #region everything-with-barcode
        public event EventHandler OnActiveBarcodesCountChanged;

        public event EventHandler OnRegExChanged;

        public event EventHandler OnDemoBarcodeChanged;



        #endregion
        #endregion
        public ProfileSettings()
        {
            _version = Assembly.GetEntryAssembly()?.GetName().Version.ToString();
            SetEventHandler();
            ProfileBarcodesAll.FillEmptyBarcodes();
            Name = SplitThisStatics.StandardProfileName;
        }
        public void SetEventHandler()
        {
            ProfileBarcodesAll.OnActiveBarcodesCountChanged += ProfileBarcodes_OnActiveBarcodesCountChanged;
            ProfileBarcodesAll.OnRegExChanged += ProfileBarcodes_OnRegExChanged;
            ProfileBarcodesAll.OnDemoBarcodeChanged += ProfileBarcodes_OnDemoBarcodeChanged;
        }
        private void ProfileBarcodes_OnDemoBarcodeChanged(object sender, EventArgs e)
        {
            OnDemoBarcodeChanged?.Invoke(sender, EventArgs.Empty);
        }


        private void ProfileBarcodes_OnRegExChanged(object sender, EventArgs e)
        {
            OnRegExChanged?.Invoke(sender, EventArgs.Empty);
        }

        private void ProfileBarcodes_OnActiveBarcodesCountChanged(object sender, EventArgs e)
        {
            OnActiveBarcodesCountChanged?.Invoke(null, EventArgs.Empty);
        }



    }
}
