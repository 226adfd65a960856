/*
 * Manages scripts through IScriptRepository and keeps a local script cache folder under the
 * application data path. Each data method opens its own unit of work, gets the repository from it
 * and commits. On any exception it logs the error if error logging is enabled and rethrows it
 * unchanged. GetMainCacheScriptsPath builds on GetMainCachePath and creates the LearningTool and
 * Script folders on demand. GetScriptFilePath and UpdateScriptAtClient hand its result to the
 * repository. UpdateScriptAtClient runs its update under a named lock and tries again when file
 * access fails.
 */
using valreza.AF.Common.Lock;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace valreza.Learning.Core.Services
{
  public class ScriptService : ServiceBase.ServiceBase, IScriptService
  {
    #region Fields
    private static readonly ILog _log = LogManager.GetLogger(typeof(ScriptService));
    #endregion
    /// <summary>
    /// Time of the last recorded script update check. Because it is static, every instance shares
    /// it, and UpdateScriptAtClient does nothing while it is less than 60 minutes old.
    /// </summary>
    private static DateTime _lastScriptPathCheck = DateTime.MinValue;

    #region Methods
    /// <summary>
    /// Get the path to the default Learning Tool folder.
    /// </summary>
    /// <returns>Returns the path to the default Learning Tool folder.</returns>
    public string GetMainCachePath()
    {
      string AppDataPath = CaptureThisPathHelper.GetAppDataPath();

      string fileStorageBase = Path.Combine(AppDataPath, "LearningTool");
      // The folder is created on first use, so callers can write into the returned path without
      // checking it first.
      if (!Directory.Exists(fileStorageBase))
      {
        Directory.CreateDirectory(fileStorageBase);
      }      
      return fileStorageBase;
    }

    public string GetMainCacheScriptsPath()
    {
      // Going through GetMainCachePath makes sure the parent folder exists before the Script
      // subfolder is created.
      string fileStorageBase = GetMainCachePath();
      var fileStorageScripts = Path.Combine(fileStorageBase, "Script");
      if (!Directory.Exists(fileStorageScripts))
      {
        Directory.CreateDirectory(fileStorageScripts);
      }
      return fileStorageScripts;
    }

    public string GetScriptFilePath(Profile profile)
    {
      try
      {
        // A ScriptId of zero or below means no script is assigned. The exception is caught below,
        // then logged and rethrown like any other.
        if (profile.ScriptId <= 0)
          throw new OperationCanceledException("No Script assigned to Profile");

        using (IUnitOfWork uow = CreateUnitOfWork())
        {
          var fileStorageScripts = GetMainCacheScriptsPath();
          IScriptRepository repository = RepositoryFactory.Get<IScriptRepository>(uow);
          // The repository gets the cache folder, the script id and the profile id, and works out
          // the file path from them.
          var res = repository.GetScriptFilePath(fileStorageScripts, profile.ScriptId,profile.Id);
          uow.Commit();
          return res;
        }
      }
      catch (Exception e)
      {
        if (_log.IsErrorEnabled) _log.Error(e);
        // A bare throw keeps the original stack trace for the caller.
        throw;
      }
    }

	/// <summary>
	/// Upload a script into the database.
	/// </summary>
	/// <param name="scriptName">Script name e.g. <code>MyScript.dll</code></param>
	/// <returns>Script Id.</returns>
	public int UploadScript(string scriptPath, string scriptName)
    {
      try
      {
        using (IUnitOfWork uow = CreateUnitOfWork())
        {
          // This object goes to the repository, and its Id is read after the commit, so the
          // returned id is whatever the object holds once the upload is committed.
          Script script = new Script() { Name = scriptName };
          IScriptRepository repository = RepositoryFactory.Get<IScriptRepository>(uow);
          repository.UploadScript(scriptPath, script );
          uow.Commit();         
          return script.Id;
        }
      }
      catch (Exception e)
      {
        if (_log.IsErrorEnabled) _log.Error(e);
        throw;
      }
    }


    #region UpdateFFScriptAtClient
    public void UpdateScriptAtClient(Profile profile,bool forceUpdate=false)
    {
      // The check runs only when the last recorded check is more than 60 minutes old. For example,
      // a check recorded at 10:00 lets the next call through after 11:00.
      if (_lastScriptPathCheck.AddMinutes(60) < DateTime.Now)
      {
        try
        {
          var fileStorageScripts = GetMainCacheScriptsPath();
          int maxTryCount = 15;
          int tryCount = 0;

            // tryCount runs from 0 to 15 inclusive, which allows up to 16 attempts. Only an
            // IOException leads to another attempt.
            while (tryCount <= maxTryCount)
            {
              try
              {

                // Every call uses this fixed lock name, so all callers compete for the same lock.
                string lockName = "valreza.capturethis.update_ff_script.lock";

                using (MutexTaskLock mutex = new MutexTaskLock(lockName))
                {

                  //Try to set the lock. Time out after 60 seconds (to make sure an exception will be thrown if the lock cannot be set at some time), 
                  //Check at least all 500 ms whether another process/thread has released the mutex lock.
                  //Throw an exception if the lock cannot be released after 60 seconds. 
                  bool locked = mutex.TrySetLock(60000, 500, true);

                  // If the lock is not obtained, the method returns without checking or updating
                  // the script.
                  if (!locked)
                    return;

                  using (IUnitOfWork uow = CreateUnitOfWork())
                  {
                    IScriptRepository repository = RepositoryFactory.Get<IScriptRepository>(uow);
                    if (forceUpdate)
                    {
                      _log.WarnFormat("Force Script Update to {0}", fileStorageScripts);
                    }

                    // forceUpdate skips the repository's MustUpdateScriptAtClient check and always
                    // calls UpdateScriptAtClient.
                    if (forceUpdate || repository.MustUpdateScriptAtClient(fileStorageScripts, profile.ScriptId, profile.Id))
                    {
                      repository.UpdateScriptAtClient(fileStorageScripts, profile.ScriptId, profile.Id);
                    }
                    uow.Commit();
                  }
                }
                return;
              }
              catch(IOException e)
              {
                //There is Risk that the DataWorker which uses the script may have locked this file.
                _log.WarnFormat(e.Message);
                // Waits 250 ms before the next attempt, giving whatever holds the file time to
                // release it.
                Thread.Sleep(250);//Lets wait a bit.  
                // On the last allowed attempt the IOException is rethrown. The outer handler then
                // logs it at error level and rethrows it again.
                if (tryCount >= maxTryCount)
            {              
              throw ;
            }
              }
            tryCount++;
          }
          
        }
        catch (Exception e)
        {
          if (_log.IsErrorEnabled) _log.Error(e);
          throw;
        }
        _lastScriptPathCheck = DateTime.Now;
      }
    }
    #endregion
    #region GetAllFFScriptObjects
    public IList<Script> GetAllScriptObjects()
    {
      try
      {
        using (IUnitOfWork uow = CreateUnitOfWork())
        {
          IList<Script> scriptObjs = RepositoryFactory.Get<IScriptRepository>(uow).GetAllScripts();
          uow.Commit();
          return scriptObjs;
        }
      }
      catch (Exception e)
      {
        if (_log.IsErrorEnabled) _log.Error(e);
        throw;
      }
    }
    #endregion
    #region DeleteFFScript
    public void DeleteScript(int scriptId)
    {
      // Ids of zero or below are rejected before any unit of work is opened, and the exception
      // type used for this is ArgumentNullException.
      if (scriptId <= 0) throw new ArgumentNullException("scriptId");
      try
      {
        using (IUnitOfWork uow = CreateUnitOfWork())
        {
          RepositoryFactory.Get<IScriptRepository>(uow).DeleteScript(scriptId);
          uow.Commit();

        }
      }
      catch (Exception e)
      {
        if (_log.IsErrorEnabled) _log.Error(e);
        throw;
      }
    }
    #endregion
    #region AddFFScriptFromFile 
    public Script AddScriptFromFile(string filePath)
    {
       // The object is created before the argument check. The same object is named, passed to the
       // repository and returned.
       Script result=new Script();

      if (string.IsNullOrEmpty(filePath)) throw new ArgumentNullException("filePath");
      try
      {
        using (IUnitOfWork uow = CreateUnitOfWork())
        {
          // The file name becomes the script name, and the folder is passed separately, matching
          // the path-plus-name split that UploadScript uses. For example, C:\x\a.dll gives the
          // name a.dll and the folder C:\x.
          result.Name = Path.GetFileName(filePath);

          var repository= RepositoryFactory.Get<IScriptRepository>(uow);
          string folderName = Path.GetDirectoryName(filePath);
          repository.UploadScript(folderName, result);
          uow.Commit();
        }
      }
      catch (Exception e)
      {
        if (_log.IsErrorEnabled) _log.Error(e);
        throw;
      }

      return result;
    }
    #endregion
    #endregion

    
  }
}
