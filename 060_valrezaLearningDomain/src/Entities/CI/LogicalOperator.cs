using System;
using valreza.CaptureThis.Common.Recognition.CI;


namespace valreza.Learning.Domain.Entities.CI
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

    /// <summary>
    /// Indicates to the client how the RegEx list element is interpreted 
    /// </summary>
    public enum RegexListElementAction
    {
        /// <summary>
        /// use this RE list as the only one with this InternalName and delete/replace everything else
        /// </summary>
        DeleteAndInsert = 0,

        /// <summary>
        /// just insert this RE list
        /// </summary>
        Insert,

        /// <summary>
        /// replaces existing list
        /// </summary>
        Update,

        /// <summary>
        /// deletes the list (only identifying values like Id or names have to be set)
        /// </summary>
        Delete
    }
}
