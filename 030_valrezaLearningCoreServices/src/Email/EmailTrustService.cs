/*
 * Keeps a whitelist and a blacklist of e-mail addresses in a repository and decides whether an
 * address is allowed. Every data method opens its own unit of work, gets IEmailTrustRepository
 * from RepositoryFactory, makes one repository call and commits; on any exception it logs through
 * the shared static logger and rethrows. IsEmailAddressAllowed builds its answer from HasEntries,
 * IsWhitelisted and IsBlacklisted, so one check may open up to five units of work in turn.
 * IsValidEmailString is a separate syntax check that reads no stored data.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices.Email;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories.Email;
using valreza.Learning.Domain.Entities.Email;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.Email
{
    public class EmailTrustService : ServiceBase.ServiceBase, IEmailTrustService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(EmailTrustService));

        /// <summary>
        /// Routes the address by its two flags: only whitelisted-and-not-blacklisted goes to the
        /// whitelist, and only the reverse goes to the blacklist; with both flags set or neither
        /// set nothing is stored and no error is raised.
        /// </summary>
        public void AddAddress(EmailAddress emailAddress)
        {
            var address = emailAddress;
            if (address.IsWhitelisted && !address.IsBlacklisted)
            {
                AddAddressToWhitelist(address);
            }
            else if (address.IsBlacklisted && !address.IsWhitelisted)
            {
                AddAddressToBlacklist(address);
            }
        }

        public void AddAddressToWhitelist(EmailAddress emailAddress)
        {
            try
            {
                // The using block disposes the unit of work whether the commit ran or an exception
                // left the block; the catch then logs and rethrows the original exception
                // unchanged.
                using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
                {
                    this.RepositoryFactory.Get<IEmailTrustRepository>(unitOfWork).AddAddressToWhitelist(emailAddress);
                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void AddAddressToBlacklist(EmailAddress emailAddress)
        {
            try
            {
                using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
                {
                    IEmailTrustRepository repository = this.RepositoryFactory.Get<IEmailTrustRepository>(unitOfWork);                    
                    repository.AddAddressToBlacklist(emailAddress);
                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<EmailAddress> GetAddressWhitelist()
        {
            try
            {
                using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
                {
                    // Read-only lookups also commit before returning, keeping the same
                    // open-call-commit pattern as the writes.
                    var returnValue = this.RepositoryFactory.Get<IEmailTrustRepository>(unitOfWork).GetAddressWhitelist();
                    unitOfWork.Commit();
                    return returnValue;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<EmailAddress> GetAddressBlacklist()
        {
            try
            {
                using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
                {
                    var returnValue = this.RepositoryFactory.Get<IEmailTrustRepository>(unitOfWork).GetAddressBlacklist();
                    unitOfWork.Commit();
                    return returnValue;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public bool UpdateAddress(EmailAddress emailAddress)
        {
            try
            {
                using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
                {
                    // Returns the repository's bool as is; what true or false means is decided by
                    // the repository.
                    var returnValue = this.RepositoryFactory.Get<IEmailTrustRepository>(unitOfWork).UpdateAddress(emailAddress);
                    unitOfWork.Commit();
                    return returnValue;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public bool DeleteAddress(EmailAddress emailAddress)
        {
            try
            {
                using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
                {
                    IEmailTrustRepository repository = this.RepositoryFactory.Get<IEmailTrustRepository>(unitOfWork);                    
                    var returnValue = repository.DeleteAddress(emailAddress);
                    unitOfWork.Commit();
                    return returnValue;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// With exactMatch true the full address is looked up; with false the repository is asked
        /// about the address with local part "*", which IsEmailAddressAllowed uses as its
        /// domain-level check.
        /// </summary>
        public bool IsWhitelisted(EmailAddress emailAddress, bool exactMatch)
        {
            try
            {
                using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
                {
                    IEmailTrustRepository repository = this.RepositoryFactory.Get<IEmailTrustRepository>(unitOfWork);                    
                    var originalLocal = emailAddress.Local;
                    if (exactMatch == false)
                    {
                        // The local part is set to "*" only for this lookup and restored afterwards.
                        emailAddress.Local = "*";
                    }
                    var returnValue = repository.IsWhitelisted(emailAddress);
                    emailAddress.Local = originalLocal;
                    unitOfWork.Commit();
                    return returnValue;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Same lookup as IsWhitelisted, against the blacklist: exactmatch false swaps the local
        /// part for "*" during the call and puts the original back afterwards.
        /// </summary>
        public bool IsBlacklisted(EmailAddress emailAddress, bool exactmatch)
        {
            try
            {
                using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
                {
                    IEmailTrustRepository repository = this.RepositoryFactory.Get<IEmailTrustRepository>(unitOfWork);                    
                    var originalLocal = emailAddress.Local;
                    if (exactmatch == false)
                    {
                        emailAddress.Local = "*";
                    }
                    var returnValue = repository.IsBlacklisted(emailAddress);
                    emailAddress.Local = originalLocal;
                    unitOfWork.Commit();
                    return returnValue;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Check EmailAddress against database
        /// 
        /// If Trustlist is Active it has first Priority
        /// -> returns true -> if found
        /// -> returns false -> if not found in trustlist -> stop checking
        /// </summary>
        /// <param name="emailAddress"></param>
        /// <returns></returns>
        public bool IsEmailAddressAllowed(EmailAddress emailAddress)
        {
            // An empty trust store allows every address, so nothing is filtered until the first
            // entry exists.
            bool hasTrustEntries = HasEntries();
            if (!hasTrustEntries)
                return true;

            // The exact checks run before the domain checks, so that an exact entry takes priority.
            bool isExactWhitlisted = IsWhitelisted(emailAddress, true);
            if (isExactWhitlisted)
                return true;

            // Because this follows the exact whitelist check, an address listed exactly in both
            // lists is allowed.
            bool isExactBlacklisted = IsBlacklisted(emailAddress, true);
            if (isExactBlacklisted)
                return false;

            // Domain-level checks only run when neither list holds the exact address; so an
            // address whose exact entry is blacklisted is refused even if its domain is
            // whitelisted, while other addresses of that domain are allowed.
            bool isDomainWhitlisted = IsWhitelisted(emailAddress, false);
            if (isDomainWhitlisted)
                return true;

            bool isDomainBlacklisted = IsBlacklisted(emailAddress, false);
            if (isDomainBlacklisted)
                return false;

            // Once the store holds any entry, an address matched by neither list, exact or by
            // domain, is refused.
            return false;
        }

        public bool HasEntries()
        {
            try
            {
                using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
                {
                    IEmailTrustRepository repository = this.RepositoryFactory.Get<IEmailTrustRepository>(unitOfWork);
                    bool returnValue = false;

                    returnValue = repository.HasEntries();

                    unitOfWork.Commit();
                    return returnValue;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public bool IsValidEmailString(string address)
        {
            #region pre check
            // The text must be at least 3 characters long and contain both a '.' and an '@'
            // anywhere; "a@b" fails here for lacking a dot.
            if (string.IsNullOrEmpty(address))
                return false;
            if (!(address.Length > 2))
                return false;
            if (!address.Contains("."))
                return false;
            if (!address.Contains("@"))
                return false;
            #endregion

            //Check forbidden Characters not escaped
            List<string> forbiddenCharacters1 = new List<string>()
            {
                // without removal 
                "(", ")", ":", ";", "<", ">" , "[", "\\" , "]", "@"
            };
            // Characters in this second list are allowed only if the same character preceded by a
            // backslash appears somewhere in the text, rather than in single quotes.
            List<string> forbiddenCharacters2 = new List<string>()
            {
                // with removal 
                " ", "\\", "\""
            };
            // This is true if any listed character is present and unquoted. The required '@' is
            // skipped here; a second '@' is checked in the domain below.
            if (forbiddenCharacters1.Any(cha => cha != "@" && address.Contains(cha) && !address.Contains("'" + cha + "'")))
                return false;
            if (forbiddenCharacters2.Any(cha => address.Contains(cha) && !address.Contains("\\" + cha)))
                return false;

            //ckeck for second @ in Domain
            var emailAddress = new EmailAddressFactory().EmailAddress(address);
            // The domain part comes from EmailAddressFactory; a further '@' found in it at index 1
            // or later fails unless it appears quoted as '@'.
            if (emailAddress.Domain.IndexOf("@", StringComparison.Ordinal) > 0 && !emailAddress.Domain.Contains("'@'"))
                return false;

            //check for double dot (is allowed: first.test@domain.net)
            if (emailAddress.Local.Contains(".."))
                return false;

            //check for dot at start/end of Local
            if (emailAddress.Local.StartsWith(".") || emailAddress.Local.EndsWith("."))
                return false;

            return true;
        }
    }
}
