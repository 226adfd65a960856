using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Files;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.ValueObjects.Files.FileLoading;


namespace valreza.Learning.Data.Repositories.Web
{
    /// <summary>
    /// File repository backed by the remote service; one member answers locally without calling it.
    /// </summary>
    public class FileRepositoryWeb : RepositoryBase, IFileRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FileRepositoryWeb));

        public FileRepositoryWeb(IUnitOfWork unitOfWork) : base(unitOfWork)
        {

        }

        /// <summary>
        /// Always returns a new empty dictionary without calling the service, so every variant is
        /// treated as having no untrainable fields.
        /// </summary>
        public Dictionary<int, List<int>> GetNotTrainableFieldsForVariants(int supplierId, int profileId)
        {
            return new Dictionary<int, List<int>>();
        }

        /// <summary>
        /// Keyed by int; each value is the state of one field in the given file.
        /// </summary>
        public Dictionary<int, FileFieldState> GetFileFieldStates(int fileId)
        {
            return WebConnection.Proxy.GetFileFieldStates(fileId);
        }

        public void UpdateFile(File file)
        {
            WebConnection.Proxy.UpdateFile(file);
        }

        public File GetFileByArchiveId(string archiveId)
        {
            return WebConnection.Proxy.GetFileByArchiveId(archiveId);
        }
    }
}
