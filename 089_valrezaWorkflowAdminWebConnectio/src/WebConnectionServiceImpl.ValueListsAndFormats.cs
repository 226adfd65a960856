/*
 * Serves the web connection's read requests for value lists, formats, regex lists, lookup tables
 * and rules, address configurations, clients, user permissions, the document monitor and custom
 * settings. Nearly every method has the same shape. It opens a timing scope from
 * _autoStopwatchFactory, opens a unit of work and resolves a repository or service bound to it. It
 * runs one query, turns the result into compressed bytes with PayloadHelper and the type from
 * GetCompressionType, commits and returns. Incoming byte[] arguments are decoded with the same
 * compression type, so caller and server must agree on it for a round trip to work. Any exception
 * goes to HandleException and is then rethrown.
 */
using System;
using System.Collections.Generic;

using System.Linq;

using valreza.AF.Core;
using valreza.AF.Data.NHibernate;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.Services;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.Addresses;
using valreza.Learning.Data.IRepositories.Addresses.Clients;
using valreza.Learning.Data.IRepositories.Authentication;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Data.IRepositories.Lookup;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core.Util;

namespace valreza.Workflow.Admin.WebConnection
{
    public partial class WebConnectionServiceImpl : ServiceBase, IWebConnectionService
    {
        #region ValueLists

