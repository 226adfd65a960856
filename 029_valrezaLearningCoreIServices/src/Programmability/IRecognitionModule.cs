using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// Module that runs on a recognition document for a profile; IPostProcessing builds on it.
    /// </summary>
    public interface IRecognitionModule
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
