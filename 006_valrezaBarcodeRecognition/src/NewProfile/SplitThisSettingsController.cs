using System.Reflection;
using System.IO;
using System;
using System.Xml.Serialization;
using log4net;

namespace valreza.BarcodeRecognition.NewProfile
{
    public class SplitThisSettingsController
    {
        private readonly string _profilePath;

        /// <summary>
        /// Creates the profile folder up front so later saves can write into it directly.
        /// </summary>
        public SplitThisSettingsController()
        {
            _profilePath = SplitThisStatics.GetProfilePath();

            if (!Directory.Exists(this._profilePath))
                Directory.CreateDirectory(this._profilePath);
        }

        /// <summary>
        /// Loads the given profile.
        /// Returns a standard profile when profile was null or not
        /// successfully loaded.
        /// </summary>
        /// <returns>The profile</returns>
        public SplitThisProfileSettings LoadProfile(string profileName)
        {
            // Starts from a fresh profile so a missing or unreadable file still yields standard
            // settings.
            var profileSettings = new SplitThisProfileSettings();
            string profilePathFilename = profileName + SplitThisStatics.ProfileExtension;
            profileSettings = this.Load(profileSettings, profilePathFilename);
            // A stored profile whose barcode list does not hold exactly 9 entries gets an empty
            // list instead of its entries.
            if(profileSettings.ProfileBarcodes.SplitThisBarcodes.Count != 9)
            {
                profileSettings.ProfileBarcodes.SplitThisBarcodes = new System.Collections.Generic.List<SplitThisBarcode>();
            }
            return profileSettings;
        }

        /// <summary>
        /// Never throws for a missing or broken file: both are logged and the passed-in settings
        /// are returned, or a new T if those are null.
        /// </summary>
        private T Load<T>(T settings, string fileName) where T : new()
        {
            var fullFileName = Path.Combine(this._profilePath, fileName);
            if (File.Exists(fullFileName))
            {
                try
                {
                    var serializer = new XmlSerializer(typeof(T));

                    using (var reader = new StreamReader(fullFileName))
                    {
                        // XmlSerializer builds the object with its parameterless constructor, so
                        // the constructor's defaults apply before stored values are set; the stored
                        // barcodes replace the wired default ones, so they are wired again.
                        settings = (T)serializer.Deserialize(reader);
                        (settings as SplitThisProfileSettings)?.ProfileBarcodes.SetEventhandler();
                        (settings as SplitThisProfileSettings)?.SetEventHandler();
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            }
            else
            {
                Log.Error("Profil-Datei " + fullFileName + " konnte nicht geladen werden");
            }

            try
            {
                if (settings == null)
                {
                    settings = new T();
                }
            }
            catch (Exception exp)
            {
                Log.Error(exp);
            }
            return settings;
        }

        private bool Save<T>(T currentSettings, string fileName)
        {
            var fullFileName = Path.Combine(this._profilePath, fileName);

            try
            {
                // Serializes as SplitThisProfileSettings whatever T is.
                var serializer = new XmlSerializer(typeof(SplitThisProfileSettings));

                using (TextWriter writer = new StreamWriter(fullFileName))
                {
                    serializer.Serialize(writer, currentSettings);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return false;
            }
            // True means the write completed and a file exists at that path.
            return File.Exists(fullFileName);
        }

        /// <summary>
        /// Saves the current profile settings to the local user settings
        /// folder.
        /// </summary>
        /// <param name="profileSettings">The settings to be saved</param>
        /// <returns>Returns <code>true</code> if the settings could be saved successfully. Otherwise, <code>false</code>.</returns>
        public bool SaveProfile(SplitThisProfileSettings profileSettings)
        {
            // The file name comes from the profile name, so renaming the profile saves to a new
            // file and leaves the old one.
            string profilePathFilename = profileSettings.Name + SplitThisStatics.ProfileExtension;
            var result = this.Save(profileSettings, profilePathFilename);
            return result;
        }

        public void Delete(string path)
        {

        }

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
