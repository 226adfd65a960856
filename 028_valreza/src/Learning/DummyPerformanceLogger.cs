using valreza.AF.Common.Tools;

namespace valreza.Learning
{
    /// <summary>
    /// The learning system's performance logger: an inactive PerformanceLogger, which takes no entries.
    /// </summary>
    public class DummyPerformanceLogger : PerformanceLogger
    {
        public DummyPerformanceLogger() : base("Learning", false)
        {
        }
    }
}
