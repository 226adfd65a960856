/*
 * Contract for controls initialized with a CI rule and its content container.
 */
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.LearningTool.UI.CI
{
    public interface ICiControl
    {
        void Initialize(CiRule rule, CiDbContentContainer container);
    }
}
