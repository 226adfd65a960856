/*
 * Keeps the pre-classification results of one document, one PagePreClassification per page number,
 * and stores them as a binary cache. Load and Save build the same path: the cache directory for
 * the given file name with an "xml" extension, plus "doctypes.cache". An object saved under a file
 * name is found again by Load with that same name.
 */
using System;
using System.Collections.Generic;

namespace valreza.DocumentClassifier.Doctypes
{
    [Serializable]
    public class DocumentPreClassification
    {
        /// <summary>
        /// Ergebnisse der einzelnen Seiten. Ist in der Klasse drin, da die Seiten natürlich eindeutig zugeordnet werden müssen.
        /// </summary>
        Dictionary<int, PagePreClassification> pageResults = new Dictionary<int, PagePreClassification>();

        string xmlFile;
        public static DocumentPreClassification Load(string filename)
        {
            string cacheFile = valreza.AF.Common.Cache.CacheExtensions.GetCacheFileDirectory(valreza.AF.Common.Extensions.CoreExtensions.GetNewFileName(filename, "xml"), false) + "\\doctypes.cache";
            // If no cache file exists yet, Load returns null rather than an empty object, so
            // callers must check for null before reading PageResults.
            if (System.IO.File.Exists(cacheFile))
            {
                return valreza.AF.Common.Serialization.BinarySerializer.Deserialize<DocumentPreClassification>(cacheFile);
            }
            else
            {
                return null;
            }
        }
        public void Save(string filename)
        {
            string cacheFile = valreza.AF.Common.Cache.CacheExtensions.GetCacheFileDirectory(valreza.AF.Common.Extensions.CoreExtensions.GetNewFileName(filename, "xml"), false) + "\\doctypes.cache";
            valreza.AF.Common.Serialization.BinarySerializer.Serialize<DocumentPreClassification>(this, cacheFile);
        }

        /// <summary>
        /// Erstellt eine leere Ergebnismenge.
        /// </summary>
        public DocumentPreClassification()
        {
        }

        /// <summary>
        /// Only records the file name; pageResults starts as an empty dictionary with either
        /// constructor.
        /// </summary>
        public DocumentPreClassification(string xmlFile)
        {
            this.xmlFile = xmlFile;
        }

        /// <summary>
        /// Keys are page numbers, so each page holds at most one result; the setter replaces the
        /// whole dictionary.
        /// </summary>
        public Dictionary<int, PagePreClassification> PageResults
        {
            get
            {
                return pageResults;
            }
            set
            {
                pageResults = value;
            }
        }

        public string XmlFile
        {
            get
            {
                return xmlFile;
            }
            set
            {
                xmlFile = value;
            }
        }

    }
}
