/*
 * A report carries a ReportHeader and a ReportFooter, both settable, from the StandardReport
 * namespace.
 */
using valreza.Learning.Core.Services.Reports.StandardReport;

namespace valreza.Learning.Core.Services.Reports
{
    public interface IReport
    {
        ReportHeader ReportHeader { get; set; }

        ReportFooter ReportFooter { get; set; }
    }
}
