using valreza.CaptureThis.Common.Recognition;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Gives uniform text access to a matched value of any type.
    /// </summary>
    public interface IMatchedValueContainer
    {
        /// <summary>
        /// Returns the value of the container as string.
        /// </summary>
        string GetText();
    }
}
