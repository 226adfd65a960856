/*
 * Fetches Updates.xml from the download server into a local folder and deserializes it into an
 * AvailablePackages list. Any stale copy is deleted first, the file is downloaded through
 * FileDownLoader, and the file is deleted again after reading, so each call works from a fresh
 * download. A failed download or a missing file is logged and yields an empty AvailablePackages
 * rather than an exception.
 */
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;

namespace valreza.Update.Downloader.Services
{
    public class AvailablePackageLoader
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AvailablePackageLoader));
        /// <summary>
        /// This is the folder that receives Updates.xml, and LoadAvailablePackages creates it if
        /// absent.
        /// </summary>
        private readonly string _destinationPath;

        public AvailablePackageLoader(string destinationPath)
        {
            _destinationPath = destinationPath;
        }

        public AvailablePackages LoadAvailablePackages()
        {
            string updateXmlFileName = "Updates.xml";
            string destinationPath = _destinationPath;
            if (!Directory.Exists(destinationPath))
            {
                Directory.CreateDirectory(destinationPath);
            }

            string updateXmlFile = Path.Combine(destinationPath, updateXmlFileName);
            // Removing an old copy first means the existence checks below only see a file produced
            // by this call.
            CleanupXML(updateXmlFile);

            bool useFtp = false;
            // A null message writer sends nothing to a callback, only to the console and log. The
            // relative path "-/Updates.xml" is joined onto the server base URL by GetDownloadLink.
            var fileDownLoader = new FileDownLoader(null);
            if (!fileDownLoader.DownloadFile("-/" + updateXmlFileName, updateXmlFile, false))
            {
                _log.Error("Download of Update Definiton Failed");
                return new AvailablePackages();
            };
            // Only on a developer machine with a debugger attached is a missing file replaced by a
            // one-entry sample definition.
            if (!File.Exists(updateXmlFile) && DebugTools.IsDeveloperPC() && Debugger.IsAttached)
            {
                CreateUpdateXMLFile(updateXmlFile);
            };
            if (string.IsNullOrWhiteSpace(updateXmlFile) || !File.Exists(updateXmlFile))
            {
                _log.Error("No Update Definition found");
                return new AvailablePackages();
            };
            // The file is deleted right after parsing, so nothing is left in the destination
            // folder.
            AvailablePackages result = GetAvailablePackagesFromXML(updateXmlFile);
            CleanupXML(updateXmlFile);
            return result;
        }

        private static void CleanupXML(string updateXmlFile)
        {
            if (File.Exists(updateXmlFile))
            {
                File.Delete(updateXmlFile);
            }
        }

        /// <summary>
        /// Writes an AvailablePackages holding a single CaptureThis! update package, in the same
        /// XML shape that GetAvailablePackagesFromXML reads back.
        /// </summary>
        private static void CreateUpdateXMLFile(string updateXmlFile)
        {
            var serializer = new XmlSerializer(typeof(AvailablePackages));
            var available = new AvailablePackages();
            available.Add(new AvailablePackage()
            {
                Application = "CaptureThis!",
                File = "CaptureThis!_4.10.15.013 _20200610_123251_R21822_UPDATE.7z",
                VersionString = "4.10.15.013"
            }
            );
            using (TextWriter writer = new StreamWriter(updateXmlFile))
            {
                serializer.Serialize(writer, available);
                writer.Dispose();
            }
        }

        /// <summary>
        /// Throws FileNotFoundException if the path is gone, although LoadAvailablePackages checks
        /// existence before calling.
        /// </summary>
        private static AvailablePackages GetAvailablePackagesFromXML(string updateXmlFile)
        {
            if (!File.Exists(updateXmlFile))
            {
                throw new FileNotFoundException(updateXmlFile);
            }
            var serializer = new XmlSerializer(typeof(AvailablePackages));
            AvailablePackages availablePackages = null;
            using (TextReader reader = new StreamReader(updateXmlFile))
            {
                availablePackages = (AvailablePackages)serializer.Deserialize(reader);
            }
            return availablePackages;
        }
    }
}
