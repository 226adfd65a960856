/*
 * Serves value-list, address and lookup-table data to callers, either as plain values or as
 * compressed byte payloads. Most public methods resolve a service from ServiceFactory, get a
 * search cache from it, run one query against that cache, and convert or compress the result.
 * Value-list caches come from IValueListService.CreateDatabaseSearchCache, keyed by the value list
 * id. Address caches come from IAddressService.GetDatabaseSearchCacheForAddressConfig, keyed by
 * config, address type, client and profile. Every method wraps its work in a scope from
 * _autoStopwatchFactory and a catch that calls HandleException before rethrowing. The
 * complete-match overloads of both sources share CompleteMatchIndices, which compares column
 * values row by row.
 */
using System;
using System.Linq;
using valreza.AF.Data;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core.Util;
using Ninject;
using System.Collections.Generic;

namespace valreza.Workflow.Admin.WebConnection
{
    public partial class WebConnectionServiceImpl : ServiceBase, IWebConnectionService
    {
        //********** ValueList **********

        public byte[] GetValuesFromValueList(int valueListId, int clientId, string searchText)
        {
            // The try covers the whole body, so any failure reaches HandleException. The bare
            // throw that follows then rethrows the same exception with its original stack trace,
            // so the caller still sees the failure.
            try
            {
                // The object from _autoStopwatchFactory is created with the label "-" and disposed
                // when the block exits, whether the method returns or throws.
                using (_autoStopwatchFactory.Create("-"))
                {
                    var valueListService = ServiceFactory.Get<IValueListService>();
                    // Value list caches are always created with false as the last argument here.
                    // The address methods below always pass true, so the two sources are not built
                    // the same way.
                    var cache = valueListService.CreateDatabaseSearchCache(valueListId, false);
                    // The second argument is null and no client list is passed here, whereas the
                    // overload that takes categories passes a one-element client list; clientId is
                    // not used in this method.
                    var result = cache.GetValues(searchText, null);
                    // The result is turned into bytes using whatever GetCompressionType returns,
                    // the same call every byte-returning method in this class makes.
                    var payloadBytes = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());
                    return payloadBytes;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the indices of rows whose column value equals word, ignoring case, by handing
        /// CompleteMatchIndices a one-entry column-to-word dictionary.
        /// </summary>
        public List<int> CheckColumnForTextCompleteMatchFromValueList(int valueListId, int clientId, string word, string column)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var valueListService = ServiceFactory.Get<IValueListService>();
                    var cache = valueListService.CreateDatabaseSearchCache(valueListId, false);
                    var result = CompleteMatchIndices(cache, clientId, new Dictionary<string, string> { { column, word } });
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// A row matches only if both columns hold their words. If column and column2 are the same
        /// string, the dictionary initializer's second Add throws ArgumentException, which goes
        /// through HandleException and is rethrown.
        /// </summary>
        public List<int> CheckColumnForTextCompleteMatchFromValueList(int valueListId, int clientId, string word, string column, string word2, string column2)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var valueListService = ServiceFactory.Get<IValueListService>();
                    var cache = valueListService.CreateDatabaseSearchCache(valueListId, false);
                    var result = CompleteMatchIndices(cache, clientId, new Dictionary<string, string> { { column, word }, { column2, word2 } });
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// General form for any number of column/word pairs. An empty dictionary yields an empty
        /// list. A null dictionary makes the Select inside CompleteMatchIndices throw
        /// ArgumentNullException.
        /// </summary>
        public List<int> CheckColumnForTextCompleteMatchFromValueList(int valueListId, int clientId, Dictionary<string, string> columnWordPairDictionary)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var valueListService = ServiceFactory.Get<IValueListService>();
                    var cache = valueListService.CreateDatabaseSearchCache(valueListId, false);
                    List<int> result = null;
                    // The null assigned just above is always replaced here, so the method returns
                    // exactly what CompleteMatchIndices builds.
                    result = CompleteMatchIndices(cache, clientId, columnWordPairDictionary);
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Looks up the values stored under each key for this client and converts every value with
        /// Convert.ToString, so the caller receives only strings.
        /// </summary>
        public Dictionary<string, List<string>> GetValuesByKeysFromValueList(int valueListId, int clientId, List<string> keys)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var valueListService = ServiceFactory.Get<IValueListService>();
                    var cache = valueListService.CreateDatabaseSearchCache(valueListId, false);
                    var result = cache.GetValuesByKeys(keys, new List<int> { clientId })
                        .ToDictionary(p => p.Key, p => p.Value.Select(Convert.ToString).ToList());
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Answers from the cache alone, checking key against this client; no payload is built.
        /// </summary>
        public bool ContainsKeyFromValueList(int valueListId, int clientId, string key)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var valueListService = ServiceFactory.Get<IValueListService>();
                    var cache = valueListService.CreateDatabaseSearchCache(valueListId, false);
                    var result = cache.ContainsKey(key, clientId);
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns one column's values for the client as strings, in the order the cache gives
        /// them; GetValueFromValueList indexes into this same sequence.
        /// </summary>
        public List<string> GetColumnValuesFromValueList(int valueListId, int clientId, string columnName)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var valueListService = ServiceFactory.Get<IValueListService>();
                    var cache = valueListService.CreateDatabaseSearchCache(valueListId, false);
                    var result = cache.GetColumnValues(columnName, new List<int> { clientId }).Select(Convert.ToString).ToList();
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Fetches a single entry by key; clientId is not passed to GetEntryByKey.
        /// </summary>
        public byte[] GetEntryByKeyFromValueList(int valueListId, int clientId, string key)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var valueListService = ServiceFactory.Get<IValueListService>();
                    var cache = valueListService.CreateDatabaseSearchCache(valueListId, false);
                    var item = cache.GetEntryByKey(key);
                    // A missing entry gives a null array rather than a serialized null, so callers
                    // must check for null before decoding.
                    if (item == null)
                        return null;
                    var payloadBytes = PayloadHelper.ObjectToCompressedBytes(item, GetCompressionType());
                    return payloadBytes;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the row indices the cache writes to its out parameter for rows where column
        /// contains word, for this client only.
        /// </summary>
        public List<int> CheckColumnForContainingWordFromValueList(int valueListId, int clientId, string word, string column)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var valueListService = ServiceFactory.Get<IValueListService>();
                    var cache = valueListService.CreateDatabaseSearchCache(valueListId, false);
                    // The list comes back exactly as the cache set it, with no copying or sorting.
                    cache.CheckColumnForContainingWord(word, column, new List<int> { clientId }, out List<int> result, false);
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Fetches the entries for several keys for this client and returns them compressed as one
        /// payload.
        /// </summary>
        public byte[] GetEntriesByKeysFromValueList(int valueListId, int clientId, List<string> keys)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var valueListService = ServiceFactory.Get<IValueListService>();
                    var cache = valueListService.CreateDatabaseSearchCache(valueListId, false);
                    var result = cache.GetEntriesByKeys(keys, new List<int> { clientId });
                    var payloadBytes = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());
                    return payloadBytes;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        public string GetValueFromValueList(int valueListId, int clientId, string column, int index)
        {
            try
            {
                // Unlike most methods here, the scope label carries the list id, client, column
                // and index, so those values travel with the scope.
                using (_autoStopwatchFactory.Create(string.Format("ValueListId:{0} ClientId:{1} Column:{2} Index:{3}", valueListId, clientId, column, index)))
                {
                    var valueListService = ServiceFactory.Get<IValueListService>();
                    var cache = valueListService.CreateDatabaseSearchCache(valueListId, false);
                    // The index addresses the column values for this client. An index below zero
                    // or past the end makes the indexer throw, and that exception is handled and
                    // rethrown. Example: with values ["a","b"], index 1 gives "b" and index 2
                    // throws.
                    var result = Convert.ToString(cache.GetColumnValues(column, new List<int> { clientId })[index]);
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Passes clientId as a single int rather than a list and returns the cache's list
        /// directly, without converting the values.
        /// </summary>
        public List<string> GetValuesAsListFromValueList(int valueListId, int clientId, string column)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var valueListService = ServiceFactory.Get<IValueListService>();
                    var cache = valueListService.CreateDatabaseSearchCache(valueListId, false);
                    var result = cache.GetValuesAsList(column, clientId);
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Serializes every entry the cache holds for this client into one compressed payload.
        /// </summary>
        public byte[] GetAllEntriesFromValueList(int valueListId, int clientId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var valueListService = ServiceFactory.Get<IValueListService>();
                    var cache = valueListService.CreateDatabaseSearchCache(valueListId, false);
                    var result = cache.GetAllEntries(new List<int> { clientId });
                    var payloadBytes = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());
                    return payloadBytes;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Makes the same ContainsKey call as ContainsKeyFromValueList, so both return the same
        /// answer for the same arguments.
        /// </summary>
        public bool ContainsKeyValueFromValueList(int valueListId, int clientId, string keyValue)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var valueListService = ServiceFactory.Get<IValueListService>();
                    var cache = valueListService.CreateDatabaseSearchCache(valueListId, false);
                    var result = cache.ContainsKey(keyValue, clientId);
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        //********** Addresses **********

        public byte[] GetValuesFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string searchText)
        {
            // Each address method gets its cache from the address service by config, address type,
            // client and profile, and then passes the client id to the query again.
            try
            {
                // The scope label includes the search text along with the config, address type and
                // client id.
                using (_autoStopwatchFactory.Create(string.Format("configId:{0} adrType:{1} clientId:{2} text:{3}", addressConfigId, addressType, clientId, searchText)))
                {
                    var addressService = ServiceFactory.Get<IAddressService>();
                    var cache = addressService.GetDatabaseSearchCacheForAddressConfig(addressConfigId, addressType, clientId, true, profileId);
                    // As in the value-list version, null is passed as the second argument and no
                    // client list is given to GetValues.
                    var result = cache.GetValues(searchText, null);
                    var payloadBytes = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());
                    return payloadBytes;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Address counterpart of the single-column complete match; only the way the cache is
        /// obtained differs.
        /// </summary>
        public List<int> CheckColumnForTextCompleteMatchFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string word, string column)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var addressService = ServiceFactory.Get<IAddressService>();
                    var cache = addressService.GetDatabaseSearchCacheForAddressConfig(addressConfigId, addressType, clientId, true, profileId);
                    List<int> result = null;
                    result = CompleteMatchIndices(cache, clientId, new Dictionary<string, string> { { column, word } });
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Two-column address match. Equal column names make the initializer throw
        /// ArgumentException before the cache is queried.
        /// </summary>
        public List<int> CheckColumnForTextCompleteMatchFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string word, string column, string word2, string column2)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var addressService = ServiceFactory.Get<IAddressService>();
                    var cache = addressService.GetDatabaseSearchCacheForAddressConfig(addressConfigId, addressType, clientId, true, profileId);
                    List<int> result = null;
                    result = CompleteMatchIndices(cache, clientId, new Dictionary<string, string> { { column, word }, { column2, word2 } });
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Takes any number of column/word pairs. Rows beyond the shortest fetched column are never
        /// checked, as CompleteMatchIndices explains.
        /// </summary>
        public List<int> CheckColumnForTextCompleteMatchFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, Dictionary<string, string> columnWordPairDictionary)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var addressService = ServiceFactory.Get<IAddressService>();
                    var cache = addressService.GetDatabaseSearchCacheForAddressConfig(addressConfigId, addressType, clientId, true, profileId);
                    List<int> result = null;
                    result = CompleteMatchIndices(cache, clientId, columnWordPairDictionary);
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        public Dictionary<string, List<string>> GetValuesByKeysFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, List<string> keys)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var addressService = ServiceFactory.Get<IAddressService>();
                    var cache = addressService.GetDatabaseSearchCacheForAddressConfig(addressConfigId, addressType, clientId, true, profileId);
                    var result = cache.GetValuesByKeys(keys, new List<int> { clientId })
                        .ToDictionary(p => p.Key, p => p.Value.Select(Convert.ToString).ToList());
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Answers from the address cache alone; no payload is built.
        /// </summary>
        public bool ContainsKeyFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string key)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var addressService = ServiceFactory.Get<IAddressService>();
                    var cache = addressService.GetDatabaseSearchCacheForAddressConfig(addressConfigId, addressType, clientId, true, profileId);
                    var result = cache.ContainsKey(key, clientId);
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Column values for this client, converted to strings in cache order;
        /// GetValueFromAddresses indexes into the same sequence.
        /// </summary>
        public List<string> GetColumnValuesFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string columnName)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var addressService = ServiceFactory.Get<IAddressService>();
                    var cache = addressService.GetDatabaseSearchCacheForAddressConfig(addressConfigId, addressType, clientId, true, profileId);
                    var result = cache.GetColumnValues(columnName, new List<int> { clientId }).Select(Convert.ToString).ToList();
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        public byte[] GetEntryByKeyFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string key)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var addressService = ServiceFactory.Get<IAddressService>();
                    var cache = addressService.GetDatabaseSearchCacheForAddressConfig(addressConfigId, addressType, clientId, true, profileId);
                    var item = cache.GetEntryByKey(key);
                    // A missing entry returns null instead of a compressed payload.
                    if (item == null)
                        return null;
                    var payloadBytes = PayloadHelper.ObjectToCompressedBytes(item, GetCompressionType());
                    return payloadBytes;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        public List<int> CheckColumnForContainingWordFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string word, string column)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var addressService = ServiceFactory.Get<IAddressService>();
                    var cache = addressService.GetDatabaseSearchCacheForAddressConfig(addressConfigId, addressType, clientId, true, profileId); ;
                    List<int> result = null;
                    // The null initial value is overwritten by the out argument, so the result is
                    // whatever CheckColumnForContainingWord assigns.
                    cache.CheckColumnForContainingWord(word, column, new List<int> { clientId }, out result, false);
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        public byte[] GetEntriesByKeysFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, List<string> keys)
        {
            try
            {
                // The label joins the keys with ";". A null keys list makes string.Join throw
                // ArgumentNullException here, before any cache work, and that still reaches
                // HandleException.
                using (_autoStopwatchFactory.Create(string.Format("configId:{0} adrType:{1} clientId:{2} text:{3}", addressConfigId, addressType, clientId, string.Join(";", keys))))
                {
                    var addressService = ServiceFactory.Get<IAddressService>();
                    var cache = addressService.GetDatabaseSearchCacheForAddressConfig(addressConfigId, addressType, clientId, true, profileId);
                    var result = cache.GetEntriesByKeys(keys, new List<int> { clientId });
                    var payloadBytes = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());
                    return payloadBytes;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        public string GetValueFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string column, int index)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var addressService = ServiceFactory.Get<IAddressService>();
                    var cache = addressService.GetDatabaseSearchCacheForAddressConfig(addressConfigId, addressType, clientId, true, profileId);
                    // The same range rule applies as in GetValueFromValueList: an index outside
                    // this client's column values throws.
                    var result = Convert.ToString(cache.GetColumnValues(column, new List<int> { clientId })[index]);
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }
        /// <summary>
        /// Passes clientId as a single int and returns the cache's list of strings unchanged.
        /// </summary>
        public List<string> GetValuesAsListFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string column)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var addressService = ServiceFactory.Get<IAddressService>();
                    var cache = addressService.GetDatabaseSearchCacheForAddressConfig(addressConfigId, addressType, clientId, true, profileId);
                    var result = cache.GetValuesAsList(column, clientId);
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Serializes all of this client's entries from the address cache into one payload.
        /// </summary>
        public byte[] GetAllEntriesFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var addressService = ServiceFactory.Get<IAddressService>();
                    var cache = addressService.GetDatabaseSearchCacheForAddressConfig(addressConfigId, addressType, clientId, true, profileId);
                    var result = cache.GetAllEntries(new List<int> { clientId });
                    var payloadBytes = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());
                    return payloadBytes;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Makes the same ContainsKey call as ContainsKeyFromAddresses.
        /// </summary>
        public bool ContainsKeyValueFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string keyValue)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var addressService = ServiceFactory.Get<IAddressService>();
                    var cache = addressService.GetDatabaseSearchCacheForAddressConfig(addressConfigId, addressType, clientId, true, profileId);
                    var result = cache.ContainsKey(keyValue, clientId);
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the whole address cache, converted for transfer, as a compressed payload.
        /// </summary>
        public byte[] CreateDatabaseSearchCacheForAddresses(int addressConfigId, AddressType addressType, int clientId, bool splitColumnValues, int profileId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var addressService = ServiceFactory.Get<IAddressService>();
                    // The cache is fetched with true as its fourth argument, the same as every
                    // other address method here.
                    var cache = addressService.GetDatabaseSearchCacheForAddressConfig(addressConfigId, addressType, clientId, true, profileId);
                    // ToDatabaseSearchCacheForWeb receives the config id, profile, address type
                    // and client id together with the cache and produces the object that gets
                    // serialized.
                    var cacheWeb = ToDatabaseSearchCacheForWeb(addressConfigId, cache, profileId, addressType, clientId);
                    var payloadBytes = PayloadHelper.ObjectToCompressedBytes(cacheWeb, GetCompressionType());
                    return payloadBytes;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }
        //********** LookupTable **********
        public byte[] GetLookupTable(int id)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var lookupTableService = ServiceFactory.Get<ILookupTableService>();
                    // The table is fetched by id alone, with no client or profile, and compressed
                    // like the cache results.
                    var result = lookupTableService.GetLookupTable(id);
                    var payloadBytes = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());
                    return payloadBytes;
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        public byte[] GetValuesFromValueList(int valueListId, int clientId, string searchText, string[] categories)
        {
            // A null categories array falls back to the three-argument overload. That overload has
            // its own try/catch, so the exception handling still runs once. Any non-null array,
            // even an empty one, takes the category-aware path below.
            if (categories == null)
                return GetValuesFromValueList(valueListId, clientId, searchText);
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var cache = ServiceFactory.Get<IValueListService>().CreateDatabaseSearchCache(valueListId, false);
                    // Unlike the fallback, this call passes the categories as a list and narrows
                    // the search to this client.
                    var result = cache.GetValues(searchText, categories.ToList(), new List<int> { clientId });
                    return PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        public byte[] GetEntriesByKeys(int valueListId, int clientId, List<string> keys, List<string> categories)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var cache = ServiceFactory.Get<IValueListService>().CreateDatabaseSearchCache(valueListId, false);
                    // Passes both the keys and the categories, with the client wrapped in a
                    // one-element list, and returns the compressed result.
                    var result = cache.GetEntriesByKeys(keys, categories, new List<int> { clientId });
                    return PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        public byte[] GetEntryBySynonym(int valueListId, int clientId, string synonym)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    var cache = ServiceFactory.Get<IValueListService>().CreateDatabaseSearchCache(valueListId, false);
                    // Looks up an entry by synonym for this client; a missing entry returns null
                    // rather than a payload.
                    var item = cache.GetEntryBySynonym(synonym, clientId);
                    if (item == null)
                        return null;
                    return PayloadHelper.ObjectToCompressedBytes(item, GetCompressionType());
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        public string GetManufacturer(int addressId)
        {
            try
            {
                // The return statement sits inside the brace-less using, so the scope is disposed
                // after the service call completes.
                using (_autoStopwatchFactory.Create("-"))
                    return ServiceFactory.Get<IAddressService>().GetManufacturer(addressId);
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        public string GetPartners(int addressId)
        {
            try
            {
                // Returns the address service's string for this address unchanged, with the same
                // scope and exception handling as GetManufacturer.
                using (_autoStopwatchFactory.Create("-"))
                    return ServiceFactory.Get<IAddressService>().GetPartners(addressId);
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Row indices, in the order of the cache's column values for the client, whose columns all hold exactly the given words.
        /// </summary>
        private static List<int> CompleteMatchIndices(IDatabaseSearchCache cache, int clientId, IDictionary<string, string> columnWords)
        {
            // One client list is built once and shared by every column fetch.
            var clientIds = new List<int> { clientId };
            // ToList stores each column's values once. Without it, columns would stay a lazy
            // query, and every columns.All call in the Where below would call GetColumnValues
            // again for each row index.
            var columns = columnWords.Select(p => new { Word = p.Value, Values = cache.GetColumnValues(p.Key, clientIds) }).ToList();
            // Min would throw InvalidOperationException on an empty sequence, so an empty
            // dictionary yields a count of zero and an empty result. Otherwise only indices below
            // the shortest column's length are checked.
            int count = columns.Count == 0 ? 0 : columns.Min(c => c.Values.Count);
            // A row index is kept only if every column's value at that index, converted with
            // Convert.ToString, equals its word ignoring case. Example: column A ["x","Y","z"]
            // with word "y" and column B ["1","2"] with word "2" give count 2. Index 0 fails on
            // "x", and index 1 matches both columns, so the result is [1].
            return Enumerable.Range(0, count)
                .Where(i => columns.All(c => string.Equals(Convert.ToString(c.Values[i]), c.Word, StringComparison.OrdinalIgnoreCase)))
                .ToList();
        }
}
}
