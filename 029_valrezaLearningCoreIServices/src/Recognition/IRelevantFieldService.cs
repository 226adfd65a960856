using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.Recognition
{
    /// <summary>
    /// Selects the fields used in the training tabs.
    /// </summary>
    public interface IRelevantFieldService
    {
        /// <summary>
        /// Load the fields with set IsRelevant flag.
        /// This is used in the training tabs to assign the field results.
        /// </summary>
        /// <param name="recognitionDocument">the recognition document</param>
        /// <param name="profile"></param>
        List<Field> GetRelevantFields(RecognitionDocument recognitionDocument, Profile profile);
    }
}
