/*
 * Service layer for address records and the Gewerk list, connecting to a database chosen by the
 * AddressConnectionString app setting. Each public method opens its own unit of work through
 * CreateUnitOfWork and gets an IAddressInformationRepository bound to it. It runs a single
 * repository call and commits only for writes. Any exception is logged and rethrown unchanged, so
 * callers see the original error.
 */
using System;
using System.Collections.Generic;
using Ninject;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.AF.Data.UnitOfWork;
using valreza.PropertyExpert.PropertyExpert.Domain;
using valreza.PropertyExpert.PropertyExpert.Repositories;
using valreza.Learning.Core.IServices;

namespace valreza.PropertyExpert.PropertyExpert.Services
{
    public class AddressInformationService : ServiceBase, IAddressInformationService
    {
        #region Fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(AddressInformationService));

        #endregion
        /// <summary>
        /// If the settings contain AddressConnectionString, its value picks the database. If the
        /// settings are null or lack that key, the base default connection is used.
        /// </summary>
        protected override IUnitOfWork CreateUnitOfWork()
        {
            var settings = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IAppSettingsService>().GetSettings();
            if (settings != null && settings["AddressConnectionString"] != null)
            {
                return base.CreateUnitOfWork(settings["AddressConnectionString"].Value);
            }
            return base.CreateUnitOfWork();
        }

        #region Public Members
        
        
        /// <summary>
        /// Liefert eine Adresse über ihre AddressId
        /// </summary>
        /// <param name="addressId"></param>
        /// <returns></returns>
        public AddressInformation GetAddressInformation(int addressId)
        {
            try
            {
                // The using block disposes the unit of work even when the repository call throws,
                // so no connection outlives the call.
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    IAddressInformationRepository repository = RepositoryFactory.Get<IAddressInformationRepository>(unitOfWork);
                    return repository.GetAddressInformation(addressId);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // The bare throw keeps the original exception and stack trace after logging,
                // rather than wrapping it.
                throw;
            }


        }

        /// <summary>
        /// Fügt eine Adresseninformation ein
        /// </summary>
        /// <param name="addressInformation"></param>
        public void Insert(AddressInformation addressInformation)
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {

                    IAddressInformationRepository repository = RepositoryFactory.Get<IAddressInformationRepository>(unitOfWork);
                    repository.Insert(addressInformation);
                    // Commit runs only after the insert succeeds. If the repository throws, the
                    // unit of work is disposed without committing.
                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            
        }

        /// <summary>
        /// Updated eine Adresseninformation
        /// </summary>
        /// <param name="addressInformation"></param>
        public void Update(AddressInformation addressInformation)
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {

                    IAddressInformationRepository repository = RepositoryFactory.Get<IAddressInformationRepository>(unitOfWork);
                    repository.Update(addressInformation);
                    // Same pattern as Insert: the update is committed only if the repository call
                    // returns normally.
                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Löscht eine Adresse
        /// </summary>
        /// <param name="addressInformation"></param>
        public void Delete(AddressInformation addressInformation)
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    IAddressInformationRepository repository = RepositoryFactory.Get<IAddressInformationRepository>(unitOfWork);
                    repository.Delete(addressInformation);
                    // The delete becomes permanent only through this commit, which is skipped if
                    // the repository call throws.
                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Liefert eine Liste der Gewerke
        /// </summary>
        /// <returns></returns>
        public List<Gewerk> GetGewerke()
        {
            try
            {
                // Read-only, so the unit of work is disposed without a commit.
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    IAddressInformationRepository repository = RepositoryFactory.Get<IAddressInformationRepository>(unitOfWork);
                    return repository.GetGewerke();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        #endregion
    }
}
