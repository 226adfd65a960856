/*
 * Writes a report as semicolon-separated text to a file. Only a FieldQuotas report produces rows;
 * any other report leaves the builder empty, so the file is still written but has no content.
 */
using System.IO;
using System.Linq;
using System.Text;
using valreza.Learning.Core.Services.Reports.StandardReport;

namespace valreza.Learning.Core.Services.Reports
{
    public class CsvReportExporter
    {
        private const string separator = ";";


        public void Export(IReport report, string outputFile)
        {
            FieldQuotas report2 = report as FieldQuotas;

            var sb = new StringBuilder();

            if (report2 != null)
            {
                string[] columns = {
                    "FieldName",
                    "FieldId",
                    "Count"
                };

                // Each column name, including the last one, is followed by the separator, so the
                // header and every data row end with a trailing ';'.
                foreach (string column in columns)
                {
                    sb.Append(column);
                    sb.Append(separator);
                }

                sb.AppendLine();

                // One line is written per FieldQuotaResult, in the dictionary's enumeration order.
                foreach (FieldQuotaResult row in report2.FieldQuotaResults.Values)
                {
                    sb.Append(row.FieldName);
                    sb.Append(separator);
                    sb.Append(row.FieldId);
                    sb.Append(separator);
                    sb.Append(row.Count);
                    sb.Append(separator);
                    sb.AppendLine();
                }
            }


            // A StreamWriter opened with only a path replaces any existing file rather than
            // appending to it.
            using (var writer = new StreamWriter(outputFile))
            {
                writer.Write(sb.ToString());
                writer.Flush();
            }
        }
    }
}
