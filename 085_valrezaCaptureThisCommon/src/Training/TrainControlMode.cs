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
        DmsClassification
    }
}
