/*
 * Repository for import configurations that receives its unit of work from the caller and passes
 * it to RepositoryBase. GetConfigurations returns a newly created ImportConfiguration list, and
 * logs and rethrows any exception raised inside its try block.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Data;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Import;
using valreza.Learning.Data.IRepositories.Converter;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Data.Repositories.Converter
{
    /// <summary>
    /// Konversionsservice Repository Implementierung
    /// </summary>
    public class ConversationRepository : RepositoryBase, IConversationRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ConversationRepository));
        public ConversationRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Gets the configurations.
        /// </summary>
        public List<ImportConfiguration> GetConfigurations()
        {
            var configurations = new List<ImportConfiguration>();

            try
            {
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // A bare throw rethrows the original exception with its stack trace after logging,
                // so callers still see the failure.
                throw;
            }

            return configurations;
        }
    }
}
