/*
 * Base for every report type, giving each one a header and footer; nothing here sets them, so both
 * stay null until a caller assigns them.
 */
namespace valreza.Learning.Core.Services.Reports.StandardReport
{
    public abstract class ReportBase : IReport
    {
        public ReportHeader ReportHeader { get; set; }

        public ReportFooter ReportFooter { get; set; }
    }

    public class ReportHeader
    {
        public string Title { get; set; }

        public string Author { get; set; }

        public string Subtitle { get; set; }
    }

    public class ReportFooter
    {
        public bool HasPageCount { get; set; }
    }

}
