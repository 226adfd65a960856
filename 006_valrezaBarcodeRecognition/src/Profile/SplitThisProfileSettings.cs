/*
 * Holds one profile's settings: import, export and backup paths, export naming, page-handling
 * flags, a service interval and the profile's barcodes. Each path setter recomputes its validity
 * flag through IsValidPath before raising its change event. IsValid combines the three flags with
 * ProfileBarcodes.OneOrMoreBarcode. Events from ProfileBarcodes reach this class's own events only
 * after SetEventHandler has wired them; the constructor wires the default barcodes, and a replaced
 * ProfileBarcodes needs the call again. Derived flags carry XmlIgnore, so only the stored inputs
 * go to XML.
 */
namespace valreza.BarcodeRecognition.Profile {
    using valreza.BarcodeRecognition.Profiles;
    using log4net;
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Serialization;

    /// <summary>
    /// The multi profile.
    /// </summary>
    public class SplitThisProfileSettings : SplitThisAbstractSettings
    {

        #region Static Fields

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Enums

        /// <summary>
        /// Ordinals 0 to 3 reach callers as plain ints through GetSplitMode, so reordering these
        /// members changes the numbers they receive.
        /// </summary>
        private enum SplitMode {
            FirstWithBarcodePage,
            LastWithBarcodePage,
            FirstNoBarcodePage,
            LastNoBarcodePage,
        }
        #endregion


        #region Fields
        private bool atLeastOneExportNameComponent;
        private NameConfiguration nameConfiguration = new NameConfiguration();

        [XmlIgnore]
        private FileExportNameComposer FileExportNameComposer = new FileExportNameComposer();
        private int _serviceIntervalInSeconds;
        private string importPath, exportPath, backupPath;
        /// <summary>
        /// Default 1 remains when a profile file omits the value; no range check is made on set.
        /// </summary>
        private int whitePageTolerance = 1;

        private bool exportXml;
        #endregion

        #region Public Properties

        /// <summary>
        /// Holt oder setzt die Namenskonfiguration für den Export
        /// </summary>
        /// <remarks> Public get and set</remarks>
        public NameConfiguration NameConfiguration
        {
            get
            {
                // Recreated on read, so callers never get null, even after the setter was given
                // null.
                if (nameConfiguration == null) {
                    nameConfiguration = new NameConfiguration();
                }
                return nameConfiguration;
            }
            set => nameConfiguration = value;
        }

