using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.ValueListEntities;

namespace valreza.Learning.Core.IServices.ValueLists
{
    /// <summary>
    /// An interface of a service that provides functionalty for CRUD on value lists and entities inside.
    /// </summary>
    public interface IValueListEntityService
    {
        /// <summary>
        /// Gets all entities for a given value list.
        /// </summary>
        /// <typeparam name="TEntity">The type of the entities to get.</typeparam>
        /// <param name="valueList">The value list that contains the entities</param>
        /// <returns>List of entities</returns>
        IEnumerable<TEntity> GetAll<TEntity>(IValueList valueList) where TEntity : ValueListEntityBase;

        /// <summary>
        /// Updates the entities in the given value list.
        /// </summary>
        /// <param name="valueList">The value list in that the entities should be updated.</param>
        /// <param name="entities">The entities.</param>
        void Update(IValueList valueList, IEnumerable<ValueListEntityBase> entities);
    }
}
