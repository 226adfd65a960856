/*
 * Holds the outcome of an import test run: a caption and text set together through the chainable
 * SetResults, a success flag, and a per-data-source list of row counts and elapsed times.
 */
using System.Collections.Generic;

namespace valreza.ImportExport.Import
{
    public class ImportTestReport
    {
        private List<DataSourceTestResult> _dataSourceTestResults;

        public ImportTestReport()
        {
        }

        public ImportTestReport SetResults(string caption, string text)
        {
            Text = text;
            Caption = caption;
            return this;
        }

        public string Text { get; set; }

        public string Caption { get; set; }

        public bool Successful { get; set; }

        public List<DataSourceTestResult> DataSourceTestResults
        {
            // Created on first read with room for 50 entries, so this getter never returns null.
            get { return _dataSourceTestResults ?? (_dataSourceTestResults = new List<DataSourceTestResult>(50)); }
        }

        public class DataSourceTestResult
        {
            public string DataSource { get; set; }

            public int Rows { get; set; }

            public long ElapsedMilliseconds { get; set; }
        }
    }
}
