/*
 * Holds one splitting profile: the import, export and backup folders, the per-type barcode
 * settings, naming options and page handling flags. Each folder setter checks the folder at
 * assignment time and caches the result, and IsValid combines those flags with whether any barcode
 * type is active. Barcode change events travel from SplitThisBarcode through ProfileBarcodes to
 * this class's events. The wiring in SetEventHandler must therefore be redone whenever
 * ProfileBarcodes is replaced, as after XML loading.
 */
using System;
using valreza.BarcodeRecognition.Profiles;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Reflection;
using log4net;

namespace valreza.BarcodeRecognition.NewProfile
{
    public class SplitThisProfileSettings : SplitThisAbstractSettings
    {
        // Enums
        private enum SplitMode
        {
            /// <summary>
            /// These are the values GetSplitMode returns: 0 and 1 come from KeepBarcodePage true, 2
            /// and 3 from it being false, and even values from FirstPageBarcode true.
            /// </summary>
            FirstWithBarcodePage = 0,
            LastWithBarcodePage = 1,
            FirstNoBarcodePage = 2,
            LastNoBarcodePage = 3
        }
        // Privat Fiels
        private bool atLeastOneExportNameComponent;
        private int _serviceIntervalInSeconds;
        private string importPath;
        private string exportPath;
        private string backupPath;
        private bool exportXml;
        private NameConfiguration nameConfiguration = new NameConfiguration();

        // Props
        public bool DeleteEmptyPages { get; set; } = true;
        public bool KeepBarcodePage { get; set; } = true;
        public bool FirstPageBarcode { get; set; } = true;

        public NameConfiguration NameConfiguration
        {
            get
            {
                // Recreated on read when null, e.g. after deserialization assigns null, so callers
                // get an instance.
                if (this.nameConfiguration == null)
                {
                    this.nameConfiguration = new NameConfiguration();
                }
                return this.nameConfiguration;
            }
            set
            {
                this.nameConfiguration = value;
            }
        }

