/*
 * Holds the column configurations for a full-text search and prepares them through Initialize,
 * which initializes each column configuration and then sets Initialized.
 */
using System.Collections.Generic;
using valreza.AF.Common.Logging;

namespace valreza.Learning.Domain.ValueObjects.Recognition.ValueLists
{
    public class FullTextRecognitionConfiguration
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FullTextRecognitionConfiguration));
        private List<IFullTextSearchColumnConfiguration> _columnConfigurations = new List<IFullTextSearchColumnConfiguration>();

        public List<IFullTextSearchColumnConfiguration> ColumnConfigurations
        {
            get { return _columnConfigurations; }
            set { _columnConfigurations = value; }
        }

        public bool Initialized { get; set; }

        public int Id { get; set; }

        /// <summary>
        /// The lock object is static, so Initialize calls on different instances are serialized as
        /// well, not only calls on the same instance.
        /// </summary>
        private static volatile object _lock = new object();
        public bool OneMandatoryHitEnough { get; set; }

        public void Initialize()
        {
            lock (_lock)
            {
                // Initialized is not checked here, so every call initializes each column
                // configuration again.
                foreach (var columnConfiguration in _columnConfigurations)
                {
                    columnConfiguration.Initialize();
                }
                Initialized = true;
            }
        }
    }
}
