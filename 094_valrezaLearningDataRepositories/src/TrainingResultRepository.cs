using Ninject;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Data.Repositories
{
    /// <summary>
    /// This class does not have to use DB calls at all. The links between these tables are meant to be loose.
    /// </summary>
    public class TrainingResultRepository : RepositoryBase, ITrainingResultRepository
    {
        /// <summary>
        /// Kept for logging, although the class itself issues no queries.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (TrainingResultRepository));

        /// <summary>
        /// This constructor is needed because this class inherits from RepositoryBase!
        /// </summary>
        public TrainingResultRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// The training's result of a field is the recognition result stored for the document.
        /// </summary>
        public RecognitionResult Read(string archiveId, int fieldId)
        {
            return new RecognitionResultRepository(UnitOfWork).Read(archiveId, fieldId);
        }
    }
}
