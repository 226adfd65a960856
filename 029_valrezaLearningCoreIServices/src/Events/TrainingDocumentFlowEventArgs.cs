/*
 * Read-only event data for a training document: its id, an integer status, the next step and a
 * delay flag, all fixed by the constructor, with ToString giving a one-line summary.
 */
using System;

namespace valreza.Learning.Core.IServices.Events
{
    /// <summary>
    /// Contains the documentId of the document on which an action occurred.
    /// </summary>
    public class TrainingDocumentFlowEventArgs : EventArgs
    {
        public Guid DocumentId { get; }
        public int Status { get; }
        public int NextStep { get; }

        /// <summary>
        /// The constructor always overwrites this initializer with its isDelayed argument, which
        /// itself defaults to false.
        /// </summary>
        public bool IsDelayed { get; } = false;

        public TrainingDocumentFlowEventArgs(Guid documentId, int status, int nextStep, bool isDelayed = false)
        {
            DocumentId = documentId;
            Status = status;
            NextStep = nextStep;
            IsDelayed = isDelayed;
        }

        public override string ToString()
        {
            return string.Format(string.Format("DocumentId: '{0}', Status: '{1}', NextStep: '{2}', IsDelayed '{3}'", DocumentId.ToString(), Status, NextStep, IsDelayed));
        }
    }
}
