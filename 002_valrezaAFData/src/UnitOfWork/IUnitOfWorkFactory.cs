namespace valreza.AF.Data.UnitOfWork
{
    /// <summary>
    /// Factory for units; a given connection string opens a separate connection.
    /// </summary>
    public interface IUnitOfWorkFactory
    {
        IUnitOfWork Create();

        /// <summary>
        /// Create a new Unit of Work
        /// </summary>
        /// <param name="unitOfWorkType"></param>
        /// <param name="connectionString"> if this is set then a new connection is created</param>
        /// <returns></returns>
        IUnitOfWork Create(UnitOfWorkType unitOfWorkType, string connectionString = null);

        /// <summary>
        /// Create a new Unit of Work
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="connectionString"> if this is set then a new connection is created</param>
        /// <returns></returns>
        IUnitOfWork Create(IUnitOfWork parent, string connectionString = null);

        /// <summary>
        /// Create a new Unit of Work
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="unitOfWorkType"></param>
        /// <param name="connectionString"> if this is set then a new connection is created</param>
        /// <returns></returns>
        IUnitOfWork Create(IUnitOfWork parent, UnitOfWorkType unitOfWorkType, string connectionString = null);
    }
}
