using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.OrganizationLevel
{
    /// <summary>
    /// Normalization service for organizational level recognition.
    /// </summary>
    public interface IRecognitionNormalizationService
    {
        /// <summary>
        /// Normalizes given <see cref="RecognitionNormalizationItem"/> with available normalizers.
        /// </summary>
        /// <param name="item">To normalize.</param>
        void Normalize(RecognitionNormalizationItem item, IFieldTypeRecognitionConfiguration fieldTypeRecognitionConfiguration);

        /// <summary>
        /// Returns all normalizers to work with.
        /// </summary>
        /// <returns>All available normalizers.</returns>
        IRecognitionNormalizer[] GetAllNormalizers();

        /// <summary>
        /// Get normalizers by field type.
        /// </summary>
        /// <param name="fieldType">Field type of which get all normalizers.</param>
        /// <returns>All available normalizes by given field type.</returns>
        IRecognitionNormalizer[] GetNormalizersByFieldType(FieldType fieldType);

        /// <summary>
        /// Normalizes given value using by given <see cref="FieldType"/>.
        /// </summary>
        /// <param name="value">Original value.</param>
        /// <param name="fieldType">Field type of value.</param>
        /// <returns>Normalized value.</returns>
        string Normalize(string value, FieldType fieldType);


        /// <summary>
        /// Normalizes given value using by given <see cref="FieldType"/> for masterdata.
        /// </summary>
        /// <param name="value">Original value.</param>
        /// <param name="fieldType">Field type of value.</param>
        /// <returns>Normalized value.</returns>
        string[] NormalizeForMasterData(string value, FieldType fieldType);
    }
}
