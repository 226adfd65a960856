using valreza.AF.Core.Services;
using System.Linq;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Validation.FactualCheck;

namespace valreza.Learning.Core.IServices {
    /// <summary>
    /// Completes job numbers and positions of a document from the master data database.
    /// </summary>
    public interface IJobDataService : IService {
        /// <summary>
        /// Fills all positions to Job
        /// The Data is fetched by the JobNo by the Data in the MasterDataDatabase
        /// </summary>
        /// <param name="currentDocument">Current document</param>
        void FillPositionsByJobNoFromERP(RecognitionDocument currentDocument);

        /// <summary>
        /// Fills the JobNo by the JobReference in the JobRefernces 
        /// from the MasterDataDatabase
        /// </summary>
        /// <param name="currentDocument">Current Document</param>
        void FillJobNoByJobReference(RecognitionDocument currentDocument);
    }
}
