/*
 * A disposable holder of an NHibernate session with a Commit step and a disposed flag.
 */
using System;
using NHibernate;

namespace valreza.AF.Data.NHibernate
{
    public interface INHUnitOfWork : IDisposable
    {
        ISession Session { get;}
        bool IsDisposed { get; }
        
        void Commit();
    }
}
