/*
 * Single check turning a ValidationContext into a ValidationResult; IWorkflowSupervisor accepts
 * one.
 */
namespace valreza.Workflow.Core.Validation
{
    public interface IValidator
    {
        ValidationResult Validate(ValidationContext contextIn);
    }
}
