/*
 * Reads and stores a client's email configurations through IClientEmailRepository. Each method
 * opens its own unit of work and gets the repository bound to it from RepositoryFactory. It makes
 * one repository call and commits before the unit of work is disposed. Any exception is logged and
 * rethrown unchanged, so callers still see the failure.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;

namespace valreza.Learning.Core.Services.Addresses.Clients
{
    public class ClientEmailService : Learning.Core.ServiceBase.ServiceBase, Learning.Core.IServices.Addresses.Clients.IClientEmailService
    {

        #region logging

        /// <summary>
        /// Static logger shared by all instances; every catch block below writes the exception here
        /// before a bare throw, which keeps the original stack trace.
        /// </summary>
        private static readonly AF.Common.Logging.ILog _log = LogManager.GetLogger(typeof(ClientEmailService));

        #endregion logging
        
        public void Save(List<Learning.Domain.Entities.Email.IEmailConfiguration> configs, int clientId)
        {
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<Data.IRepositories.Addresses.Clients.IClientEmailRepository>(unitOfWork);
                    repo.Save(configs, clientId);

                    // Commit is reached only when the repository Save returns normally; if it
                    // throws, the unit of work is disposed without a commit.
                    unitOfWork.Commit();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        public List<Learning.Domain.Entities.Email.IEmailConfiguration> GetConfigs(int clientId)
        {
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<Data.IRepositories.Addresses.Clients.IClientEmailRepository>(unitOfWork);
                    var result = repo.GetConfigs(clientId);

                    // Reads commit too, ending the unit of work the same way as Save before the
                    // list is handed back.
                    unitOfWork.Commit();
                    return result;
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }


        public List<Learning.Domain.Entities.Email.IEmailConfiguration> List()
        {
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<Data.IRepositories.Addresses.Clients.IClientEmailRepository>(unitOfWork);
                    var result = repo.List();

                    unitOfWork.Commit();
                    return result;
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }

        }
    }
}
