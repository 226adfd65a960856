/*
 * Stores and looks up TrainingsFolder entities through the static Proxy from WebConnection, with
 * insert, update, lookup by id and lookup by name each mapping to one service call. The alias
 * TrainingsFolderEntity and the qualified name Domain.Entities.TrainingsFolder.TrainingsFolder
 * refer to the same type. The qualification is needed because, inside this namespace, a bare
 * TrainingsFolder resolves to the namespace rather than the entity.
 */
using System.Collections.Generic;
using System;
using TrainingsFolderEntity = valreza.Learning.Domain.Entities.TrainingsFolder.TrainingsFolder;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories.TrainingsFolder;
using valreza.Learning.Domain.Entities.TrainingsFolder;
using static valreza.Learning.Data.IRepositories.WebConnection;

namespace valreza.Learning.Data.Repositories.Web.TrainingsFolder
{
    public class TrainingsFolderRepositoryWeb : RepositoryBase, ITrainingsFolderRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Scanning.ScanningRepositoryWeb));

        public TrainingsFolderRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #region Methods

        public void Insert(Domain.Entities.TrainingsFolder.TrainingsFolder config)
        {
            Proxy.InsertTrainingsFolder(config);
        }

        public void Update(Domain.Entities.TrainingsFolder.TrainingsFolder config)
        {
            Proxy.UpdateTrainingsFolder(config);
        }

        public Domain.Entities.TrainingsFolder.TrainingsFolder GetById(int id)
        {
            return Proxy.GetTrainingsFolderById(id);
        }

        /// <summary>
        /// The result is whatever the service returns for that name. This method adds no handling
        /// of its own for a missing or empty name.
        /// </summary>
        public Domain.Entities.TrainingsFolder.TrainingsFolder GetByName(string name)
        {
            return Proxy.GetTrainingsFolderByName(name);
        }

        #endregion

        /// <summary>
        /// Listing all folders throws, and so does GetDmsNames, so only single-folder operations
        /// reach the service.
        /// </summary>
        public List<TrainingsFolderEntity> GetAll()
        {
            throw new NotImplementedException();
        }

        public List<string> GetDmsNames()
        {
            throw new NotImplementedException();
        }
    }
}
