using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.PersonalAccount
{
    /// <summary>
    /// Interface for service <see cref="PersonalAccountService"/>
    /// </summary>
    public interface IPersonalAccountService
    {
        /// <summary>
        /// Recognize by PersonalAccount field.
        /// </summary>
        /// <param name="recognitionContainer">The recognition container</param>
        void RecognizePersonalAccount(RecognitionContainer recognitionContainer);

        /// <summary>
        /// Sets the SupplierRefId by PersonalAccount.
        /// </summary>
        /// <remarks>
        /// If search fails for the whole value of PersonalAccount,
        /// then the search is performed via split by substring delimiters, which are in the parameters MSAccount.SeparationString and MSAccount.UlikeClean in sequence.
        /// </remarks>
        /// <param name="container">The container</param>
        void SetSupplierRefIdByPersonalAccount(RecognitionContainer container);
    }
}
