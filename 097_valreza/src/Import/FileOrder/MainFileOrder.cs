/*
 * Sorts package files by a chain of order rules and flattens files with subfiles into their sorted
 * leaves.
 */
#region

using System.Collections.Generic;
using System.Linq;

#endregion

namespace valreza.Import.FileOrder
{
    public class MainFileOrder
    {
        #region Public

        public IEnumerable<PackageFile> GetOrderdFiles(IEnumerable<PackageFile> files, List<IFileOrder> fileOrders)
        {
            if (fileOrders == null) throw new System.ArgumentNullException("fileOrders");
            var ret = new List<PackageFile>();

            // With no rules, the files are returned as given and files with subfiles are not
            // expanded.
            if (fileOrders.Count == 0)
            {
                ret.AddRange(files);
                return ret;
            }

            var tmp = new List<PackageFile>();
            tmp.AddRange(files);
            var filenames = tmp.Select(x => x.FileName).ToList();

            // Each rule maps a file to its index among the names at this level only. The first
            // rule decides the order and later rules break ties in list order. The sort runs
            // lazily inside the loop below.
            var order = tmp.OrderBy(c => fileOrders.ElementAt(0).GetOrderIndex(c.FileName, filenames));
            foreach (var spec in fileOrders.Skip(1))
            {
                order = order.ThenBy(c => spec.GetOrderIndex(c.FileName, filenames));
            }

            // Liste rekursiv erstellen
            foreach (var file in order)
            {
                // Subfiles are sorted among themselves by the same rules and inserted at the
                // position where their parent sorted.
                if (file.Subfiles != null && file.Subfiles.Count > 0)
                {
                    var x = GetOrderdFiles(file.Subfiles, fileOrders);
                    ret.AddRange(x);
                }
                else
                {
                    ret.Add(file);
                }
            }
            return ret;
        }

        #endregion
    }
}
