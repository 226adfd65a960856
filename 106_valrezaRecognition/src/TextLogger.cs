/*
 * Keeps a running per-field recognition tally in a semicolon-separated text file. Each call reads
 * the previous counts, adds the current result set and rewrites the whole file. Single-value field
 * names are collected from the field groups and matched against old lines by their first column.
 * Each name is written back with its total, read count, missed count and both percentages.
 */
using System.IO;
using System.Linq;

namespace valreza.Recognition
{
    public static class TextLogger
    {
        /// <summary>
        /// logs all fields of a result and checks whether these fields could
        /// also be recognized in an earlier document
        /// also stores the results in a text file
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="results"></param>
        /// <param name="fieldGroups"></param>
        public static void LogResultsToTextFile(string filePath, RecognitionResultSet results, FieldgroupConfiguration[] fieldGroups)
        {
            // get the old file (create a new one if not existant)
            if (!File.Exists(filePath))
            {
                // The empty using block only creates the file and releases its handle, so the
                // later File.OpenText and File.CreateText calls can open it.
                using (File.Create(filePath)) { }
            }

            var oldLines = new string[] { };
            using (TextReader tr = File.OpenText(filePath))
            {
                // Removing "\n" and then splitting on "\r" turns lines written as "\r\n" into
                // separate entries. The final line break leaves an empty last element.
                var oldFile = tr.ReadToEnd().Replace("\n", "");
                oldLines = oldFile.Split('\r');
            }

            // CreateText truncates the file, so the old lines must already be in memory. Names no
            // longer present in fieldGroups are dropped from the rewritten file.
            using (TextWriter tw = File.CreateText(filePath))
            {
                // A name is kept if it occurs in at least one group with MultiField false.
                // Distinct makes a name listed in several groups count once per call.
                var singleFields = fieldGroups.SelectMany(v => v.Fields, (v, x) => new { v, x }).Where(a => a.v.MultiField == false)
                    .Select(a => a.x.ItemName).Distinct();
                // write single fields
                foreach (var field in singleFields)
                {
                    var matchingLines = oldLines.Where(line => line.Split(';')[0] == field);
                    string l;
                    // Only the first line whose first column equals the name is used. The
                    // empty-string check keeps a blank line from being parsed.
                    if (matchingLines.Any() && !string.IsNullOrEmpty(l = matchingLines.First()))
                    {
                        // Example: the old line "Amount;4;3;1;75;25;" with a result found now
                        // gives total 5 and readCount 4, written as "Amount;5;4;1;80;20;". A
                        // non-numeric column makes Convert.ToInt32 throw.
                        var total = System.Convert.ToInt32(l.Split(';')[1]) + 1;
                        var readCount = System.Convert.ToInt32(l.Split(';')[2]);

                        if (results.GetResult(field) != null)
                            readCount++;

                        tw.WriteLine(field + ";" +
                                     total + ";" +
                                     readCount + ";" +
                                     (total - readCount) + ";" +
                                     ((double)readCount / total * 100) + ";" +
                                     ((total - readCount) / (double)total * 100) + ";");
                    }
                    else
                    {
                        // A name with no previous line starts at one document, which writes either
                        // ";1;1;0;100;0;" or ";1;0;1;0;100;" after the name.
                        var total = 1;
                        var readCount = 0;

                        if (results.GetResult(field) != null)
                            readCount++;

                        tw.WriteLine(field + ";" +
                                     total + ";" +
                                     readCount + ";" +
                                     (total - readCount) + ";" +
                                     ((double)readCount / total * 100) + ";" +
                                     ((total - readCount) / (double)total * 100) + ";");
                    }
                }

                var multiFields = fieldGroups.SelectMany(v => v.Fields, (v, x) => new { v, x }).Where(a => a.v.MultiField)
                    .Select(a => a.x.ItemName).Distinct();
                foreach (var field in multiFields)
                {
                }
            }
        }
    }
}
