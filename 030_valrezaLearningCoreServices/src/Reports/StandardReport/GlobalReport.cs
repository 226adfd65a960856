/*
 * Container whose Reports list keeps sub-reports in the order CreateReport adds them. GetReport
 * returns the first report whose runtime type equals the given type exactly, so subclass instances
 * do not match, and returns null when none matches or the list was set to null.
 */
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.Reports.StandardReport
{
    public class GlobalReport : ReportBase
    {
        private List<IReport> _reports = new List<IReport>();
        public List<IReport> Reports
        {
            get { return _reports; }
            set { _reports = value; }
        }

        public IReport GetReport(System.Type reportType)
        {
            if (_reports != null)
            {
                return _reports.FirstOrDefault(c => c.GetType() == reportType);
            }
            return null;
        }
    
    }
}
