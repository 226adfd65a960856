/*
 * Parses a semicolon-separated list of name=value pairs into a LoginCreditals object; parts
 * without '=' are skipped.
 */
using System;
using valreza.Jalretor.WebServiceClients.Domain;

namespace valreza.Jalretor.WebServiceClients.Tools
{
    /// <summary>
    /// Reads the combined login setting "User=sup;Password=secret;CompanyId=123" (the admin tab's
    /// "Jalretor Login"); names are matched without regard to case, unknown parts are ignored.
    /// </summary>
    public class LoginCreditalsFromStringBuilder
    {
        public LoginCreditals Create(string configurationValue)
        {
            var result = new LoginCreditals();

            // Null, empty or blank input yields a LoginCreditals with every field at its default
            // rather than an error.
            if (string.IsNullOrWhiteSpace(configurationValue)) return result;

            foreach (var part in configurationValue.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var index = part.IndexOf('=');
                if (index < 0) continue;

                var name = part.Substring(0, index).Trim();
                // Only the first '=' splits name from value, so "Password=a=b" gives the password
                // "a=b"; spaces around both are trimmed, and a repeated name keeps its last value.
                var value = part.Substring(index + 1).Trim();

                // A CompanyId that is not an integer leaves CompanyId unchanged.
                if (name.Equals("User", StringComparison.OrdinalIgnoreCase)) result.User = value;
                else if (name.Equals("Password", StringComparison.OrdinalIgnoreCase)) result.Password = value;
                else if (name.Equals("CompanyId", StringComparison.OrdinalIgnoreCase) && int.TryParse(value, out var companyId)) result.CompanyId = companyId;
            }

            return result;
        }
    }
}
