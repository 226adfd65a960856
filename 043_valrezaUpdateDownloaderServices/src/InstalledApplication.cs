/*
 * Holds what is known about one installed application: its file name, version string with a parsed
 * Version, full path, directory and a priority number. The constructor sets only
 * FullApplicationPath, and the other properties are assigned afterwards.
 */
using System;
using System.Xml.Serialization;

namespace valreza.Update.Downloader.Services
{
    public class InstalledApplication
    {
        public InstalledApplication(string fullApplicationPath)
        {
            this.FullApplicationPath = fullApplicationPath;
        }

        public string ApplicationFileName { get; set; }
        public string VersionString { get; set; }

        [XmlIgnore]
        public Version Version => string.IsNullOrEmpty(VersionString) ? new Version() : new Version(VersionString);

        public string FullApplicationPath { get; set; }

        public string Directory { get; set; }
      
        public override string ToString()
        {
            return FullDisplayText;
        }
        public string FullDisplayText => "FullApplicationPath: " + FullApplicationPath + ", VersionString: " + VersionString;

        public int Priority { get; set; }
    }
}
