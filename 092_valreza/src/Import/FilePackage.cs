/*
 * Carries one document through the import. The collector fills Files, conversion appends to
 * ExportFiles in the folder named by TempPathForFiles, index collection fills IndexInformations,
 * and the exporter copies ExportFiles and hands the whole package to the index file creator.
 */
using valreza.Converter.Export;
using valreza.Import.Export;
using valreza.Workflow.Core;
using System.Collections.Generic;

namespace valreza.Import
{
    public class FilePackage
    {
        /// <summary>
        /// Input files as found by the collector; the cleanup's post-file action runs on these, not
        /// on ExportFiles.
        /// </summary>
        private List<PackageFile> _files = new List<PackageFile>();
        private List<PackageFile> _exportFiles = new List<PackageFile>();
        /// <summary>
        /// Starts as an empty container; the index collector creates a new one if a setter left it
        /// null.
        /// </summary>
        private DocumentContainer _indexInformations = new DocumentContainer();
        private object _customObject;
        private int _documentIndex;

        /// <summary>
        /// Set per package by the collector when it extracts archives, else just before conversion.
        /// </summary>
        public string TempPathForFiles { get; set; }
        public List<PackageFile> Files
        {
            get { return _files; }
            set { _files = value; }
        }

        public List<PackageFile> ExportFiles
        {
            get { return _exportFiles; }
            set { _exportFiles = value; }
        }
        public DocumentContainer IndexInformations
        {
            get { return _indexInformations; }
            set { _indexInformations = value; }
        }
        public object CustomObject
        {
            get { return _customObject; }
            set { _customObject = value; }
        }
        public int DocumentIndex
        {
            get { return _documentIndex; }
            set { _documentIndex = value; }
        }
    }
}
