using System;

namespace valreza.Learning.Core.Services.Reports.StandardReport
{
    /// <summary>
    /// Same averaging as ValbeNorompletionTime without a per-document breakdown; count 0 gives a
    /// zero average.
    /// </summary>
    public class GlobalTrainingTime : ReportBase
    {
        public int count { get; set; }

        public TimeSpan TimeSpan { get; set; }

        public TimeSpan AverageTime
        {
            get
            {
                if( count == 0 )
                    return new TimeSpan(0);

                // Ticks are divided as integers, so any remainder below one tick is dropped.
                return new TimeSpan(TimeSpan.Ticks/(long) count);
            }
        }
    }
}
