/*
 * Reads, checks, updates and inserts contact addresses for a client, profile and address type.
 * Reads build a ConfiguredContactRepository on each call from the given address connection
 * configuration. Writes are refused unless the Valreza connection is used, and they fetch
 * IAddressService and IDublicateAddressFinder from the Ninject kernel. When a duplicate search
 * finds matches, the DuplicateAddressesFound event is raised, and its handler picks the conflict
 * action and the number to overwrite through the event args. If no handler is attached, the action
 * stays NOT_DEFINED and the normal write goes ahead. Each actual write raises
 * AddressInsertedOrUpdated.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Addresses;
using valreza.CaptureThis.Common.Profiles;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Data.IRepositories.Completion;
using valreza.Learning.Data.Repositories.Completion;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Addresses;
using Ninject;

namespace valreza.CompletionV2.Services
{
    public class ContactService : ServiceBase, IContactService
    {
        /// <summary>
        /// One logger is shared by all instances; it is only used to warn when no duplicate handler
        /// is attached.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ContactService));

        /// <summary>
        /// Loads a single contact by supplier number through a repository that is built for this
        /// call, so configuration errors surface here as OperationCanceledException.
        /// </summary>
        public ContactContainer GetContact(int clientId, AddressType addressType, int profileId, IAddressConnectionConfiguration addressConnectionConfiguration, string supplierNumber)
        {
            IConfiguredContactRepository repository = CreateRepository(addressConnectionConfiguration, addressType);
            ContactContainer contact = repository.Load(clientId, supplierNumber, profileId, addressType);
            return contact;
        }

        /// <summary>
        /// Uses the same repository setup as GetContact, but asks only whether the contact exists,
        /// without loading it.
        /// </summary>
        public bool ContactExists(int clientId, AddressType addressType, int profileId, IAddressConnectionConfiguration addressConnectionConfiguration, string supplierNumber)
        {
            IConfiguredContactRepository repository = CreateRepository(addressConnectionConfiguration, addressType);
            bool contact = repository.ContactExists(clientId, supplierNumber, profileId, addressType);
            return contact;
        }

        /// <summary>
        /// Searches contacts by number plus optional name, street, zip and city filters; the
        /// empty-string defaults are passed straight through to the repository.
        /// </summary>
        public List<ContactContainer> GetContacts(int clientId, AddressType addressType, int profileId, IAddressConnectionConfiguration addressConnectionConfiguration, string number, string name = "", string street = "", string zip = "", string city = "")
        {
            IConfiguredContactRepository repository = CreateRepository(addressConnectionConfiguration, addressType);
            List<ContactContainer> contact = repository.GetContacts(clientId, number, name, street, zip, city, addressType, profileId);
            return contact;
        }

        /// <summary>
        /// Returns false only when a duplicate handler chooses CANCEL; in every other completed
        /// case it returns true, even when the stored data was already identical and nothing was
        /// written.
        /// </summary>
        public bool UpdateContact(int clientId, AddressType addressType, int profileId, IAddressConnectionConfiguration addressConnectionConfiguration, ContactContainer contactContainer, bool ignoreDuplicateSearch)
        {
            // Writes only go through the Valreza connection.
            if (!addressConnectionConfiguration.UseValrezaConnection) throw new NotSupportedException("Only ValrezaConnection Supported");
            Address address = contactContainer.Address;

           
            // Services are resolved per call from the global kernel rather than injected into the
            // instance.
            IAddressService addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
            IDublicateAddressFinder dublicateAddressFinder = IoC_Kernel.Kernel.Instance.Get<IDublicateAddressFinder>();
            
            // NOT_DEFINED is the default; it leads to the plain update-or-insert path below unless
            // a handler changes it.
            AddressConflictAction action = AddressConflictAction.NOT_DEFINED;
            string numberToUpdate = null;

            // With ignoreDuplicateSearch set, no search runs and the action stays NOT_DEFINED.
            if (!ignoreDuplicateSearch)
            {
                var found = dublicateAddressFinder.FindDuplicates(address, clientId, profileId, addressType);
                if (found != null && found.Dublicates != null)
                {
                    // The contact's own external number is filtered out so that the address being
                    // updated is not counted as a duplicate of itself.
                    found.Dublicates = found.Dublicates.Where(c => c != contactContainer.ExternalNumber).ToList();
                }

                // The event is raised only if duplicates remain after the filtering; a result
                // whose only match is the contact itself raises nothing.
                if (found != null && found.Dublicates != null && found.Dublicates.Count > 0)
                {
                    OnDuplicateAddressesFound(found, ref action, ref numberToUpdate);
                }
            }

            if (action == AddressConflictAction.CANCEL)
            {
                return false;
            }
            // The handler chose an existing address to overwrite: the new data takes that
            // address's Id, so the stored record is replaced in place and the contact's own number
            // is not touched.
            if (action == AddressConflictAction.UPDATE_EXISTING)
            {
                // UPDATE ADDRESS
                if (string.IsNullOrEmpty(numberToUpdate))
                {
                    throw new Exception("Keine Nummer ausgewählt die ersetzt werden könnte");
                }
                Address existing = addressService.GetByClient(numberToUpdate, clientId, profileId, addressType);
                address.Id = existing.Id;
                addressService.Update(address);
                OnAddressInsertedOrUpdated();
                return true;
            }

            // UPDATE OR INSERT
            Address a = addressService.GetByClient(contactContainer.ExternalNumber, clientId, profileId, addressType);
            if (a == null)
            {
                // create if not exists 
                AddressMapping mapping = addressService.GetAddressMappingsByClientAndType(contactContainer.ExternalNumber, clientId, profileId, addressType);
                // A mapping for the number exists but has no address: the address is inserted, and
                // the mapping is then pointed at address.Id as it stands after Insert.
                if (mapping != null)
                {
                    addressService.Insert(address);
                    mapping.AddressId = address.Id;
                    addressService.Update(mapping);
                }
                else
                {
                    // No address and no mapping: this overload is given the number, so that both
                    // can be created together.
                    addressService.Insert(contactContainer.ExternalNumber, address, clientId, profileId, addressType);
                }
                OnAddressInsertedOrUpdated();
            }
            else
            {
                // The update and the event happen only when the data differs from what is stored;
                // the Id is copied so that Update targets the existing row.
                if (!address.CompareData(a))
                {
                    // update address
                    address.Id = a.Id;
                    addressService.Update(address);
                    OnAddressInsertedOrUpdated();
                }
            }
            return true;
        }

        /// <summary>
        /// Inserts a new address with its mapping and makes sure a supplier exists for its number.
        /// It throws if the given number is already taken or if no number can be determined, and it
        /// returns false only on CANCEL.
        /// </summary>
        public bool InsertContact(int clientId, AddressType addressType, int profileId, IAddressConnectionConfiguration addressConnectionConfiguration,
            ContactContainer contactContainer, bool ignoreDuplicateSearch)
        {
            if (!addressConnectionConfiguration.UseValrezaConnection) throw new NotSupportedException("Only ValrezaConnection Supported");

            Address address = contactContainer.Address;

            IAddressService addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
            // Read up front because its Id is stored on the new mapping further down.
            AddressConfigMapping configMapping = addressService.GetAddressConfigMapping(clientId, profileId,
                addressType);
            
            
            // A number typed in by the user must not exist yet; an empty number skips this check
            // and may be generated further down.
            if (!string.IsNullOrEmpty(contactContainer.ExternalNumber))
            {
                if (addressService.ExternalNumberExists(contactContainer.ExternalNumber, addressConnectionConfiguration as AddressConnectionConfiguration, clientId))
                {
                    throw new Exception("Die Numme die Sie eingegeben haben ist bereits vorhanden");
                }
            }

            IDublicateAddressFinder dublicateAddressFinder = IoC_Kernel.Kernel.Instance.Get<IDublicateAddressFinder>();

            AddressConflictAction action = AddressConflictAction.NOT_DEFINED;
            string numberToUpdate = null;

            if (!ignoreDuplicateSearch)
            {
                var found = dublicateAddressFinder.FindDuplicates(address, clientId, profileId, addressType);
                // Unlike the update, nothing is filtered out here, because the new contact has no
                // stored number that could match itself.
                if (found != null && found.Dublicates != null && found.Dublicates.Count > 0)
                {
                    OnDuplicateAddressesFound(found, ref action, ref numberToUpdate);
                }
            }

            if (action == AddressConflictAction.CANCEL)
            {
                return false;
            }
            // Same overwrite path as in UpdateContact: no new mapping is created, and the chosen
            // existing address receives the new data.
            if (action == AddressConflictAction.UPDATE_EXISTING)
            {
                // UPDATE ADDRESS
                if (string.IsNullOrEmpty(numberToUpdate))
                {
                    throw new SimpleMessageException("Keine Nummer ausgewählt die ersetzt werden könnte");
                }
                Address existing = addressService.GetByClient(numberToUpdate, clientId, profileId, addressType);
                address.Id = existing.Id;
                addressService.Update(address);
                OnAddressInsertedOrUpdated();
                return true;
            }

            Profile profile  = ServiceFactory.Get<IProfileService>().GetById(profileId);
            
            // INSERT
            AddressMapping mapping = new AddressMapping();

            // A number is generated only when none was given, or when it is exactly "K", and
            // automatic creation is enabled either on the configuration or in the profile's custom
            // setting, which defaults to false.
            if ((string.IsNullOrEmpty(contactContainer.ExternalNumber) || contactContainer.ExternalNumber == "K")
                && (addressConnectionConfiguration.AutomaticlyCreateSupplierNumber || profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Contactform_automatically_create_suppliernumber, false)))
            {
                // wenn der Kreditor noch keinen zugewiesen bekommen hat und die automatische Kreditorennummernvergabe aktiv ist, dann hol dir einen
                var valrezaDbconFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
                IDBConnection valrezaDbCon = valrezaDbconFactory.Create();
                IDBConnection conAf = addressService.GetAlternativeConnection();

                AddressConnectionConfiguration connectionConfiguration = addressConnectionConfiguration as AddressConnectionConfiguration;
                // The contact settings are filled from both connections before
                // CreateExternalNumber, which receives the same cast configuration; a
                // configuration of another type makes the cast yield null.
                connectionConfiguration.CreateValrezaContactSettings(addressType, valrezaDbCon, conAf);

                contactContainer.ExternalNumber = addressService.CreateExternalNumber(addressConnectionConfiguration as AddressConnectionConfiguration, clientId);
            }

            mapping.ExternalNumber = contactContainer.ExternalNumber;
            mapping.ExternalNumber2 = contactContainer.ExternalNumber2;
            mapping.AddressConfigMappingId = configMapping.Id;
            mapping.ClientId = clientId;

            // Checked before anything is written, so a missing number leaves no half-inserted
            // address behind.
            if (string.IsNullOrEmpty(mapping.ExternalNumber))
            {
                throw new SimpleMessageException("Bitte geben Sie eine Nummer für diese Adresse an!");
            }

            // The order matters: the address is inserted first so that its Id can go on the
            // mapping, then the mapping is inserted, and only then is the supplier looked up or
            // created for the final number.
            addressService.Insert(address);
            mapping.AddressId = address.Id;
            addressService.Insert(mapping);
            IoC_Kernel.Kernel.Instance.Get<ISupplierService>().GetOrCreateSupplier(mapping.ExternalNumber, profileId, clientId, addressType);
            OnAddressInsertedOrUpdated();
            return true;
        }

        /// <summary>
        /// Builds a repository for the configuration. A connection string is required unless the
        /// Valreza connection is used, and an inactive configuration is refused.
        /// </summary>
        private static IConfiguredContactRepository CreateRepository(IAddressConnectionConfiguration addressConnectionConfiguration, AddressType addressType)
        {
            // Both conditions must hold to fail; a configuration that uses the Valreza connection
            // needs no connection string.
            if (string.IsNullOrEmpty(addressConnectionConfiguration.ConnectionString)
                && !addressConnectionConfiguration.UseValrezaConnection)
                throw new OperationCanceledException("Connectionstring not set!");

            // For Valreza or internal connections the contact settings are filled in from the
            // database connections before the repository reads them.
            if (addressConnectionConfiguration.UseValrezaConnection || addressConnectionConfiguration.UseInternalConnection)
            {
                AddressConnectionConfiguration connectionConfiguration = addressConnectionConfiguration as AddressConnectionConfiguration;

                IDBConnectionFactory valrezaDbFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
                var valrezaDbCon = valrezaDbFactory.Create();
                // The assert only runs in debug builds; in a release build a configuration of
                // another type fails at the call further down instead.
                Debug.Assert(connectionConfiguration != null, "connectionConfiguration != null");

                IAddressService addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
                var conAf = addressService.GetAlternativeConnection();
            
                connectionConfiguration.CreateValrezaContactSettings(addressType, valrezaDbCon, conAf);
            }

            // The active check runs after the contact settings are created, so an inactive Valreza
            // or internal configuration still opens connections before it is refused.
            if (!addressConnectionConfiguration.Active) throw new OperationCanceledException("AddressConnectionConfiguration not active!");
            
            return new ConfiguredContactRepository(addressConnectionConfiguration);
        }
        
        /// <summary>
        /// Subscribers decide how duplicates are resolved by setting Action and ManualChosenNumber
        /// on the event args.
        /// </summary>
        public event DuplicateAddressesFoundEventHandler DuplicateAddressesFound;

        /// <summary>
        /// Passes the current action into the args and copies the handler's choice back through the
        /// ref parameters. With no subscriber, the ref values stay unchanged, so the caller carries
        /// on as if no duplicates had been found.
        /// </summary>
        private void OnDuplicateAddressesFound(DuplicateAddressResult duplicates, ref AddressConflictAction action, ref string numberToUpdate)
        {
            if (DuplicateAddressesFound != null)
            {
                DuplicateAddressesFoundEventArgs e = new DuplicateAddressesFoundEventArgs(duplicates, action);
                DuplicateAddressesFound(this, e);
                action = e.Action;
                numberToUpdate = e.ManualChosenNumber;
            }
            else
            {
                _log.WarnFormat("No Event for DuplicateAddressesFound");
            }
        }

        public event AddressInsertedOrUpdatedEventHandler AddressInsertedOrUpdated;

        /// <summary>
        /// Raised with empty EventArgs after each insert or update that actually writes data.
        /// </summary>
        private void OnAddressInsertedOrUpdated()
        {
            if (AddressInsertedOrUpdated != null)
            {
                AddressInsertedOrUpdated(this, new EventArgs());
            }
        }
    }
}
