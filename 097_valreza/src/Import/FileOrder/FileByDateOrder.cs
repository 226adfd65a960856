/*
 * An order rule that gives a file its position among all names when they are sorted by creation
 * time, oldest first, or newest first when Descending is set.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

#endregion

namespace valreza.Import.FileOrder
{
    public class FileByDateOrder : IFileOrder
    {
        #region Properties

        public bool Descending { get; set; }

        #endregion

        #region Interface Members

        public int GetOrderIndex(string fileName, List<string> allFilenames)
        {
            if (fileName == null) throw new ArgumentNullException("fileName");
            if (allFilenames == null) throw new ArgumentNullException("allFilenames");
            var tmp = allFilenames.Select(file => new FileInfo(file)).ToList();
            // Positions are looked up by FileInfo.FullName, so a relative name that differs from
            // its full form yields -1.
            if (Descending)
                return tmp.OrderByDescending(c => c.CreationTime).Select(c => c.FullName).ToList().IndexOf(fileName);
            return tmp.OrderBy(c => c.CreationTime).Select(c => c.FullName).ToList().IndexOf(fileName);
        }

        #endregion
    }
}
