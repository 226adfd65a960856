namespace valreza.Learning.Domain.Entities
{
    /// <summary>
    /// Interface for every BusinessEntity, which shall be persisted.
    /// </summary>
    public interface IDeletedMarker
    {
        /// <summary>
        /// Deleted is read-only here, so implementers decide how it is set.
        /// </summary>
        bool Deleted { get; }
    }

    /// <summary>
    /// State of an entity row compared to its persisted version.
    /// </summary>
    public enum RowState
    {
        /// <summary>
        /// Neutral means unchanged since the entity was loaded.
        /// </summary>
        Neutral = 0,
        Added = 1,
        Updated = 2,
        Deleted = 3
    }
}
