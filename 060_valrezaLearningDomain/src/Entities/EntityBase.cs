using System;

namespace valreza.Learning.Domain.Entities
{
    /// <summary>
    /// Base of the persistent entities: key, concurrency stamps, creation time and the users who
    /// created and last changed it. The members are auto-properties, so their backing fields are
    /// private instance fields of this class.
    /// </summary>
    [Serializable]
    public abstract class EntityBase : IEntityBase
    {
        public virtual int Id { get; set; }

        public virtual DateTime LastChangeOn { get; set; }

        public virtual int Revision { get; set; }

        public virtual DateTime ObjectCreation { get; protected set; } = DateTime.Now;

        public virtual string CreatedBy { get; set; }

        public virtual string ChangedBy { get; set; }
    }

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
        Deleted = 3,
        Unchanged = Neutral,
        // the organisational-unit rows of the data-source dialogs (032)
        Ok = Neutral
    }
}
