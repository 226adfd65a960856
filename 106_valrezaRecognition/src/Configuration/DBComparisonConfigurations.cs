using System;
using System.Data;
using valreza.CaptureThis.Common;
using valreza.Recognition.Configuration;

namespace valreza.Recognition.ImproveAndNormalize.FuzzyImprovement
{
    /// <summary>
    /// The database comparison of a supplier script: the fuzzy improvement set that its fuzzy improvements
    /// share, filled from the supplier database of the profile's address connection.
    /// </summary>
    [Serializable]
    public class DBComparisonConfigurations
    {
        private FuzzyImprovementSet linkedSet = new FuzzyImprovementSet();

        [NonSerialized]
        private FuzzySupplierConfiguration supplierConfiguration;

        public FuzzyImprovementSet LinkedSet
        {
            get { return linkedSet; }
            set { linkedSet = value; }
        }

        public FuzzySupplierConfiguration SupplierConfiguration
        {
            get { return supplierConfiguration; }
        }

        /// <summary>
        /// Takes the supplier columns, tables and connection of the address connection for the next Initialize.
        /// </summary>
        public void LoadSupplierConfiguration(FuzzySupplierConfiguration configuration)
        {
            supplierConfiguration = configuration;
        }

        /// <summary>
        /// Points the linked set at the supplier database over the given connection, with the script's fuzzy
        /// configuration and the profile's bad and prioritized suppliers.
        /// </summary>
        public void Initialize(ScriptConfiguration configuration, IDbConnection connection, int profileId, string storedProcedureQuery, string storedProcedureCountQuery)
        {
            if (configuration == null) throw new ArgumentNullException("configuration");
            if (supplierConfiguration == null) throw new InvalidOperationException("LoadSupplierConfiguration must be called first.");

            if (configuration.FuzzyConfig == null)
                configuration.FuzzyConfig = new FuzzyImprovementConfiguration();
            supplierConfiguration.Initialize(configuration.FuzzyConfig, connection, linkedSet, configuration.MainManager, profileId, storedProcedureQuery, storedProcedureCountQuery);
        }
    }
}
