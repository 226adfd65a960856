/*
 * Estimates the time left in a row-by-row job from the average seconds per processed row times the
 * rows still to go. The result can also be formatted as readable text.
 */
using valreza.AF.Common.Tools;
using System.Diagnostics;

namespace valreza.CaptureThis.Common.Extensions;

public static class StopwatchTools
{
    public static string GetRemainingTimeText(this Stopwatch stopwatch, int rowIndex, int dataCount)
    {
        var totalSeconds = stopwatch.Elapsed.TotalSeconds;
        return GetRemainingTimeText(totalSeconds, rowIndex, dataCount);
    }

    public static string GetRemainingTimeText(double totalSeconds, int rowIndex, int dataCount)
    {
        string remainingTimeText;
        // When no rows are done there is no rate to use, so "N/A" is returned instead of dividing
        // by zero. Blank formatted text also becomes "N/A".
        if (rowIndex == 0)
            remainingTimeText = "N/A";
        else
        {
            var remainingSeconds = GetRemainingSeconds(totalSeconds, rowIndex, dataCount);
            remainingTimeText = HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(remainingSeconds);
            if (string.IsNullOrWhiteSpace(remainingTimeText))
                remainingTimeText = "N/A";        
        }

        return remainingTimeText;
    }

    public static double GetRemainingSeconds(this Stopwatch stopwatch, int rowIndex, int dataCount)
    {
        var totalSeconds = stopwatch.Elapsed.TotalSeconds;
        return GetRemainingSeconds(totalSeconds, rowIndex, dataCount);
    }

    public static double GetRemainingSeconds(double totalSeconds, int rowIndex, int dataCount)
    {
        // rowIndex counts rows already done. After 30 s and 10 of 100 rows, the rate is 3 s per
        // row, times 90 rows gives 270 s. A rowIndex of 0 yields infinity, or NaN when
        // totalSeconds is also 0.
        var secondsPerRow = totalSeconds / rowIndex;
        var remainingRows = dataCount - rowIndex;
        var remainingSeconds = remainingRows * secondsPerRow;
        return remainingSeconds;
    }

}
