/*
 * Builds a standalone HTML page of shortcuts with one titled section and two-column table per
 * GroupDisplayText, rows of KeyList and DisplayText, and a style block embedded from a resource.
 */
using System.Linq;
using System.Text;

namespace valreza.AF.Presentation.ShortCuts
{
    public class ShortCutHtmlPrinter
    {
        public string CreateHTML(System.Collections.Generic.IEnumerable<ShortCut> shortCuts)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<!doctype html>");
            sb.AppendLine("<html>");
            sb.AppendLine("<head>");
            sb.AppendLine("<meta charset=\"UTF-8\">");
            sb.AppendLine("<title>CaptureThis 4 - " + Resource.Completion + " " + Resource.KeyboardLayout + "</title>");

            sb.AppendLine(GetStyle());
            sb.AppendLine("</head>");
            sb.AppendLine("<body>");

            // Sections appear in the order each group is first met, because GroupBy keeps source
            // order.
            var groups = shortCuts.GroupBy(c => c.GroupDisplayText);
            foreach (var group in groups)
            {
                // Within a group, shortcuts sharing a DisplayText collapse to one row that shows
                // only the first one's KeyList. For example, two entries named alike with Ctrl+S
                // and F2 print one row with "Strg + S".
                var temp = group.GroupBy(c => c.DisplayText);
                sb.AppendFormat("<div class=\"flowingDiv\">");
                sb.AppendFormat("<h3 class=\"group\">{0}</h3>", group.Key);
                sb.AppendLine();
                sb.AppendLine("<table class=\"cadoTable\">");
                sb.AppendLine("<tr><th>" + Resource.Shortcut + "</th><th>" + Resource.Description + "</th></tr>");
                foreach (var item in temp)
                {
                    var shortCut = item.ElementAt(0);
                    sb.AppendFormat("<tr><td>{0}</td><td>{1}</td></tr>", shortCut.KeyList, shortCut.DisplayText);
                    sb.AppendLine();
                }
                sb.AppendLine("</table>");
                sb.AppendFormat("</div>");
            }
            sb.AppendLine("</body>");
            sb.AppendLine("</html>");
            return sb.ToString();
        }

        private static string GetStyle()
        {
            return "<style type=\"text/css\">" + Properties.Resources.ValrezaLayout4Print + "</style>";
        }
    }
}
