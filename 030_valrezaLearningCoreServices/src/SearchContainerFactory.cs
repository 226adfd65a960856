/*
 * Builds search containers (a field id, a value and ShowIfConditionNotExists) for one profile from
 * a StatisticMonitorResult, in a lookup-form variant and a custom-setting-form variant. Each
 * public method resolves the profile and client services from the global kernel, loads the
 * profile's relevant fields once, and passes them to the Fill helpers. When the client is found,
 * it adds an OE2 container (if one can be built) and a client container. When the result has a
 * supplier, it adds a supplier container and a personal-account container. The OE2 helper may look
 * the number up through a database search cache and write it back onto the client object. Several
 * helpers throw when a required field is missing from the profile.
 */
using valreza.CaptureThis.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Core.IServices.Completion;
using valreza.CaptureThis.Common.Profiles;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// All containers built by an instance use the same profile, for both its relevant fields and
    /// its custom settings.
    /// </summary>
    public class SearchContainerFactory
    {
        private readonly Profile _profile;

        public SearchContainerFactory(Profile profile)
        {
            // A null profile is rejected here, so every later use of Profile can skip the null
            // check.
            if (profile == null) throw new ArgumentNullException("profile");

            _profile = profile;
        }

        public Profile Profile
        {
            get { return _profile; }
        }

        /// <summary>
        /// A null argument gives an empty list. Otherwise containers are added in a fixed order:
        /// OE2, client, supplier, personal account. The supplier container is added even when the
        /// supplier is not a sender group; in that case the fill helper returns early and leaves
        /// the container as constructed.
        /// </summary>
        public List<LookupFormSearchContainer> CreateLookupFormSearchContainers(StatisticMonitorResult statisticMonitorResult = null)
        {
            var resultContainer = new List<LookupFormSearchContainer>();

            if (statisticMonitorResult != null)
            {
                // Services are resolved from the global kernel on every call rather than injected.
                var profileService = Kernel.Instance.Get<IProfileService>();
                var clientService = Kernel.Instance.Get<IClientService>();
                // Loaded once and shared by every Fill helper, so all containers in one list use
                // the same field set.
                var relevantFieldsForProfile = profileService.GetRelevantFieldsForProfile(Profile);

                var client = clientService.Get(statisticMonitorResult.ClientId);
                if (client != null)
                {
                    // This call can set client.CompanyOrganizationvalreZa2Number as a side effect.
                    var searchContainerForOE2 = FillSearchContainerForOE2(relevantFieldsForProfile, client, new LookupFormSearchContainer());
                    if(searchContainerForOE2 != null)
                        resultContainer.Add(searchContainerForOE2);

                    var searchContainerForClient = new LookupFormSearchContainer();
                    FillSearchContainerForClient(relevantFieldsForProfile, searchContainerForClient, client);
                    resultContainer.Add(searchContainerForClient);
                }

                // The supplier is handled independently of the client, so a missing client still
                // yields supplier containers.
                var supplier = statisticMonitorResult.Supplier;
                if (supplier != null)
                {
                    var searchContainerForSupplier = new LookupFormSearchContainer();
                    FillSearchContainerForSupplier(searchContainerForSupplier, supplier, relevantFieldsForProfile, Profile);
                    resultContainer.Add(searchContainerForSupplier);

                    var searchContainerForPersonalAccount = new LookupFormSearchContainer();
                    FillSearchContainerForPersonalAccount(searchContainerForPersonalAccount, supplier, relevantFieldsForProfile, Profile);
                    resultContainer.Add(searchContainerForPersonalAccount);
                }

                // The list is empty only when no client was found and there is no supplier. This
                // only signals an attached debugger; the empty list is still returned.
                if (!resultContainer.Any())
                {
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("LookupFormSearchContainer sind nicht richtig initialisiert!");
                }
            }

            return resultContainer;
        }

        /// <summary>
        /// Returns null when the profile has no CompanyOrganizationvalreZa2 field, the client has
        /// no external number, or no OE2 number can be found; callers skip the container in that
        /// case.
        /// </summary>
        private T FillSearchContainerForOE2<T>(List<Field> relevantFieldsForProfile, Client client, T searchContainerForOE2)
            where T : FormSearchContainerBase
        {
            var companyOrganizationvalreZa2 = relevantFieldsForProfile.SingleOrDefaultSilent(x => x.InternalName == "CompanyOrganizationvalreZa2");
            if (companyOrganizationvalreZa2 != null && !String.IsNullOrWhiteSpace(client.ExternalNumber))
            {
                // The cache lookup runs only when the client has no number yet. A found number is
                // stored on the client, so a later call with the same client instance skips the
                // lookup. A miss stores "", which is whitespace-empty, so the lookup would run
                // again.
                if (String.IsNullOrWhiteSpace(client.CompanyOrganizationvalreZa2Number))
                {
                    // Single throws if the profile has no CompanyOrganizationvalreZa3 field or has
                    // more than one.
                    var fieldCompanyOrganizationalUnit3 = relevantFieldsForProfile.Single(x => x.InternalName == "CompanyOrganizationvalreZa3");

                    var helper = new DatabaseSearchCacheHelper();
                    // The cache search is restricted to this client's id. The list is passed by
                    // ref, so the helper may replace or change it.
                    var restrictSearchFilteredClientIds = new List<int> { client.Id };
                    IDatabaseSearchCacheList databaseSearchCacheList = helper.GetDatabaseSearchCache(fieldCompanyOrganizationalUnit3, ref restrictSearchFilteredClientIds, _profile.Id);
                    // The client's external number is the cache key, and the OE2 number is read
                    // from the row's CompanyOrganizationalUnit2 column.
                    ValueRow valueRow = databaseSearchCacheList.GetEntryByKey(client.ExternalNumber, client.Id, null);
                    // A missing row, or missing column data, gives "" instead of null.
                    client.CompanyOrganizationvalreZa2Number = valueRow?.TryGetRowData<string>("CompanyOrganizationalUnit2") ?? "";
                }
                if (!String.IsNullOrWhiteSpace(client.CompanyOrganizationvalreZa2Number))
                {
                    searchContainerForOE2.FieldId = companyOrganizationvalreZa2.Id;
                    searchContainerForOE2.Value = client.CompanyOrganizationvalreZa2Number ?? "";
                    searchContainerForOE2.ShowIfConditionNotExists = true;

                    return searchContainerForOE2;
                }
            }

            return null;
        }

        /// <summary>
        /// Works like CreateLookupFormSearchContainers but has no empty-list debugger break. It
        /// also drops the supplier container when that container ends up without a positive
        /// FieldId.
        /// </summary>
        public List<CustomSettingFormSearchContainer> CreateCustomSettingFormSearchContainers(StatisticMonitorResult statisticMonitorResult = null)
        {
            var resultContainer = new List<CustomSettingFormSearchContainer>();

            if (statisticMonitorResult != null)
            {
                var profileService = Kernel.Instance.Get<IProfileService>();
                var clientService = Kernel.Instance.Get<IClientService>();
                var relevantFieldsForProfile = profileService.GetRelevantFieldsForProfile(Profile);

                var client = clientService.Get(statisticMonitorResult.ClientId);
                if (client != null)
                {
                    var searchContainerForOE2 = FillSearchContainerForOE2(relevantFieldsForProfile, client, new CustomSettingFormSearchContainer());
                    if (searchContainerForOE2 != null)
                        resultContainer.Add(searchContainerForOE2);

                    var searchContainerForClient = new CustomSettingFormSearchContainer();
                    FillSearchContainerForClient(relevantFieldsForProfile, searchContainerForClient, client);
                    resultContainer.Add(searchContainerForClient);
                }

                var supplier = statisticMonitorResult.Supplier;
                if (supplier != null)
                {
                    var searchContainerForSupplier = new CustomSettingFormSearchContainer();
                    FillSearchContainerForSupplier(searchContainerForSupplier, supplier, relevantFieldsForProfile, Profile);
                    // This filters out a container the supplier fill left without a field id, for
                    // example one whose supplier is not a sender group.
                    if (searchContainerForSupplier.FieldId > 0)
                    {
                        resultContainer.Add(searchContainerForSupplier);
                    }

                    var searchContainerForPersonalAccount = new CustomSettingFormSearchContainer();
                    FillSearchContainerForPersonalAccount(searchContainerForPersonalAccount, supplier, relevantFieldsForProfile, Profile);
                    // The personal-account container is always added, even when its fill only set
                    // ShowIfConditionNotExists.
                    resultContainer.Add(searchContainerForPersonalAccount);
                }
            }

            return resultContainer;
        }

        /// <summary>
        /// Throws if the profile does not have exactly one CompanyOrganizationvalreZa3 field. The
        /// value is the client's external number, even when that number is empty.
        /// </summary>
        private void FillSearchContainerForClient(List<Field> relevantFieldsForProfile, FormSearchContainerBase searchContainerForClient, Client client)
        {
            // The value can be null or empty if the client has no external number; the container
            // is still filled and added.
            var companyOrganizationvalreZa = relevantFieldsForProfile.Single(x => x.InternalName == "CompanyOrganizationvalreZa3");
            searchContainerForClient.FieldId = companyOrganizationvalreZa.Id;
            searchContainerForClient.Value = client.ExternalNumber;
            searchContainerForClient.ShowIfConditionNotExists = true;
        }

        /// <summary>
        /// Acts only on sender-group suppliers. The SenderGroup field must exist even when the
        /// global-sender-number path then uses the SupplierRefId field instead.
        /// </summary>
        private void FillSearchContainerForSupplier(FormSearchContainerBase searchContainerForSupplier, Supplier supplier, List<Field> relevantFieldsForProfile, Profile profile)
        {
            if (!supplier.IsSenderGroup) // Die nicht der Gruppe "SenderGruppe" zugewiesen sind
            {
                return;
            }

            var fieldSenderGroup = relevantFieldsForProfile.SingleOrDefault(x => x.InternalName == "SenderGroup");
            if (fieldSenderGroup == null)
                throw new OperationCanceledException("Field SenderGroup is missing on profile");

            // If the profile does not define the setting, it reads as false, which selects the
            // SenderGroup branch.
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_SENDERNO_GLOBAL, false))
            {
                var supplierService = Kernel.Instance.Get<ISupplierService>();
                var suppliersInGroup = supplierService.GetSuppliersInGroup(supplier.Id);
                // First throws if the group has no suppliers. Only the first member's number is
                // used.
                var firstSupplierNumber = suppliersInGroup.First().CustomerSupplierNumber;
                
                // Despite its variable name, this holds the SupplierRefId field. Single throws
                // unless the profile has exactly one such field.
                var companyOrganizationvalreZa2 = relevantFieldsForProfile.Single(x => x.InternalName == "SupplierRefId");
                searchContainerForSupplier.FieldId = companyOrganizationvalreZa2.Id;
                searchContainerForSupplier.Value = firstSupplierNumber;
            }
            else
            {
                searchContainerForSupplier.FieldId = fieldSenderGroup.Id;
                searchContainerForSupplier.Value = supplier.CustomerSupplierNumber;
            }
            // This is set on both branches, but only after a field id and value were assigned.
            searchContainerForSupplier.ShowIfConditionNotExists = true;
        }
        
        /// <summary>
        /// The container parameter is the personal-account container. A non-sender-group supplier
        /// gets the PersonalAccount field with its own number. A sender group with the global
        /// setting gets the first group member's number. A sender group without the setting only
        /// gets ShowIfConditionNotExists, with FieldId and Value left untouched.
        /// </summary>
        private void FillSearchContainerForPersonalAccount(FormSearchContainerBase searchContainerForSupplier, Supplier supplier, List<Field> relevantFieldsForProfile, Profile profile)
        {
            if (!supplier.IsSenderGroup) // Die die NICHT der Gruppe "SenderGruppe" zugewiesen sind
            {
                // Single throws unless the profile has exactly one PersonalAccount field.
                var personalAccount = relevantFieldsForProfile.Single(x => x.InternalName == "PersonalAccount");
                searchContainerForSupplier.FieldId = personalAccount.Id;
                searchContainerForSupplier.Value = supplier.CustomerSupplierNumber;
                searchContainerForSupplier.ShowIfConditionNotExists = true;
            }
            else
            {
                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_SENDERNO_GLOBAL, false))
                {
                    var supplierService = Kernel.Instance.Get<ISupplierService>();
                    var suppliersInGroup = supplierService.GetSuppliersInGroup(supplier.Id);
                    var firstSupplierNumber = suppliersInGroup.First().CustomerSupplierNumber;

                    var personalAccount = relevantFieldsForProfile.Single(x => x.InternalName == "PersonalAccount");
                    searchContainerForSupplier.FieldId = personalAccount.Id;
                    searchContainerForSupplier.Value = firstSupplierNumber;
                }
                searchContainerForSupplier.ShowIfConditionNotExists = true;
            }
        }
    }
}
