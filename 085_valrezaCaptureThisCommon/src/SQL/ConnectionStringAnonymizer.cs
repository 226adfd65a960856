/*
 * Cuts a connection string at the first "Password", matched without regard to case, and trims the
 * rest. For example, "Server=s;User Id=u;Password=p" becomes "Server=s;User Id=u;". Null strings
 * and strings without "Password" come back unchanged.
 */
using System;

namespace valreza.CaptureThis.Common.SQL
{
    public class ConnectionStringAnonymizer
    {
        /// <summary>
        /// Truncate Connectionstring on Password String (Secure Info)
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns>part of connectionString</returns>
        public string Anonymize(string connectionString)
        {
            if (connectionString != null)
            {
                var position = connectionString.IndexOf("Password", StringComparison.InvariantCultureIgnoreCase);
                if (position >= 0)
                {
                    return connectionString.Substring(0, position).Trim();
                }
            }
            return connectionString;
        }
    }
}
