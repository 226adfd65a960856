namespace valreza.CaptureThis.Constants
{
	/// <summary>
	/// Category strings of the helper fields, as the definitions without constants write them out.
	/// </summary>
	public static class StringConstant
	{
		public const string Empty = "";
		public const string IfClause = "Wenn-Bedingung";
	}
}
