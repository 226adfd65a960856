using valreza.Learning.Domain.Entities.Email;

namespace valreza.Learning.Core.Services.Email
{
    /// <summary>
    /// Splits a mail address text into the local part (before the first '@'), the domain and the
    /// top level domain (after the last '.').
    /// </summary>
    public class EmailAddressFactory
    {
        public EmailAddress EmailAddress(string address)
        {
            var emailAddress = new EmailAddress { Local = string.Empty, Domain = string.Empty, Tld = string.Empty };
            if (string.IsNullOrEmpty(address))
                return emailAddress;

            var atIndex = address.IndexOf('@');
            emailAddress.Local = atIndex < 0 ? string.Empty : address.Substring(0, atIndex);
            var domainAndTld = address.Substring(atIndex + 1);
            var dotIndex = domainAndTld.LastIndexOf('.');
            emailAddress.Domain = dotIndex < 0 ? domainAndTld : domainAndTld.Substring(0, dotIndex);
            emailAddress.Tld = dotIndex < 0 ? string.Empty : domainAndTld.Substring(dotIndex + 1);
            return emailAddress;
        }
    }
}
