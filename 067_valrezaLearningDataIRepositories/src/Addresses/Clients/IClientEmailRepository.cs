/*
 * Declares a disposable repository contract that saves, fetches per client, and lists all email
 * configurations, always as lists of IEmailConfiguration.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain.Entities.Email;

namespace valreza.Learning.Data.IRepositories.Addresses.Clients
{
    public interface IClientEmailRepository : IRepository, IDisposable
    {
        void Save(List<IEmailConfiguration> configs, int clientId);
        List<IEmailConfiguration> GetConfigs(int clientId);
        List<IEmailConfiguration> List();
    }
}
