/*
 * One file of a package, given by its full path; the lists start empty so the collector can add
 * subfiles without null checks.
 */
using valreza.Import.Export;
using System.Collections.Generic;

namespace valreza.Import
{
    public class PackageFile
    {
        private string _fileName;
        private FileType _fileType;
        /// <summary>
        /// Set by the file importers once a file has been copied or merged, so later import
        /// configurations of the same package skip it.
        /// </summary>
        private bool _isConverted = false;
        private List<PackageFile> _subfiles = new List<PackageFile>();
        private List<PackageFilePage> _pages = new List<PackageFilePage>();

        public string FileName { get { return _fileName; } set { _fileName = value; } }
        public FileType FileType { get { return _fileType; } set { _fileType = value; } }
        public bool IsConverted { get { return _isConverted; } set { _isConverted = value; } }
        public List<PackageFile> Subfiles { get { return _subfiles; } set { _subfiles = value; } }
        public List<PackageFilePage> Pages { get { return _pages; } set { _pages = value; } }
    }
}
