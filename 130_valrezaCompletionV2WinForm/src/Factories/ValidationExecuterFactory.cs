using valreza.CompletionV2.Services;
using valreza.Learning.Core.IServices.Validation;
using valreza.Validation.Core;

namespace valreza.CompletionV2.WinForm.Factories;

/// <summary>
/// Creates validation executers configured for the profile and client of the completion session,
/// from the configuration factory handed to <see cref="Setup"/>.
/// </summary>
public class ValidationExecuterFactory : IValidationExecuterFactory
{
    private IValidationConfigContainerFactory _validationConfigContainerFactory;

    public void Setup(IValidationConfigContainerFactory validationConfigContainerFactory)
    {
        _validationConfigContainerFactory = validationConfigContainerFactory;
    }

    /// <summary>
    /// Without a configuration factory set up, the learning services' factory is used.
    /// </summary>
    public ValidationExecuter Create()
    {
        var configFactory = _validationConfigContainerFactory ?? new Learning.Core.Services.Validation.ValidationConfigContainerFactory();
        var session = CompletionSession.Instance;
        var validationExecuter = new ValidationExecuter();
        validationExecuter.Initialize(configFactory.Create(session.ChosenProfile, session.ClientId));
        return validationExecuter;
    }
}
