/*
 * Binary-serializable record linking one page of a document to a document type and to learning and
 * DMS fingerprint IDs. LearningCachePageFilesystem stores one such record per page in the
 * document's cache directory and reads it back by file name and page.
 */
using System;

namespace valreza.DocumentClassifier.ManagerKlassen.LearningCache
{
    /// <summary>
    /// Datensatz für einen Cache
    /// </summary>
    [Serializable]
    public class LearningCachePage
    {
        #region Private Fields

        /// <summary>
        /// LearningCachePageFilesystem derives the cache directory from this name, so it must be
        /// set before the record is stored.
        /// </summary>
        private string file;
        /// <summary>
        /// The Guid fields hold Guid.Empty until a setter assigns them.
        /// </summary>
        private Guid doctypeIdentifier;
        private Guid learningFingerprintIdentifier;
        private Guid dmsFingerprintIdentifier;
        /// <summary>
        /// Appended to the cache file name, so every page of a file has its own record and storing
        /// the same page again targets the same file.
        /// </summary>
        private int page;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Default Konstruktor
        /// </summary>
        public LearningCachePage()
        {
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Doktyp ID
        /// </summary>
        public Guid DoctypeIdentifier
        {
            get { return doctypeIdentifier; }
            set { doctypeIdentifier = value; }
        }

        /// <summary>
        /// ID des verwendeten Learning Fingerprints
        /// </summary>
        public Guid LearningFingerprintIdentifier
        {
            get { return learningFingerprintIdentifier; }
            set { learningFingerprintIdentifier = value; }
        }

        /// <summary>
        /// ID des verwendeten DMS Fingerprints
        /// </summary>
        public Guid DmsFingerprintIdentifier
        {
            get { return dmsFingerprintIdentifier; }
            set { dmsFingerprintIdentifier = value; }
        }

        /// <summary>
        /// Datei
        /// </summary>
        public string File
        {
            get { return file; }
            set { file = value; }
        }

        /// <summary>
        /// Seite
        /// </summary>
        public int Page
        {
            get { return page; }
            set { page = value; }
        }

        #endregion Public Properties
    }
}
