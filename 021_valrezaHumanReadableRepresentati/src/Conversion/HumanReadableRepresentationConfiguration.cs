using System.Collections.Generic;

namespace valreza.HumanReadableRepresentation.Conversion
{
    /// <summary>
    /// Configuration holder supporting typed, dictionary-based key value to find stored configuration.
    /// </summary>
    public class HumanReadableRepresentationConfiguration
    {
        /// <summary>
        /// Keys are compared ordinally and case-sensitively. The dictionary is not synchronized, so
        /// concurrent Add and Reset calls need external locking.
        /// </summary>
        private Dictionary<string, object> _configuration = new Dictionary<string, object>();

        /// <summary>
        /// Gets a config value with type safety.
        /// </summary>
        /// <typeparam name="T">Expected type.</typeparam>
        /// <param name="key">Configuration key.</param>
        /// <param name="value">Output value or default if missing.</param>
        /// <returns>True if found and of correct type.</returns>
        public bool TryGet<T>(string key, out T value)
        {
            value = default;

            // "is T" needs the exact boxed type. An int stored as long, or as the string "1031",
            // is reported as missing.
            if (!_configuration.TryGetValue(key, out object rawValue) || !(rawValue is T typedValue))
            {
                return false;
            }

            value = typedValue;
            return true;
        }

        /// <summary>
        /// Adds or sets a config entry.
        /// </summary>
        /// <param name="key">Key name.</param>
        /// <param name="value">Value to store.</param>
        public void Add(string key, object value)
        {
            // Add overwrites any existing value for the key, so it never throws on duplicates.
            _configuration[key] = value;
        }

        /// <summary>
        /// Clears all stored configuration.
        /// </summary>
        public void Reset()
        {
            _configuration.Clear();
        }
    }
}
