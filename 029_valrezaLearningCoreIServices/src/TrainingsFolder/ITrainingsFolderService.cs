/*
 * Declares the management of training folders: storing a folder for a profile and client, adding
 * an archive id to a folder by name, and exporting a folder to a directory through an
 * IDocumentManager with a comment. It also reads folders by id, by name or all at once, along with
 * their archive ids and the DMS names.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.TrainingsFolder
{
    /// <summary>
    /// The Obsolete attribute makes every use of this interface raise a compiler warning.
    /// </summary>
    [Obsolete("War ein prototyp")]
    public interface ITrainingsFolderService : IService
    {
        #region Boring CRUD

        void InsertOrUpdateTrainingsFolder(Domain.Entities.TrainingsFolder.TrainingsFolder config,
            Profile profile, Client client);
        List<string> GetArchiveIdsFromTrainingFolder(int trainingsFolderId);

        #endregion
        #region more functional methods

        /// <summary>
        /// Adds a file to specified training folder
        /// </summary>
        void AddToTrainingsFolder(string archiveId, string folderName, Profile profile, Client client);
        
        /// <summary>
        /// Exports a training folder to specified directory
        /// </summary>
        void ExportTrainingsFolder(string folderName, string directoryName, IDocumentManager manager, string comment);

        List<Domain.Entities.TrainingsFolder.TrainingsFolder> GetAll();

        Domain.Entities.TrainingsFolder.TrainingsFolder GetById(int id);

        Domain.Entities.TrainingsFolder.TrainingsFolder GetByName(string name);

        List<string> GetDmsNames();

        #endregion
    }
}
