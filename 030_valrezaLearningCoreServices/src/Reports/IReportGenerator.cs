/*
 * Creates an IReport from ReportSettings and a ReportType, whose flags can combine.
 */
namespace valreza.Learning.Core.Services.Reports
{
    public interface IReportGenerator
    {
        IReport CreateReport(ReportSettings settings, ReportType reportType);
    }
}
