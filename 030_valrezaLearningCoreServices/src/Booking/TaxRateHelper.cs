/*
 * Resolves the three tax rates for a profile, reading each one through
 * GetCustomSettingValueForClientOrGlobal keyed by a client's external number. The int overload
 * resolves IClientService from the IoC kernel, loads the client and passes it to the Client
 * overload. That overload builds the container, using 19.0, 7.0 and 0.0 as default values for
 * rates 1 to 3. GetTaxRates only turns the resulting container into a three-entry list.
 */
#region Imports

using System;
using System.Collections.Generic;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects;
using Ninject;

#endregion

namespace valreza.Learning.Core.Services.Booking
{
    public static class TaxRateHelper
    {
        #region Methods

        /// <summary>
        /// Holt die Steuersätze über das aktuelle Profile (mandantenspezifisch oder global).
        /// </summary>
        public static IList<decimal?> GetTaxRates(Profile profile, int clientId)
        {
            TaxRateContainer taxRateContainer = GetTaxRateContainer(profile, clientId);

            return taxRateContainer.GetList();
        }

        public static TaxRateContainer GetTaxRateContainer(Profile profile, int clientId)
        {
            // The profile is checked here, before the client service is resolved, as well as in
            // the Client overload that this method calls.
            if (profile == null)
                throw new ArgumentNullException("profile");

            IClientService clientService = Kernel.Instance.Get<IClientService>();
            // A clientId of zero or below skips the service lookup entirely. The Client overload
            // then gets null.
            Client client = (clientId > 0) ? clientService.Get(clientId) : null;

            return GetTaxRateContainer(profile, client);
        }

        public static TaxRateContainer GetTaxRateContainer(Profile profile, Client client)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");

            // Without a client, the empty string is passed as the external number to all three
            // lookups.
            string externalNumber = (client != null) ? client.ExternalNumber : "";

            // User-Werte setzen
            TaxRateContainer taxRateContainer = new TaxRateContainer()
            {
                TaxRate1 = profile.GetCustomSettingValueForClientOrGlobal(
                    ProfileCustomSettingConstants.BaseTaxRate1,
                    19.0m, externalNumber),

                TaxRate2 = profile.GetCustomSettingValueForClientOrGlobal(
                    ProfileCustomSettingConstants.BaseTaxRate2,
                    7.0m, externalNumber),

                TaxRate3 = profile.GetCustomSettingValueForClientOrGlobal(
                    ProfileCustomSettingConstants.BaseTaxRate3,
                    0.0m, externalNumber)
            };

            return taxRateContainer;
        }

        #endregion
    }
}
