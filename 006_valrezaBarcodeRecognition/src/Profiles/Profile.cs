using System;
using valreza.Core.ObjectBuilder;
using valreza.Recognition;
using System.IO;

namespace valreza.BarcodeRecognition.Profiles
{
    /// <summary>
    /// Klasse für das Holen von Werten aus den Konfigurationsdateien
    /// </summary>
    public class Profile
    {
        private string name = "Neues Profil";
        #region Felder

        private bool useNameConfiguration = true;
        private NameConfiguration nameConfiguration = new NameConfiguration();
        private string path;
        private string sourcePath = string.Empty;
        private string destinationPath = string.Empty;
        private string backupPath = string.Empty;
        private string _errorPath = string.Empty;
        /// <summary>
        /// A new profile starts at 0, the lower bound that the Tolerance setter enforces.
        /// </summary>
        private int tolerance = 0;
        private bool exportXml = false;
        private SplitConfiguration splitConfiguration = new SplitConfiguration();
        private bool useSplitting = true;
        private bool deleteEmptyPages = false;
        private string minLength = null;
        private string maxLength = null;
        private string regularExpression = string.Empty;
        /// <summary>
        /// Code39 is the barcode type a new profile starts with.
        /// </summary>
        private BarcodeType types = BarcodeType.Code39;
        private bool useSeperatorSheet = false;
        private string fileName = null;
        #endregion

        [Obsolete("Nicht verwendet!")]
        public string Path
        {
            get { return this.path; }
            set { this.path = value; }
        }

        public override string ToString()
        {
            return this.name;
        }

        #region Properties
        /// <summary>
        /// The profile name is also the configuration file name used by Save and Delete, and what
        /// ToString shows.
        /// </summary>
        [SerializeToScript(typeof(Profile), false)]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Gibt an, ob die NamenKonfiguration verwendet werden soll
        /// </summary>
        [SerializeToScript(typeof(Boolean), false)]
        public bool UseNameConfiguration
        {
            get { return this.useNameConfiguration; }
            set { this.useNameConfiguration = value; }
        }


        /// <summary>
        /// Gibt an wie der Name zusammengesetzt wird
        /// </summary>
        [SerializeToScript(typeof(NameConfiguration), true)]
        public NameConfiguration NameConfiguration
        {
            get 
            {
                // A null value set from outside is replaced lazily, so readers always get an
                // instance and never see null.
                if (this.nameConfiguration == null)
                    this.nameConfiguration = new NameConfiguration();

                return this.nameConfiguration; 
            }
            set { this.nameConfiguration = value; }
        }

        /// <summary>
        /// Pfad der überwacht wird
        /// </summary>
        [SerializeToScript(typeof(String), false)]
        public string SourcePath
        {
            get { return this.sourcePath; }
            set { this.sourcePath = value; }
        }

        /// <summary>
        /// Zielpfad wo die Dateien gespeichert werden
        /// </summary>
        [SerializeToScript(typeof(String), false)]
        public string DestinationPath
        {
            get { return this.destinationPath; }
            set { this.destinationPath = value; }
        }

        /// <summary>
        /// Zielpfad für Backups
        /// </summary>
        [SerializeToScript(typeof(String), false)]
        public string BackupPath
        {
            get { return this.backupPath; }
            set { this.backupPath = value; }
        }

        /// <summary>
        /// Zielpfad wo nicht verarbeitberste Dateien gespeichert werden
        /// </summary>
        [SerializeToScript(typeof(String), false)]
        public string ErrorPath
        {
            get { return this._errorPath; }
            set { this._errorPath = value; }
        }
        
        /// <summary>
        /// Gibt die Toleranz an mit welchem die Barcodes auf der Seite gesucht sollen.
        /// </summary>
        [SerializeToScript(typeof(Int32), false)]
        public int Tolerance
        {
            get { return this.tolerance; }
            // Out-of-range values are clamped rather than rejected: 600 is stored as 500 and -5 as
            // 0, so the stored tolerance always lies within 0..500.
            set { if (value > 500)this.tolerance = 500; else if(value < 0) this.tolerance = 0; else this.tolerance = value; }
        }

        /// <summary>
        /// Enthält die Informationen wie gesplittet wird und wo der Splitbarcode liegt.
        /// </summary>
        [SerializeToScript(typeof(SplitConfiguration), true)]
        public SplitConfiguration SplitConfiguration
        {
            get 
            {
                // Same lazy replacement as for the name configuration: a null assignment is
                // allowed, but the getter never returns null.
                if (this.splitConfiguration == null)
                    this.splitConfiguration = new SplitConfiguration();

                return this.splitConfiguration; 
            }
            set { this.splitConfiguration = value; }
        }

