/*
 * A file filter that accepts only a name equal to Filename, compared ordinally and
 * case-sensitively over the whole string, including any path.
 */
#region

using System;

#endregion

namespace valreza.Import.FileFilters
{
    public class FileByNameFilter : IFileFilter
    {
        #region Properties

        public string Filename { get; set; }

        #endregion

        #region Interface Members

        public bool Match(string fileName)
        {
            if (fileName == null) throw new ArgumentNullException("fileName");
            return fileName == Filename;
        }

        #endregion
    }
}