        /// <summary>
        /// Gets the estimated number of rows in the ValueTableName, value table of the value list, 
        /// this is much faster then executing a count
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public int GetRowCountOf(string tableName)
        {
            // The try also covers creating the stopwatch and the unit of work, so a failure in any
            // of them reaches HandleException. The bare throw that follows rethrows the same
            // exception with its original stack trace, so callers still see the failure.
            try
            {
                // The stopwatch is disposed after the inner using block for the unit of work has
                // closed, so its scope spans the whole call, including Commit and disposal of the
                // unit of work. Its label here is just "-". MustReloadValueList is the only method
                // in this file that passes an identifying label.
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    // UnitOfWorkType.Recognition is the kind used by most methods here.
                    // GetLookupTables, GetLookupRule and GetLastChangeOnForLookupRule open their
                    // units of work differently or not at all.
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        // The repository is obtained from RepositoryFactory with this unit of
                        // work, so its query runs inside it.
                        var lastChangeOnRepository = RepositoryFactory.Get<ILastChangeOnRepository>(uow);
                        // tableName is passed to the repository unchanged; this method makes no
                        // check for null or empty names.
                        var result = lastChangeOnRepository.GetRowCountOf(tableName);
                        // Commit runs only after the query has returned. If the query throws,
                        // Commit is skipped and control leaves through the using blocks to the
                        // catch.
                        uow.Commit();
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                // Whatever HandleException does with the exception, the original still propagates
                // because of the rethrow on the next line.
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Check if the valuelists is somehow different then the builted valuelist id
        /// if true the return true
        /// </summary>
        /// <returns></returns>
        public bool LastChangeOnChangedForProfileId(DateTime lastChangeOn, int profileId)
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        var profileRepository = RepositoryFactory.Get<IProfileRepository>(uow);
                        // The caller's timestamp and profileId go to the profile repository as
                        // they are. The boolean it returns is passed straight back without
                        // serialization, unlike the list and format methods.
                        var result = profileRepository.LastChangeOnChangedForProfileId(lastChangeOn,
                                                                                          profileId);
                        uow.Commit();
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Get a valueList by its id
        /// </summary>
        /// <param name="listId"></param>
        /// <returns></returns>
        public byte[] GetValueList(int listId)
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        var valueListRepository = RepositoryFactory.Get<IValueListRepository>(uow);
                        // Only listId selects the list, and this method serializes the
                        // repository's result with no filtering.
                        var lists = valueListRepository.GetValueList(listId);
                        // The result is converted to compressed bytes before Commit, while the
                        // unit of work is still open. A serialization failure therefore also
                        // prevents the commit.
                        var result = PayloadHelper.ObjectToCompressedBytes(lists, GetCompressionType());
                        uow.Commit();
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Get serverside the columns of a value list by value list id
        /// </summary>
        /// <param name="listId"></param>
        /// <returns></returns>
        public byte[] GetListColumns(int listId)
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        var valueListRepository = RepositoryFactory.Get<IValueListRepository>(uow);
                        // GetListValues takes its columns as compressed bytes that it decodes into
                        // a List<ValueListColumn>. Any column objects a caller sends there must be
                        // serialized with the same compression type used for this reply.
                        var result = valueListRepository.GetListColumns(listId);
                        var bytes = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());
                        uow.Commit();
                        return bytes;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Checks if the special value table is available on serverside
        /// </summary>
        /// <param name="listId"></param>
        /// <returns></returns>
        public bool ValueTableExists(int listId)
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        var valueListrepository = RepositoryFactory.Get<IValueListRepository>(uow);
                        // Returns a plain bool rather than bytes, checked in the same Recognition
                        // unit of work type as the value and column queries.
                        var result = valueListrepository.ValueTableExists(listId);
                        uow.Commit();
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the values of a value list container, with the columns as parameter
        /// </summary>
        /// <param name="listId"></param>
        /// <param name="columns"></param>
        /// <returns></returns>
        public byte[] GetListValues(int listId, byte[] columns)
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        // The incoming bytes are decoded with the compression type used for
                        // replies and cast directly to List<ValueListColumn>. A payload that
                        // decodes to any other type throws InvalidCastException, which goes
                        // through HandleException and is rethrown.
                        var columnList = (List<ValueListColumn>)PayloadHelper.CompressedBytesToObject(columns, GetCompressionType(), false);
                        var valueListRepository = RepositoryFactory.Get<IValueListRepository>(uow);
                        // The repository receives the decoded column list together with listId,
                        // and its result is serialized unchanged.
                        var result = valueListRepository.GetListValues(listId, columnList);
                        var bytes = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());
                        uow.Commit();
                        return bytes;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Checks if the valuelist row count is different from the clinets valuelist
        /// </summary>
        /// <param name="lastChangeOn"></param>
        /// <param name="valueListId"></param>
        /// <param name="description"></param>
        /// <param name="rowsInCache"></param>
        /// <param name="clientId"></param>
        /// <returns></returns>
        public bool MustReloadValueList(DateTime lastChangeOn, int valueListId, byte[] description, int rowsInCache, int clientId)
        {
            try
            {
                // Here the stopwatch label carries the ids: valueListId 12 and clientId 4 give
                // "valueListId:12 clientId:4". clientId is used only for this label and is not
                // passed to the repository.
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create(string.Format("valueListId:{0} clientId:{1}", valueListId, clientId)))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        // description arrives as compressed bytes and must decode to a
                        // ValueListDescription. Otherwise the cast throws, and the exception is
                        // handled and rethrown by the catch below.
                        var descObject = (ValueListDescription)PayloadHelper.CompressedBytesToObject(description, GetCompressionType(), false);

                        var valueListRepository = RepositoryFactory.Get<IValueListRepository>(uow);
                        // The repository receives the caller's timestamp, the list id, the decoded
                        // description and the cached row count. For example, a caller holding 500
                        // rows passes rowsInCache 500. The reload decision itself is made entirely
                        // inside the repository.
                        var result = valueListRepository.MustReloadValueList(lastChangeOn, valueListId, descObject,
                                                                                rowsInCache);
                        uow.Commit();
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }

        }

        #endregion

        #region GetFormats

