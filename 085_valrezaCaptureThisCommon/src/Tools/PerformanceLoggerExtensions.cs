/*
 * Wraps IPerformanceLogger.CreateEntry in two named calls that differ only in the final flag:
 * AddTotalEntry passes true and AddPartEntry passes false. Each returns whatever CreateEntry
 * returns.
 */
using valreza.AF.Common.Tools;

namespace valreza.CaptureThis.Common.Tools
{
    public static class PerformanceLoggerExtensions
    {
        public static IPerformanceLogger AddTotalEntry(this IPerformanceLogger performanceLogger, string parentCategory, string category, string text, long milliseconds)
        {
            return performanceLogger.CreateEntry(parentCategory, category, text, milliseconds, true);
        }

        public static IPerformanceLogger AddPartEntry(this IPerformanceLogger performanceLogger, string parentCategory, string category, string text, long milliseconds)
        {
            return performanceLogger.CreateEntry(parentCategory, category, text, milliseconds,false);
        }
    }
    }
