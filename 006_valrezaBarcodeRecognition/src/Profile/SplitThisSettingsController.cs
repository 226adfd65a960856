/*
 * Loads and saves profile settings as XML files in the profile folder, naming each file after the
 * profile plus ProfileExtension. The constructor creates that folder, so later loads and saves
 * find it in place. LoadProfile never returns null: a missing, malformed or DTD-bearing file is
 * logged and replaced by fresh default settings. After deserialization the event wiring of both
 * the settings and their barcodes is redone.
 */
namespace valreza.BarcodeRecognition.Profile {
    using valreza.BarcodeRecognition.Profiles;
    using log4net;
    using System;
    using System.IO;
    using System.Reflection;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// The settings controller.
    /// </summary>
    public class SplitThisSettingsController {
        #region Static Fields

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Constructors and Destructors

        public SplitThisSettingsController() {
            // Profilordner erstellen, falls nicht schon vorhanden
            var profilePath = SplitThisStatics.GetProfilePath();
            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(profilePath)) {
                Directory.CreateDirectory(profilePath);
            }
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// A profile named Invoices is read from Invoices plus ProfileExtension inside the profile
        /// folder.
        /// </summary>
        public SplitThisProfileSettings LoadProfile(string profileName) {
            var settings = new SplitThisProfileSettings();

            // File name
            var fileName = profileName + SplitThisStatics.ProfileExtension;
            settings = Load(settings, fileName);

            return settings;
        }
        #endregion

        #region Methods
        private SplitThisProfileSettings Load(SplitThisProfileSettings settings, string fileName) {

            var folderPath = SplitThisStatics.GetProfilePath();
            var fullpath = Path.Combine(folderPath, fileName);
            settings = LoadSettings(fullpath);

            // Create an empty settings class if neccessary
            try
            {
                // LoadSettings returns null for a missing or unreadable file, so a default profile
                // takes its place.
                if (settings == null)
                {
                    settings = new SplitThisProfileSettings();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
            return settings;
        }
        #endregion
        /// <summary>
        /// Takes any full path, unlike LoadProfile. It returns null when the file is missing or
        /// deserialization throws, and logs both cases.
        /// </summary>
        public static SplitThisProfileSettings LoadSettings(string filePath) {
            SplitThisProfileSettings result = null;

            if (File.Exists(filePath))
            {
                try
                {
                    var serializer = new XmlSerializer(typeof (SplitThisProfileSettings));

                    using (var sReader = new StreamReader(filePath))
                    using (var xmlReader = XmlReader.Create(sReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        result = (SplitThisProfileSettings)serializer.Deserialize(xmlReader);
                        // The stored barcodes replace the wired default ones, so they are wired again.
                        result.ProfileBarcodes.SetEventhandler();
                        // Re-wiring the settings attaches their forwarders to the new
                        // ProfileBarcodes; without it, OnRegExChanged and the other forwarded
                        // events would stay silent for loaded profiles.
                        result.SetEventHandler();
                    }
                }
                catch (Exception x)
                {
                    Log.Error(x);
                }
            }
            else
            {
                Log.Error("Profil-Datei " + filePath + " konnte nicht geladen werden");
            }
            return result;
        }

        /// <summary>
        /// Serialization errors are logged and give false; otherwise the result says whether the
        /// file exists afterwards.
        /// </summary>
        public static bool Save(SplitThisProfileSettings currentSettings, string filePath) {
            try {
                var serializer = new XmlSerializer(typeof(SplitThisProfileSettings));
                // StreamWriter creates the file at filePath or overwrites it.
                using (TextWriter writer = new StreamWriter(filePath)) {
                    serializer.Serialize(writer, currentSettings);
                }
            } catch (Exception x) {
                Log.Error(x);
                return false;
            }
            return File.Exists(filePath);
        }

        public bool SaveProfile(SplitThisProfileSettings profileSettings) {
            // File name
            string profileFileName = profileSettings.Name + SplitThisStatics.ProfileExtension;

            string profilePath = SplitThisStatics.GetProfilePath();

            string savePath = Path.Combine(profilePath, profileFileName);
            var b = Save(profileSettings, savePath);
            return b;
        }

        public void Delete(string path) {
        }
    }
}