        /// <summary>
        /// Gets all formats inclusive it's region rules and type length rules, activeCiQueries and defaultValuemappings
        /// </summary>
        /// <returns></returns>
        public byte[] GetFormats()
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        var formatRepository = RepositoryFactory.Get<IBaseFormatRepository>(uow);
                        // One repository call returns the whole format set. Nothing here filters
                        // or pages it, so the payload grows with the number of formats.
                        var result = formatRepository.GetFormats();
                        var bytes = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());
                        uow.Commit();
                        return bytes;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets all special formats
        /// </summary>
        /// <returns></returns>
        public byte[] GetAllSpecialFormats()
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        var specialFormatRepo = RepositoryFactory.Get<ISpecialFormatRepository>(uow);
                        // GetAll on the special format repository returns every entry, and the
                        // result is serialized without further processing.
                        var result = specialFormatRepo.GetAll();
                        var bytes = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());
                        uow.Commit();
                        return bytes;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets all regex lists, includig the regex list elements 
        /// </summary>
        /// <returns></returns>
        public byte[] GetRegexLists()
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        var regexRepository = RepositoryFactory.Get<IRegexListRepository>(uow);
                        // The regex lists come back from the repository in a single call and are
                        // serialized as returned.
                        var result = regexRepository.GetRegexLists();
                        var bytes = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());
                        uow.Commit();
                        return bytes;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets lookup tables
        /// </summary>
        /// <returns></returns>
        public byte[] GetLookupTables()
        {
            try
            {
                // Unlike the other methods, this one creates no unit of work. The lookup service
                // comes from ServiceFactory without one, so there is nothing to commit.
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    var lookupService = ServiceFactory.Get<ILookupTableService>();
                    var result = lookupService.GetLookupTables();
                    var bytes = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());
                    return bytes;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the lookup rules for the starter.
        /// </summary>
        /// <returns></returns>
        public byte[] GetLookupRule()
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    // This method opens its unit of work with CreateNHUnitOfWork and resolves
                    // ILookupRuleNHRepository. GetLastChangeOnForLookupRule instead uses
                    // CreateUnitOfWork with ILookupRuleRepository.
                    using (var uow = CreateNHUnitOfWork())
                    {
                        ILookupRuleNHRepository lookupRuleRepository = RepositoryFactory.Get<ILookupRuleNHRepository>(uow);
                        // The rules are held as a List<LookupRule> and serialized as that list.
                        List<LookupRule> lookupRules = lookupRuleRepository.GetLookupRules();
                        var bytes = PayloadHelper.ObjectToCompressedBytes(lookupRules, GetCompressionType());
                        uow.Commit();
                        return bytes;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the LookupRuleLastChangedOn.
        /// </summary>
        /// <returns></returns>
        public DateTime GetLastChangeOnForLookupRule()
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    // CreateUnitOfWork is called here without a UnitOfWorkType argument, unlike
                    // most other methods in this file.
                    using (var uow = CreateUnitOfWork())
                    {
                        ILookupRuleRepository lookupRuleRepository = RepositoryFactory.Get<ILookupRuleRepository>(uow);
                        // The timestamp is returned as a plain DateTime rather than as compressed
                        // bytes.
                        var lookupRuleLastChangedOn = lookupRuleRepository.GetLastChangedOn();
                        uow.Commit();

                        return lookupRuleLastChangedOn;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        ///  Gets the lookup rules, including lookup columns, for administration.
        /// </summary>
        /// <returns></returns>
        public byte[] GetLookupRulesForAdmin(int lookupTableId)
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        // The lookup table service here and the lookup rule service below are both
                        // created with this same unit of work, so the table lookup and the rule
                        // query share it.
                        ILookupTableService lookupTableService = ServiceFactory.Get<ILookupTableService>(uow);
                        // The table is loaded first because GetAdminLookupRulesForLookupTable
                        // takes the LookupTable entity, not its id.
                        LookupTable lookupTable = lookupTableService.GetLookupTable(lookupTableId);
                        List<LookupRuleDummyForAdmin> lookupRules = null;

                            // The value passed as forcePopulationMappings is true on every call of
                            // this method.
                            bool forcePopulationMappings = true;
                            ILookupRuleService lookupRuleService = ServiceFactory.Get<ILookupRuleService>(uow);
                            lookupRules = lookupRuleService.GetAdminLookupRulesForLookupTable(lookupTable, forcePopulationMappings);

                        // lookupRules is always assigned before this line unless an exception is
                        // thrown, so its initial null never reaches serialization.
                        var bytes = PayloadHelper.ObjectToCompressedBytes(lookupRules, GetCompressionType());
                        uow.Commit();

                        return bytes;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets an address config by id
        /// </summary>
        /// <returns></returns>
        public byte[] GetAddressConfigById(int id)
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        IAddressRepository addrConfigs = RepositoryFactory.Get<IAddressRepository>(uow);
                        // The single AddressConfig for id is serialized exactly as the repository
                        // returns it.
                        AddressConfig addrConfig = addrConfigs.GetAddressConfigById(id);
                        var bytes = PayloadHelper.ObjectToCompressedBytes(addrConfig, GetCompressionType());
                        uow.Commit();

                        return bytes;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the address config mapping given the clientId,profileId and addresstype combination.
        /// </summary>
        /// <param name="clientId"></param>
        /// <param name="profileId"></param>
        /// <param name="addressType"></param>
        /// <returns></returns>
        public byte[] GetAddressConfigMapping(int clientId, int profileId, AddressType addressType)
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        var addressRepository = RepositoryFactory.Get<IAddressRepository>(uow);
                        // clientId, profileId and addressType go to the repository together. The
                        // lookup is for that combination, as the repository defines it.
                        var configMapping = addressRepository.GetAddressConfigMapping(clientId, profileId, addressType);

                        var bytes = PayloadHelper.ObjectToCompressedBytes(configMapping, GetCompressionType());
                        uow.Commit();
                        return bytes;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets all the address config mappings.
        /// </summary>
        /// <returns></returns>
        public byte[] GetAddressConfigMappings()
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        var addressRepository = RepositoryFactory.Get<IAddressRepository>(uow);
                        // Returns every mapping in one call, without the client, profile and
                        // address type keys that GetAddressConfigMapping passes.
                        var configMappings = addressRepository.GetAddressConfigMappings();

                        var bytes = PayloadHelper.ObjectToCompressedBytes(configMappings, GetCompressionType());
                        uow.Commit();
                        return bytes;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        #endregion GetFormats

        #region Clients

        /// <summary>
        /// Serializes the full client list from IClientRepository within a Recognition unit of
        /// work.
        /// </summary>
        public byte[] GetClients()
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        var clientRepository = RepositoryFactory.Get<IClientRepository>(uow);
                        var clients = clientRepository.GetClients();
                        var bytes = PayloadHelper.ObjectToCompressedBytes(clients, GetCompressionType());
                        uow.Commit();
                        return bytes;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets a client by clientid
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public byte[] GetClient(int id)
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {

                        // A single client is read through IClientService bound to this unit of
                        // work. GetClients and GetAddressesForClient go directly through
                        // IClientRepository instead.
                        var client = ServiceFactory.Get<IClientService>(uow).Get(id);
                        var bytes = PayloadHelper.ObjectToCompressedBytes(client, GetCompressionType());
                        uow.Commit();
                        return bytes;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the addresses for a client by clientid
        /// </summary>
        /// <param name="clientId"></param>
        /// <returns></returns>
        public byte[] GetAddressesForClient(int clientId)
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        var clientRepository = RepositoryFactory.Get<IClientRepository>(uow);
                        // clientId is passed unchanged, and the addresses the repository returns
                        // are serialized as they are.
                        var addresses = clientRepository.GetAddressesForClient(clientId);
                        var bytes = PayloadHelper.ObjectToCompressedBytes(addresses, GetCompressionType());
                        uow.Commit();
                        return bytes;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        #endregion Clients

        #region Users

        /// <summary>
        /// Gets all permissions for a user. with inheritance
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public byte[] GetUserPermissions(int userId)
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        var repo = RepositoryFactory.Get<IUserLoginRepository>(uow);
                        // The user is loaded first because GetPermissionsForUser takes the user
                        // object. Both calls use the same repository instance and unit of work.
                        var user = repo.GetUser(userId);
                        var container = repo.GetPermissionsForUser(user);
                        var bytes = PayloadHelper.ObjectToCompressedBytes(container, GetCompressionType());

                        uow.Commit();

                        return bytes;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        #endregion Users

        #region DocumentMonitor

        /// <summary>
        /// Fills the documentMonitor object list
        /// </summary>
        /// <param name="profileId"></param>
        /// <returns></returns>
        public byte[] FillMonitor(int profileId, int userId, List<string> userNameFilter, byte[] filter, List<int> clientIds)
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        // filter arrives as compressed bytes and is cast to DocumentMonitorFilter,
                        // decoded with the same compression type used for the reply.
                        var docmonFilter = (DocumentMonitorFilter)PayloadHelper.CompressedBytesToObject(filter, GetCompressionType(), false);

                        IProfileService profService = ServiceFactory.Get<IProfileService>(uow);
                        IUserLoginService userLoginService = ServiceFactory.Get<IUserLoginService>(uow);

                        // Profile and user are loaded by id through their services, because the
                        // fill step takes the entities rather than the ids.
                        var profile = profService.GetById(profileId);
                        var user = userLoginService.GetUser(userId);

                        // FillDocumentMonitorByDocumentsTable is created directly with new and is
                        // not given this unit of work.
                        var fillService = new FillDocumentMonitorByDocumentsTable();
                        var clientService = ServiceFactory.Get<IClientService>(uow);
                        // A null clientIds stays null rather than becoming an empty list.
                        // Otherwise each id is resolved with one IClientService.Get call and
                        // replaced by that client's ExternalNumber, keeping order and duplicates.
                        // For example, ids [3, 7] make two Get calls and give a two-item list of
                        // external numbers in that order.
                        var clientNumbers = clientIds == null ? null : clientIds.Select(id => clientService.Get(id).ExternalNumber).ToList();
                        // userNameFilter and the decoded filter are forwarded unchanged, and the
                        // final argument is true on every call from this method.
                        var table = fillService.FillMonitor(profile, user, userNameFilter, docmonFilter, clientNumbers, true);

                        // The table built by the fill service is what gets serialized and returned
                        // to the caller.
                        var bytes = PayloadHelper.ObjectToCompressedBytes(table, GetCompressionType());

                        uow.Commit();
                        return bytes;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Helper method to return the document count of a specific process step
        /// </summary>
        /// <param name="processingStep"></param>
        /// <param name="clientIds">Filters the count of documents to the given clients</param>
        /// <returns></returns>
        public int GetDocumentCount(int processingStep, List<int> clientIds)
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        // A new FillDocumentMonitorByDocumentsTable is created on every call, and
                        // clientIds is forwarded unchanged, including null.
                        var fillService = new FillDocumentMonitorByDocumentsTable();
                        // The count comes back as a plain int and is returned without
                        // serialization.
                        var result = fillService.GetDocumentCount(processingStep, clientIds);

                        uow.Commit();

                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        #endregion DocumentMonitor

        #region CI/Custom Settings

        /// <summary>
        /// Fetches the custom setting for a certain container, either exactly or to the next container which is less precise
        /// 
        /// </summary>
        /// <param name="container"></param>
        /// <param name="searchExact"></param>
        /// <param name="processingStep"></param>
        /// <param name="eventName"></param>
        /// <returns></returns>
        public byte[] GetCustomSettings(byte[] container, bool searchExact, int processingStep, string eventName)
        {
            try
            {
                using (AutoStopwatch stopwatch = _autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Recognition))
                    {
                        // container must decode to a CiDbContentContainer, which the repository
                        // uses as its search key.
                        var cont = (CiDbContentContainer)PayloadHelper.CompressedBytesToObject(container, GetCompressionType(), false);
                        var ciRepo = RepositoryFactory.Get<ICiRepository>(uow);
                        // searchExact, processingStep and eventName go to the repository together
                        // with the decoded container. The repository decides whether an exact or a
                        // less precise match is returned.
                        var settings = ciRepo.GetCustomSettings(cont, searchExact, processingStep, eventName);
                        //workaroundfor toString errors on the client side
                        foreach (CustomSetting customSetting in settings)
                        {
                            // Each setting's ValidityContainer is copied into
                            // CiDbContentContainerForWeb. This must happen before the
                            // serialization below, or the copied value would be missing from the
                            // returned bytes.
                            customSetting.CiDbContentContainerForWeb = customSetting.ValidityContainer;
                        }
                        // The list is serialized only after the loop has finished, so every
                        // setting in the payload carries the copied container.
                        var bytes = PayloadHelper.ObjectToCompressedBytes(settings, GetCompressionType());

                        uow.Commit();
                        return bytes;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        #endregion CI/Custom Settings
    }
}
