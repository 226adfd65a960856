using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using log4net;

namespace valreza.BarcodeRecognition.Profile
{
    public abstract class SplitThisAbstractSettings
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private string _name;

        [XmlIgnore]
        public abstract bool IsValid { get; }

        public string Name
        {
            get { return _name; }
            // Names with invalid file name characters are silently ignored, so the earlier value stays.
            // A null name throws.
            set{
                if (IsValidFileName(value))
                    _name = value;
            }
        }

        /// <summary>
        /// A path is valid when it is set and the folder exists.
        /// </summary>
        protected static bool IsValidPath(string path)
        {
            return !string.IsNullOrWhiteSpace(path) && Directory.Exists(path);
        }

        protected bool IsValidFileName(string fileName)
        {
            bool isValid = !Path.GetInvalidFileNameChars().Any(x => fileName.Contains(x));
            return isValid;
        }
    }
}
