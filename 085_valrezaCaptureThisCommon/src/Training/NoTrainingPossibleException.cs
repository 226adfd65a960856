using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Exceptionhandling.Exceptions;

namespace valreza.CaptureThis.Common.Training
{
    /// <summary>
    /// Thrown when the training input cannot be trained; the message is shown, the detailed message
    /// says why.
    /// </summary>
    public class NoTrainingPossibleException : ExceptionBase
    {
        public NoTrainingPossibleException(string message, string detailedMessage)
            : base(message)
        {
            DetailedMessage = detailedMessage;
        }

        public NoTrainingPossibleException(string message, string detailedMessage, ExceptionHandlingDefaultActions defaultAction)
            : base(message, null, defaultAction)
        {
            DetailedMessage = detailedMessage;
        }

        public string DetailedMessage { get; private set; }
    }
}
