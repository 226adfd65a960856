using valreza.Learning.Core.Services.Reports;

namespace valreza.LearningTool.Reports
{
    /// <summary>
    /// XtraReports interface
    /// </summary>
    public interface IXtraReport
    {
        /// <summary>
        /// Loads the given report to the XtraReport
        /// </summary>
        /// <param name="report">The report</param>
        void Load(IReport report);
    }
}
