/*
 * Exposes LearningProcessorV2 under this name without adding any members of its own.
 */
using valreza.Recognition.LearningSolution;

namespace valreza.Recognition.LearningSolution
{
    public class LearningProcessor : LearningProcessorV2
    {
    }
}
