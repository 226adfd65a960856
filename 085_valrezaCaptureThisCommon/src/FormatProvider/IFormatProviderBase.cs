namespace valreza.CaptureThis.FormatProvider
{
    #region Using Directives

    using System;
    using System.Globalization;

    #endregion

    /// <summary>
    /// Contract for format handlers: Parse turns raw input into an internal object, ToString
    /// renders it back, and Clone copies the configuration.
    /// </summary>
    public interface IFormatProviderBase : ICloneable
    {
        #region Properties

        /// <summary>
        ///     Gets or sets the sample.
        /// </summary>
        string Sample { get; set; }

        /// <summary>
        ///     Gets or sets the lcid.
        /// </summary>
        int Lcid { get; set; }

        /// <summary>
        ///     Gets or sets the culture id.
        /// </summary>
        CultureInfo CultureInfo { get; set; }

        /// <summary>
        /// Builds a display sample from the input.
        /// </summary>
        string CreateSampleString(object input);

        /// <summary>
        ///     Gets or sets the completionmask.
        /// </summary>
        string CompletionMask { get; set; }

        /// <summary>
        ///     Gets or sets the description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        ///     Gets or sets the name (by default the formatted sample).
        /// </summary>
        string Name { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Converts raw input into the internal representation.
        /// </summary>
        object Parse(object input);

        /// <summary>
        /// Renders an internal object produced by Parse as a string.
        /// </summary>
        string ToString(object internalObject);

        void Initialize();

        /// <summary>
        /// True when the other provider describes the same format.
        /// </summary>
        bool CompareTo(IFormatProviderBase other);

        #endregion
    }
}
