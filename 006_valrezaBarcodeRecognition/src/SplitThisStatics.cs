/*
 * Process-wide settings and path helpers: fixed names and intervals, the license flag, the shared
 * recognizer, and the base folder from which the profile and app-data paths derive. The base
 * folder starts empty, which makes the path helpers use a fixed fallback folder. ParseArguments
 * reads a path switch from the command line and hands it to CheckSetSplitThisPath. That method
 * accepts an existing folder directly and prepares a new one by copying the standard profile and
 * the counter files into it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using log4net;
using valreza.BarcodeRecognition;
using GdPicture;

namespace valreza.BarcodeRecognition
{
    public static class SplitThisStatics
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SplitThisStatics));

        /// <summary>
        /// Zeit-Interval in Sekunden in dem der Service pausiert
        /// </summary>
        public static int ServiceIntervalInSeconds = 30;

        /// <summary>
        /// Mindestalter einer zu barcodenden Datei in Sekunden
        /// </summary>     
        public static int MinimalFileAgeInSeconds = 30;

        public static String ProfileExtension = ".xml";
        public static String StandardProfileName = "SplitThis";
        public static String BarcodeCounterFileName = "Barcode_Counter";
        public static String DocumentCounterFileName = "Document_Counter";
        /// <summary>
        /// Legacy counter file names, looked up only in the fallback folder's AppData when a new
        /// base folder is set up; the copies get the names above.
        /// </summary>
        public static String OldBarcodeCounterFileName = "valreza_ctb";
        public static String OldDocumentCounterFileName = "valreza_ct";
        /// <summary>
        /// Appended to error messages: a hint, in German, to start the program with administrator
        /// rights.
        /// </summary>
        public static String VistaErrorString = Environment.NewLine + "Sollten Sie Windows 7 oder Windows Vista nutzen, oder nicht als Administrator angemeldet sein, starten Sie das Programm bitte unter Administrator Rechten.";

        private static string _splitThisPath = "";
        /// <summary>
        /// The path helpers use this whenever no base folder has been accepted, and it is the
        /// source for profile and counter copies.
        /// </summary>
        private static string _fallbackSplitThisPath = @"C:\Valreza";

        public static string AppDataPath = "AppData";
        public static String ProfilePath = "Profile";
        public static bool FullVersion
        {
            get
            {
                return fullVersion;
            }
            set
            {
                fullVersion = value;
            }
        }
        public static string SplitThisPath
        {
            get { return _splitThisPath; }
            set => _splitThisPath = value;
        }

        public static DTKBarcodeRecognizer Recognizer
        {
            get
            {
                return recognizer;
            }
            set
            {
                recognizer = value;
            }
        }
        private static bool fullVersion = false;
        private static DTKBarcodeRecognizer recognizer = null;

        /// <summary>
        /// Example: with base D:\Data the result is D:\Data\Profile. With no base set, it is the
        /// fallback folder plus Profile.
        /// </summary>
        public static string GetProfilePath()
        {
            string splitThisPath = _splitThisPath != "" ? _splitThisPath : _fallbackSplitThisPath;

            string profilePath = Path.Combine(splitThisPath, ProfilePath);
            return profilePath;
        }

        public static string GetAppDataPath()
        {
            string splitThisPath = _splitThisPath != "" ? _splitThisPath : _fallbackSplitThisPath;
            string profilePath = Path.Combine(splitThisPath, AppDataPath);
            return profilePath;
        }

        /// <summary>
        /// Built from the machine-wide application data folder plus a fixed company subfolder,
        /// independent of the base folder.
        /// </summary>
        public static String GetCommonProfilePath()
        {
            String commonFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            String pathWithCompany = commonFolder + "\\Valreza GmbH\\";
            String commonProfilePath = Path.Combine(pathWithCompany, ProfilePath);
            return commonProfilePath;
        }

        /// <summary>
        /// Only a folder that does not exist yet is prepared. It gets a copy of the standard
        /// profile, taken from the fallback folder or else the common profile folder, plus copies
        /// of the legacy counters and their .bak backups. An existing folder, or an empty path when
        /// creation fails, is stored at once. A prepared folder is stored only when the profile was
        /// saved and all four counter files exist; otherwise the previous base stays, while the new
        /// folder remains on disk.
        /// </summary>
        public static void CheckSetSplitThisPath(string splitThisPath)
        {
            bool profilePathOkOrUnused = false;
            bool profileSaved = false;
            bool hasDocumentCounter = false;

            if (Directory.Exists(splitThisPath) == false)
            {
                var newFolder = Directory.CreateDirectory(splitThisPath);
                if (!newFolder.Exists)
                {
                    splitThisPath = "";
                }
                else
                {
                    profilePathOkOrUnused = true;
                    String profilePath =
                        Path.Combine(_fallbackSplitThisPath, ProfilePath, StandardProfileName + ProfileExtension);
                    if (!File.Exists(profilePath))
                    {
                        var pp = GetCommonProfilePath();
                        // The common profile path already ends in ProfilePath.
                        profilePath =
                        Path.Combine(pp, StandardProfileName + ProfileExtension);
                    }

                    // Without a standard profile in either place, profileSaved stays false, so the
                    // new folder is not taken.
                    if (File.Exists(profilePath))
                    {
                        var settings = valreza.BarcodeRecognition.Profile.SplitThisSettingsController.LoadSettings(profilePath);
                        if (settings != null)
                        {
                            String newProfilePath = Path.Combine(splitThisPath, ProfilePath);
                            newFolder = Directory.CreateDirectory(newProfilePath);
                            if (newFolder.Exists)
                            {
                                var newProfileFile = Path.Combine(splitThisPath, ProfilePath, StandardProfileName + ProfileExtension);
                                profileSaved = valreza.BarcodeRecognition.Profile.SplitThisSettingsController.Save(settings, newProfileFile);
                            }
                        }
                    }

                    // Check for existing AppData Folder and create if needed in new Folder Structure
                    String newAppData = Path.Combine(splitThisPath, AppDataPath);

                    newFolder = Directory.CreateDirectory(newAppData);
                    if (newFolder.Exists)
                    {
                        String oldBarcodeCounter = Path.Combine(_fallbackSplitThisPath, AppDataPath, OldBarcodeCounterFileName);
                        String newBarcodeCounter = Path.Combine(splitThisPath, AppDataPath, BarcodeCounterFileName);
                        if (File.Exists(oldBarcodeCounter))
                        {
                            // File.Copy without overwrite throws if the target exists. In a folder
                            // created just now, the targets do not exist yet.
                            File.Copy(oldBarcodeCounter, newBarcodeCounter);
                        }

                        // ChangeExtension adds .bak to these extensionless names; for example,
                        // Barcode_Counter becomes Barcode_Counter.bak.
                        String oldCounterBackupFullPath = Path.ChangeExtension(oldBarcodeCounter, "bak");
                        String newCounterBackupFullPath = Path.ChangeExtension(newBarcodeCounter, "bak");
                        if (File.Exists(oldCounterBackupFullPath))
                        {
                            File.Copy(oldCounterBackupFullPath, newCounterBackupFullPath);
                        }

                        String oldDocCounter = Path.Combine(_fallbackSplitThisPath, AppDataPath, OldDocumentCounterFileName);
                        String newDocCounter = Path.Combine(splitThisPath, AppDataPath, DocumentCounterFileName);
                        if (File.Exists(oldDocCounter))
                        {
                            File.Copy(oldDocCounter, newDocCounter);
                        }

                        String oldDocCounterBackupFullPath = Path.ChangeExtension(oldDocCounter, "bak");
                        String newDocCounterBackupFullPath = Path.ChangeExtension(newDocCounter, "bak");
                        if (File.Exists(oldDocCounterBackupFullPath))
                        {
                            File.Copy(oldDocCounterBackupFullPath, newDocCounterBackupFullPath);
                        }

                        // All four files must end up present, so a missing legacy counter or
                        // backup in the fallback folder blocks the new base.
                        hasDocumentCounter = File.Exists(newBarcodeCounter) && File.Exists(newCounterBackupFullPath) && File.Exists(newDocCounter) && File.Exists(newDocCounterBackupFullPath);
                    }
                }
            }

            // && binds tighter than ||. The path is stored when the folder was not prepared here,
            // or when both the profile and the counters made it.
            if (!profilePathOkOrUnused || profileSaved && hasDocumentCounter)
            {
	            _splitThisPath = splitThisPath;
            }
        }

        /// <summary>
        /// Takes the first argument that starts with an optional slash, then p, path or Path in any
        /// case, then a colon, space or equals sign. Example: "/path:D:\Data" gives D:\Data.
        /// Returns true once a non-empty path was passed on, even if CheckSetSplitThisPath kept the
        /// old base.
        /// </summary>
        public static bool ParseArguments(String[] args)
        {
            var isPathSet = false;

            var arg = from c in args
                      where Regex.IsMatch(c.Trim(), "^/?((Path)|(path)|(p))(\\:|( )|\\=)", RegexOptions.IgnoreCase)
                      select c;


            var firstArgument = arg.FirstOrDefault();

            if (!String.IsNullOrWhiteSpace(firstArgument))
            {
                firstArgument = firstArgument.Trim();
                string pathRegex = "^/?((Path)|(path)|(p))(\\:|( )|\\=)";
                // The anchored pattern removes only the switch at the start, so the rest of the
                // argument, including any further colons, becomes the path.
                String path = Regex.Replace(firstArgument, pathRegex, "", RegexOptions.IgnoreCase);

                if (!String.IsNullOrWhiteSpace(path))
                {
                    SplitThisStatics.CheckSetSplitThisPath(path);
                    isPathSet = true;
                }
            }

            return isPathSet;

        }

        /// <summary>
        /// Fixed AppData location under the fallback folder; it ignores any base folder set through
        /// SplitThisPath.
        /// </summary>
        public static string GetValrezaPath()
        {
            return @"C:\Valreza\AppData";
        }
    }
}
