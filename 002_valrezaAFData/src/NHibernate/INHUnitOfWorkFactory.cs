/*
 * Factory contract that yields an NHibernate unit of work per Create call.
 */
namespace valreza.AF.Data.NHibernate
{
    public interface INHUnitOfWorkFactory
    {
        INHUnitOfWork Create();
    }
}
