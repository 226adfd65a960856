using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Addresses.Recognition
{
    /// <summary>
    /// Provides methods for addresses recognition in certain regions.
    /// </summary>
    public interface IAddressDataInRegionExtractor
    {
        #region DocumentInputType/CustomSetting is single coe (for one known sender)

        /// <summary>
        /// Trys to recognize sender (from address mapping table) using regionally search. Sets senderAddresses if they couldn't be set.
        /// Sets them only if they don't exists yet (sender). Receiver has a special type "receiver of goods".
        /// Deletes temporary recognition results for fields.
        /// </summary>
        /// <param name="recognitionDocument">Document containing regions for recognition.</param>
        /// <param name="recognitionTarget"></param>
        /// <param name="recognitionResults"></param>
        void SetAddressDataByRegion(RecognitionDocument recognitionDocument, OrganizationvalreZaRecognitionTarget recognitionTarget, List<RecognitionResult> recognitionResults);

        #endregion

    }
}
