/*
 * Holds one document's current and previous status and next step, plus deadlines set from its last
 * change time. Expire is 45 seconds after that change and the delay point is 15 seconds after it.
 */
using System;
using System.Diagnostics;

namespace valreza.Recognition.LearningSolution.LearningToolDocumentFlowWatcher
{
    internal class StateChangeTrackingEntry
    {
        /// <summary>
        /// Example: a change at 0s makes the entry delayed after 15s and expired at 45s.
        /// </summary>
        internal readonly TimeSpan TimeSpanExpired = TimeSpan.FromSeconds(45);
        internal readonly TimeSpan TimeSpanDelayed = TimeSpan.FromSeconds(15);

        /// <summary>
        /// Stays null until the first change, which tells UpdateStates and CheckState that no
        /// change has been seen yet.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int? _mPreviousState = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int? _mPreviousNextStep = null;

        public StateChangeTrackingEntry(Guid documentId, int state, int nextStep)
        {
            DocumentId = documentId;
            State = state;
            NextStep = nextStep;
            LastChange = DateTime.Now;
            Expire = LastChange.Add(TimeSpanExpired);
            TimeAfterBeingDelayed = LastChange.Add(TimeSpanDelayed);
        }

        public Guid DocumentId { get; set; }

        public int? PreviousState
        {
            get { return _mPreviousState; }
            set { _mPreviousState = value; }
        }

        public int? PreviousNextStep
        {
            get { return _mPreviousNextStep; }
            set { _mPreviousNextStep = value; }
        }

        public int State { get; set; }

        public int NextStep { get; set; }

        public DateTime LastChange { get; set; }

        public DateTime Expire { get; set; }

        public DateTime TimeAfterBeingDelayed { get; set; }

        /// <summary>
        /// Strictly after the delay point, so at exactly 15s it is still false.
        /// </summary>
        public bool IsDelayed => TimeAfterBeingDelayed < DateTime.Now;
    }
}
