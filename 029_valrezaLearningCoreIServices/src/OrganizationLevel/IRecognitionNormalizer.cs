namespace valreza.Learning.Core.IServices.OrganizationLevel
{
    /// <summary>
    /// Basic interface of recognition normalizer to normalize organizational level recognition values.
    /// </summary>
    public interface IRecognitionNormalizer
    {
        /// <summary>
        /// To normalize given value.
        /// </summary>
        /// <param name="value">Value to normalize</param>
        /// <returns>Normalized value.</returns>
        string Normalize(string value);
    }
}
