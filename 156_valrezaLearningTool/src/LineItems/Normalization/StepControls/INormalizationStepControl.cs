/*
 * Contract for controls editing one normalization step: fill from a step, return a finalized step,
 * clone.
 */
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;


namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    public interface INormalizationStepControl
    {
        NormalizationStep GetFinalizedNormalizationStep();
        
        NormalizationStepControl Clone();

        string ToString();

        void InitGui(INormalizationStep normalizationStep);
    }
}
