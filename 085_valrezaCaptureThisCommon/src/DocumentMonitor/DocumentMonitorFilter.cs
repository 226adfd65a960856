using System;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.DocumentMonitor
{
    /// <summary>
    /// The filter of the document monitor: states, processing steps, time span and search.
    /// </summary>
    [Serializable]
    public class DocumentMonitorFilter
    {
        public List<int> States { get; set; } = new List<int>();
        public List<int> ProcessingSteps { get; set; } = new List<int>();
        public DocumentMonitorTimeFilter.Value TimeSpan { get; set; }
        public List<DocumentMonitorColumnFilter.Value> SearchColumns { get; set; } = new List<DocumentMonitorColumnFilter.Value>();
        public string SearchText { get; set; }
        public bool AdvancedSearchEnabled { get; set; }
        public int MaxLastDocumentToAnalyze { get; set; }

        /// <summary>
        /// The search columns as the monitor's callers name them (DocumentMonitorFilter.ColumnFilter.Value.X).
        /// </summary>
        [Serializable]
        public class ColumnFilter : DocumentMonitorColumnFilter
        {
            public ColumnFilter(string displayName, Value valueType) : base(displayName, valueType)
            {
            }
        }
    }
}
