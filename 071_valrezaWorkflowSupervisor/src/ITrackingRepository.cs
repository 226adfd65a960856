/*
 * Declares operations that create, update and remove tracking entries linking a document to a
 * workstation, user, time and module.
 */
using System;

namespace valreza.Workflow.Supervisor
{
    public interface ITrackingRepository
    {
        void CreateTrackingEntry(string newTrackingId, string docIdIn, 
            string workstationIdIn, string curUserIn, DateTime creationTimeIn,
            string moduleIn);

        /// <summary>
        /// The caller passes an existing tracking id here, while CreateTrackingEntry receives the
        /// new id from the caller.
        /// </summary>
        void UpdateTrackingEntry(string existingTrackingId, string docIdIn, 
            string workstationIdIn, string curUserIn, DateTime currentTimeIn,
            string moduleIn);

        void DeleteAllTrackingEntries(string docIdIn, string moduleIn);
    }
}
