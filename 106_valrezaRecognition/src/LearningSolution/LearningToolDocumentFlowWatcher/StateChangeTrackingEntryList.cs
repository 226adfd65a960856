/*
 * Named list type for tracking entries that adds no members of its own.
 */
using System.Collections.Generic;

namespace valreza.Recognition.LearningSolution.LearningToolDocumentFlowWatcher
{
    internal class StateChangeTrackingEntryList : List<StateChangeTrackingEntry>
    {
    }
}
