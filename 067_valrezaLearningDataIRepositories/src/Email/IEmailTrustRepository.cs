using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Data;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Domain.Entities.Email;
using SqlDb = valreza.Data.Database;
using System.Data;
using System.Data.SqlClient;
using valreza.AF.Common.Logging;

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
