using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// Localized log messages, looked up in the profile's translation table.
    /// </summary>
    public interface ISystemLogTranslationHelper
    {
        /// <summary>
        /// This function translates the translationKey. If the translationKey is not found in the translation table of the profile 
        /// the systemLogTranslation of the profile is appended to the messageToTranslate.  
        /// </summary>
        /// <param name="documentContainer">The document container from with the profile is taken.  </param>
        /// <param name="translationKey">The key which should be translated.</param>
        /// <param name="messageToTranslate">The message to translate. Can be null or empty.</param>
        /// <returns>If the translationKey is not found in the translation table of the profile, 
        /// the systemLogTranslation of the profile is appended to the messageToTranslate.
        /// The systemLogTranslation is also taken, if the profile is null or messageToTranslate is null.</returns>
        string Translate(DocumentContainer documentContainer, string translationKey, string messageToTranslate);

        /// <summary>
        /// This function translates the translationKey. If the translationKey is not found in the translation table of the profile 
        /// the systemLogTranslation of the profile is returned.  
        /// </summary>
        /// <param name="documentContainer">The document container from with the profile is taken.  </param>
        /// <param name="translationKey">The key which should be translated.</param>
        /// <returns>If the translationKey is not found in the translation table of the profile, the systemLogTranslation of the profile is returned.
        /// The systemLogTranslation is also returned, if the profile is null.</returns>
        string Translate(DocumentContainer documentContainer, string translationKey);

        /// <summary>
        /// Overload without a DocumentContainer: the caller passes the profile and external client
        /// number directly.
        /// </summary>
        string Translate(Profile profile, string externalClientNumber, string translationKey, string messageToTranslate);

        /// <summary>
        /// Returns the locale id as an int.
        /// </summary>
        int GetLCID(DocumentContainer documentContainer);

        int GetLCID(Profile profile, string externalClientNumber);
    }
}
