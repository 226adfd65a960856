/*
 * Serves IEmailTrustRepository for the web variant by reading the address whitelist and blacklist
 * through WebConnection.Proxy, while every change and every per-address check throws
 * NotImplementedException. Only the two list reads work, so a caller that needs to test one
 * address must fetch a list and search it itself.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.Email;
using valreza.Learning.Domain.Entities.Email;

namespace valreza.Learning.Data.Repositories.Web.Email
{
    public class EmailTrustRepositoryWeb : RepositoryBase, IEmailTrustRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(EmailTrustRepositoryWeb));

        /// <summary>
        /// Passes the unit of work to RepositoryBase and keeps no state of its own.
        /// </summary>
        public EmailTrustRepositoryWeb(IUnitOfWork unitOfWork) : base(unitOfWork)
        {

        }

        /// <summary>
        /// Returns the proxy's list unchanged; the blacklist read below works the same way.
        /// </summary>
        public List<EmailAddress> GetAddressWhitelist()
        {
            return WebConnection.Proxy.GetAddressWhitelist();
        }

        public List<EmailAddress> GetAddressBlacklist()
        {
            return WebConnection.Proxy.GetAddressBlacklist();
        }

        /// <summary>
        /// Adding, deleting and updating addresses throw from here on, so the lists can be read but
        /// not changed through this type.
        /// </summary>
        public void AddAddressToBlacklist(EmailAddress emailAddress)
        {
            throw new NotImplementedException();
        }

        public void AddAddressToWhitelist(EmailAddress emailAddress)
        {
            throw new NotImplementedException();
        }

        public bool DeleteAddress(EmailAddress emailAddress)
        {
            throw new NotImplementedException();
        }

        public bool HasEntries()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// IsBlacklisted and IsWhitelisted throw rather than searching the lists that the two read
        /// methods above can fetch.
        /// </summary>
        public bool IsBlacklisted(EmailAddress emailAddress)
        {
            throw new NotImplementedException();
        }

        public bool IsWhitelisted(EmailAddress emailAddress)
        {
            throw new NotImplementedException();
        }

        public bool UpdateAddress(EmailAddress emailAddress)
        {
            throw new NotImplementedException();
        }
    }
}
