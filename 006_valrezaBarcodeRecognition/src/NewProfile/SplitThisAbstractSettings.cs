using log4net;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace valreza.BarcodeRecognition.NewProfile
{
    public abstract partial class SplitThisAbstractSettings
    {
        private string _name;

        [XmlIgnore]
        public abstract bool IsValid { get; }

        //  Props
        public string Name
        {
            get { return _name; }
            set
            {
                // Names containing invalid file name characters are dropped silently, keeping the
                // previous name; a null value throws inside the check.
                if (IsValidFileName(value)) _name = value;
            }
        }

        // Methods
        /// <summary>
        /// A path is valid when it is set and the folder exists.
        /// </summary>
        protected static bool IsValidPath(string path)
        {
            return !string.IsNullOrWhiteSpace(path) && Directory.Exists(path);
        }

        protected bool IsValidFileName(string fileName)
        {
            var result = Path.GetInvalidFileNameChars().Any(x => fileName.Contains(x));
            return !result;
        }

        // Ctor
        protected SplitThisAbstractSettings() { /* Hidden Standard Constructor */ }
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
