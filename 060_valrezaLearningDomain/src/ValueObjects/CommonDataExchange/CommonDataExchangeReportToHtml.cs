/*
 * Turns a data exchange report into a standalone HTML page: a head with the stylesheet embedded
 * inline, a title, and a table built by walking the report's entries. Entries are filtered by type
 * as in the report's own text output, with an empty filter keeping all. The kept entries are
 * numbered consecutively. Each entry type gets a CSS class for the stylesheet to style.
 */
using System.Linq;
using System.Net;
using System.Text;
using valreza.CaptureThis.Common.Properties;

namespace valreza.Learning.Domain.ValueObjects.CommonDataExchange
{
    public class CommonDataExchangeReportToHtml
    {
        public string GetAsHTML(CommonDataExchangeReport report, params ReportEntryType[] reportEntryTypes)
        {
            var sb = new StringBuilder();

            AppendHeadAndStyle(sb);

            sb.AppendLine("<body>");
            sb.AppendLine("<h1>CaptureThis! DataSync-Report</h1>");

            sb.AppendLine("<div>");
            sb.AppendLine("<table>");

            sb.AppendLine("<tr><th>No</th><th>Type</th><th>DateTime</th><th>ClientNo</th><th>Message</th><th>Details</th></tr>");

            int counter = 0;
            foreach (ReportEntry reportEntry in report.ReportEntries)
            {
                sb.Append("<tr>");
                // An empty type list keeps every entry, and the number column counts kept entries
                // only.
                if (reportEntryTypes.Length == 0 || reportEntryTypes.Contains(reportEntry.EntryType))
                {
                    counter++;
                    sb.AppendFormat("<td>{0}</td>", counter);
                    sb.AppendFormat(@"<td class=""{1}"">{0}</td>", reportEntry.EntryType, GetCssClassForEntryType(reportEntry.EntryType));
                    sb.AppendFormat("<td>{0}</td>", reportEntry.DateTime);
                    // The client number is HTML encoded like the other text cells. An entry
                    // without an exception gives an empty Details cell, because Convert.ToString
                    // turns a null object into an empty string.
                    sb.AppendFormat("<td>{0}</td>", WebUtility.HtmlEncode(System.Convert.ToString(reportEntry.ClientNumber)));
                    // Message and exception text are HTML encoded, so angle brackets in them
                    // are shown as text.
                    sb.AppendFormat("<td>{0}</td>", WebUtility.HtmlEncode(System.Convert.ToString(reportEntry.Message)));
                    sb.AppendFormat("<td>{0}</td>", WebUtility.HtmlEncode(System.Convert.ToString(reportEntry.Exception)));
                    sb.AppendLine();
                }
                sb.AppendLine("</tr>");
            }

            sb.AppendLine("</table>");
            sb.AppendLine("</div>");
            sb.AppendLine("</body>");

            var result = sb.ToString();

            return result;
        }

        /// <summary>
        /// Fatal, Error, Warning and Info each map to their own class. Debug and every other value,
        /// including Unknown, share "ignored".
        /// </summary>
        private object GetCssClassForEntryType(ReportEntryType reportEntryEntryType)
        {
            switch (reportEntryEntryType)
            {
                case ReportEntryType.Fatal:
                    return "verybad";
                case ReportEntryType.Error:
                    return "error";
                case ReportEntryType.Warning:
                    return "warning";
                case ReportEntryType.Info:
                    return "passed";
                case ReportEntryType.Debug:
                    return "ignored";
                default:
                    return "ignored";
            }
        }

        private static void AppendHeadAndStyle(StringBuilder sb)
        {
            // The stylesheet text comes from the resources and is placed inside a style element,
            // so the page needs no separate CSS file.
            string css = @"<style type=""text/css"">" + Resources.StyleSheet + "</style>";

            sb.AppendLine("<!DOCTYPE html><html>");
            sb.AppendLine("<head>" + css + "</head>");
        }
    }
}
