/*
 * Implements IReportGenerator with the same flag tests as ReportGenerator, but it has no services
 * and every branch body is empty. CreateReport therefore returns a GlobalReport with an empty
 * Reports list for any reportType. The only other outcome is an ArgumentNullException when
 * settings is null.
 */
using System;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.Reports.StandardReport;
using valreza.AF.Common.Logging;

namespace valreza.Learning.Core.Services.Reports
{
    public class ReportGeneratorV2 : IReportGenerator
    {
        #region Private Members

        private static readonly ILog _log = LogManager.GetLogger(typeof(ReportGeneratorV2));

        #endregion Private Members

        #region Public Functions

        /// <summary>
        /// Logs the request through ReportSettings.ToString, then returns the empty container.
        /// </summary>
        public IReport CreateReport(ReportSettings settings, ReportType reportType)
        {
            if (settings == null) throw new ArgumentNullException("settings");

            _log.InfoFormat("Create Report for {0} as {1}", settings, reportType);

            var globalReport = new GlobalReport();

            if ((reportType & ReportType.FieldQuotas) == ReportType.FieldQuotas || (reportType & ReportType.FieldDetails) == ReportType.FieldDetails)
            {
            }
            if ((reportType & ReportType.DoctypeQuotas) == ReportType.DoctypeQuotas)
            {
            }
            if ((reportType & ReportType.ValbeNorompletionTime) == ReportType.ValbeNorompletionTime)
            {
            }
            if ((reportType & ReportType.GlobalTrainingTime) == ReportType.GlobalTrainingTime)
            {
            }
            if ((reportType & ReportType.SupplierQuotas) == ReportType.SupplierQuotas)
            {
            }
            return globalReport;
        }

        #endregion Public Functions
    }
}
