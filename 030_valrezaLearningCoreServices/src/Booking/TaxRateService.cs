/*
 * Builds the tax rates that apply to a profile and optional client, and works out a single tax
 * rate for a recognized document. The GetTaxRateContainer overloads turn a client id into a
 * client, then into its external number, and read each base rate, its alternative rate and its tax
 * rate keys from profile settings, with global settings as fallback. Validate only logs each rate
 * at a level set by its size. GetUniqueTaxRate first computes the rate from recognized net, VAT
 * and gross amounts, and falls back to the recognized rate fields when exactly one is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;

namespace valreza.Learning.Core.Services.Booking
{
    public class TaxRateService : ITaxRateService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TaxRateService));

        public IList<decimal?> GetTaxRates(Profile profile, int clientId)
        {
            var rateContainer = GetTaxRateContainer(profile, clientId);
            return rateContainer.GetList();
        }

        public TaxRateContainer GetTaxRateContainer(Profile profile, int clientId)
        {
            if (profile == null) throw new ArgumentNullException("profile");

            var clientService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IClientService>();
            // Ids of zero or below skip the lookup, so the settings below are read without a
            // client number.
            var client = clientId > 0 ? clientService.Get(clientId) : null;

            return GetTaxRateContainer(profile, client);
        }

        public TaxRateContainer GetTaxRateContainer(Profile profile, Domain.Entities.Addresses.Clients.Client client)
        {
            if (profile == null) throw new ArgumentNullException("profile");

            // A null client becomes an empty client number, and the settings lookup then uses it
            // in place of a client-specific one.
            var clientNumber = client == null ? "" : client.ExternalNumber;

            return GetTaxRateContainer(profile, clientNumber);
        }

        public TaxRateContainer GetTaxRateContainer(Profile profile, string clientNumber)
        {
            var container = new TaxRateContainer();

            // Each value comes from the client's setting if present, else the global one, else the
            // given default: 19, 7 and 0 for the three base rates.
            container.TaxRate1 = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.BaseTaxRate1, 19.0m, clientNumber);
            container.TaxRate2 = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.BaseTaxRate2, 7.0m, clientNumber);
            container.TaxRate3 = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.BaseTaxRate3, 0.0m, clientNumber);

            // Keys are read as lists of values per rate, separately for the base and the
            // alternative rates.
            container.TaxRateKeysForTaxRate1 = profile.GetCustomSettingValuesForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_TAXRATEKEYS_FOR_TAXRATE1, clientNumber);
            container.TaxRateKeysForTaxRate2 = profile.GetCustomSettingValuesForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_TAXRATEKEYS_FOR_TAXRATE2, clientNumber);
            container.TaxRateKeysForTaxRate3 = profile.GetCustomSettingValuesForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_TAXRATEKEYS_FOR_TAXRATE3, clientNumber);

            container.TaxRateKeysForTaxRate1Alternative = profile.GetCustomSettingValuesForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_TAXRATEKEYS_FOR_TAXRATE1_ALTERNATIVE, clientNumber);
            container.TaxRateKeysForTaxRate2Alternative = profile.GetCustomSettingValuesForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_TAXRATEKEYS_FOR_TAXRATE2_ALTERNATIVE, clientNumber);
            container.TaxRateKeysForTaxRate3Alternative = profile.GetCustomSettingValuesForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_TAXRATEKEYS_FOR_TAXRATE3_ALTERNATIVE, clientNumber);

            decimal? defaultValueForNullable = null;
            // The alternative default depends on the base rate: when TaxRate1 resolves to exactly
            // 19 the default is 16, otherwise it is null. For example, a configured 20 gives null
            // unless an alternative is set explicitly.
            container.TaxRate1Alternative =
                container.TaxRate1 == 19m
                    ? profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.BaseTaxRate1Alternative, 16.0m, clientNumber)
                    : profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.BaseTaxRate1Alternative, defaultValueForNullable, clientNumber);

            container.TaxRate2Alternative =
                container.TaxRate2 == 7m
                    ? profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.BaseTaxRate2Alternative, 5.0m, clientNumber)
                    : profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.BaseTaxRate2Alternative, defaultValueForNullable, clientNumber);

            // The third alternative always defaults to 0, whatever TaxRate3 is.
            container.TaxRate3Alternative = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.BaseTaxRate3Alternative, 0.0m, clientNumber);

            // Validation only logs the rates; the container is returned unchanged whatever the
            // values.
            Validate(container);

            return container;
        }

        public void Validate(TaxRateContainer taxRateContainer)
        {
            Validate(taxRateContainer.TaxRate1, "TaxRate1");
            Validate(taxRateContainer.TaxRate2, "TaxRate2");
            Validate(taxRateContainer.TaxRate3, "TaxRate3");
            Validate(taxRateContainer.TaxRate1Alternative, "TaxRate1Alternative");
            Validate(taxRateContainer.TaxRate2Alternative, "TaxRate2Alternative");
            Validate(taxRateContainer.TaxRate3Alternative, "TaxRate3Alternative");
        }

        /// <summary>
        /// Chooses the log level from the value: below 50 is Info, 50 up to below 100 is Warn, and
        /// 100 or more is Error. For example, 19 logs Info, 55 logs Warn, and 120 logs Error. A
        /// null rate compares false on both checks and logs Info.
        /// </summary>
        private void Validate(decimal? value, string property)
        {
            const int lowerLimit = 50;
            const int upperLimit = 100;
            var lower = (decimal?)lowerLimit;
            var upper = (decimal?)upperLimit;

            var logLevel = LogLevel.Info;
            if (value >= upper)
            {
                logLevel = LogLevel.Error;
            }
            else if (value >= lower)
            {
                logLevel = LogLevel.Warn;
            }

            _log.LogFormat(logLevel, string.Format("{0}={1}", property, value));
        }

        public decimal? GetUniqueTaxRate(RecognitionDocument currentDocument, Domain.Entities.Profiles.Profile profile)
        {
            // The possible rates come from the service resolved through the kernel, which may be a
            // different ITaxRateService than this instance.
            var taxRateService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ITaxRateService>();
            var possibleTaxRates = taxRateService.GetTaxRates(profile, currentDocument.ClientId);

            return GetUniqueTaxRate(currentDocument, possibleTaxRates);
        }

        /// <summary>
        /// Returns null when neither approach finds exactly one rate, or when either one throws.
        /// </summary>
        public decimal? GetUniqueTaxRate(RecognitionDocument currentDocument, IList<decimal?> possibleTaxRates)
        {
            try
            {
                var recognitionResultNetTotal = currentDocument.GetFinalResultByInternalName("NetTotal");
                var recognitionResultGross = currentDocument.GetFinalResultByInternalName("Gross");
                var recognitionResultVat = currentDocument.GetFinalResultByInternalName("VatTotal");

                // Amounts that were not recognized stay null rather than failing, and the
                // calculator receives them as null.
                var netTotal = recognitionResultNetTotal?.GetDecimal();
                var gross = recognitionResultGross?.GetDecimal();
                var vat = recognitionResultVat?.GetDecimal();

                // The rate calculated from the amounts, checked against the possible rates, takes
                // priority over any recognized rate field.
                var t = CaptureThis.Common.Tools.TaxRateCalculator.TryCalcTaxRate(netTotal, vat, gross, possibleTaxRates);
                if (t != null)
                    return t;

                var uniqueTaxRateList = new List<decimal?>();
                uniqueTaxRateList.Add(currentDocument.GetFinalResultByInternalName("TaxRate1")?.GetDecimal());
                uniqueTaxRateList.Add(currentDocument.GetFinalResultByInternalName("TaxRate2")?.GetDecimal());
                uniqueTaxRateList.Add(currentDocument.GetFinalResultByInternalName("TaxRate3")?.GetDecimal());

                // Only non-null recognized rates count. For example, TaxRate1 = 19 with the other
                // two missing returns 19, while two recognized rates return null even if they are
                // equal.
                uniqueTaxRateList = uniqueTaxRateList.Where(x => x != null).ToList();
                if (uniqueTaxRateList.Count == 1)
                    return uniqueTaxRateList.FirstOrDefault();
            }
            catch (Exception e)
            {
                // Errors from reading results or from the calculator are logged, and the method
                // falls through to return null.
                _log.Error(e);
            }
            
            return null;
        }
    }
}
