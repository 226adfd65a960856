using valreza.AF.Common;

namespace valreza.AF.Data.Repositories
{
    /// <summary>
    /// Marks a repository that RepositoryFactory can create.
    /// </summary>
    public interface IRepository
    {
    }

    /// <summary>
    /// Minimal CRUD contract for entities keyed by TKey.
    /// </summary>
    public interface IRepository<T, TKey> : IRepository where T : IEntitiy<TKey>
    {
        void Insert(T item);
        void Delete(T item);
        void Update(T item);

        T GetById(TKey id);
    }
}
