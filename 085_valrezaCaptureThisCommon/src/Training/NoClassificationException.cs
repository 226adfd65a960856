using valreza.AF.Common.Exceptionhandling.Exceptions;

namespace valreza.CaptureThis.Common.Training
{
    /// <summary>
    /// Thrown when a document can't be trained because it has no classification (doctype); the
    /// training screen shows the message.
    /// </summary>
    public class NoClassificationException : ExceptionBase
    {
        public NoClassificationException(string message)
            : base(message)
        {
        }
    }
}
