using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Email;

namespace valreza.Learning.Core.IServices.Addresses.Clients
{
    /// <summary>
    /// Provides methods for storing and loading client dependent configurations.
    /// </summary>
    public interface IClientEmailService : IService
    {
        /// <summary>
        /// Stores a list of EmailConfigs. Each element must be of the same type.
        /// </summary>
        /// <param name="configs">List of Email Configs.</param>
        /// <param name="clientId">ClientID.</param>
        void Save(List<IEmailConfiguration> configs, int clientId);

        /// <summary>
        /// Returns the email configurations stored for one client.
        /// </summary>
        List<IEmailConfiguration> GetConfigs(int clientId);

        /// <summary>
        /// Returns the email configurations of all clients.
        /// </summary>
        List<IEmailConfiguration> List();
    }
}
