/*
 * Contract for a nestable, disposable unit of work that records whether it was committed or rolled
 * back and can be begun under a parent.
 */
using System;

namespace valreza.AF.Data.UnitOfWork
{
    public interface IUnitOfWork : IDisposable
    {
        bool IsActive { get; }
        bool WasCommitted { get; }
        bool WasRolledBack { get; }
        UnitOfWorkType UnitOfWorkType { get; }
        IUnitOfWork Parent { get; }
        bool IsDisposed { get; }
        
        void Commit();
        void Rollback();

        IUnitOfWork Begin();
        IUnitOfWork Begin(IUnitOfWork parent);
    }
}
