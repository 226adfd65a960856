/*
 * Declares a public class that has no members.
 */
namespace valreza.CaptureThis.Common.Tools
{
	public class ObjectToXmlWriter
	{
	}
}
