/*
 * Event data carrying a list of fingerprint ids, stored as passed and possibly null.
 */
using System;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Training
{
    public class TrainedDmsFingerprintsEventArgs : EventArgs
    {
        public List<int> FingerprintIds { get; set; }

        public TrainedDmsFingerprintsEventArgs(List<int> fingerprintIds)
        {
            FingerprintIds = fingerprintIds;
        }
    }
}
