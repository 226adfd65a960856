/*
 * Declares storage for trainings folder entities. They are looked up by id or name, listed in
 * full, inserted and updated; the interface has no delete method. It is IDisposable, so callers
 * dispose it.
 */
using valreza.Learning.Domain.Entities.TrainingsFolder;
using valreza.SplitThis.Configuration;
using System;
using System.Collections.Generic;
using TrainingsFolderEntity = valreza.Learning.Domain.Entities.TrainingsFolder.TrainingsFolder;

namespace valreza.Learning.Data.IRepositories.TrainingsFolder
{
    public interface ITrainingsFolderRepository : valreza.AF.Data.Repositories.IRepository, IDisposable
    {
        void Insert(TrainingsFolderEntity config);

        void Update(TrainingsFolderEntity config);

        TrainingsFolderEntity GetById(int id);

        TrainingsFolderEntity GetByName(string name);

        List<TrainingsFolderEntity> GetAll();

        /// <summary>
        /// Returns names as plain strings, not folder entities.
        /// </summary>
        List<string> GetDmsNames();
    }
}
