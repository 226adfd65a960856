/*
 * Finds stored addresses that probably duplicate a given address within one client, profile and
 * address type. The first public overload resolves the address by its external number, and the
 * second one loads the address config and its search cache. FilterAddresses then gathers candidate
 * keys by exact text matches on several address fields and loads each candidate. FindDuplicates
 * scores each candidate with field comparers against fixed thresholds and returns the keys of
 * those judged duplicates. The contact settings on the config are created before any search-cache
 * lookup is made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Addresses;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.ValueObjects.Addresses;
using LogManager = valreza.AF.Common.Logging.LogManager;
using ILog = valreza.AF.Common.Logging.ILog;
using valreza.Learning.Data.IRepositories.Addresses;
using valreza.AF.Common;
using valreza.AF.Common.Comparer;
using valreza.Data;
using valreza.Learning.Domain.Entities.Addresses;
using Ninject;

namespace valreza.Learning.Core.Services.Addresses
{
    public class DublicateAddressFinder : ServiceBase.ServiceBase, IDublicateAddressFinder
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DublicateAddressFinder));

        private volatile object _lockObject = new object();

        /// <summary>
        /// Findet Dublikate anhand eines extern vergebenen Identifiers (bspw. Kundennummer)
        /// </summary>
        public DuplicateAddressResult FindDuplicates(string externalNumberToCheck, int clientId, int profileId,
            AddressType addressType)
        {
            var svcAddress = ServiceFactory.Get<IAddressService>();
            // If no address matches the external number and this returns null, the other overload
            // fails with a NullReferenceException once FilterAddresses reads address.Zip.
            var address = svcAddress.GetByClient(externalNumberToCheck, clientId, profileId, addressType);
            var result = FindDuplicates(address, clientId, profileId, addressType);
            return result;
        }

        /// <summary>
        /// Findet anhand einer angegebenen Zuordnung Dubletten
        /// </summary>
        /// <param name="addressToCheck">Die Adresse, zu welcher es Dubletten zu finden gilt</param>
        /// <param name="clientId">Die zugehörige ClientId</param>
        /// <param name="profileId">Die zugehörige ProfileId</param>
        /// <param name="addressType">der zugehörige Adresstyp (Kreditor, Debitor etc.)</param>
        public DuplicateAddressResult FindDuplicates(Address addressToCheck, int clientId, int profileId, Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType)
        {
            var result = new DuplicateAddressResult();
            var svcAddress = ServiceFactory.Get<IAddressService>();
            var addressConfig = svcAddress.GetAddressConfig(clientId, profileId, addressType);
            // Without a config there is no search cache to query, so the search stops here with a
            // plain Exception.
            if (addressConfig == null) throw new Exception("Addressconfig nicht gefunden");
            var searchCache = svcAddress.GetDatabaseSearchCacheForAddressConfig(addressConfig.Id, addressType, clientId, false, profileId);
            // The candidate dictionary is keyed by the search cache's key-column value, and those
            // keys become the entries of the result list.
            var addressesToCheck = FilterAddresses(addressToCheck, clientId, profileId, addressType, searchCache, addressConfig);
            result.Dublicates = FindDuplicates(addressToCheck, addressesToCheck);
            return result;
        }


        /// <summary>
        /// Filtert die Adressen entsprechend vorher definiertem Layout, sodass eine Subset an Adressen zum abgleich herangezogen wird
        /// </summary>
        public virtual Dictionary<string, Address> FilterAddresses(Address address, int clientId, int profileId, AddressType addressType,
            IDatabaseSearchCache searchCache, AddressConfig addressConfig)
        {
            // The dictionary maps each candidate key to the address loaded for it, and the same
            // key is never added twice.
            Dictionary<string, Address> uniqueAddresses = new Dictionary<string, Address>();
            // This list collects key values from every criterion below, so a stored address that
            // matches any single field becomes a candidate.
            var filteredIndices = new List<object>();

            var fac = IoC_Kernel.Kernel.Instance.Get<valreza.Data.IDBConnectionFactory>();
            // The settings are built on the config's data using the factory's last set-up
            // connection and the address service's alternative connection, before the cache
            // lookups below run.
            addressConfig.Data.CreateValrezaContactSettings(addressType, fac.LastSetupDbConnection, IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Addresses.IAddressService>().GetAlternativeConnection());
            // Each block runs only for a non-empty field, so a blank field never searches the
            // cache; with all fields blank the result is an empty dictionary.
            if (!string.IsNullOrEmpty(address.Zip))
            {
                var column = "Plz";
                var value = address.Zip;
                FilterForKeys(searchCache, filteredIndices, column, value, clientId);
            }

            if (!string.IsNullOrEmpty(address.City))
            {
                var column = "Stadt";
                var value = address.City;
                FilterForKeys(searchCache, filteredIndices, column, value, clientId);
            }

            if (!string.IsNullOrEmpty(address.Name))
            {
                var column = "Name";
                var value = address.Name;
                FilterForKeys(searchCache, filteredIndices, column, value, clientId);
            }

            if (!string.IsNullOrEmpty(address.VatId))
            {
                var column = "Ust.Id";
                var value = address.VatId;
                FilterForKeys(searchCache, filteredIndices, column, value, clientId);
            }

            if (!string.IsNullOrEmpty(address.BankCode))
            {
                var column = "BLZ";
                var value = address.BankCode;
                FilterForKeys(searchCache, filteredIndices, column, value, clientId);
            }

            if (!string.IsNullOrEmpty(address.Accountno))
            {
                var column = "Kto";
                var value = address.Accountno;
                FilterForKeys(searchCache, filteredIndices, column, value, clientId);
            }

            if (!string.IsNullOrEmpty(address.Street))
            {
                var column = "Straße";
                var value = address.Street;
                FilterForKeys(searchCache, filteredIndices, column, value, clientId);
            }


            // A record matched by several criteria, for example by both zip and name, would
            // otherwise appear once per match and be loaded repeatedly.
            filteredIndices = filteredIndices.Distinct().ToList();

            var _svcAddress = ServiceFactory.Get<IAddressService>();
            foreach (var item in filteredIndices)
            {
                // A null key value is turned into an empty string and looked up like any other
                // key.
                string extrn = item?.ToString() ?? "";
                Address a = _svcAddress.GetByClient(extrn, clientId, profileId, addressType);
                // The address is stored even if the lookup returned null; FindDuplicates skips
                // such entries later.
                if (!uniqueAddresses.ContainsKey(extrn))
                    uniqueAddresses.Add(extrn, a);
            }

            return uniqueAddresses;
        }

        /// <summary>
        /// Queries the cache only within the single given client and appends the key values it
        /// finds to the shared list; the returned copy of those values is not used by the callers
        /// here.
        /// </summary>
        private static List<object> FilterForKeys(IDatabaseSearchCache searchCache, List<object> filteredIndices, string column, string value, int clientId)
        {
            var clientIds = new List<int>() { clientId };
            var v = searchCache.GetColumnValuesForTextCompleteMatch(value, column, searchCache.KeyColumnName, clientIds);
            filteredIndices.AddRange(v);

            return v;
        }

        /// <summary>
        /// Each candidate is added at most once, because every successful check ends with continue
        /// and the VAT check comes last. The checks run in order: the name/city/zip rules, then
        /// bank data, then the VAT id.
        /// </summary>
        public virtual List<string> FindDuplicates(Address addressToCheck, Dictionary<string, Address> addressesToCheck)
        {
            List<string> result = new List<string>();
            CompanyComparer companyComparer = new CompanyComparer();
            PhoneFaxComparer phoneComparer = new PhoneFaxComparer();
            CityComparer cityComparer = new CityComparer();
            StreetComparer streetComparer = new StreetComparer();
            ZipCodeComparer zipComparer = new ZipCodeComparer();
            BankdataComparer bankcodeComparer = new BankdataComparer();
            VatIdComparer vatIdComparer = new VatIdComparer();


            foreach (var current in addressesToCheck)
            {
                var addressToCompareTo = current.Value;
                // Candidates whose key did not resolve to an address are skipped.
                if (addressToCompareTo == null)
                {
                    continue;
                }

                // The address under test matches itself, so it is excluded both by reference and
                // by equal Id.
                if (addressToCompareTo == addressToCheck || addressToCompareTo.Id == addressToCheck.Id)
                {
                    continue;
                }

                // The name, city and zip rules apply only when the checked city has more than two
                // characters. Otherwise control goes straight to the bank-data and VAT checks.
                if (addressToCheck.City?.Length > 2)
                {
                    var cassedCity = cityComparer.GetMatchingQuote(addressToCompareTo.City, addressToCheck.City);


                    var cassedZIP = zipComparer.GetMatchingQuote(addressToCompareTo.Zip, addressToCheck.Zip);
                    var cassedComp = companyComparer.GetMatchingQuote(addressToCompareTo.Name, addressToCheck.Name, addressToCheck.City);
                    // A company-name quote of 95 or more alone marks the candidate as a duplicate,
                    // whatever the city or zip quote.
                    if (cassedComp >= 95)
                    {
                        // Name stimmt (fast) perfekt überein => als Duplikat werten
                        result.Add(current.Key);
                        continue;
                    }
                    else
                    {
                        // name stimmt zwar nicht genau überein/ Fehler bei Namenserkennung
                        // aber PLZ oder Stadt sind ok
                        // dann muss mindestens 1 der folgenden Kriterien übereinstimmen:
                        //  A. Name und Straße stimmen überein
                        //  B. Fax oder Telefon UND Name stimmen überein

                        if (cassedCity > 90 || cassedZIP > 79)
                        {
                            // This branch is reached only when the city quote is above 90 or the
                            // zip quote is above 79, for example city 60 and zip 85.
                            cassedComp = companyComparer.GetMatchingQuote(addressToCompareTo.Name, addressToCheck.Name, addressToCheck.City);
                            //mindestens 1 mal sollte der Name recht ordentlich übereinstimmen
                            if (cassedComp < 70)
                            {
                                // This continue ends the whole iteration, so a candidate with a
                                // name quote below 70 is also excluded from the bank and VAT
                                // checks below.
                                continue;
                            }

                            var cassedStreet = streetComparer.GetMatchingQuote(addressToCompareTo.Street, addressToCheck.Street);

                            // The street and name quotes together must reach 170. For example, a
                            // name quote of 75 needs a street quote of at least 95, and a name
                            // quote of 85 needs at least 85.
                            if (cassedStreet + cassedComp >= 170)
                            {
                                result.Add(current.Key);
                                continue;
                            }

                            // The same comparer is used for both phone and fax numbers.
                            var cassedPhone = phoneComparer.GetMatchingQuote(addressToCompareTo.PhoneNo, addressToCheck.PhoneNo);
                            var cassedFax = phoneComparer.GetMatchingQuote(addressToCompareTo.FaxNo, addressToCheck.FaxNo);

                            // A phone or fax quote above 90 counts only together with a name quote
                            // above 90. If this fails, the candidate falls through to the
                            // bank-data check.
                            if ((cassedFax > 90 || cassedPhone > 90) && cassedComp > 90)
                            {
                                result.Add(current.Key);

                                continue;
                            }
                        }
                    }

                }

                // The bank path is independent of the city path: it needs an account number longer
                // than two characters and quotes above 90 for both bank code and account number.
                if (addressToCheck.Accountno?.Length > 2)
                {
                    var cassedBankCode = bankcodeComparer.GetMatchingQuote(addressToCheck.BankCode, addressToCompareTo.BankCode);
                    var cassedKto = bankcodeComparer.GetMatchingQuote(addressToCheck.Accountno, addressToCompareTo.Accountno);

                    if ((cassedBankCode > 90 && cassedKto > 90))
                    {
                        result.Add(current.Key);
                        continue;
                    }
                }

                // Only the VAT check remains, so no continue is needed after it.
                if (addressToCheck.VatId?.Length > 2)
                {
                    //wenn VAT-ID gegeben ist, kann dies einen absoluten Match bedeuten
                    var cassedId = vatIdComparer.GetMatchingQuote(addressToCheck.VatId, addressToCompareTo.VatId);
                    // Only a quote of exactly 100 counts here, unlike the looser thresholds above.
                    if (cassedId == 100)
                        {
                            result.Add(current.Key);
                        }
               
                }
            }
            // The list holds key-column values and not address Ids; it is empty when no candidate
            // passed any rule.
            return result;
        }
    }
}
