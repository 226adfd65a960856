/*
 * Defines storage for trusted and rejected email addresses. An address goes onto the whitelist or
 * the blacklist through separate add calls, is read back per list, and is checked, updated or
 * deleted as one EmailAddress entity; the repository is disposable.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain.Entities.Email;

namespace valreza.Learning.Data.IRepositories.Email
{
    /// <summary>
    /// Contract of EmailTrustRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IEmailTrustRepository : IRepository, IDisposable
    {
        void AddAddressToWhitelist(EmailAddress emailAddress);
        void AddAddressToBlacklist(EmailAddress emailAddress);
        List<EmailAddress> GetAddressWhitelist();
        List<EmailAddress> GetAddressBlacklist();
        bool UpdateAddress(EmailAddress emailAddress);
        bool DeleteAddress(EmailAddress emailAddress);
        bool IsWhitelisted(EmailAddress emailAddress);
        bool IsBlacklisted(EmailAddress emailAddress);
        bool HasEntries();
    }
}
