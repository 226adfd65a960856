/*
 * Manages scripts: the cache path and per-profile script path, uploading a script under a name
 * (returns an int), adding one from a file, listing and deleting scripts, and updating a profile's
 * script at the client.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.IServices
{
    public interface IScriptService : IService
    {
        string GetMainCacheScriptsPath();
        string GetScriptFilePath(Profile profile);
        int UploadScript(string scriptPath, string scriptName);
        /// <summary>
        /// forceUpdate defaults to false when omitted.
        /// </summary>
        void UpdateScriptAtClient(Profile profile, bool forceUpdate = false);
        IList<Script> GetAllScriptObjects();
        void DeleteScript(int scriptId);
        Script AddScriptFromFile(string filePath);
    }
}
