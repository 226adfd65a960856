using valreza.CaptureThis.Common.Training;
using valreza.Learning.Domain.ValueObjects.Files;

namespace valreza.LearningTool.LineItems
{
    public static class LearningFileTrainingExtensions
    {
        /// <summary>
        /// The fingerprint the line-item data of the file in training belongs to: the DMS
        /// fingerprint in a DMS training, else the variant fingerprint of the session.
        /// </summary>
        public static int GetRelevantFingerprintIdForTraining(this LearningFile learningFile, TrainControlMode trainControlMode, int dmsFingerprintId)
        {
            return trainControlMode == TrainControlMode.DmsSupplierTraining ? dmsFingerprintId : TrainingSession.Instance.GetFingerprintId();
        }
    }
}
