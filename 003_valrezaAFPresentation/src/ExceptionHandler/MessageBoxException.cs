/*
 * An exception that carries message-box settings (caption, buttons and icon, defaulting to OK with
 * the Hand icon), so whoever catches it can call Show to display its Message through
 * MessageBoxAdapter.
 */
namespace valreza.AF.Presentation.ExceptionHandler
{
	using System;
	using System.Windows.Forms;
	using valreza.AF.Presentation.Forms;

	public class MessageBoxException : Exception
	{
		public MessageBoxException(string message, string caption) : this(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand)
		{
		}

		public MessageBoxException(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) : base(message)
		{
			Caption = caption;
			Buttons = buttons;
			Icon = icon;
		}

		public string Caption
        {
			get; set;
		}

		public MessageBoxButtons Buttons
        {
			get; set;
		}

		public MessageBoxIcon Icon
        {
			get; set;
		}

		public void Show()
        {
			// The first button is the default, and the DefaultDesktopOnly option is used.
			MessageBoxAdapter.Show(Message, Caption, Buttons, Icon, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
		}
	}
}
