/*
 * Create returns a new NHUnitOfWork whose session comes from NHibernateHelper's shared factory.
 */
namespace valreza.AF.Data.NHibernate
{
    public class NHUnitOfWorkFactory : INHUnitOfWorkFactory
    {
        public INHUnitOfWork Create()
        {
            return new NHUnitOfWork();
        }
    }
}
