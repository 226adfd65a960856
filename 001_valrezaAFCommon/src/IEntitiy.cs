namespace valreza.AF.Common
{
    /// <summary>
    /// Interface for database entities.
    /// </summary>
    /// <typeparam name="TKey">Datatype für Primärschlüssel.</typeparam>
    public interface IEntitiy<TKey>
    {
        /// <summary>
        /// Primärschlüssel des Datensatzes.
        /// </summary>
        TKey Id { get; set; }
    }
}
