using System;

namespace valreza.CaptureThis.Common.Recognition.CI
{
    /// <summary>
    /// Types of logical operators supported by the fuzzy rules system and how to process processing them
    /// </summary>
    [Serializable]
    public enum LogicalOperator
    {
        /// <summary>
        /// Connects all contained predicates in the way that the result is becoming true,
        /// if all of them gave true as result of processing. The first false predicate terminates process with a false result.
        /// </summary>
        AND,
        /// <summary>
        /// Connects all contained predicates in the way that the result is becoming true,
        /// if one of them gave true as result of processing. The first true predicate terminates process with a true result.
        /// </summary>
        OR


    }
}
