/*
 * Holds the settings used to build export file names: an ordered list of name elements, an
 * optional separator, the extension for index files, and whether output is appended to an existing
 * file. Clone creates an empty instance and fills it through WriteDataTo. WriteDataTo deep-copies
 * the separator and every element through their own Clone, so a copy shares no element objects
 * with the source. CompareTo checks the scalar settings first, then the element lists position by
 * position, then the separators.
 */
#region

using System;
using System.Collections.Generic;
using valreza.Import.Export.FilenameElements;

#endregion

namespace valreza.Import.Export
{
    [Serializable]
    public class FileNameConfiguration : ICloneable
    {
        #region Properties
        public bool AttachToExistingFile { get; set; }

        public List<INameElement> FilenameElements
        {
            get { return _filenameElements; }
            set { _filenameElements = value; }
        }

        public SeperatorElement FilenameSeperator
        {
            get { return _filenameSeperator; }
            set { _filenameSeperator = value; }
        }

        public string IndexFileExtension
        {
            get { return _indexFileExtension;} set { _indexFileExtension = value; }
        }
        #endregion

        #region Private
        private List<INameElement> _filenameElements = new List<INameElement>();

        private SeperatorElement _filenameSeperator;

        /// <summary>
        /// Default extension for index files; it is copied and compared like the other settings.
        /// </summary>
        private string _indexFileExtension = "welvorio";
        #endregion

        #region Public

        /// <summary>
        /// A null target is ignored. The separator is only written when the source has one, and the
        /// element list only when the source has one. So on a reused target, a null source
        /// separator leaves the target's own separator in place.
        /// </summary>
        public void WriteDataTo(FileNameConfiguration other)
        {
            if (other == null) return;
            other.AttachToExistingFile = AttachToExistingFile;
            other.IndexFileExtension = IndexFileExtension;
            if (FilenameSeperator != null)
            {
                other.FilenameSeperator = (SeperatorElement) FilenameSeperator.Clone();
            }

            if (_filenameElements != null)
            {
                other._filenameElements = new List<INameElement>();
                foreach (INameElement element in _filenameElements)
                {
                    other._filenameElements.Add((INameElement) element.Clone());
                }
            }
        }
        #endregion
        #region Interface Members

        public object Clone()
        {
            var ret = new FileNameConfiguration();
            WriteDataTo(ret);
            return ret;
        }

        /// <summary>
        /// Element order matters: a list of [Date, Guid] and a list of [Guid, Date] compare unequal
        /// even though they hold the same element types. A null list equals only another null list,
        /// and the same holds for the separator.
        /// </summary>
        public bool CompareTo(FileNameConfiguration other)
        {
            if (other == null) return false;

            if (other.IndexFileExtension != IndexFileExtension) return false;
            if (other.AttachToExistingFile != AttachToExistingFile) return false;

            if (other.FilenameElements == null && FilenameElements != null) return false;
            if (other.FilenameElements != null && FilenameElements == null) return false;

            if (other.FilenameElements != null)
            {
                if (other.FilenameElements.Count != FilenameElements.Count) return false;
                for (int i = 0; i < other.FilenameElements.Count; i++)
                {
                    // Each element's own CompareTo decides, so the element at index i must match
                    // its counterpart in type, counter settings and its own data.
                    if (!other.FilenameElements[i].CompareTo(FilenameElements[i]))
                    {
                        return false;
                    }
                }
            }
            if (other._filenameSeperator == null && _filenameSeperator != null) return false;
            if (other._filenameSeperator != null && _filenameSeperator == null) return false;

            if (other._filenameSeperator != null)
            {
                if (!(other._filenameSeperator.CompareTo(_filenameSeperator))) return false;
            }
            return true;
        }
        #endregion
    }
}
