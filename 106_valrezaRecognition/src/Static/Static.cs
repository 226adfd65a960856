using System;

namespace valreza.Recognition.Static
{
	/// <summary>
	/// Callback signature that passes the exception, the affected file and a message together.
	/// </summary>
	public delegate void ExceptionDelegate(Exception ex, string file, string message);

	/// <summary>
	/// Describes some keywords for recognition scripts.
	/// </summary>
	public static class ScriptVariables
	{
		/// <summary>
		/// Textbox mask for a regex invoice number.
		/// Must not be null. empty is ok.
		/// </summary>
		public const string InvoiceNoRegex = "InvoiceNoRegex";
	}
}
