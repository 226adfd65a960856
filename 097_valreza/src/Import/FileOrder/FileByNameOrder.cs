/*
 * An order rule that gives a file its position among all names sorted by the default string
 * comparer, reversed when Descending is set.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace valreza.Import.FileOrder
{
    public class FileByNameOrder : IFileOrder
    {
        #region Properties

        public bool Descending { get; set; }

        #endregion

        #region Interface Members

        public int GetOrderIndex(string fileName, List<string> allFilenames)
        {
            if (fileName == null) throw new ArgumentNullException("fileName");
            if (allFilenames == null) throw new ArgumentNullException("allFilenames");
            if (Descending)
                return allFilenames.OrderByDescending(c => c).ToList().IndexOf(fileName);
            // IndexOf returns the first occurrence, so duplicate names share one index, and a name
            // not in the list yields -1.
            return allFilenames.OrderBy(c => c).ToList().IndexOf(fileName);
        }

        #endregion
    }
}
