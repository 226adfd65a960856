/*
 * Holds the recognized-document counts of one client computer, both local and global, together
 * with the time of the last database access.
 */
using System;

namespace valreza.Learning.Domain.Entities.Licensing
{
    /// <summary>
    /// Counts the documents recognized on a client computer and in total.
    /// </summary>
    [Serializable]
    public class RecognizedDocumentCounter
    {
        /// <summary>
        /// Starts both counters at zero and sets the last access to local time from DateTime.Now,
        /// not UTC.
        /// </summary>
        public RecognizedDocumentCounter(Guid clientComputerId)
            : this(clientComputerId, 0, 0, DateTime.Now)
        {
        }

        /// <summary>
        /// Takes all four values as given, without any range checks.
        /// </summary>
        public RecognizedDocumentCounter(Guid clientComputerId, long localDocumentCounter, long globalDocumentCounter, DateTime lastDBAccess)
        {
            ClientComputerId = clientComputerId;
            LocalDocumentCounter = localDocumentCounter;
            GlobalDocumentCounter = globalDocumentCounter;
            LastDBAccess = lastDBAccess;
        }

        public Guid ClientComputerId { get; set; }
        public long LocalDocumentCounter { get; set; }
        public long GlobalDocumentCounter { get; set; }
        public DateTime LastDBAccess { get; set; }
    }
}
