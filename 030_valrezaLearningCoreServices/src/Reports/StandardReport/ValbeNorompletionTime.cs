/*
 * Time report filled by CreateValbeNorompletionTime. It keeps the total TimeSpan, the number of
 * closed spans in count, and per-archive-id totals in DocumentMilliSeconds, whose values are
 * TimeSpans rather than milliseconds. AverageTime divides total ticks by count and returns zero
 * when count is 0.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace valreza.Learning.Core.Services.Reports.StandardReport
{
    public class ValbeNorompletionTime : ReportBase
    {
        Dictionary<string, TimeSpan> documentMilliseconds = new Dictionary<string, TimeSpan>();

        /// <summary>
        /// Writes one line per archive id, made of the key, a tab and that archive's total seconds.
        /// The file path is fixed, and any existing file at that path is replaced.
        /// </summary>
        public void WriteToFile()
        {
            using (StreamWriter writer = new StreamWriter(@"c:\projekte\test.csv"))
            {
                foreach (var l in documentMilliseconds)
                {
                    writer.WriteLine(l.Key +"\t"+l.Value.TotalSeconds.ToString());
                    writer.Flush();
                }
            }
        }

        public Dictionary<string, TimeSpan> DocumentMilliSeconds
        {
            get { return documentMilliseconds; }
            set { documentMilliseconds = value; }
        }

        public int count { get; set; }

        public TimeSpan TimeSpan { get; set; }

        public TimeSpan AverageTime
        {
            get
            {
                if( count  == 0 )
                    return new TimeSpan(0);

                                                 // hack to be sure there is no rounding...
                return new TimeSpan(TimeSpan.Ticks / (long) count);
            }
        }
    }
}
