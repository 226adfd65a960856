/*
 * Declares three operations that share a FuzzyImprovementConfiguration, a
 * RecognitionResultSetBase, a page number and an IDbConnection supplied by the caller. Two
 * operations also take a FuzzyImprovementSet.
 */
using System.Collections.Generic;
using System.Data;
using valreza.CaptureThis.Common.Fuzzy;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.Recognition.ImproveAndNormalize
{
    public interface IFuzzyImprovementService
    {
        /// <summary>
        /// Returns a map from string keys to string arrays; argIndex selects an argument and
        /// reloadStreetCompanies is a caller-set flag.
        /// </summary>
        Dictionary<string, string[]> RunPreQuery(FuzzyImprovementConfiguration config, IDbConnection connection, RecognitionResultSetBase resultSet, int page, int argIndex, bool reloadStreetCompanies, IFuzzyConfiguration scriptConfig);
        void UpdateResultSet(FuzzyImprovementConfiguration config, RecognitionResultSetBase resultSet, int page, FuzzyImprovementSet set, IDbConnection connection, IFuzzyConfiguration configuration);
        /// <summary>
        /// Client addresses arrive grouped under string keys, each holding a list of Address,
        /// alongside the AddressType to check.
        /// </summary>
        void RunFuzzyCheck(FuzzyImprovementConfiguration config, IDbConnection connection, FuzzyImprovementSet fuzzyImprovementSet, RecognitionResultSetBase resultSet, int page, int argIndex, IFuzzyConfiguration scriptConfig, Dictionary<string, List<Address>> clientAddresses, AddressType addressType);
    }
}
