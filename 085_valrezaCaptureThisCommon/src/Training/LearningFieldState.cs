/*
 * Three-step traffic-light state of a learning field, where Green is 0.
 */
namespace valreza.CaptureThis.Common.Training
{
    public enum LearningFieldState
    {
        Green,
        Yellow,
        Red
    }
}
