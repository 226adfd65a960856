/*
 * Describes one downloadable package as read from the update definition XML, with string fields
 * for application, version, required version, file name and checksum, plus computed properties the
 * serializer skips. Version strings are parsed again on every read. The update, full-package and
 * test flags are derived from the upper-cased file name, so they need File to be set.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace valreza.Update.Downloader.Services
{
    public class AvailablePackage
    {
        public string Application { get; set; }
        public string VersionString { get; set; }

        [XmlIgnore]
        public Version Version => string.IsNullOrEmpty(VersionString) ? new Version() : new Version(VersionString);

        public string RequiredVersionString { get; set; }

        [XmlIgnore]
        public Version RequiredVersion => string.IsNullOrEmpty(RequiredVersionString) ? new Version() : new Version(RequiredVersionString);

        public String File { get; set; }
        public string CheckSum { get; set; }
                
        public override string ToString()
        {
            return "Application: " + Application + ", VersionString: " + VersionString;
        }

        [XmlIgnore]
        public bool IsUpdate => File.ToUpper().Contains("UPDATE");

        [XmlIgnore]
        public bool IsFullPackage => File.ToUpper().Contains("FULL");

        [XmlIgnore]
        public bool IsTestVersion { get; set; }

        /// <summary>
        /// The flag is checked first, and a set flag short-circuits without touching File.
        /// Otherwise the upper-cased name must contain ".999 " (with a trailing space), ".999_",
        /// "TEST" or "ENTWICKLUNG".
        /// </summary>
        [XmlIgnore]
        public bool IsTestVersionByConfigOrName => IsTestVersion || File.ToUpper().Contains(".999 ") || File.ToUpper().Contains(".999_") || File.ToUpper().Contains("TEST") || File.ToUpper().Contains("ENTWICKLUNG");
    }

    public static class AvailablePackageExtension
    {
        public static bool IsUpdater(this AvailablePackage package)
        {
            // This is a case-sensitive prefix match, unlike the other name checks here.
            var result = package.Application.StartsWith("valreza.Update.Downloader.CommandLine.exe");
            return result;
        }

        public static bool IsCaptureThis(this AvailablePackage package)
        {
            var packageApplication = package.Application.ToUpper();
            // Upper-casing first lets "LearningTool.exe" and "CaptureThis!" both match.
            var result = packageApplication.StartsWith("LEARNINGTOOL") || packageApplication.Contains("CAPTURETHIS");

            return result;
        }

        public static string GetProductName(this AvailablePackage package)
        {
            // The upper-cased name must match exactly. Any other application, including
            // "CaptureThis!", is returned unchanged.
            switch (package.Application.ToUpper())
            {
                case "LEARNINGTOOL.EXE":
                    return "VALREZA Assistent";
                case "VALREZA.UPDATE.DOWNLOADER.COMMANDLINE.EXE":
                    return "VALREZA Update Downloader";
                default:
                    return package.Application;
            };
        }
    }
}
