/*
 * Holds the state of one logged-in user session: login, chosen profile, entity cache, client and
 * filter selections, and a main manager built on demand. ChosenProfile keeps a profile object and
 * an id in step, loading the profile through the kernel's IProfileService when the id no longer
 * matches. ClearLoginRelatedData wipes login-scoped state and disposes the main manager, while
 * Reset only resets the manager and forgets the profile. The selection list getters never return
 * null.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.ImageViewer.Thumbnails;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.MainManagement;
using valreza.Learning.VersionManagement;
using JetBrains.Annotations;
using Ninject;

namespace valreza.Recognition
{
  public abstract class WorkingObjectBase : IUserSession
  {
    [CanBeNull] private readonly LearningSolution.IDocumentLoaderForLearningTool _recognitionRunner;
    private int _chosenProfileId;
    [CanBeNull] private IEntityCache _entityCache;
    [CanBeNull] private Login _login;
    [CanBeNull] private IMainManager _mainManager;
    [CanBeNull] private IZoomViewCompletion _zoomCompletion;
    [CanBeNull] private Profile _chosenProfile;
    [CanBeNull] private List<int> _selectedClientIds;
    [CanBeNull] private List<string> _selectedClientNumbers;
    [CanBeNull] private List<string> _userFilter;

    protected WorkingObjectBase()
    {
      // The recognition runner is created only when DebugTools does not report Visual Studio;
      // otherwise RecognitionRunner stays null for the object's lifetime, since the field is
      // readonly.
      if (!DebugTools.IsVisualStudio)
      {
        _recognitionRunner = new LearningSolution.DocumentLoaderForLearningTool();
      }
    }

    [CanBeNull]
    public IZoomViewCompletion ZoomViewCompletion
    {
      get => _zoomCompletion;
      set => _zoomCompletion = value;
    }

    [CanBeNull]
    public LearningSolution.IDocumentLoaderForLearningTool RecognitionRunner
    {
      get { return _recognitionRunner; }
    }

    [CanBeNull]
    public Login Login
    {
      get => _login;
      set => _login = value;
    }

    public int ChosenProfileId
    {
      get => _chosenProfileId;
      set => _chosenProfileId = value;
    }

    [CanBeNull]
    public Profile ChosenProfile
    {
      get
      {
        // The profile is reloaded when none is held or when the id has moved; for example, with id
        // 5 and a held profile of Id 3, GetById(5) replaces it.
        if (_chosenProfile == null || _chosenProfile.Id != _chosenProfileId)
        {
          // With a non-positive id but a held profile, the profile wins: its Id is copied back and
          // no lookup runs.
          if (_chosenProfileId <= 0 && _chosenProfile != null)
          {
            _chosenProfileId = _chosenProfile.Id;
            return _chosenProfile;
          }

          // An id of 0 or -1 with no profile yields null without calling the service.
          if (_chosenProfileId <= 0) return null;
          var repository = Kernel.Instance.Get<IProfileService>();
          _chosenProfile = repository.GetById(_chosenProfileId);
        }

        return _chosenProfile;
      }
      set
      {
        _chosenProfile = value;
        // Setting null stores id 0, which the getter treats as no profile.
        _chosenProfileId = _chosenProfile?.Id ?? 0;
      }
    }

    [CanBeNull]
    public IEntityCache EntityCache
    {
      get => _entityCache;
      set => _entityCache = value;
    }

    /// <summary>
    /// Gets the Internal MainManager Instance
    /// </summary>
    [Obsolete("Use MainManager-Properties over IoC")]
    [CanBeNull]
    public IMainManager MainManager => _mainManager;

    /// <summary>
    /// Clear Loginrelateted Data for the next Session
    /// </summary>
    public virtual void ClearLoginRelatedData()
    {
      // Id -1 together with a null profile makes ChosenProfile return null until a new id or
      // profile is set.
      _chosenProfileId = -1;
      _chosenProfile = null;

      _entityCache = null;
      _login = null;

      // The manager is disposed and dropped here, so the next InitializeMainManager call builds a
      // fresh one.
      _mainManager?.Dispose();

      _mainManager = null;
    }

    /// <summary>
    /// Initialize the Internal MainManager-Instance. Reuse Allready Existing Instance.
    /// </summary>
    /// <param name="entityCache"></param>
    /// <param name="initializeCache"></param>
    /// <param name="useWorkflow"></param>
    public void InitializeMainManager([NotNull] IEntityCache entityCache, bool initializeCache, bool useWorkflow)
    {
      InitializeMainManager(entityCache, initializeCache, useWorkflow, Kernel.Instance.Get<IVersionUpdater>());
    }

    /// <summary>
    /// Initialize the Internal MainManager-Instance. Reuse Allready Existing Instance.
    /// </summary>
    /// <param name="entityCache"></param>
    /// <param name="initializeCache"></param>
    /// <param name="useWorkflow"></param>
    /// <param name="versionUpdater"></param>
    public void InitializeMainManager([NotNull] IEntityCache entityCache, bool initializeCache, bool useWorkflow, IVersionUpdater versionUpdater)
    {
      if (_mainManager == null)
      {
        // A new manager is built from initializeCache and versionUpdater only; entityCache reaches
        // a manager only through Initialize on an existing instance.
        _mainManager = new MainManager(initializeCache, versionUpdater);
      }
      else
      {
        _mainManager.VersionUpdater = versionUpdater;
        _mainManager.Initialize(entityCache, initializeCache);
      }
    }

    public virtual void Reset()
    {
      _mainManager?.Reset();

      _chosenProfile = null;
      // Unlike ClearLoginRelatedData, the login, entity cache and manager instance all survive a
      // reset.
      _chosenProfileId = -1;
    }


    [CanBeNull]
    public ThumbnailContainer ThumbnailContainer { get; set; }

    public List<int> SelectedClientIds
    {
      // When unset, a new empty list is returned on each read, so items added to it are not kept;
      // assign a list through the setter to store selections.
      get { return _selectedClientIds ?? new List<int>(); }
      set { _selectedClientIds = value; }
    }

    public List<string> SelectedClientNumbers
    {
      get { return _selectedClientNumbers ?? new List<string>(); }
      set { _selectedClientNumbers = value; }
    }

    [CanBeNull]
    public List<string> UserFilter
    {
      get => _userFilter ?? new List<string>();
      set => _userFilter = value;
    }
  }
}
