/*
 * Turns command-line style lists of data kinds into a DataToSyncList of canonical names from
 * DataToSyncNames. Strings are split on commas, semicolons and spaces, and each part is matched
 * case-insensitively. Excluded kinds are then removed from the included ones. Unmatched parts are
 * logged, with the closest known name as a hint, and an outcome with no names is represented by a
 * single None entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Levensthein;
using valreza.AF.Common.Logging;

namespace valreza.Learning.Domain.ValueObjects.CommonDataExchange
{
    public static class DataToSyncHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DataToSyncHelper));

        /// <summary>
        /// Both lists go through Parse, so an absent exclusion list parses to just None. Removing
        /// None from an included list that holds only None empties it, and the fallback below
        /// restores None. For example, "All" with "Supplier" excluded yields every name except
        /// Supplier.
        /// </summary>
        public static DataToSyncList GetDataToSyncResult(string[] dataToSyncArg, string[] dataNotToSyncArg = null)
        {
            DataToSyncList dataToSync = Parse(dataToSyncArg);
            DataToSyncList dataNotToSync = Parse(dataNotToSyncArg);

            foreach (var s in dataNotToSync) {
                dataToSync.Remove(s);
            }

            if (dataToSync.Count == 0)
                dataToSync.Add(DataToSyncNames.None);

            return dataToSync;
        }

        public static DataToSyncList GetDataToSyncResult(string dataToSyncArg, string dataNotToSyncArg = null)
        {
            // Behaves like the array overload after splitting; a null string splits to no parts.
            var dataToSync = Split(dataToSyncArg);
            var dataNotToSync = Split(dataNotToSyncArg);
            DataToSyncList result = GetDataToSyncResult(dataToSync, dataNotToSync);
            return result;
        }

        private static string[] Split(string dataNotToSyncArg)
        {
            // Any run of commas, semicolons or spaces separates names, and empty pieces are
            // dropped, so "Clients; Supplier,,Debitor" gives three names.
            var delimiter = new[] { ',', ';', ' ' };
            string[] dataNotToSync;
            if (dataNotToSyncArg != null)
            {
                dataNotToSync = dataNotToSyncArg.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
                dataNotToSync = new string[]{};
            }

            return dataNotToSync;
        }

        public static DataToSyncList Parse(string dataToSyncArg)
        {
            var parts = Split(dataToSyncArg);
            return Parse(parts);
        }

        public static DataToSyncList Parse(string[] parts)
        {
            DataToSyncList result = new DataToSyncList();
            // A null or empty array skips matching entirely and ends as a list holding only None.
            if (parts != null && parts.Length > 0)
            {
                var allNames = DataToSyncNames.GetAllInternalNames();

                bool hadError = false;
                foreach (var value in parts)
                {
                    // "All" in any position adds every known name and returns at once. Parts after
                    // it are not examined, and no usage summary is logged for earlier unknown
                    // parts.
                    if (string.Equals(value, DataToSyncNames.All, StringComparison.OrdinalIgnoreCase))
                    {
                        result.AddRange(allNames);
                        return result;
                    }

                    // None and Unknown are accepted but contribute nothing.
                    if (string.Equals(value, DataToSyncNames.None, StringComparison.OrdinalIgnoreCase))
                        continue;

                    if (string.Equals(value, DataToSyncNames.Unknown, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    var value1 = value;
                    // The canonical spelling from the name list is stored, so "supplier" becomes
                    // "Supplier".
                    var txt = allNames.FirstOrDefault(c => c.Equals(value1, StringComparison.OrdinalIgnoreCase));
                    if (!string.IsNullOrEmpty(txt))
                    {
                        result.Add(txt);
                    }
                    else
                    {
                        hadError = true;
                        _log.ErrorFormat("Value '{0}' is not supported for DataToSync!", value);
                        // The suggested name, if any, is logged inside CheckForAlternatives.
                        CheckForAlternatives(allNames, value);
                    }
                }

                if(hadError)
                {
                    _log.ErrorFormat("Use: {0}", DataToSyncNames.GetPossibleValues());
                    // Blocks the calling thread for five seconds after logging the valid values.
                    System.Threading.Thread.Sleep(5000);
                }
            }

            if(result.Count == 0)
                result.Add(DataToSyncNames.None);

            return result;
        }
        
        private static string CheckForAlternatives(List<string> internalNames, string value)
        {
            // Scores the input against every name and keeps the highest score; because the sort is
            // stable, ties keep the name that comes first. It logs that name as a suggestion only
            // when the score is above 75. With an empty name list, or no score above 75, it
            // returns an empty string.
            var vectorLevenshtein = new VectorLevenshtein();
            var resultDetail = internalNames.Select(x => new {
                    Current = value,
                    Alternative = x,
                    Equality = vectorLevenshtein.GetEqualPercentage(value, x)
                })
                .OrderByDescending(x => x.Equality)
                .FirstOrDefault();

            if (resultDetail !=null && resultDetail.Equality > 75)
            {
                _log.ErrorFormat("Do you mean '{0}' ({1}%)?", resultDetail.Alternative, resultDetail.Equality);

                return resultDetail.Alternative;
            }

            return string.Empty;
        }
    }
}
