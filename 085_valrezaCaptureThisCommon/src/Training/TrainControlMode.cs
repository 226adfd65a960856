using System;

namespace valreza.CaptureThis.Common.Training
{
    [Serializable]
    public enum TrainControlMode
    {
        None,
        SupplierTraining,

        /// <summary>
        /// Obsolete members keep their positions so that the numbers after them do not shift.
        /// </summary>
        [Obsolete("Bitte nicht mehr verwenden -> entfernen")]
        DmsTraining,

        [Obsolete("Bitte nicht mehr verwenden -> entfernen")]
        DmsClassification,
        // used by the learning services (030)
        Default = 4,
        Keyword = 5,
        Learning = 6,
        LearningCloud = 7,
        Sender = 8,
        StandardFormat = 9,
        Validation = 10,
        // used by the recognition engine (106)
        CadoBox = 1300,
        ForRelease = 1301,
        Normal = 1302,
        // used by the version updater (046)
        LearnAndContinue = 11,
        // used by the learning tool (156): who trains, and the DMS training of a sender
        AsTrainingAdmin = 12,
        AsTrainingClient = 13,
        AsBackTracking = 14,
        DmsSupplierTraining = 15,
        /// <summary>
        /// Training on the root DMS fingerprint of the session
        /// </summary>
        Root = 16,
        /// <summary>
        /// Repeated training on the DMS fingerprint of the session
        /// </summary>
        Repeat = 17,
        // used by the training screen (156): training of a sender group, of lookup rules, the
        // fingerprint overview, and the address parts of the sender and of the receiver
        BundleTraining = 18,
        LookupTraining = 19,
        FingerprintOverview = 20,
        Address_PartOfSender = 21,
        Address_PartOFReceiver = 22,
        // line-item training started from a workflow station (156's line-item controls)
        Workflow = 23
    }
}
