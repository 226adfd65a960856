/*
 * Service layer over IAddressInformationRepository: each call creates its own unit of work, gets a
 * repository bound to it from RepositoryFactory, and disposes the unit of work when the call ends.
 * Insert, Update and Delete call Commit only after the repository returns, so a repository
 * exception leaves their work uncommitted; the read never commits. Every method logs an exception
 * and rethrows it unchanged, so one failure is logged here and in the repository.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Gutachten.Gutachten.Domain;
using valreza.Gutachten.Gutachten.Repositories;
using valreza.AF.Data.UnitOfWork;
using System;

namespace valreza.Gutachten.Gutachten.Services
{
    public class AddressInformationService : ServiceBase, IAddressInformationService
    {

        /// <summary>
        /// Returns null when no record has this AddressId.
        /// </summary>
        public AddressInformation GetAddressInformation(int addressId)
        {
            try
            {
                using(IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    IAddressInformationRepository repo =  RepositoryFactory.Get<IAddressInformationRepository>(unitOfWork);
                    return repo.GetAddressInformation(addressId);
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// When this returns, addressInformation.Id holds the key the database assigned.
        /// </summary>
        public void Insert(AddressInformation addressInformation)
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    IAddressInformationRepository repo = RepositoryFactory.Get<IAddressInformationRepository>(unitOfWork);
                    repo.Insert(addressInformation);
                    unitOfWork.Commit();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// The row is found by the entity's Id, which must come from a read or Insert.
        /// </summary>
        public void Update(AddressInformation addressInformation)
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    IAddressInformationRepository repo = RepositoryFactory.Get<IAddressInformationRepository>(unitOfWork);
                    repo.Update(addressInformation);
                    unitOfWork.Commit();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// Deletion goes by the entity's Id; AddressId plays no part.
        /// </summary>
        public void Delete(AddressInformation addressInformation)
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    IAddressInformationRepository repo = RepositoryFactory.Get<IAddressInformationRepository>(unitOfWork);
                    repo.Delete(addressInformation);
                    unitOfWork.Commit();
                }
            }
            catch (Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(AddressInformationService));
    }

}
