/*
 * Keeps one tracking entry per document id and sorts each newly seen status and next-step pair
 * into a StateCheckResult. The public CheckState finds or creates the entry, records any change
 * through UpdateStates, and then the private CheckState classifies the entry from its fields and
 * the clock. It takes no locks of its own, and the watcher calls it while holding its list lock.
 */
using System;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.Workflow.Core;

namespace valreza.Recognition.LearningSolution.LearningToolDocumentFlowWatcher
{
    internal class StateChangeTracker
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof (StateChangeTracker));

        /// <summary>
        /// Lookups scan this list in order and take the first entry whose id matches.
        /// </summary>
        private readonly StateChangeTrackingEntryList _entryList = new StateChangeTrackingEntryList();

        private StateChangeTrackingEntryList EntryList => _entryList;

        public void Clear()
        {
            EntryList.Clear();
        }

        /// <summary>
        /// An id with no entry is ignored.
        /// </summary>
        public void Remove(Guid documentId)
        {
            var stateChangeTrackingEntry =
                EntryList
                    .Where(entry => entry.DocumentId.Equals(documentId))
                    .FirstOrDefault();

            if (stateChangeTrackingEntry == default(StateChangeTrackingEntry))
            {
                return;
            }

            EntryList.Remove(stateChangeTrackingEntry);
        }

        /// <summary>
        /// Guid.Empty throws ArgumentException. Updating before classifying matters, because the
        /// previous values must hold the change just seen for it to count as Changed.
        /// </summary>
        public void CheckState(Guid documentId, int state, int nextStep, out StateCheckResult stateCheckResult)
        {
            StateChangeTrackingEntry stateChangeTrackingEntry;
            if (documentId.Equals(Guid.Empty))
            {
                throw new ArgumentException("documentId cannot be Guild.Empty", "documentId");
            }

            Log.Debug($"Check documentId {documentId}");

            // A new entry is created with these same values, so UpdateStates sees no change. Its
            // first check is therefore Finished for a completed or listed status, and Unchanged
            // otherwise.
            stateChangeTrackingEntry = GetOrCreatStateChangeTrackingEntry(documentId, state, nextStep);

            UpdateStates(stateChangeTrackingEntry, state, nextStep);
            CheckState(stateChangeTrackingEntry, out stateCheckResult);

            Log.Debug($"StateCheckResult for documentId {documentId} is {stateCheckResult}");
        }

        /// <summary>
        /// An id with no entry leaves the list unchanged.
        /// </summary>
        public void RemoveStateChangeTracker(Guid documentId)
        {
            var stateChangeTrackingEntry = GetStateChangeTrackingEntryByDocumentId(documentId);

            EntryList.Remove(stateChangeTrackingEntry);

            Log.Debug($"StateChangeTrackingEntry for documentId {documentId} removed");
        }

        /// <summary>
        /// Rules are tried in order and the first match wins. Completed with next step Completion
        /// is Finished at any time. Once Expire has passed, Completed is Finished and any other
        /// state is Expired. Otherwise a difference from the previous values is Changed, one of the
        /// five listed statuses is Finished, and anything else is Unchanged.
        /// </summary>
        private void CheckState(StateChangeTrackingEntry entry, out StateCheckResult stateCheckResult)
        {
            if (entry == null)
            {
                throw new ArgumentNullException("entry");
            }

            stateCheckResult = new StateCheckResult();
            stateCheckResult.IsDelayed = entry.IsDelayed;

            if (entry.State == (int)DocumentStatusConstants.Completed &&
               entry.NextStep == ProcessingStepConstants.Completion)
            {
                stateCheckResult.Value = StateCheckResultValue.Finished;
            }
            else if (entry.Expire <= DateTime.Now && entry.State == (int)DocumentStatusConstants.Completed)
            {
                stateCheckResult.Value = StateCheckResultValue.Finished;
            }
            else if (entry.Expire <= DateTime.Now)
            {
                stateCheckResult.Value = StateCheckResultValue.Expired;
            }
            else if ((entry.PreviousState.HasValue && entry.PreviousState.Value != entry.State)
                    || (entry.PreviousNextStep.HasValue && entry.PreviousNextStep.Value != entry.NextStep))

            {
                stateCheckResult.Value = StateCheckResultValue.Changed;
            }
            else if (entry.State == (int)DocumentStatusConstants.ToClassified ||
                     entry.State == (int)DocumentStatusConstants.ToIndexed ||
                     entry.State == (int)DocumentStatusConstants.ToArchive   ||
                     entry.State == (int)DocumentStatusConstants.OCROA    ||
                     entry.State == (int)DocumentStatusConstants.OCROK)
            {
                stateCheckResult.Value = StateCheckResultValue.Finished;
            }
            else
            {
                stateCheckResult.Value = StateCheckResultValue.Unchanged;
            }
        }

        /// <summary>
        /// Example: an entry created at 0s with state A and seen with B at 3s gets Previous A,
        /// State B and Expire 48s, and reads as Changed. Seen with B again at 6s, the second branch
        /// sets Previous to B, so the change is reported only once. Its deadlines stay as set at
        /// 3s.
        /// </summary>
        public void UpdateStates(StateChangeTrackingEntry stateChangeTrackingEntry, int state, int nextStep)
        {
            if (stateChangeTrackingEntry.State != state
                || stateChangeTrackingEntry.NextStep != nextStep)
            {
                Log.Debug($"UpdateStates for documentId {stateChangeTrackingEntry.DocumentId}");

                stateChangeTrackingEntry.PreviousState = stateChangeTrackingEntry.State;
                stateChangeTrackingEntry.PreviousNextStep = stateChangeTrackingEntry.NextStep;

                stateChangeTrackingEntry.State = state;
                stateChangeTrackingEntry.NextStep = nextStep;

                stateChangeTrackingEntry.LastChange = DateTime.Now;
                stateChangeTrackingEntry.Expire =
                    stateChangeTrackingEntry.LastChange.Add(stateChangeTrackingEntry
                        .TimeSpanExpired);
                stateChangeTrackingEntry.TimeAfterBeingDelayed =
                    stateChangeTrackingEntry.LastChange.Add(stateChangeTrackingEntry
                        .TimeSpanDelayed);
            }
            else if ((stateChangeTrackingEntry.PreviousState.HasValue &&
                      stateChangeTrackingEntry.State != stateChangeTrackingEntry.PreviousState.Value)
                     || (stateChangeTrackingEntry.PreviousNextStep.HasValue &&
                     stateChangeTrackingEntry.NextStep != stateChangeTrackingEntry.PreviousNextStep.Value))
            {
                stateChangeTrackingEntry.PreviousState = stateChangeTrackingEntry.State;
                stateChangeTrackingEntry.PreviousNextStep = stateChangeTrackingEntry.NextStep;
            }
        }

        /// <summary>
        /// The state and next step are used only when a new entry is made. An existing entry is
        /// returned as it is.
        /// </summary>
        private StateChangeTrackingEntry GetOrCreatStateChangeTrackingEntry(Guid documentId, int state,
            int nextStep)
        {
            var stateChangeTrackingEntry = GetStateChangeTrackingEntryByDocumentId(documentId);

            if (stateChangeTrackingEntry != default(StateChangeTrackingEntry))
            {
                Log.Debug($"StateChangeTrackingEntry exists for documentId {documentId}");
                return stateChangeTrackingEntry;
            }

            stateChangeTrackingEntry = CreatStateChangeTrackingEntry(documentId, state, nextStep);
            Log.Debug($"StateChangeTrackingEntry for documentId {documentId} created");

            return stateChangeTrackingEntry;
        }

        /// <summary>
        /// Returns null when no entry has this id.
        /// </summary>
        private StateChangeTrackingEntry GetStateChangeTrackingEntryByDocumentId(Guid documntId)
        {
            var stateChangeTrackingEntry =
                EntryList.Where(entry => entry.DocumentId.Equals(documntId)).FirstOrDefault();

            return stateChangeTrackingEntry;
        }

        private StateChangeTrackingEntry CreatStateChangeTrackingEntry(Guid documentId, int state,
            int nextStep)
        {
            var entry = new StateChangeTrackingEntry(documentId, state, nextStep);
            EntryList.Add(entry);

            return entry;
        }
    }
}