        /// <summary>
        /// Gibt an ob die XMLDatei exportiert werden soll.
        /// </summary>
        [SerializeToScript(typeof(Boolean), false)]
        public bool ExportXml
        {
            get { return this.exportXml; }
            set { this.exportXml = value; }
        }

        /// <summary>
        /// Gibt an ob geteilt werden soll.
        /// </summary>
        [SerializeToScript(typeof(Boolean), false)]
        public bool UseSplitting
        {
            get { return useSplitting; }
            set { useSplitting = value; }
        }

        /// <summary>
        /// Gibt an ob leere Seiten gelöscht werden sollen.
        /// </summary>
        [SerializeToScript(typeof(Boolean), false)]
        public bool DeleteEmptyPages
        {
            get { return this.deleteEmptyPages; }
            set { this.deleteEmptyPages = value; }
        }

        /// <summary>
        /// Regular Expression
        /// </summary>
        [SerializeToScript(typeof(String), false)]
        public string RegularExpression
        {
            get { return this.regularExpression; }
            set { this.regularExpression = value; }
        }

        [SerializeToScript(typeof(String), false)]
        public string MinLength
        {
            get
            {
                // The default is written into the field on first read, so the getter has a side
                // effect and later reads return the stored "1".
                if (this.minLength == null)
                    this.minLength = "1";

                return this.minLength;
            }
            // An empty or null value stores "4", while a field that was never set reads as "1" in
            // the getter, so an unset profile and one explicitly cleared report different minimum
            // lengths.
            set { if (string.IsNullOrEmpty(value)) this.minLength = "4"; else this.minLength = value; }
        }

        [SerializeToScript(typeof(String), false)]
        public string MaxLength
        {
            get
            {
                if (this.maxLength == null)
                    this.maxLength = "99";

                return this.maxLength;
            }
            // Null and empty both fall back to "99", matching the getter's default, so MaxLength
            // never returns null or an empty string.
            set { if (string.IsNullOrEmpty(value)) this.maxLength = "99"; else this.maxLength = value; }
        }

        /// <summary>
        /// Codierung nach der gesucht wird.
        /// </summary>
        [SerializeToScript(typeof(BarcodeType), false)]
        public BarcodeType Types
        {
            get { return this.types; }
            set { this.types = value; }
        }

        /// <summary>
        /// Gibt an ob ein Trennblatt verwendet wird
        /// </summary>
        [SerializeToScript(typeof(Boolean), false)]
        public bool UseSeperatorSheet
        {
            get { return this.useSeperatorSheet; }
            set { this.useSeperatorSheet = value; }
        }
        #endregion

        /// <summary>
        /// Setzt die Werte aus den Eigenschaften in die Konfigurationsdatei.
        /// </summary>
        /// <param name="path">Pfad der Datei in welche geschrieben werden soll.</param>
        public void Save(string path)
        {
            // Trailing backslashes are trimmed before exactly one is appended, so "C:\cfg\" and
            // "C:\cfg" both yield "C:\cfg\" plus the profile name. The file name is the profile
            // name as it stands, so renaming a profile saves to a different file.
            ObjectSerializer.Serialize(path.TrimEnd('\\') + "\\" + this.name, "Config", "Config", this);
        }

        /// <summary>
        /// This property carries no serialization attribute, so it is not among the marked values
        /// that Save writes out.
        /// </summary>
        public string Filename
        {
            get { return this.fileName; }
            set { this.fileName = value; }
        }

        /// <summary>
        /// Löscht eine Konfigurationsdatei unter dem angegebenen Pfad
        /// </summary>
        /// <param name="path">Pfad unter dem sich die zu löschende Datei befindet.</param>
        public void Delete(string path)
        {
            // As in Save, trailing backslashes are trimmed before exactly one is appended, so the
            // same folder path resolves to the same file.
            File.Delete(path.TrimEnd('\\') + "\\" + this.name);
        }

        /// <summary>
        /// Gibt immer true zurück.
        /// </summary>
        /// <returns>true</returns>
        public bool IsEqual()
        {
            // Both branches return true, so the result never depends on the profile's contents.
            try
            {
                return true;
            }
            catch
            {
                return true;
            }
        }

    }
}
