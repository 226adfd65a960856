using System;

namespace valreza.Workflow.Core.Supervisor
{
    /// <summary>
    ///     Exception thrown when an error occous in a storage implementation or while an attempt of storing or getting data
    ///     from one
    /// </summary>
    public class ServerInternalStorageException : Exception
    {
        /// <summary>
        /// The details go into Exception.Source, not Message, so a handler must read Source to get
        /// them.
        /// </summary>
        public ServerInternalStorageException(string messageIn, string detailsIn)
            : base(messageIn)
        {
            Source = detailsIn;
        }
    }

    /// <summary>
    ///     Exception thrown on error occurring when querying the database
    /// </summary>
    public class SupervisorDatabaseQueryException : Exception
    {
        /// <summary>
        /// As above, the details are kept in Source.
        /// </summary>
        public SupervisorDatabaseQueryException(string messageIn, string detailsIn)
            : base(messageIn)
        {
            Source = detailsIn;
        }
    }

    /// <summary>
    ///     Generelle Exception vom Supervisor
    /// </summary>
    public class SupervisorGeneralException : Exception
    {
        /// <summary>
        /// As above, the details are kept in Source.
        /// </summary>
        public SupervisorGeneralException(string messageIn, string detailsIn)
            : base(messageIn)
        {
            Source = detailsIn;
        }
    }
}
