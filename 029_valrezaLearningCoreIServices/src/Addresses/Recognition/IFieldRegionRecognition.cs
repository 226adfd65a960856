using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Addresses.Recognition
{
    /// <summary>
    /// Reads recognized and trained regions for a field. A field can be given either as a Field
    /// object or by its internal name.
    /// </summary>
    public interface IFieldRegionRecognition
    {
        /// <summary>
        /// Gets all regions of a document for the given region field from the recognition container
        /// </summary>
        /// <param name="recognitionContainer">The recognition container, to allow access to the internals of the current document container.</param>
        /// <param name="regionField">The field of which the regions should be returned.</param>
        /// <returns>All regions for the given field from the recognition container</returns>
        List<RecognitionResult> GetRegionsForField(RecognitionContainer recognitionContainer, Field regionField);

        /// <summary>
        /// Gets all regions of a document for the given region field name from the recognition container
        /// </summary>
        /// <param name="recognitionContainer">The recognition container, to allow access to the internals of the current document container.</param>
        /// <param name="regionFieldInternalName">The internal field name of which the regions should be returned.</param>
        /// <returns>All regions for the given field from the recognition container</returns>
        List<RecognitionResult> GetRegionsForField(RecognitionContainer recognitionContainer, string regionFieldInternalName);

        /// <summary>
        /// Recognizes all regions of a document for the given region field name from the recognition container
        /// </summary>
        /// <param name="recognitionContainer">The recognition container, to allow access to the internals of the current document container.</param>
        /// <param name="regionFieldInternalName">The internal field name of which the regions should be returned.</param>
        /// <returns>All regions for the given field from the recognition container</returns>
        List<RecognitionResult> RecognizeRegionsForField(RecognitionContainer recognitionContainer, string regionFieldInternalName);

        /// <summary>
        /// Gets all trained regions of a document for the given region field from the recognition container
        /// </summary>
        /// <param name="recognitionContainer">The recognition container, to allow access to the internals of the current document container.</param>
        /// <param name="regionField">The field of which the regions should be returned.</param>
        /// <returns>All trained regions for the given field from the recognition container</returns>
        List<RecognitionResult> GetTrainedRegionsForField(RecognitionContainer recognitionContainer, Field regionField);
    }
}
