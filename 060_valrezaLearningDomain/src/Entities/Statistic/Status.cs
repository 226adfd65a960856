using System;

namespace valreza.Learning.Domain.Entities.Statistic
{
    /// <summary>
    /// Represents a state. A job is in a specific state at the moment.
    /// It changes the state with proper actions.
    /// </summary>
    [Serializable]
    public enum Status
    {
        /// <summary>
        /// Unifinished until it is killed.
        /// Deprecated. not used anymore.
        /// </summary>
        None = 0,
        /// <summary>
        /// optional used for job selection: deprecated, not used.
        /// </summary>
        ReadyToStart = 1,
        /// <summary>
        /// optional used for job selection: deprecated, not used.
        /// </summary>
        InProgress = 2,
        /// <summary>
        /// optional used for job selection: deprecated, not used.
        /// </summary>
        Recognized = 3,
        /// <summary>
        /// completed business document
        /// </summary>
        Done = 4,
        /// <summary>
        /// ? specifci state deprecated, not used.
        /// we won't keep the business document later anyways.
        /// </summary>
        Aborted = 5,
        Preparing = 6,
        Unprocessed = 7,
        Running = 8,
        Processed = 9,
        Error = 10,

        /// <summary>
        /// The statistic of the document is settled (the learning tool reloads the document then)
        /// </summary>
        Fixed = 11


    }
}
