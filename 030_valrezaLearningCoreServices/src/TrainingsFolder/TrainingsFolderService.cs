/*
 * Manages training folders, each a named entity whose XmlFilter holds a list of document archive
 * ids. Every public method opens a unit of work, gets the folder repository from
 * RepositoryFactory, and logs and rethrows any exception. AddToTrainingsFolder finds or builds a
 * folder by name, adds an id, and saves it through InsertOrUpdateTrainingsFolder, which opens a
 * second unit of work of its own. ExportTrainingsFolder writes one zip per parseable id, plus the
 * serialized folder, into a fresh temporary directory and deletes that directory when it finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Serialization;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.TrainingsFolder;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories.TrainingsFolder;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.Services.TrainingsFolder
{
    using valreza.Learning.Domain.Entities.TrainingsFolder;

    /// <summary>
    /// The false argument makes any use of this class a warning rather than an error.
    /// </summary>
    [Obsolete("War ein prototyp", false)]
    public class TrainingsFolderService : valreza.Learning.Core.ServiceBase.ServiceBase, ITrainingsFolderService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TrainingsFolderService));

        public void InsertOrUpdateTrainingsFolder(TrainingsFolder config, Profile profile, Client client)
        {
            if (config == null) throw new ArgumentNullException("config");

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<ITrainingsFolderRepository>(uow);

                    // A non-positive Id marks a folder that is not yet stored: Id 0 goes to
                    // Insert, while Id 7 goes to Update.
                    if (config.Id <= 0)
                    {
                        repo.Insert(config);
                    }
                    else
                    {
                        repo.Update(config);
                    }

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<string> GetArchiveIdsFromTrainingFolder(int trainingsFolderId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<ITrainingsFolderRepository>(uow);

                    var tFolder = repo.GetById(trainingsFolderId);

                    // Any level of the filter can be null, so the list is returned only when the
                    // whole chain down to DocumentIds is present.
                    if (tFolder.XmlFilter != null && tFolder.XmlFilter.TrainingFolder != null && tFolder.XmlFilter.TrainingFolder.DocumentIds != null)
                    {
                        return tFolder.XmlFilter.TrainingFolder.DocumentIds;
                    }

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            // This point is reached when the folder has no filter, no training folder or no id
            // list; callers get an empty list rather than null.
            return new List<string>();
        }

        public void AddToTrainingsFolder(string archiveId, string folderName, Profile profile, Client client)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<ITrainingsFolderRepository>(uow);
                    var tFolder = repo.GetByName(folderName);

                    // GetByName gives null for an unknown name; in that case a new folder with
                    // that name and an empty id list is built in memory.
                    if (tFolder == null)
                    {
                        tFolder = new TrainingsFolder();
                        tFolder.Name = folderName;
                        tFolder.XmlFilter = new Domain.ValueObjects.TrainingsFolder.CaptureThisConfig();
                        tFolder.XmlFilter.TrainingFolder = new Domain.ValueObjects.TrainingsFolder.DocumentBasedTrainingFolder();
                        tFolder.XmlFilter.TrainingFolder.DocumentIds = new List<string>();
                    }

                    // List.Contains uses ordinal string equality, so adding "A1" twice stores it
                    // once, while "a1" and "A1" are kept as two separate ids.
                    if (!tFolder.XmlFilter.TrainingFolder.DocumentIds.Contains(archiveId))
                    {
                        tFolder.XmlFilter.TrainingFolder.DocumentIds.Add(archiveId);
                    }

                    // Saving goes through InsertOrUpdateTrainingsFolder, which picks insert or
                    // update by Id and opens its own unit of work; the outer unit of work is
                    // committed afterward.
                    InsertOrUpdateTrainingsFolder(tFolder, profile, client);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void ExportTrainingsFolder(string folderName, string directoryName, IDocumentManager manager, string comment)
        {
            var tempPath = Path.GetTempPath();

            // A new GUID names the subdirectory, so each export call writes into its own directory
            // under the temp path.
            var t = Guid.NewGuid();

            string dir = (tempPath + "\\" + t);

            try
            {
                // Create the subdirectory.
                Directory.CreateDirectory((dir));



                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<ITrainingsFolderRepository>(uow);
                    var config = repo.GetByName(folderName);

                    // An unknown folder name throws here; the catch logs and rethrows it, and the
                    // finally block still removes the just-created directory.
                    if (config == null)
                    {
                        throw new Exception("No folder with name " + folderName);
                    }

                    // Ids that Guid.TryParse rejects are skipped without notice; a valid id
                    // becomes Doc_ followed by the GUID in lowercase hyphenated form and then
                    // .zip.
                    foreach (string archiveId in config.XmlFilter.TrainingFolder.DocumentIds)
                    {
                        Guid archiveGuid;
                        if (Guid.TryParse(archiveId, out archiveGuid))
                        {
                            var docName = dir + "\\" + "Doc_" + archiveGuid.ToString() + ".zip";
                            // The support service is resolved from the Ninject kernel anew for
                            // every id and is asked to save that document to docName.
                            var supportService = IoC_Kernel.Kernel.Instance.Get<ISupportService>();
                            supportService.SaveData(archiveGuid, docName, manager, comment);
                        }
                    }

                    var bin = dir + "\\" + "Folder.bin";
                    // The folder entity itself is serialized beside the zips as Folder.bin.
                    BinarySerializer.Serialize(config, bin);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
                // Runs on both success and failure, deleting the directory together with
                // everything written into it, including Folder.bin and the zips.
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
          
        }

        public List<TrainingsFolder> GetAll()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<ITrainingsFolderRepository>(uow);

                    // As in GetById and GetByName below, the repository result is returned from
                    // inside the using block without a Commit, and the unit of work is disposed
                    // once the result has been produced.
                    return repo.GetAll();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public TrainingsFolder GetById(int id)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<ITrainingsFolderRepository>(uow);

                    return repo.GetById(id);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public TrainingsFolder GetByName(string name)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<ITrainingsFolderRepository>(uow);

                    return repo.GetByName(name);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<string> GetDmsNames()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<ITrainingsFolderRepository>(uow);
                    var list = repo.GetDmsNames();

                    // Unlike the plain getters above, this query commits before it returns the
                    // names.
                    uow.Commit();
                    return list;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
    }
}
