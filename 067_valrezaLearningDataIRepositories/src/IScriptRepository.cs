using valreza.AF.Data.Repositories;
using valreza.Learning.Domain.Entities.Recognition;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Data.IRepositories
{
    /// <summary>
    /// Scripts stored in the database and mirrored to client paths. MustUpdateScriptAtClient
    /// decides whether UpdateScriptAtClient needs to run.
    /// </summary>
    public interface IScriptRepository : IRepository, IDisposable
    {
        /// <summary>
        /// Uploads the specified script.
        /// </summary>
        /// <param name="scriptPath">Path of the script.</param>
        /// <param name="scriptObject">The script.</param>
        void UploadScript(string scriptPath, Script scriptObject);

        /// <summary>
        /// Gets the script file path.
        /// </summary>
        /// <param name="storagePath">The storage path.</param>
        /// <param name="scriptId">The script id.</param>
        /// <param name="profileId">The profile id.</param>
        /// <returns></returns>
        string GetScriptFilePath(string storagePath, int scriptId, int profileId);

        /// <summary>
        /// Musts the update script at client.
        /// </summary>
        /// <param name="scriptStorage">The script storage.</param>
        /// <param name="scriptId">The script id.</param>
        /// <param name="profileId">The profile id.</param>
        /// <returns></returns>
        bool MustUpdateScriptAtClient(string scriptStorage, int scriptId, int profileId);

        /// <summary>
        /// Updates the script at client.
        /// </summary>
        /// <param name="scriptPath">The script path.</param>
        /// <param name="scriptId">The script id.</param>
        /// <param name="profileId">The profile id.</param>
        void UpdateScriptAtClient(string scriptPath, int scriptId, int profileId);

        /// <summary>
        /// Returns every stored script; DeleteScript takes the id of one of them.
        /// </summary>
        IList<Script> GetAllScripts();

        /// <summary>
        /// Removes a script by id; copies already written to client paths are a separate matter
        /// handled by UpdateScriptAtClient.
        /// </summary>
        void DeleteScript(int scriptId);
    }
}
