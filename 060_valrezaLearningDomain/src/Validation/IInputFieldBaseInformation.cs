/*
 * Input field flags: a failed mandatory check, display-only, and entered by the user.
 */
namespace valreza.Learning.Domain.Validation
{
    public interface IInputFieldBaseInformation
    {
        bool MandatoryValidationFailed { get; set; }
        bool IsDisplayField { get; set; }
        bool IsUserInput { get; set; }
    }
}
