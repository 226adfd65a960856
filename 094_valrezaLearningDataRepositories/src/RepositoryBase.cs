/*
 * Adds three things to the framework RepositoryBase for the learning repositories: an entity cache
 * resolved lazily from the kernel, a static reflection helper that resets the encoding provider
 * list, and a helper that runs a raw non-query command on the unit of work's connection.
 */
using System.Data;
using System.Text;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.Cache.Cache;
using Ninject;

namespace valreza.Learning.Data.Repositories
{
    public abstract class RepositoryBase : valreza.AF.Data.Repositories.RepositoryBase
    {
        private IEntityCache _entityCache;
        /// <summary>
        /// TryGet may return null. Because ?? checks the field again each time, a null result is
        /// resolved afresh on the next access instead of being cached.
        /// </summary>
        protected IEntityCache EntityCache
        {
            // ReSharper disable once AssignNullToNotNullAttribute
            get { return _entityCache ?? (_entityCache = Kernel.Instance.TryGet<IEntityCache>()); }
        }

        protected RepositoryBase(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Sets the private static field s_providers on EncodingProvider to null through
        /// reflection. If the runtime has no field by that name, GetField returns null and SetValue
        /// throws NullReferenceException.
        /// </summary>
        public static void InitEncodingSerializationWorkaround()
        {
            var type = typeof(EncodingProvider);
            var field = type.GetField("s_providers", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            field.SetValue(null, null);
        }

        /// <summary>
        /// Null or whitespace text throws ArgumentNullException. The timeout is given in seconds
        /// and defaults to 30. Unlike the repositories' other calls, ExecuteNonQuery is called
        /// directly, with no retry wrapper.
        /// </summary>
        public void RunSqlCommand(string sqlCommand, int timeoutInSeconds = 30)
        {
            if (string.IsNullOrWhiteSpace(sqlCommand))
            {
                throw new System.ArgumentNullException("sqlCommand");
            }

            using (IDbCommand command = Statics.GetCommand(sqlCommand, DBConnection))
            {
                command.CommandTimeout = timeoutInSeconds;
                command.ExecuteNonQuery();
            }
        }

    }
}
