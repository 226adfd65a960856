/*
 * Unit of work on a plain connection with no database transaction; Commit and Rollback only set
 * flags.
 */
using valreza.Data;

namespace valreza.AF.Data.UnitOfWork
{
    public class UnitOfWorkWithoutTransaction : UnitOfWorkBase
    {
        public UnitOfWorkWithoutTransaction(IDBConnection connection) : base(connection, UnitOfWorkType.NoTransaction)
        { }

        public override void Commit()
        {
            // While nested Begin calls are outstanding, Commit is ignored and the unit stays
            // active.
            if (UsageCounter <= 1)
                base.Commit();
        }
    }
}
