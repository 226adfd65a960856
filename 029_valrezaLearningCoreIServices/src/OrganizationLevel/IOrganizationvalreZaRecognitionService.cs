using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.OrganizationLevel
{
    /// <summary>
    /// Contract for recognizing organizational levels such as company and receiver.
    /// </summary>
    public interface IOrganizationvalreZaRecognitionService
    {
        /// <summary>
        /// This method is called for recognition of organizational levels. Call it before the normal recognition,
        /// because organization level recognition results are treated separately.
        /// After calling this method, the recognized fields (e.g. Receiver) can be retrieved through the RecognitionContainer.
        /// </summary>
        /// <param name="container">The RecognitionContainer that contains the regions to recognize.
        /// After this method call the recognition results can be retrieved through the RecognitionContainer.</param>
        /// <param name="recognitionTarget">The OrganizationvalreZaRecognitionTarget that defines which recognition is to execute.</param>
        /// <param name="recognitionTargetAddressTypes">The AddressTypes that belong to the recogntion target (only relevant for address recognition) </param>
        /// <param name="regions">Recognition input data (optional). If this field is null, the RecognitionContainer will be used to calculate the input parameters.</param>
        void Recognize(RecognitionContainer container, OrganizationvalreZaRecognitionTarget recognitionTarget, List<OrganizationvalreZaAddressType> recognitionTargetAddressTypes, List<RecognitionResult> regions = null);

        /// <summary>
        /// This method is called for recognition of organizational levels only. It returns OrganizationvalreZaMatchResultList containing the organizational level
        /// match results for the provided recognition target.
        /// </summary>
        /// <param name="container">The RecognitionContainer that contains the regions to recognize.</param>
        /// <param name="recognitionTarget">The OrganizationvalreZaRecognitionTarget that defines which organizational level recognition is to execute.</param>
        /// <param name="recognitionTargetAddressTypes">The AddressTypes that belong to the recogntion target (only relevant for address recognition).</param>
        /// <param name="regions">Recognition input data (optional). If this field is null, the RecognitionContainer will be used to calculate the input parameters.</param>
        OrganizationvalreZaMatchResultList RecognizeOrganizationalUnits(RecognitionContainer container, 
                                                                        OrganizationvalreZaRecognitionTarget recognitionTarget, 
                                                                        List<OrganizationvalreZaAddressType> recognitionTargetAddressTypes, 
                                                                        List<RecognitionResult> regions);

        /// <summary>
        /// This method is called for recognition of organizational levels that need database validation (address data fields).It returns ClassificationItemList containing the 
        /// the organizational level match results.
        /// </summary>
        /// <param name="container">The RecognitionContainer that contains the regions to recognize.</param>
        /// <param name="recognitionTarget">The OrganizationvalreZaRecognitionTarget that defines which address data levels are to validate. </param>
        /// <param name="regions">Recognition input data.</param>
        /// <param name="fieldRecognitionConfigurations">Recognition configuration for address data fields.</param>
        ClassificationItemList RecognizeAddressDataFields(RecognitionContainer container, OrganizationvalreZaRecognitionTarget recognitionTarget, List<RecognitionResult> regions, FieldRecognitionConfigurationList fieldRecognitionConfigurations);
    }
}
