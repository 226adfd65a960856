/*
 * Extension that masks password values in a connection string, or in a message that contains one,
 * turning each of their characters into an asterisk.
 */
using System;

namespace valreza.AF.Data.UnitOfWork
{
    public static class ConnectionStringPasswordReplace
    {
        public static string ReplacePassword(this string connectionString)
        {
            try
            {
                // Splitting on ';' only keeps a password containing a space whole.
                var ar = connectionString.Split(new[] { ';' });
                foreach (var item in ar)
                {
                    // The limit of 2 keeps any '=' inside the value. Example: Password=a=b gives
                    // the value a=b, masked as ***.
                    var keyValue = item.Split(new[] { '=' }, 2);
                    if (keyValue.Length > 1 && string.Equals(keyValue[0].Trim(), "password", StringComparison.CurrentCultureIgnoreCase))
                    {
                        var pw = keyValue[1];
                        // Replace masks every occurrence of the value anywhere in the string, not
                        // only the one after the key.
                        connectionString = connectionString.Replace(pw, "".PadRight(pw.Length, '*'));
                    }
                }
            }
            catch (Exception)
            { }

            return connectionString;
        }
    }
}
