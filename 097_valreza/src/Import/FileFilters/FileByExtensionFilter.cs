/*
 * A file filter that accepts names whose extension equals Extension, ignoring case.
 */
#region

using System;
using System.IO;

#endregion

namespace valreza.Import.FileFilters
{
    public class FileByExtensionFilter : IFileFilter
    {
        #region Properties

        public string Extension { get; set; }

        #endregion

        #region Interface Members

        public bool Match(string fileName)
        {
            if (fileName == null) throw new ArgumentNullException("fileName");
            string ext = Path.GetExtension(fileName);
            // Path.GetExtension keeps the leading dot, so Extension ".pdf" matches "a.PDF" while
            // "pdf" matches nothing.
            return ext != null && ext.ToUpper() == Extension.ToUpper();
        }

        #endregion
    }
}
