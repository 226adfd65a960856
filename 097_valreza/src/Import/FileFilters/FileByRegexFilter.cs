/*
 * A file filter that accepts names in which Pattern finds a match anywhere. For example, "scan"
 * accepts "myscan01.tif" unless the pattern is anchored with ^ and $.
 */
#region

using System;

#endregion

namespace valreza.Import.FileFilters
{
    public class FileByRegexFilter : IFileFilter
    {
        #region Properties

        public string Pattern { get; set; }

        #endregion

        #region Interface Members

        public bool Match(string fileName)
        {
            if (fileName == null) throw new ArgumentNullException("fileName");
            return System.Text.RegularExpressions.Regex.IsMatch(fileName, Pattern);
        }

        #endregion
    }
}
