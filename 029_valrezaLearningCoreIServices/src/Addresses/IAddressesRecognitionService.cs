using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.Addresses
{
    /// <summary>
    /// Provides methods for recognizing sender and receiver.
    /// </summary>
    public interface IAddressesRecognitionService : IService
    {
        /// <summary>
        /// Recognizes the sender of the given <paramref name="recognitionContainer"/> and saves the result in
        /// the Addresses property of the container.
        /// </summary>
        /// <param name="recognitionContainer">The currently processed recognition container.</param>
        /// <param name="recognitionAddressTypes"></param>
        void RecognizeSender(RecognitionContainer recognitionContainer, List<OrganizationvalreZaAddressType> recognitionAddressTypes);

        /// <summary>
        /// Tries to recognize the receiver of the document in the container by the OCR of each document. Saves the recognized
        /// addresses of a document into the DocumentRecognitionOutput object which belongs to the document itself. There might
        /// be more than one receiver, since each document might be addressed to a different receiver.
        /// </summary>
        /// <param name="recognitionContainer">The container object for the current recognition process.</param>
        /// <param name="recognitionAddressTypes"></param>
        void RecognizeReceiver(RecognitionContainer recognitionContainer, List<OrganizationvalreZaAddressType> recognitionAddressTypes);

        /// <summary>
        /// Forces receiver recognition of goods depending on actual setting.
        /// </summary>
        /// <param name="recognitionContainer"></param>
        void RecognizeReceiverOfGoods(RecognitionContainer recognitionContainer);

        /// <summary>
        /// Forces receiver recognition of invoices depending on actual setting.
        /// </summary>
        /// <param name="recognitionContainer"></param>
        void RecognizeReceiverOfInvoice(RecognitionContainer recognitionContainer);

        /// <summary>
        /// Forces sender recognition of goods depending on actual setting.
        /// </summary>
        /// <param name="recognitionContainer"></param>
        void RecognizeSenderOfGoods(RecognitionContainer recognitionContainer);
    }
}
