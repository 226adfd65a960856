/*
 * Reports an exception in a message box. The body lists the runtime version from
 * Environment.Version, the application's product version and the full exception text. An
 * exclamation sound plays before the box opens. The caption is the given message, or the
 * exception's own message when that is empty.
 */
namespace valreza.AF.Presentation.ExceptionHandler
{
	using System;
	using System.Text;
	using System.Media;
	using s = System.Environment;
	using System.Windows.Forms;
	using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
    using valreza.AF.Presentation.Forms;

	public class SimpleMessageBoxExceptionHandler : IExceptionHandler
	{
		public void HandleException(Exception ex)
		{
			// An empty message makes the caption fall back to ex.Message.
			HandleException(string.Empty, ex);
		}

		public void HandleException(string message, Exception ex)
		{
			var messageToShow = new StringBuilder();

			messageToShow.AppendFormat("System: {0}{1}", s.Version, s.NewLine);
			messageToShow.AppendFormat("Version: {0}{1}", Application.ProductVersion, s.NewLine);

			messageToShow.Append(ex.ToString());

			SystemSounds.Exclamation.Play();

			var messageTitle = string.IsNullOrEmpty(message) ? ex.Message : message;

			MessageBoxAdapter.Show(messageToShow.ToString(), messageTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
		}
	}
}
