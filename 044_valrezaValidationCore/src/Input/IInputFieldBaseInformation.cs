/*
 * Declares settable flags marking mandatory-validation failure, display fields and user input.
 */
namespace valreza.Validation.Core.Input
{
    public interface IInputFieldBaseInformation
    {
        bool MandatoryValidationFailed { get; set; }

        bool IsDisplayField { get; set; }

        bool IsUserInput { get; set; }


    }
}
