using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// This programmability is used in the postprocessing (PP) in the workflow.
    /// This is used after the recognition step.
    /// </summary>
    public interface IPostProcessing : IRecognitionModule
    {
        #region methods

        /// <summary>
        /// Executes the postprocessing.
        /// </summary>
        /// <param name="recognitionDocument">Document of the current business object.</param>
        void Process(RecognitionDocument recognitionDocument, Profile profile);

        #endregion
    }
}
