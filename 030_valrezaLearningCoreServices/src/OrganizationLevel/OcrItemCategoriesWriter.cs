/*
 * Appends recognition measurement records to semicolon-separated text files, creating each file
 * with a header row the first time it is written. One overload flattens a single
 * DebugMeasuringData into a fixed 63-column row at a caller-given path. The other dumps every row
 * of a DataTable, quoting each cell, into a file under an export directory. Both build the whole
 * text in a StringBuilder first. They then run the same retry loop: recreate the file only if it
 * was missing, then append. Failures are logged rather than thrown back to the caller.
 */
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace valreza.Learning.Core.Services.OrganizationLevel {

    /// <summary>
    /// Stateless helper; the only shared state is the logger and the two constants below, so both
    /// overloads can be called from any thread, though concurrent calls on the same file rely on
    /// the retry loop to get past sharing errors.
    /// </summary>
    public static class OcrItemCategoriesWriter {

        /// <summary>
        /// Receives one Error entry per failed write attempt and, in the measurement overload, a
        /// Fatal entry for anything thrown while building the row.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(OcrItemCategoriesWriter));

        /// <summary>
        /// Column separator used by both overloads. Being a public const, its value is compiled
        /// into any other assembly that reads it, so changing it there needs a rebuild of those
        /// callers too.
        /// </summary>
        public const string _delimiter = ";";

        /// <summary>
        /// Base name for the DataTable overload only; that overload appends filenameAddition and
        /// ".csv" to it, while the measurement overload takes a complete path instead.
        /// </summary>
        public static string Filename { get; } = "OcrItemCategories";



        /// <summary>
        /// Writes one measurement row to fullFileName. The header is added only when the file does
        /// not exist yet. Returns silently on a blank path, null data or a missing parent
        /// directory, so a caller cannot tell a skipped write from a successful one.
        /// </summary>
        public static void WriteFile( string fullFileName,
            DebugMeasuringData debugMeasuringData) {

            //Filename is empty
            if (string.IsNullOrWhiteSpace(fullFileName)) {
                // Nothing to write to; no log entry is made.
                return;
            }

            // Built before the data check; its Exists and Directory values are read once here and
            // reused, so a file created by someone else after this point still gets a header from
            // this call.
            FileInfo fileInfo = new FileInfo(fullFileName);

            //Data is null
            if (debugMeasuringData == null) {
                // A null record produces no row and no log entry.
                return;
            }

            //Directory doesnt exist
            if (fileInfo.Directory != null && !fileInfo.Directory.Exists) {
                // The directory is never created here. Directory is null only for a root path, in
                // which case the write is attempted anyway.
                return;
            }

            // Catches anything thrown while reading the measurement properties or formatting the
            // row; such errors are logged as Fatal and the row is dropped.
            try {

                // Holds the optional header line plus the data line so both reach the file in a
                // single append.
                StringBuilder lines = new StringBuilder();

                // Decides both whether the header is emitted and whether the retry loop recreates
                // the file before appending.
                bool createNewFile = false;
                if (!fileInfo.Exists) {
                    createNewFile = true;

                    // Header names are written in exactly the order of the value appends below: 13
                    // summary columns, then five groups of ten per-field columns, 63 in all.
                    // Adding or moving a column means changing both lists at the same position, or
                    // every later value lands under the wrong name.
                    lines.Append("TimeStamp");
                    lines.Append(_delimiter);
                    lines.Append("Barcode");
                    lines.Append(_delimiter);
                    lines.Append("SpecialFormatCount");

                    // Ten run-wide counters and timings follow, ending with MaxFormatCountPart.
                    lines.Append(_delimiter);
                    lines.Append("CountOfCategoriesedOcrItems");
                    lines.Append(_delimiter);
                    lines.Append("CountOfOcrItems");
                    lines.Append(_delimiter);
                    lines.Append("CountOfRegion");
                    lines.Append(_delimiter);
                    lines.Append("CountOfRegionsLine");
                    lines.Append(_delimiter);
                    lines.Append("CountOfOcrItemsFromRegions");
                    lines.Append(_delimiter);
                    lines.Append("CountOfMatchedOcrItems");
                    lines.Append(_delimiter);
                    lines.Append("CountOfOcrItemsToProof");
                    lines.Append(_delimiter);
                    lines.Append("TicksToMatchOcrItems");
                    lines.Append(_delimiter);
                    lines.Append("TicksToCategoriesOcrItems");
                    lines.Append(_delimiter);
                    lines.Append("MaxFormatCountPart");

                    // From here, five blocks repeat the same ten field suffixes in the same order:
                    // Street, Company, Description, FirstName, Zipcode, Salutation, City, Title,
                    // Country, Surname.
                    lines.Append(_delimiter);
                    lines.Append("MatchCountStreet");
                    lines.Append(_delimiter);
                    lines.Append("MatchCountCompany");
                    lines.Append(_delimiter);
                    lines.Append("MatchCountDescription");
                    lines.Append(_delimiter);
                    lines.Append("MatchCountFirstName");
                    lines.Append(_delimiter);
                    lines.Append("MatchCountZipcode");
                    lines.Append(_delimiter);
                    lines.Append("MatchCountSalutation");
                    lines.Append(_delimiter);
                    lines.Append("MatchCountCity");
                    lines.Append(_delimiter);
                    lines.Append("MatchCountTitle");
                    lines.Append(_delimiter);
                    lines.Append("MatchCountCountry");
                    lines.Append(_delimiter);
                    lines.Append("MatchCountSurname");

                    lines.Append(_delimiter);
                    lines.Append("CategoriesCountStreet");
                    lines.Append(_delimiter);
                    lines.Append("CategoriesCountCompany");
                    lines.Append(_delimiter);
                    lines.Append("CategoriesCountDescription");
                    lines.Append(_delimiter);
                    lines.Append("CategoriesCountFirstName");
                    lines.Append(_delimiter);
                    lines.Append("CategoriesCountZipcode");
                    lines.Append(_delimiter);
                    lines.Append("CategoriesCountSalutation");
                    lines.Append(_delimiter);
                    lines.Append("CategoriesCountCity");
                    lines.Append(_delimiter);
                    lines.Append("CategoriesCountTitle");
                    lines.Append(_delimiter);
                    lines.Append("CategoriesCountCountry");
                    lines.Append(_delimiter);
                    lines.Append("CategoriesCountSurname");

                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountExactStreet");
                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountExactCompany");
                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountExactDescription");
                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountExactFirstName");
                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountExactZipcode");
                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountExactSalutation");
                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountExactCity");
                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountExactTitle");
                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountExactCountry");
                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountExactSurname");

                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountSplitStreet");
                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountSplitCompany");
                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountSplitDescription");
                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountSplitFirstName");
                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountSplitZipcode");
                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountSplitSalutation");
                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountSplitCity");
                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountSplitTitle");
                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountSplitCountry");
                    lines.Append(_delimiter);
                    lines.Append("MatchFormatCountSplitSurname");

                    lines.Append(_delimiter);
                    lines.Append("CountFormatStreet");
                    lines.Append(_delimiter);
                    lines.Append("CountFormatCompany");
                    lines.Append(_delimiter);
                    lines.Append("CountFormatDescription");
                    lines.Append(_delimiter);
                    lines.Append("CountFormatFirstName");
                    lines.Append(_delimiter);
                    lines.Append("CountFormatZipcode");
                    lines.Append(_delimiter);
                    lines.Append("CountFormatSalutation");
                    lines.Append(_delimiter);
                    lines.Append("CountFormatCity");
                    lines.Append(_delimiter);
                    lines.Append("CountFormatTitle");
                    lines.Append(_delimiter);
                    lines.Append("CountFormatCountry");
                    lines.Append(_delimiter);
                    lines.Append("CountFormatSurname");

                    // Ends the header line; the data row starts on the next line of the same
                    // buffer.
                    lines.AppendLine();
                }

                // Formatted with the current culture, so the timestamp's layout depends on the
                // machine's regional settings and may differ between files written on different
                // hosts.
                lines.Append(debugMeasuringData.TimeStamp.ToString(CultureInfo.CurrentCulture));
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.Barcode);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.SpecialFormatCount);

                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CountOfCategoriesedOcrItems);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CountOfOcrItems);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CountOfRegion);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CountOfRegionsLine);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CountOfOcrItemsFromRegions);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CountOfMatchedOcrItems);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CountOfOcrItemsToProof);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.TicksToMatchOcrItems);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.TicksToCategoriesOcrItems);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MaxFormatCountPart);

                // Per-field blocks must stay in the same order as the header blocks: MatchCount,
                // CategoriesCount, MatchFormatCountExact, MatchFormatCountSplit, CountFormat.
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchCountStreet);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchCountCompany);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchCountDescription);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchCountFirstName);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchCountZipcode);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchCountSalutation);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchCountCity);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchCountTitle);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchCountCountry);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchCountSurname);

                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CategoriesCountStreet);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CategoriesCountCompany);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CategoriesCountDescription);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CategoriesCountFirstName);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CategoriesCountZipcode);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CategoriesCountSalutation);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CategoriesCountCity);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CategoriesCountTitle);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CategoriesCountCountry);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CategoriesCountSurname);

                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountExactStreet);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountExactCompany);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountExactDescription);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountExactFirstName);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountExactZipcode);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountExactSalutation);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountExactCity);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountExactTitle);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountExactCountry);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountExactSurname);

                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountSplitStreet);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountSplitCompany);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountSplitDescription);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountSplitFirstName);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountSplitZipcode);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountSplitSalutation);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountSplitCity);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountSplitTitle);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountSplitCountry);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.MatchFormatCountSplitSurname);

                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CountFormatStreet);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CountFormatCompany);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CountFormatDescription);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CountFormatFirstName);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CountFormatZipcode);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CountFormatSalutation);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CountFormatCity);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CountFormatTitle);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CountFormatCountry);
                lines.Append(_delimiter);
                lines.Append(debugMeasuringData.CountFormatSurname);

                // Terminates the row with Environment.NewLine, so the next call appends on a fresh
                // line.
                lines.AppendLine();

                // Retries until one write succeeds. Because the loop stops only when counter
                // exceeds maxTries, up to 1001 attempts are made. At 200 ms per failure that
                // blocks the calling thread for about 200 seconds before giving up with only log
                // entries.
                bool isSuccess = false;
                int maxTries = 1000;
                int counter = 0;
                int msBetweenRetries = 200;
                while (!isSuccess && !(counter > maxTries)) {
                    counter++;
                    try {
                        if (createNewFile) {
                            // Creates or truncates the file and closes it at once. On a retry
                            // after a partial failure, this truncation removes any header written
                            // by the earlier attempt, so the header is not duplicated.
                            using (FileStream fileStream = File.Create(fileInfo.FullName)) {
                            }
                        }

                        // Appends the buffered text as UTF-8, opening and closing the file for
                        // this single write.
                        File.AppendAllText(fileInfo.FullName, lines.ToString(), Encoding.UTF8);
                        isSuccess = true;
                    }
                    catch (Exception e) {
                        // Logs each failed attempt and waits before the next one, typically
                        // because another process holds the file.
                        Log.Error(e.Message, e);
                        Thread.Sleep(msBetweenRetries);
                    }
                }
            }
            catch (Exception anyException) {
                // Reached only for errors outside the retry loop, since write errors are caught
                // inside it.
                Log.Fatal(anyException.Message, anyException);
            }
        }

        /// <summary>
        /// Exports every row of dataTable to
        /// &lt;exportPath&gt;/OcrItemCategories&lt;filenameAddition&gt;.csv. A header of quoted
        /// column captions is written only when the file is new. It returns silently on a blank
        /// path or a missing directory, and has no outer catch, so only errors raised inside the
        /// write loop are absorbed.
        /// </summary>
        public static void WriteFile(
            DataTable dataTable, string exportPath, string filenameAddition = "") {

            //Pfad ist leer
            if (string.IsNullOrWhiteSpace(exportPath)) {
                return;
            }
            
            // Example: exportPath "C:\out" and filenameAddition "_A" give
            // "C:\out\OcrItemCategories_A.csv"; with the default empty addition the name is
            // "OcrItemCategories.csv".
            FileInfo fileInfo = new FileInfo(Path.Combine(exportPath, Filename + filenameAddition + ".csv"));

            //Verzeichnis da
            if (fileInfo.Directory != null && !fileInfo.Directory.Exists) {
                // The directory is not created; the export is skipped without logging.
                return;
            }


            var lines = new StringBuilder();

            bool createNewFile = false;
            // Header and data line up by column index. Each header cell is the column Caption, or
            // the ColumnName when the Caption is blank or whitespace, wrapped in double quotes.
            if (!fileInfo.Exists) {
                createNewFile = true;
                for (int i = 0; i < dataTable.Columns.Count; i++) {
                    if (!string.IsNullOrWhiteSpace(dataTable.Columns[i].Caption)) {
                        lines.Append("\"" + dataTable.Columns[i].Caption + "\"");
                    }
                    else {
                        lines.Append("\"" + dataTable.Columns[i].ColumnName + "\"");
                    }

                    // The separator goes only between columns, so a table with three columns
                    // yields two semicolons per line and none at the end.
                    if (i < dataTable.Columns.Count - 1) {
                        lines.Append(_delimiter);
                    }
                }

                lines.AppendLine();
            }

            // A table with no rows still produces a header-only file when the file is new, or
            // appends nothing to an existing one.
            foreach (DataRow dataRow in dataTable.Rows) {
                for (int i = 0; i < dataTable.Columns.Count; i++) {
                    // Each value is converted with its ToString and wrapped in double quotes; a
                    // DBNull value becomes an empty quoted cell "".
                    lines.Append($"\"{dataRow[i]}\"");
                    if (i < dataTable.Columns.Count - 1) {
                        lines.Append(_delimiter);
                    }
                }

                lines.AppendLine();
            }


            bool isSuccess = false;
            int maxTries = 1000;
            int counter = 0;
            int msBetweenRetries = 200;
            // Same retry scheme as the measurement overload: up to 1001 attempts, 200 ms apart,
            // stopping at the first successful append.
            while (!isSuccess && !(counter > maxTries)) {
                counter++;
                try {
                    if (createNewFile) {
                        // Recreating an empty file before each attempt keeps a retried write from
                        // appending a second header after a partial earlier attempt.
                        using (FileStream fileStream = File.Create(fileInfo.FullName)) {
                        }
                    }

                    File.AppendAllText(fileInfo.FullName, lines.ToString(), Encoding.UTF8);
                    isSuccess = true;

                }
                catch (Exception e) {
                    Log.Error(e.Message, e);
                    Thread.Sleep(msBetweenRetries);
                }
            }
        }
    }
}
