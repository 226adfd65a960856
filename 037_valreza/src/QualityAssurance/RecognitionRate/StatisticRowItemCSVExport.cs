/*
 * Writes statistic rows as semicolon-separated, quoted text lines appended to a file, and reads
 * such files back into rows. Export builds all lines in memory with AppendLine, which formats each
 * cell through WriteValue and Adjust, then appends them, writing the headline only when the file
 * is new. Import skips the first line and maps selected columns back by position, so the column
 * order of AppendLine, CreateHeadline and Import must stay aligned.
 */
namespace valreza.QualityAssurance.RecognitionRate
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using valreza.AF.Common.Logging;

    public class StatisticRowItemCSVExport
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(StatisticRowItemCSVExport));

        private const char Separator = ';';

        /// <summary>
        /// Only the initial value; Export turns it off when the target file already exists.
        /// </summary>
        private const bool Headline = true;

        public void Export(ICollection<StatisticRowItem> list, string path)
        {
            _log.InfoFormat("Export {0} Items", list.Count);

            // All rows are formatted before the file is touched, so an exception while formatting
            // leaves the file unchanged.
            var sb = new StringBuilder();

            foreach (var item in list)
            {
                _log.DebugFormat("Export {0}", item);
                AppendLine(item, sb);
            }

            var writeHeadline = Headline;

            string directory = Path.GetDirectoryName(path);
            // A path without a directory part, such as a bare file name, skips directory creation
            // and is written relative to the working directory.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory)) Directory.CreateDirectory(directory);

            // Appending to an existing file keeps a single headline at its top, while a new file
            // gets it once before the rows.
            if (File.Exists(path)) writeHeadline = false;

            // The true argument opens the writer in append mode, so repeated exports add rows to
            // the same file.
            using (StreamWriter File_Output = new StreamWriter(path, true))
            {
                if (writeHeadline) File_Output.Write(CreateHeadline());
                File_Output.Write(sb);
            }
        }

        /// <summary>
        /// Produces 21 cells per row, matching the 21 headline columns; every cell ends with the
        /// separator, so each line ends with one too.
        /// </summary>
        private static void AppendLine(StatisticRowItem statisticRowItem, StringBuilder sb)
        {
            sb.AppendFormat("{0}", WriteValue(statisticRowItem.ArchiveId));
            sb.AppendFormat("{0}", WriteValue(statisticRowItem.FileName));
            sb.AppendFormat("{0}", WriteValue(statisticRowItem.Type));
            sb.AppendFormat("{0}", WriteValue(statisticRowItem.FieldName));
            sb.AppendFormat("{0}", WriteValue(statisticRowItem.OcrSource));
            sb.AppendFormat("{0}", WriteValue(statisticRowItem.RecognitionSource));
            // This cell says whether any recognized text exists, written as richtig or falsch
            // through the bool branch of WriteValue.
            sb.AppendFormat("{0}", WriteValue(!string.IsNullOrEmpty(statisticRowItem.RecognizedText)));
            sb.AppendFormat("{0}", WriteValue(statisticRowItem.RecognizedText));
            sb.AppendFormat("{0}", WriteValue(statisticRowItem.CompletedText));


            // These German texts fill the two comparison cells when one or both sides are empty.
            string SicherEmptyRecognition = "Nacherfassung : leer";
            string RecognitionEmptySicherCompletion = "Erkennung : leer";
            const string RecognitionEmpty = "Leer";
            const string Recognition = "Erkennung";
            const string NotOnDocument = "Nicht auf dem Dokument";
            // Two cells follow, chosen in this order: completion empty but recognition present,
            // recognition empty but completed, both empty, otherwise the comparison result with
            // the Validity. The order matters because the later tests assume the earlier ones
            // failed. Import relies on the second cell reading Leer in the two middle cases.
            if (statisticRowItem.CompIsEmpty && !statisticRowItem.RecIsEmpty)
            {
                sb.AppendFormat("{0}", WriteValue(SicherEmptyRecognition));
                sb.AppendFormat("{0}", WriteValue(statisticRowItem.Validity));
            }
            else
            {
                if (statisticRowItem.RecIsEmptyAndCompleted)
                {
                    sb.AppendFormat("{0}", WriteValue(RecognitionEmptySicherCompletion));
                    sb.AppendFormat("{0}", WriteValue(RecognitionEmpty));
                }
                else
                {
                    if (statisticRowItem.CompIsEmpty && statisticRowItem.RecIsEmpty)
                    {
                        sb.AppendFormat("{0}", WriteValue(NotOnDocument));
                        sb.AppendFormat("{0}", WriteValue(RecognitionEmpty));
                    }
                    else
                    {
                        // Example: an equal comparison gives the cell "Erkennung richtig".
                        sb.AppendFormat("{0}", WriteValue(statisticRowItem.RecEqualsCompl, Recognition));
                        sb.AppendFormat("{0}", WriteValue(statisticRowItem.Validity));
                    }
                }
            }

            // Safe and SafeByUser share the Sicher texts, and every other state gets the Falsch
            // texts.
            if (statisticRowItem.Validity.State == valreza.CaptureThis.Common.Recognition.ValidityState.Safe)
            {
                WriteRecognitionAndCompletionComparisonTexts(statisticRowItem, sb, "Sicher und Erkennung : ", "Sicher und Erkennung leer", "Sicher und Nacherfassung leer", "Nicht auf dem Dokument");
            }
            else if (statisticRowItem.Validity.State == valreza.CaptureThis.Common.Recognition.ValidityState.SafeByUser)
            {
                WriteRecognitionAndCompletionComparisonTexts(statisticRowItem, sb, "Sicher und Erkennung : ", "Sicher und Erkennung leer", "Sicher und Nacherfassung leer", "Nicht auf dem Dokument");
            }
            else
            {
                WriteRecognitionAndCompletionComparisonTexts(statisticRowItem, sb, "Falsch und Erkennung : ", "Falsch und Erkennung leer", "Falsch und Nacherfassung leer", "Nicht auf dem Dokument");
            }

            // The remaining cells are copied unchanged; Import reads back only SupplierNo and
            // DmsName from this block.
            sb.AppendFormat("{0}", WriteValue(statisticRowItem.TrainedLineItemId));
            sb.AppendFormat("{0}", WriteValue(statisticRowItem.LearningFieldId));
            sb.AppendFormat("{0}", WriteValue(statisticRowItem.FieldTableCloudId));
            sb.AppendFormat("{0}", WriteValue(statisticRowItem.SupplierNo));
            sb.AppendFormat("{0}", WriteValue(statisticRowItem.DmsName));

            sb.AppendFormat("{0}", WriteValue(statisticRowItem.TrainedFieldRulesForSupplier));
            sb.AppendFormat("{0}", WriteValue(statisticRowItem.TrainedFieldRulesForDms));

            sb.AppendFormat("{0}", WriteValue(statisticRowItem.TrainedLineItemRulesForSupplier));
            sb.AppendFormat("{0}", WriteValue(statisticRowItem.TrainedLineItemRulesForDms));
            
            sb.AppendLine();
        }

        /// <summary>
        /// Repeats the four-way case order of AppendLine but writes a single cell whose text also
        /// carries the validity wording. Example: a Safe row with equal texts gets recognitionText,
        /// a space and richtig, giving "Sicher und Erkennung :  richtig" with two spaces.
        /// </summary>
        private static void WriteRecognitionAndCompletionComparisonTexts(StatisticRowItem statisticRowItem, StringBuilder sb, string recognitionText, string recognitionEmpty, string completionEmpty, string notOnDocument)
        {
            if (statisticRowItem.CompIsEmpty && !statisticRowItem.RecIsEmpty)
            {
                sb.AppendFormat("{0}", WriteValue(completionEmpty));
            }
            else
            {
                if (statisticRowItem.RecIsEmptyAndCompleted)
                {
                    sb.AppendFormat("{0}", WriteValue(recognitionEmpty));
                }
                else
                {
                    if (statisticRowItem.RecIsEmpty && statisticRowItem.CompIsEmpty)
                    {
                        sb.AppendFormat("{0}", WriteValue(notOnDocument));
                    }
                    else
                    {
                        sb.AppendFormat("{0}", WriteValue(statisticRowItem.RecEqualsCompl, recognitionText));
                    }
                }
            }
        }

        /// <summary>
        /// Null becomes an empty cell, a bool becomes richtig or falsch, and anything else uses
        /// ToString, trimmed and stripped of line breaks so each row stays on one line. A non-empty
        /// prefix is placed in front with one space, then Adjust quotes the result and the
        /// separator is added.
        /// </summary>
        private static string WriteValue(object value, string prefix = "")
        {
            string result = string.Empty;
            if (value != null)
            {
                if (value is bool)
                {
                    result = (bool)value ? "richtig" : "falsch";
                }
                else
                {
                    result = value.ToString().Trim().Replace(Environment.NewLine, "").Replace("\n", "").Replace("\r", "");
                }
            }

            if (!string.IsNullOrEmpty(prefix)) result = string.Format("{0} {1}", prefix, result);

            return string.Format("{0}{1}", Adjust(result), Separator);
        }

        /// <summary>
        /// Keeps the cell parseable by Import: double quotes become single quotes and semicolons
        /// become spaces, then the value is wrapped in double quotes. Example: a;b"c becomes "a
        /// b'c".
        /// </summary>
        private static string Adjust(string input)
        {
            input = input.Replace("\"", "'");
            input = input.Replace(Separator, ' ');
            return string.Format(@"""{0}""", input);
        }

        /// <summary>
        /// The column order here must match the cells written by AppendLine.
        /// </summary>
        private string CreateHeadline()
        {
            var sb = new StringBuilder();

            sb.AppendFormat("{0}{1}", Adjust("ArchiveId"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("FileName"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("Feldkategorie"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("Feldname"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("OcrSource"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("RecognitionSource"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("Erkennung vorhanden"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("ErkannterText"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("ErfassterText"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("Erkennung = Erfassung"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("Validierungsstatus"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("Erkennung = Erfassung (mit Status)"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("TrainedLineItemId"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("LearningFieldId"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("FieldTableCloudId"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("SupplierNo"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("DmsName"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("TrainedFieldRulesForSupplier"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("TrainedFieldRulesForDms"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("TrainedLineItemRulesForSupplier"), Separator);
            sb.AppendFormat("{0}{1}", Adjust("TrainedLineItemRulesForDms"), Separator);
            sb.AppendLine();

            return sb.ToString();
        }

        public ICollection<StatisticRowItem> Import(string path)
        {
            var list = new List<StatisticRowItem>();

            // The StreamReader constructor throws if no file exists at path.
            using (TextReader File_Input = new StreamReader(path))
            {
                // The first line is read and dropped as the headline, so a file without one loses
                // its first row.
                var input = File_Input.ReadLine();

                input = File_Input.ReadLine();
                // Reading stops at the end of the file or at the first empty line.
                while (!string.IsNullOrEmpty(input))
                {
                    // Splitting on the separator gives one entry per column because Adjust removed
                    // semicolons from values; the trailing separator adds one empty last entry.
                    var col = input.Split(Separator);

                    for (var i = 0; i < col.Length; i++)
                    {
                        var r = col[i];
                        // Only the wrapping double quotes are trimmed, since inner quotes were
                        // already turned into single quotes on export.
                        col[i] = r.Trim('"');
                    }

                    var statisticRowItem = new StatisticRowItem();
                    // The column indexes used here follow the order written by Export; an
                    // enum parse throws if its column holds a value that is not a member name.
                    statisticRowItem.ArchiveId = col[0];
                    statisticRowItem.Type = (StatisticRowItem.ItemType)System.Enum.Parse(typeof(StatisticRowItem.ItemType), col[2]);
                    statisticRowItem.FieldName = col[3];
                    statisticRowItem.OcrSource = (valreza.AF.Common.PageOcr.OcrType)System.Enum.Parse(typeof(valreza.AF.Common.PageOcr.OcrType), col[4]);
                    statisticRowItem.RecognitionSource =
                        (valreza.CaptureThis.Common.Recognition.RecognitionSource)
                        System.Enum.Parse(typeof(valreza.CaptureThis.Common.Recognition.RecognitionSource), col[5]);
                    statisticRowItem.RecognizedText = col[7];
                    statisticRowItem.CompletedText = col[8];
                    statisticRowItem.RecEqualsCompl = col[9].ToLower().Contains("richtig");

                    // A status column containing "leer" yields a default validity; any other text
                    // is a ValidityContainer text such as "'Safe' by 'Import/Unknown'", whose
                    // quoted state is parsed as a ValidityState.
                    if (col[10].ToLower().Contains("leer"))
                        statisticRowItem.Validity = new valreza.CaptureThis.Common.Recognition.ValidityContainer();
                    else
                        statisticRowItem.Validity =
                            new valreza.CaptureThis.Common.Recognition.ValidityContainer(
                                (valreza.CaptureThis.Common.Recognition.ValidityState)
                                System.Enum.Parse(typeof(valreza.CaptureThis.Common.Recognition.ValidityState), col[10].Trim('\'').Split('\'')[0]));

                    // Cells not assigned here, such as FileName and the trained rule cells, leave
                    // those properties at their default values.
                    statisticRowItem.SupplierNo = col[15];
                    statisticRowItem.DmsName = col[16];

                    input = File_Input.ReadLine();

                    // The next line is read before the row is added; a parse exception in any row
                    // ends the whole import.
                    list.Add(statisticRowItem);
                }
            }

            return list;
        }
    }
}
