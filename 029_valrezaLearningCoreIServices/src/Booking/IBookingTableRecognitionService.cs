using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.Booking
{
    /// <summary>
    /// Provides methods to recognize booking tables and their properties.
    /// </summary>
    public interface IBookingTableRecognitionService
    {
        /// <summary>
        /// Recognizes the booking table for a <see cref="RecognitionDocument" /> and sets the found text results on
        /// the according booking table lines of the recognition document.
        /// </summary>
        /// <param name="recognitionDocument">The recognition document to recognize the booking table for.</param>
        /// <param name="profile">The <see cref="Profile"/> of the <see cref="RecognitionDocument"/> to recognize.</param>
        void Recognize(RecognitionDocument recognitionDocument, Profile profile);

        /// <summary>
        /// Checks if a document fulfills the criterias to have a recognizable booking table.
        /// </summary>
        /// <param name="recognitionDocument">The <see cref="RecognitionDocument"/> to be checked.</param>
        /// <returns><c>True</c> if the criterias for recognizing the booking are all fullfiled.</returns>
        bool CheckDoctype(RecognitionDocument recognitionDocument);
    }
}
