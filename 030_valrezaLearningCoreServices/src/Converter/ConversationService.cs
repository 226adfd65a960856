/*
 * Runs one import pass. It opens a unit of work, reads the ImportConfiguration list through
 * IConversationRepository, hands that list to a new FileImportExportProcessor, and commits. Any
 * exception is logged and rethrown.
 */
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.IServices.Converter;
using valreza.Learning.Data.IRepositories.Converter;
using valreza.Import;
using System.Collections.Generic;
using System;

namespace valreza.Learning.Core.Services.Converter
{
    public class ConversationService : ServiceBase.ServiceBase, IConversationService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ConversationService));

        public void RunConversation()
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    IConversationRepository repo = RepositoryFactory.Get<IConversationRepository>(unitOfWork);
                    List<ImportConfiguration> importConfigurations = repo.GetConfigurations();

                    FileImportExportProcessor processor = new FileImportExportProcessor();
                    // Commit is reached only if RunImport returns normally. On an exception, the
                    // using block disposes the unit of work without committing.
                    processor.RunImport(importConfigurations);

                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // A bare throw keeps the original stack trace for callers after logging.
                throw;
            }
        }
    }
}
