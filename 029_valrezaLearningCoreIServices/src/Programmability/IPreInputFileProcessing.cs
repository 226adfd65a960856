/*
 * Declares the hook run on an input file together with its profile and document container.
 */
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// Interface for the 
    /// <see cref="PreInputFileProcessing"/> programmability.
    /// </summary>
    public interface IPreInputFileProcessing
    {
        #region methods

        /// <summary>
        /// documentContainer is passed as a plain object, and callers that omit isAttatchment pass
        /// false.
        /// </summary>
        void Process(string fileName, Profile profile, object documentContainer, bool isAttatchment=false);

        #endregion
    }
}
