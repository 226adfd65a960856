using System;
using System.Collections.Generic;

namespace valreza.Recognition
{
    /// <summary>
    /// Timing for one script run. GroupTimeResults holds nested timings, so a run can be broken
    /// down group by group.
    /// </summary>
    [Serializable]
    public class ScriptTimeResult
    {
        /// <summary>
        /// Gets or sets the name of the result.
        /// </summary>
        public string ResultName = string.Empty;

        /// <summary>
        /// Gets or sets the time needed for processing
        /// </summary>
        public long ProcessingTime;

        /// <summary>
        /// Gets or sets the time needed for processing of signle groups.
        /// </summary>
        public List<ScriptTimeResult> GroupTimeResults = new List<ScriptTimeResult>();

        /// <summary>
        /// Gets or sets the type of the result.
        /// </summary>
        public Type ResultType;

        public string identifier;

        /// <summary>
        /// Gets a string representation of the result.
        /// </summary>
        /// <returns>Name with the time consumed.</returns>
        public override string ToString()
        {
            // The text shows ProcessingTime with an "ms" suffix, so the value is expected in
            // milliseconds, e.g. "Run Header in 42ms".
            return string.Format("Run {0} in {1}ms", ResultName, ProcessingTime);
        }
    }
}
