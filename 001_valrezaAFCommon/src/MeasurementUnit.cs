namespace valreza.AF.Common
{
    /// <summary>
    /// Provides an Enum to choose a measurement unit.
    /// </summary>
    public enum MeasurementUnit
    {
        /// <summary>
        /// Undefined default value
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Point on the display
        /// </summary>
        Pixel = 1,

        /// <summary>
        /// 1/1440 of an inch
        /// </summary>
        Twip = 2,
    };
}
