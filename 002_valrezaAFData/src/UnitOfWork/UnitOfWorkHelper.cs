/*
 * Hands out units of work per helper instance, reusing the last one while it is still usable, so
 * nested calls share one unit and its connection. Reuse goes through Begin, which on
 * UnitOfWorkBase raises the usage counter, so every unit returned needs its own Dispose.
 * ReuseUnitOfWork lets a caller seed the helper with a unit from elsewhere.
 */
using System;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data.NHibernate;
using valreza.Data;
using Ninject;

namespace valreza.AF.Data.UnitOfWork
{
    public class UnitOfWorkHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UnitOfWorkHelper));
        private IUnitOfWork _currentUnitOfWork;

        public virtual IUnitOfWork CreateUnitOfWork()
        {
            return CreateUnitOfWork(UnitOfWorkType.Default);
        }

        public IUnitOfWork CreateUnitOfWork(string connectionString)
        {
            return CreateUnitOfWork(UnitOfWorkType.Default, connectionString);
        }

        /// <summary>
        /// Always a new NHUnitOfWork; the helper does not cache NHibernate units.
        /// </summary>
        public INHUnitOfWork CreateNHUnitOfWork()
        {
            return new NHUnitOfWork();
        }


        public IUnitOfWork CreateUnitOfWork(UnitOfWorkType unitOfWorkType, string connectionString = null)
        {
            IUnitOfWork unitOfWork;


            // A Default or NoTransaction request takes any active unit, even a transactional one,
            // while a Transaction request reuses only a Transaction unit. Example: the current
            // unit is NoTransaction and the request is Transaction, so a new unit comes from the
            // factory.
            if (_currentUnitOfWork != null 
                && _currentUnitOfWork.IsActive
                && !_currentUnitOfWork.IsDisposed
                && (_currentUnitOfWork.UnitOfWorkType == unitOfWorkType || unitOfWorkType == UnitOfWorkType.Default || unitOfWorkType == UnitOfWorkType.NoTransaction)
                )
                {
                unitOfWork = _currentUnitOfWork;
                unitOfWork = unitOfWork.Begin();
               
            }
            else
            {
                // The factory's unit is begun without a parent, so it has no link to the previous
                // current unit.
                unitOfWork = IoC_Kernel.Kernel.Instance.Get<IUnitOfWorkFactory>().Create(unitOfWorkType, connectionString);
                unitOfWork = unitOfWork.Begin();
            }

            // Clearing the field before retrying sends the retry to the factory path.
            if (unitOfWork.IsDisposed)
            {
                _currentUnitOfWork = null;
                _log.ErrorFormat("UnitOfWork is disposed! Create new UOW!");
                unitOfWork = CreateUnitOfWork(unitOfWorkType, connectionString);
            }

            _currentUnitOfWork = unitOfWork;

            return unitOfWork;
        }


        public UnitOfWorkHelper ReuseUnitOfWork(IUnitOfWork unitOfWork)
        {
            if (unitOfWork == null) throw new ArgumentNullException("unitOfWork");
            if (unitOfWork.IsDisposed) throw new ArgumentException("unitOfWork is disposed!", "unitOfWork");


            _currentUnitOfWork = unitOfWork;


            return this;
        }
    }
}
