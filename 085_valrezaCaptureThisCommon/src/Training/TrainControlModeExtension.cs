/*
 * Adds IsSenderTraining to TrainControlMode, true only for SupplierTraining.
 */
namespace valreza.CaptureThis.Common.Training
{
    public static class TrainControlModeExtension
    {
        public static bool IsSenderTraining(this TrainControlMode mode)
        {
            return mode == TrainControlMode.SupplierTraining;
        }
    }
}
