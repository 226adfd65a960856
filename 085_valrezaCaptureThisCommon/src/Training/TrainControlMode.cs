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
        TrainDms = DmsTraining,
        // used by the version updater (046)
        LearnAndContinue = 11
    }
}
