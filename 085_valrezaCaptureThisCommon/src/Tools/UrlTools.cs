/*
 * Returns the host of an absolute URL, or null when the string is null, relative or otherwise not
 * parseable by Uri.
 */
using System;

namespace valreza.CaptureThis.Common.Tools
{
    public static class UrlTools
    {
        public static string GetHostName(string url)
        {
            try
            {
                var uri = new Uri(url);
                return uri.Host;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
