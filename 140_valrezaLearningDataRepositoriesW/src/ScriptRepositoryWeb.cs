/*
 * Covers IScriptRepository's script operations: listing and deleting scripts, uploading a script
 * file, and resolving and refreshing a script's copy at the client. Each script is identified by a
 * script id together with a profile id. All six members throw NotImplementedException, so no
 * script is read, written or compared. The constructor only forwards the unit of work to
 * RepositoryBase.
 */
using System.Collections.Generic;
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Data.Repositories.Web
{
    /// <summary>
    /// Class for script repository
    /// </summary>
    public class ScriptRepositoryWeb : RepositoryBase, IScriptRepository
    {
        /// <summary>
        /// Static logger created with this class's type and shared across instances. No member here
        /// writes to it.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ScriptRepositoryWeb));

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptRepositoryWeb"/> class.
        /// </summary>
        /// <param name="unitOfWork">The unit of work.</param>
        public ScriptRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        { }
        #endregion

        public void DeleteScript(int scriptId)
        {
            throw new NotImplementedException();
        }

        public IList<Script> GetAllScripts()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The storage path, script id and profile id are all taken as parameters, and nothing is
        /// derived from them before the exception is thrown.
        /// </summary>
        public string GetScriptFilePath(string storagePath, int scriptId, int profileId)
        {
            throw new NotImplementedException();
        }

        public bool MustUpdateScriptAtClient(string scriptStorage, int scriptId, int profileId)
        {
            throw new NotImplementedException();
        }

        public void UpdateScriptAtClient(string scriptPath, int scriptId, int profileId)
        {
            throw new NotImplementedException();
        }

        public void UploadScript(string scriptPath, Script scriptObject)
        {
            throw new NotImplementedException();
        }
    }
}
