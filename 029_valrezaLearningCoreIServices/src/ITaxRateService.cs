/*
 * Supplies tax rates for a profile and client, either as nullable decimals or as a
 * TaxRateContainer. The client can be given by id, as a Client entity or by client number, and
 * Validate takes a container.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects;

namespace valreza.Learning.Core.IServices
{
    public interface ITaxRateService
    {
        IList<decimal?> GetTaxRates(Profile profile, int clientId);
        TaxRateContainer GetTaxRateContainer(Profile profile, int clientId);
        TaxRateContainer GetTaxRateContainer(Profile profile, Client client);
        TaxRateContainer GetTaxRateContainer(Profile profile, string clientNumber);
        void Validate(TaxRateContainer taxRateContainer);
    }
}
