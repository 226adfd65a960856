namespace valreza.AF.Common
{
    /// <summary>
    /// A simple iterface to define a configuration container
    /// </summary>
    /// <see cref="System.Configuration.IConfigurationHandler"/>
    public interface IConfigContainer<T> where T : class
    {
        /// <summary>
        /// Finds and returns a configuration under a certain key
        /// </summary>
        /// <param name="key">the key to find value for</param>
        /// <returns>the value found</returns>
        T Get(string key);

        /// <summary>
        /// Returns the value under key typed as TVal; TVal must be a reference type.
        /// </summary>
        TVal GetValue<TVal>(string key) where TVal : class;

        /// <summary>
        /// Removes a configuration from the configuration container
        /// </summary>
        /// <param name="key">the key to remove</param>
        void Remove(string key);

        /// <summary>
        /// Adds a value under a given equal_key to the configuration container.
        /// </summary>
        /// <param name="key">the key</param>
        /// <param name="value">the value to store</param>
        void Add(string key, T value);

        /// <summary>
        /// Clear the whole configuration container
        /// </summary>
        void Clear();
    }
}
