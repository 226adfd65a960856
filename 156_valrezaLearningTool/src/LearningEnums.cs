/*
 * Enums naming the next learning step and the learning mode.
 */
namespace valreza.LearningTool
{
    public enum NextLearningStep
    {
        TrainNextSupplier,
        TrainCurrentSupplier
    }

    public enum LearningMode
    {
        Standard,
        Fixed
    }
}
