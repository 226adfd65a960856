namespace valreza.SerializationUpdater
{
    /// <summary>
    /// Provides an interface to implement a set of data to rewrite the serialization string.
    /// </summary>
    internal interface ISerializationUpdate
    {
        /// <summary>
        /// To change a single serialization string to conform with the new serialization info provider.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>The changed data, if serialization has changed, null on error.</returns>
        DataSerializationEntry UpdateSerilizationData(DataSerializationEntry data);
    }
}
