/*
 * Keeps e-mail addresses on a whitelist and a blacklist, with calls to add, update and delete
 * them. It checks list membership and whether an address is allowed, validates address strings,
 * and reports whether any entries exist.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Email;

namespace valreza.Learning.Core.IServices.Email
{
    public interface IEmailTrustService : IService
    {
        void AddAddress(EmailAddress emailAddress);

        void AddAddressToWhitelist(EmailAddress emailAddress);

        void AddAddressToBlacklist(EmailAddress emailAddress);

        bool UpdateAddress(EmailAddress emailAddress);

        bool DeleteAddress(EmailAddress emailAddress);

        List<EmailAddress> GetAddressWhitelist();

        List<EmailAddress> GetAddressBlacklist();

        /// <summary>
        /// exactMatch is a parameter of both the whitelist check and the blacklist check.
        /// </summary>
        bool IsWhitelisted(EmailAddress emailAddress, bool exactMatch);

        bool IsBlacklisted(EmailAddress emailAddress, bool exactMatch);

        bool IsEmailAddressAllowed(EmailAddress emailAddress);

        bool IsValidEmailString(string emailAddress);

        bool HasEntries();
    }
}
