using valreza.AF.Common.Exceptionhandling.Exceptions;

namespace valreza.CaptureThis.Common.Training
{
    /// <summary>
    /// Thrown when the user cancels a training through a dialog.
    /// </summary>
    public class UserCancelledTrainingException : ExceptionBase
    {
        public UserCancelledTrainingException()
            : base("Training cancelled by the user.")
        {
        }

        public UserCancelledTrainingException(string message)
            : base(message)
        {
        }
    }
}
