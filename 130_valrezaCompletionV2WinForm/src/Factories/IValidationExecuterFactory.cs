using valreza.Learning.Core.IServices.Validation;
using valreza.Validation.Core;

namespace valreza.CompletionV2.WinForm.Factories;

/// <summary>
/// ValidationExecuter Factory
/// </summary>
public interface IValidationExecuterFactory
{
    /// <summary>
    /// Setup 
    /// </summary>
    /// <param name="validationConfigContainerFactory"></param>
    void Setup(IValidationConfigContainerFactory validationConfigContainerFactory);

    /// <summary>
    /// Create a valid Instance
    /// </summary>
    /// <returns></returns>
    ValidationExecuter Create();
}
