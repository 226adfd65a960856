/*
 * Flattens a tree of package files into the leaf files that pass every filter.
 */
#region

using System.Collections.Generic;
using System.Linq;

#endregion

namespace valreza.Import.FileFilters
{
    public class MainFileFilter
    {
        #region Public

        public IEnumerable<PackageFile> GetFilteredFiles(IEnumerable<PackageFile> files,
                                                         IEnumerable<IFileFilter> filters)
        {
            var ret = new List<PackageFile>();

            foreach (PackageFile packageFile in files)
            {
                // A file with subfiles is never returned itself; only its filtered leaves are, at
                // any depth.
                if (packageFile.Subfiles != null && packageFile.Subfiles.Count > 0)
                {
                    var tmp = GetFilteredFiles(packageFile.Subfiles, filters);
                    ret.AddRange(tmp);
                }
                else
                {
                    if (filters == null || filters.Count() == 0)
                    {
                        ret.Add(packageFile);
                        continue;
                    }

                    // Keeps the file only when no filter rejects it, so filters combine with AND.
                    // For example, an extension filter ".tif" together with the regex "scan" keeps
                    // "scan1.tif" but drops "scan1.pdf".
                    if (!filters.Any(c => !c.Match(packageFile.FileName)))
                    {
                        ret.Add(packageFile);
                    }
                }
            }
            return ret;
        }

        #endregion
    }
}
