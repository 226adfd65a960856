/*
 * Holds the settings used to build export folder paths: an ordered list of directory elements, an
 * optional separator, an alternative path with its flags, and where the batch is saved. Clone
 * creates a fresh instance and fills it through WriteDataTo. WriteDataTo clones every directory
 * element and the separator, so the copy shares no element objects with the source. CompareTo
 * checks the path and the three flags, then the element lists position by position, then the
 * separators; a null list or separator equals only another null.
 */
#region

using System;
using System.Collections.Generic;
using valreza.Import.Export.FilenameElements;

#endregion


namespace valreza.Import.Export
{
    [Serializable]
    public class FolderNameConfiguration : ICloneable
    {
        #region Public

        /// <summary>
        /// A null target is ignored. The element list and the separator are each replaced only when
        /// the source has one; otherwise the target keeps what it held. For a fresh instance that
        /// means an empty list and no separator.
        /// </summary>
        public void WriteDataTo(FolderNameConfiguration other)
        {
            if (other == null) return;
            other.AlternativePath = AlternativePath;
            other.SaveBatchInAlternative = SaveBatchInAlternative;
            other.SaveBatchInOutput = SaveBatchInOutput;
            other.UseAlternativePath = UseAlternativePath;
            if (_folderNameElements != null)
            {
                other._folderNameElements = new List<valreza.Converter.Export.IDirectoryElement>();
                foreach (var element in FolderNameElements)
                {
                    other.FolderNameElements.Add((valreza.Converter.Export.IDirectoryElement)element.Clone());
                }
            }

            if (_foldernameSeperator != null)
            {
                other._foldernameSeperator = (SeperatorElement)_foldernameSeperator.Clone();
            }
        }

        #endregion

        #region Element properties
        public List<valreza.Converter.Export.IDirectoryElement> FolderNameElements
        {
            get { return _folderNameElements; }
            set { _folderNameElements = value; }
        }

        public SeperatorElement FoldernameSeperator
        {
            get { return _foldernameSeperator; }
            set { _foldernameSeperator = value; }
        }
        #endregion

        #region Interface Members

        public object Clone()
        {
            var ret = new FolderNameConfiguration();
            WriteDataTo(ret);
            return ret;
        }

        public bool CompareTo(FolderNameConfiguration other)
        {
            if (other == null) return false;
            // AlternativePath is compared as an ordinal string, so null and empty count as
            // different values.
            if (other.AlternativePath != AlternativePath) return false;
            if (other.SaveBatchInAlternative != SaveBatchInAlternative) return false;
            if (other.SaveBatchInOutput != SaveBatchInOutput) return false;
            if (other.UseAlternativePath != UseAlternativePath) return false;

            if (other.FolderNameElements == null && FolderNameElements != null) return false;
            if (other.FolderNameElements != null && FolderNameElements == null) return false;

            if (other.FolderNameElements != null)
            {
                if (other.FolderNameElements.Count != FolderNameElements.Count) return false;
                for (int i = 0; i < other.FolderNameElements.Count; i++)
                {
                    // Each element's own CompareTo decides. For DirectoryElement entries this
                    // means the type, Level, counter settings and wrapped element at index i must
                    // all match.
                    if (!other.FolderNameElements[i].CompareTo(FolderNameElements[i]))
                    {
                        return false;
                    }
                }
            }

            if (other._foldernameSeperator == null && _foldernameSeperator != null) return false;
            if (other._foldernameSeperator != null && _foldernameSeperator == null) return false;

            if (other._foldernameSeperator != null)
            {
                if (!(other._foldernameSeperator.CompareTo(_foldernameSeperator))) return false;
            }
            return true;
        }
        #endregion
        #region Private
        private List<valreza.Converter.Export.IDirectoryElement> _folderNameElements = 
            new List<valreza.Converter.Export.IDirectoryElement>();
        private SeperatorElement _foldernameSeperator;

        private string _alternativePath;
        /// <summary>
        /// Defaults to true, while SaveBatchInAlternative and UseAlternativePath default to false,
        /// so a new configuration has only SaveBatchInOutput set.
        /// </summary>
        private bool _saveBatchInOutput = true;
        #endregion
        

        #region Properties

        public string AlternativePath
        {
            get { return _alternativePath; }
            set { _alternativePath = value; }
        }

        public bool SaveBatchInAlternative { get; set; }

        public bool SaveBatchInOutput
        {
            get { return _saveBatchInOutput; }
            set { _saveBatchInOutput = value; }
        }

        public bool UseAlternativePath { get; set; }
        #endregion
    }
}
