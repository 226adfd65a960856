/*
 * Keeps a two-level lookup index over the entities inherited from
 * EntityCacheContainer<AddressMapping>, keyed first by AddressConfigMappingId and then by
 * ExternalNumber. TryGetValue rebuilds the index lazily, and only when the inherited _lastFill has
 * moved past the time of the last rebuild. The index therefore follows full fills, not
 * single-entry changes that leave _lastFill as it is. Clear empties both the inherited data and
 * the index, and resets the rebuild time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses;

// ReSharper disable AccessToStaticMemberViaDerivedType

namespace valreza.Learning.Data.Cache.Cache
{
    public class AddressMappingCache : EntityCacheContainer<AddressMapping>
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AddressMappingCache));
        /// <summary>
        /// Outer map from mapping id to an inner map of external number to entity. It is read or
        /// rebuilt only while the lock on this instance is held.
        /// </summary>
        private readonly IDictionary<int, Dictionary<string, AddressMapping>> _dictionary = new Dictionary<int, Dictionary<string, AddressMapping>>(1000);
        private DateTime _lastDictionaryInitialisation = DateTime.MinValue;

        private IDictionary<int, Dictionary<string, AddressMapping>> Initialize()
        {
            // Example: after a fill dated 10:00 the stored time is still MinValue, so the index is
            // rebuilt and the time set to 10:00. Later calls skip the rebuild until a fill with a
            // newer date.
            if(_lastDictionaryInitialisation < _lastFill)
            {
               Stopwatch stopwatch = new Stopwatch();
               stopwatch.Start();

               _dictionary.Clear();

               foreach (var entity in Values)
               {
                  if (!_dictionary.ContainsKey(entity.AddressConfigMappingId))
                  {
                     var map = new Dictionary<string, AddressMapping>(10000);
                     _dictionary[entity.AddressConfigMappingId] = map;
                  }

                  // When two entities share both the mapping id and the external number, the one
                  // enumerated last wins.
                  _dictionary[entity.AddressConfigMappingId][entity.ExternalNumber] = entity;
               }


               stopwatch.Stop();
               if (_lastDictionaryInitialisation != DateTime.MinValue)
               {
                  _log.InfoFormat("Reinitialisation of AddressMappingCache in: {0}ms", stopwatch.ElapsedMilliseconds);
               }
               else
               {
                  _log.InfoFormat("First initialisation of AddressMappingCache in: {0}ms", stopwatch.ElapsedMilliseconds);
               }
               _lastDictionaryInitialisation = _lastFill;
            }

            return _dictionary;
        }


        /// <summary>
        /// Example: an entity with mapping id 5 and number "A1" is found by (5, "A1"), while (6,
        /// "A1") returns false and sets value to null.
        /// </summary>
        public bool TryGetValue(int addressConfigMappingId, string externalNumber, out AddressMapping value)
        {
            lock (this)
            {
                var dictionary = Initialize();

                value = null;
                if (dictionary.TryGetValue(addressConfigMappingId, out var subDictionary))
                {
                    return subDictionary.TryGetValue(externalNumber, out value);
                }
                else
                {
                    return false;
                }
            }
        }

        public override void Clear()
        {
            base.Clear();
            lock (this)
            {
                _dictionary.Clear();
                // Resetting to MinValue makes the next fill with any later date trigger a rebuild,
                // logged as a first initialisation.
                _lastDictionaryInitialisation = DateTime.MinValue;
            }
        }
    }
}
