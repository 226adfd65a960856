/*
 * Builds the validation configuration for a profile and client, filling in base tax rates and
 * their default tax rate keys. Create starts from the profile's default container and initializes
 * the validation repository for the same profile and client. It loads the client when an id is
 * given and takes three tax rates plus three alternatives from the tax rate service. Each rate
 * that yields a factor is then turned into a tax key through the value list service, using the
 * TaxRateKey field.
 */
using System.Globalization;
using Ninject;
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Core.IServices.Validation;
using valreza.Validation.IRepositories;

namespace valreza.Learning.Core.Services.Validation
{
	public class ValidationConfigContainerFactory : IValidationConfigContainerFactory
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(ValidationConfigContainerFactory));

		/// <summary>
		/// Builds a new CultureInfo for LCID 1031 on each read rather than caching one.
		/// </summary>
		private static CultureInfo GetCultureForConfig
		{
			get
			{
				const int lcidGermanyCulture = 1031;
				var cultureGermany = new CultureInfo(lcidGermanyCulture);
				return cultureGermany;
			}
		}

		public ValidationConfigContainer Create( Profile currentProfile, int clientId)
		{
			var returnValue = ValidationConfigContainer.CreateDefault( currentProfile);

			var validationRepo = IoC_Kernel.Kernel.Instance.Get<IValidationRepository>();
			validationRepo.Initialize( currentProfile, clientId);

			var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
			var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
			var field = fieldService.GetFieldByInternalName( "TaxRateKey");

			Domain.Entities.Addresses.Clients.Client client = null;
			// Ids of zero or below skip the lookup, so client stays null and the tax rates are
			// loaded globally, as the warning below states. A lookup that finds nothing takes the
			// same path.
			if (clientId > 0)
			{
				var clientService = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Addresses.Clients.IClientService>();
				client = clientService.Get( clientId);
			}

			if (client == null)
			{
				_log.WarnFormat( $"Client not set. Load Global TaxRates");
			}

			// ClientId is stored as passed, even when no client was loaded.
			returnValue.ClientId = clientId;
			
			var valueListTaxRateservice = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.ITaxRateService>();
			var taxRates = valueListTaxRateservice.GetTaxRateContainer( currentProfile, client);
			
			returnValue.BaseTaxRate1 = taxRates.TaxRate1;
			returnValue.BaseTaxRate2 = taxRates.TaxRate2;
			returnValue.BaseTaxRate3 = taxRates.TaxRate3;

			returnValue.BaseTaxRate1Alternative = taxRates.TaxRate1Alternative;
			returnValue.BaseTaxRate2Alternative = taxRates.TaxRate2Alternative;
			returnValue.BaseTaxRate3Alternative = taxRates.TaxRate3Alternative;

			// Keys are derived only after all six rates are assigned, because each one reads the
			// matching AsFactor property of the container. Where that factor has no value, the key
			// is set to null instead of calling the service.
			returnValue.BaseTaxKey1 = returnValue.BaseTaxRate1AsFactor.HasValue ? valueListService.GetDefaultTaxRateKey( currentProfile, returnValue.BaseTaxRate1AsFactor.Value, field, clientId ): null;
			returnValue.BaseTaxKey2 = returnValue.BaseTaxRate2AsFactor.HasValue ? valueListService.GetDefaultTaxRateKey( currentProfile, returnValue.BaseTaxRate2AsFactor.Value, field, clientId ): null;
			returnValue.BaseTaxKey3 = returnValue.BaseTaxRate3AsFactor.HasValue ? valueListService.GetDefaultTaxRateKey( currentProfile, returnValue.BaseTaxRate3AsFactor.Value, field, clientId ): null;

			returnValue.BaseTaxKey1Alternative = returnValue.BaseTaxRate1AlternativeAsFactor.HasValue ? valueListService.GetDefaultTaxRateKey( currentProfile, returnValue.BaseTaxRate1AlternativeAsFactor.Value, field, clientId ): null;
			returnValue.BaseTaxKey2Alternative = returnValue.BaseTaxRate2AlternativeAsFactor.HasValue ? valueListService.GetDefaultTaxRateKey( currentProfile, returnValue.BaseTaxRate2AlternativeAsFactor.Value, field, clientId ): null;
			returnValue.BaseTaxKey3Alternative = returnValue.BaseTaxRate3AlternativeAsFactor.HasValue ? valueListService.GetDefaultTaxRateKey( currentProfile, returnValue.BaseTaxRate3AlternativeAsFactor.Value, field, clientId ): null;

			// Only the three primary factors are logged; the alternatives are not.
			if (_log.IsInfoEnabled)
			{
				_log.InfoFormat( $"BaseTaxRate1: {returnValue.BaseTaxRate1AsFactor}");
				_log.InfoFormat( $"BaseTaxRate2: {returnValue.BaseTaxRate2AsFactor}");
				_log.InfoFormat( $"BaseTaxRate3: {returnValue.BaseTaxRate3AsFactor}");
			}

			// Debug.Assert only acts in builds with DEBUG defined, and here also only when the
			// machine check returns true; a missing primary factor then raises an assert with its
			// German message.
			if (AF.Common.Tools.DebugTools.IsValrezaPC())
			{
				System.Diagnostics.Debug.Assert(returnValue.BaseTaxRate1AsFactor.HasValue, "Steuersatz 1 nicht gesetzt");
				System.Diagnostics.Debug.Assert(returnValue.BaseTaxRate2AsFactor.HasValue, "Steuersatz 2 nicht gesetzt");
				System.Diagnostics.Debug.Assert(returnValue.BaseTaxRate3AsFactor.HasValue, "Steuersatz 3 nicht gesetzt");
			}

			return returnValue;
		}
	}
}
