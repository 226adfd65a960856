namespace valreza.CaptureThis.Common.Enums
{
    /// <summary>
    /// The valid brackets and or quotes
    /// </summary>
    public enum SurroundStringWith
    {
        /// <summary>
        /// The round brackets.
        /// </summary>
        RoundBrackets = 1,

        /// <summary>
        /// Same as RoundBrackets.
        /// </summary>
        Parens = RoundBrackets,

        /// <summary>
        /// The curly brackets.
        /// </summary>
        CurlyBrackets,

        /// <summary>
        /// The double quotes.
        /// </summary>
        DoubleQuotes,

        /// <summary>
        /// The single quotes.
        /// </summary>
        SingleQuotes,

        /// <summary>
        /// The square bracket.
        /// </summary>
        SquareBracket
    }
}