        private bool NoInvalidFileNameChars(string input) {
            var fileChars = Path.GetInvalidFileNameChars().ToList();
            foreach (var c in input) {
                foreach (var fileChar in fileChars) {
                    if (c == fileChar) {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A profile counts as usable only with all three paths valid and at least one barcode, as
        /// ProfileBarcodes reports it.
        /// </summary>
        [XmlIgnore]
        public override bool IsValid => AllPathValid && ProfileBarcodes.OneOrMoreBarcode ;

        [XmlIgnore]
        public bool AllPathValid => ValidImportPath && ValidExportPath && ValidBackupPath;

        /// <summary>
        /// True only for a single backslash separator or a doubled one. A null, empty or whitespace
        /// separator is ruled out first, so Equals is never called on null.
        /// </summary>
        [XmlIgnore]
        public bool UseSubDirectoryExport => !string.IsNullOrWhiteSpace(NameConfiguration.FileNameSeparator) && (NameConfiguration.FileNameSeparator.Equals("\\") | NameConfiguration.FileNameSeparator.Equals("\\\\"));

        /// <summary>
        /// Falls kein Schlüssel für den Export out dem Profil (oder OCR) ermittel werden konnte, kann ggf. der 
        /// Profilname als Key verwendet werden
        /// </summary>
        public event EventHandler OnAtLeastOneExportNameComponentStateChanged;

        /// <summary>
        /// Raises its event with a null sender on every set, even when the value is unchanged.
        /// </summary>
        [XmlIgnore]
        public bool AtLeastOneExportNameComponent
        {
            get => atLeastOneExportNameComponent;
            private set
            {
                atLeastOneExportNameComponent = value;
                OnAtLeastOneExportNameComponentStateChanged?.Invoke(null, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Stored as given; zero or negative values are not rejected here.
        /// </summary>
        public int ServiceIntervalInSeconds
        {
            get
            {
                return _serviceIntervalInSeconds;
            }
            set
            {
                _serviceIntervalInSeconds = value;
            }
        }

        public string ImportPath
        {
            get => importPath;
            set
            {
                // The flag is set before the event, so OnImportPathChanged handlers read the new
                // ValidImportPath. XmlSerializer assigns through this setter too, so the flag is
                // current after loading.
                importPath = value;
                ValidImportPath = IsValidPath(importPath);
                OnImportPathChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Not stored in XML; it holds the result of the last ImportPath assignment and stays false
        /// until one happens.
        /// </summary>
        [XmlIgnore]
        public bool ValidImportPath { get; private set; }

        /// <summary>
        /// Wird ausgelöst, wenn sich der Pfad für den Profil-Import ändert
        /// </summary>
        public event EventHandler OnImportPathChanged;


        public string ExportPath
        {
            get => exportPath;
            set
            {
                // Same order as ImportPath: validity first, then the event.
                exportPath = value;
                ValidExportPath = IsValidPath(exportPath);
                OnExportPathChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [XmlIgnore]
        public bool ValidExportPath { get; private set; }

        public event EventHandler OnExportPathChanged;

        public string BackupPath
        {
            get => backupPath;
            set
            {
                // Same order as ImportPath: validity first, then the event.
                backupPath = value;
                ValidBackupPath = IsValidPath(backupPath);
                OnBackupPathChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [XmlIgnore]
        public bool ValidBackupPath { get; private set; }

        /// <summary>
        /// Wird ausgelöst, wenn sich der Pfad für das Profil-Backup ändert
        /// </summary>
        public event EventHandler OnBackupPathChanged;


        /// <summary>
        /// Das Weiß-Kriterium, welches für den allgemeinen LeerSchluss sorgt.
        /// </summary>
        public int WhitePageTolerance
        {
            get => whitePageTolerance;
            set => whitePageTolerance = value;
        }

        /// <summary>
        /// Holt oder setzt, ob leere Seiten gelöscht werden sollen
        /// </summary>
        public bool DeleteEmptyPages { get; set; } = true;

        /// <summary>
        /// Holt oder setzt, ob die Seite, die den Barcode enthält, ebenfalls in den Split übernommen werden soll
        /// 
        /// </summary>
        public bool KeepBarcodePage { get; set; } = true;

        public bool ExportXml
        {
            get => exportXml;
            set => exportXml = value;
        }

        /// <summary>
        /// Holt or setzt, ob die Seite, die den Barcode enthält, am Anfang oder am Ende des Splits liegen soll
        /// </summary>
        public bool FirstPageBarcode { get; set; } = true;

        /// <summary>
        /// Combines the two page flags into a SplitMode ordinal. KeepBarcodePage true with
        /// FirstPageBarcode false gives LastWithBarcodePage, 1. KeepBarcodePage false with
        /// FirstPageBarcode true gives FirstNoBarcodePage, 2. Because it is get-only, XmlSerializer
        /// does not write it.
        /// </summary>
        public int GetSplitMode {
            get {
                if (KeepBarcodePage) {
                    return FirstPageBarcode ? (int)SplitMode.FirstWithBarcodePage : (int)SplitMode.LastWithBarcodePage;
                } else {
                    return FirstPageBarcode ? (int)SplitMode.FirstNoBarcodePage : (int)SplitMode.LastNoBarcodePage;
                }
            }
        }
        public bool SeparatorSheet { get; set; }
        public bool AppendFiles { get; set; }
        //
        // Holt oder setzt die Barcodes des Profils
        //
        public ProfileBarcodes ProfileBarcodes { get; set; } = new ProfileBarcodes();

        #endregion

        #region Public Events
        public event EventHandler OnActiveBarcodesCountChanged;
        public event EventHandler OnRegExChanged;
        public event EventHandler OnDemoBarcodeChanged;
        public event EventHandler OnExportMethodsChanged;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initialisiert ein neues Objekt vom Typ <see cref="SplitThisProfileSettings"/>.
        /// </summary>
        public SplitThisProfileSettings() {
            // Handlers are attached to the default ProfileBarcodes before FillEmptyBarcodes runs.
            // Name starts as SplitThisStatics.StandardProfileName until a caller sets another.
            SetEventHandler();
            ProfileBarcodes.FillEmptyBarcodes();
            Name = SplitThisStatics.StandardProfileName;

        }

        /// <summary>
        /// Uses +=, so each call adds one more subscription, and calling it twice on the same
        /// ProfileBarcodes instance makes every forwarded event fire twice. The controller's
        /// LoadSettings calls it after deserialization.
        /// </summary>
        public void SetEventHandler() {
            ProfileBarcodes.OnActiveBarcodesCountChanged += ProfileBarcodes_OnActiveBarcodesCountChanged;
            ProfileBarcodes.OnRegExChanged += ProfileBarcodes_OnRegExChanged;
            ProfileBarcodes.OnDemoBarcodeChanged += ProfileBarcodes_OnDemoBarcodeChanged;

        }

        /// <summary>
        /// Passes the original sender on, unlike the count forwarder below, which sends null.
        /// </summary>
        private void ProfileBarcodes_OnDemoBarcodeChanged(object sender, EventArgs e) {
            OnDemoBarcodeChanged?.Invoke(sender, EventArgs.Empty);
        }

        private void ProfileBarcodes_OnRegExChanged(object sender, EventArgs e) {
            OnRegExChanged?.Invoke(sender, EventArgs.Empty);
        }

        private void ProfileBarcodes_OnActiveBarcodesCountChanged(object sender, EventArgs e) {
            OnActiveBarcodesCountChanged?.Invoke(null, EventArgs.Empty);
        }

        #endregion
    }
}
