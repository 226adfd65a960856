namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    /// <summary>
    /// The CI type.
    /// </summary>
    [System.Serializable]
    public enum CiType
    {
        /// <summary>
        /// The normalization.
        /// </summary>
        Normalization = 1, // Normalization CI-Rule

        /// <summary>
        /// The validation.
        /// </summary>
        Validation, // Validation CI-Rule

        /// <summary>
        /// The other.
        /// </summary>
        Other, // Other CI-Rule

        // used by the CI services (136)
        Static,
        Rule,
        CustomSetting,
        // used by the learning services (030)
        CategoryCheck = 7,
        FieldTypeNormalization = 8,
        FieldTypeValidation = 9,
        TypeCustomExport = 10,
        TypeNormalization = 11,
        TypeValidation = 12
    }
}
