using System;
using System.Diagnostics.CodeAnalysis;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Presentation.Forms;

namespace valreza.AF.Presentation.ExceptionHandler
{
    /// <summary>
    /// Behandelt eine Exception komplett in eigener Verantwortung.
    /// </summary>
    public class DetailedExceptionHandler : IExceptionHandler
    {
        /// <summary>
        /// Behandelt eine Exception.
        /// </summary>
        /// <param name="ex">Die Exception.</param>
        public void HandleException(Exception ex)
        {
            // An empty message means the logged "Fehlermeldung" line falls back to the exception's
            // own message.
            HandleException(string.Empty, ex);
        }

        /// <summary>
        /// Behandelt eine Exception.
        /// </summary>
        /// <param name="message">Eine Meldung, die zur Nachverfolgung geloggt wird.</param>
        /// <param name="ex">Die Exception.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        public void HandleException(string message, Exception ex)
        {
            // A SimpleMessageException carries a user-facing text and caption, so it gets a plain
            // error box instead of the technical detail dialog.
            var simpleMessageException = ex as SimpleMessageException;
            if (simpleMessageException != null)
            {
                frmMessageBox.Show(simpleMessageException.Message, simpleMessageException.Caption, CustomMessageBoxIcon.Error,
                                   string.Empty);
            }
            else
            {
                // The form is disposed after the modal dialog closes; HandleException must fill it
                // before ShowDialog, since ShowDialog blocks until the user closes it.
                using (var exceptionHandlerForm = new DetailedExceptionHandlerForm())
                {
                    exceptionHandlerForm.HandleException(message, ex);
                    System.Media.SystemSounds.Exclamation.Play();
                    exceptionHandlerForm.ShowDialog();
                }
            }
        }
    }
}