        [XmlIgnore]
        private FileExportNameComposer FileExportNameComposer = new FileExportNameComposer();
        public ProfileBarcodes ProfileBarcodes { get; set; } = new ProfileBarcodes();
        /// <summary>
        /// Returns false at the first character found in the platform's invalid file name set; an
        /// empty string gives true.
        /// </summary>
        private bool NoInvalidFileNameChars(string input)
        {

            var invalid = Path.GetInvalidFileNameChars().ToList();
            foreach (var chr in input)
            {
                foreach (char cinvalid in invalid)
                {
                    if (chr == cinvalid)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        [XmlIgnore]
        public override bool IsValid =>
            this.AllPathValid
            && this.ProfileBarcodes.OneOrMoreBarcode;
        [XmlIgnore]
        public bool AllPathValid => this.ValidImportPath && this.ValidExportPath && this.ValidBackupPath;
        /// <summary>
        /// The &amp; and | operators bind tighter than &amp;&amp;, so this is true when the
        /// separator is non-blank and is either one backslash or two.
        /// </summary>
        [XmlIgnore]
        public bool UseSubDirectoryExport =>
            ((!string.IsNullOrWhiteSpace(this.NameConfiguration.FileNameSeparator) &&
            (this.NameConfiguration.FileNameSeparator.Equals("\\")) | (this.NameConfiguration.FileNameSeparator.Equals("\\\\"))));

        public event EventHandler OnAtLeastOneExportNameComponentStateChanged;

        [XmlIgnore]
        public bool AtLeastOneExportNameComponent
        {
            get { return this.atLeastOneExportNameComponent; }
            // Every assignment raises the event with a null sender, even when the value does not
            // change.
            private set
            {
                this.atLeastOneExportNameComponent = value;
                this.OnAtLeastOneExportNameComponentStateChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        public int ServiceIntervalInSeconds
        {
            get { return _serviceIntervalInSeconds; }
            set
            {
                _serviceIntervalInSeconds = value;
            }
        }
        public string ImportPath
        {
            get { return this.importPath; }
            set
            {
                // Validity is computed only in these setters, so a folder created or removed later
                // shows no change until the path is assigned again. The event fires after the flag
                // is updated.
                this.importPath = value;
                this.ValidImportPath = SplitThisProfileSettings.IsValidPath(this.importPath);
                this.OnImportPathChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [XmlIgnore]
        public bool ValidImportPath { get; private set; }

        public event EventHandler OnImportPathChanged;

        public string ExportPath
        {
            get { return this.exportPath; }
            set
            {
                this.exportPath = value;
                this.ValidExportPath = SplitThisProfileSettings.IsValidPath(this.exportPath);
                this.OnExportPathChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [XmlIgnore]
        public bool ValidExportPath { get; private set; }

        public event EventHandler OnExportPathChanged;

        public string BackupPath
        {
            get { return this.backupPath; }
            set
            {
                this.backupPath = value;
                this.ValidBackupPath = SplitThisProfileSettings.IsValidPath(this.backupPath);
                this.OnBackupPathChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [XmlIgnore]
        public bool ValidBackupPath { get; private set; }

        public event EventHandler OnBackupPathChanged;

        /// <summary>
        /// Keeps 1 when a loaded profile has no stored value, since the serializer only sets what
        /// it finds.
        /// </summary>
        private int whitePageTolerance = 1;
        public int WhitePageTolerance
        {
            get
            {
                return this.whitePageTolerance;
            }
            set
            {
                this.whitePageTolerance = value;
            }
        }

        public bool ExportXml
        {
            get
            {
                return this.exportXml;
            }
            set
            {
                this.exportXml = value;
            }
        }

        /// <summary>
        /// With the default flags, both true, this returns 0; e.g. KeepBarcodePage false and
        /// FirstPageBarcode false give 3.
        /// </summary>
        public int GetSplitMode
        {
            get
            {
                if (this.KeepBarcodePage)
                {
                    return this.FirstPageBarcode ? (int)SplitMode.FirstWithBarcodePage : (int)SplitMode.LastWithBarcodePage;
                }
                else
                {
                    return this.FirstPageBarcode ? (int)SplitMode.FirstNoBarcodePage : (int)SplitMode.LastNoBarcodePage;
                }
            }
        }

        public bool SeparatorSheet { get; set; }

        public bool AppendFiles { get; set; }

        /// <summary>
        /// ctor
        /// </summary>
        public SplitThisProfileSettings()
        {
            //set eventHandler
            this.SetEventHandler();
            //fill empty BarcodeTypes
            this.ProfileBarcodes.FillEmptyBarcodes();
            // Property initializers have already created ProfileBarcodes and the relays are wired
            // before the default entries are filled. The name goes through the base setter, which
            // keeps the previous name if the value holds invalid file name characters.
            this.Name = SplitThisStatics.StandardProfileName;
        }

        /// <summary>
        /// Subscribes to whichever ProfileBarcodes instance is current, and each call adds another
        /// subscription. It is called again after deserialization replaces that instance.
        /// </summary>
        public void SetEventHandler()
        {
            this.ProfileBarcodes.OnActiveBarcodesCountChanged += ProfileBarcodes_OnActiveBarcodesCountChanged;
            this.ProfileBarcodes.OnRegExChanged += ProfileBarcodes_OnRegExChanged;
            this.ProfileBarcodes.OnDemoBarcodeChanged += ProfileBarcodes_OnDemoBarcodeChanged;
        }

        //^^^^^^^^ EventHandler

        private void ProfileBarcodes_OnDemoBarcodeChanged(object sender, EventArgs e)
        {
            this.OnDemoBarcodeChanged?.Invoke(sender, EventArgs.Empty);
        }
        private void ProfileBarcodes_OnRegExChanged(object sender, EventArgs e)
        {
            this.OnRegExChanged?.Invoke(sender, EventArgs.Empty);
        }
        /// <summary>
        /// The count event is relayed with a null sender; the demo and regex relays pass on the
        /// changed SplitThisBarcode.
        /// </summary>
        private void ProfileBarcodes_OnActiveBarcodesCountChanged(object sender, EventArgs e)
        {
            this.OnActiveBarcodesCountChanged?.Invoke(null, EventArgs.Empty);
        }

        public event EventHandler OnActiveBarcodesCountChanged;
        public event EventHandler OnRegExChanged;
        public event EventHandler OnDemoBarcodeChanged;
        
        public event EventHandler OnExportMethodsChanged;
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
