using System;

namespace valreza.Learning.Domain.ValueObjects
{
    /// <summary>
    /// Describes the result of a check about a (grouping) sp value <br/>
    /// We set them per property. So we log the result per property not per row. If we would log properties we might only log the first property per
    /// rule / condition.<br/>
    /// 
    /// </summary>
    [Flags]
    public enum CreateGroupSpProofResult
    {
        /// <summary>
        /// All good, no problem, everything fine.
        /// </summary>
        None = 0,

        /// <summary>
        /// something wrong with key column
        /// </summary>
        KeyColumn = 1, 

        /// <summary>
        /// something wrong with a value column
        /// </summary>
        ValueColumns = 2,

        /// <summary>
        /// something wrong with a group column
        /// </summary>
        GroupColumns = 4, 

        /// <summary>
        /// A value list is not defined.
        /// </summary>
        DoesNotExist = 8,
        ProofNotPerformed = 16,
        // used by the learning services (030)
        GroupReferencesAreWrong = 32
    }
}
