/*
 * Expands fixed tokens in a text: machine name, this assembly's file version, the current local
 * date and time, the user domain and the user name. String.Replace matches ordinally and
 * case-sensitively, so "{machinename}" stays as it is, and a null input throws.
 */
using valreza.CaptureThis.Common.Tools;
using System;

namespace valreza.CaptureThis.Common.Extensions
{
	public static class PlaceHolderExtension
	{
		public static string ReplacePlaceholders(this string input)
		{
			string result = input.Replace("{MachineName}", Environment.MachineName).Replace("{Version}", VersionHelper.GetAssemblyFileVersion(typeof(PlaceHolderExtension)).ToStringByDefaultFormat()).Replace("{isoDate}", DateTime.Now.ToString("yyyy-MM-dd"))
				.Replace("{isoTime}", DateTime.Now.ToString("HH:mm:ss"))
				.Replace("{UserDomainName}", Environment.UserDomainName)
				.Replace("{UserName}", Environment.UserName);
			return result;
		}
	}
}
