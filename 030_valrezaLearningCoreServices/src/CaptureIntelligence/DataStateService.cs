/*
 * Returns the repository's count of remaining documents, read in a unit of work that is committed
 * after the query; a failure is logged and rethrown.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;


namespace valreza.Learning.Core.Services.CaptureIntelligence
{
    public class DataStateService : valreza.Learning.Core.ServiceBase.ServiceBase, IDataStateService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(DataStateService));

        public int GetNumberOfNotCompletedDocuments()
        {
            // Uses CreateUnitOfWork's default type, unlike the read-committed units of work in
            // AllowedValuesListService.
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {

                try
                {
                    IDataStateRepository dataStateRepository = RepositoryFactory.Get<IDataStateRepository>(unitOfWork);

                    int result = dataStateRepository.GetNumberOfRemainingDocuments();

                    unitOfWork.Commit();

                    return result;

                }
                catch (Exception exc)
                {
                    Log.Error(exc);
                    throw;
                }

            }
        }
    }
}
