using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Validation;

namespace valreza.Learning.Core.IServices.Validation
{
    /// <summary>
    /// Interface for Validation config container factory
    /// </summary>
    public interface IValidationConfigContainerFactory
    {
        /// <summary>
        /// Create the config container for validation
        /// </summary>
        /// <param name="profile">Profile for config container.</param>
        /// <param name="clientId">ClientId for getting the validation config.</param>
        /// <returns><see cref="ValidationConfigContainer"/></returns>
        ValidationConfigContainer Create(Profile profile, int clientId);
    }
}
