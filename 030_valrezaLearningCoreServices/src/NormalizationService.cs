/*
 * Stores normalization containers in a repository, mirrors them in EntityCache.Normalizations and
 * runs a container's ordered steps over input text. InitCache decides reloads from the table's
 * latest change time and row count, and GetById and GetAll read through it. Create, Update and
 * Delete touch the cache only after the repository reports success. ApplyNormalization fetches the
 * cached container, fills its Input, runs ApplyNormalizationSteps under a lock on that instance
 * and returns Result, falling back to the unchanged input on any failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Recognition.Normalization;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Learning.Core.Services
{
  public class NormalizationService : valreza.Learning.Core.ServiceBase.ServiceBase, INormalizationService
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof (NormalizationService));


    #region Public Methods
    /// <summary>
    /// Returns true only when it reloaded. The two method groups are handed to ShouldReloadCache so
    /// it can ask the database for the last change time and row count of the Normalizations table.
    /// </summary>
    public bool InitCache(bool forceRefresh = false)
    {
      if (forceRefresh || EntityCache.Normalizations.ShouldReloadCache(GetMaxLastChangeOnInDB, GetValueCountInDB))
      {
        try
        {
          using (var unitOfWork = CreateUnitOfWork())
          {
            var repository = RepositoryFactory.Get<INormalizationRepository>(unitOfWork);
            var time = DateTime.Now;
            var lstNormalizations = repository.GetAll();
            unitOfWork.Commit();
            EntityCache.Normalizations.Fill(lstNormalizations, time);
          }

          return true;
        }
        catch (Exception exp)
        {
          _log.Error(exp);
          throw;
        }
      }
      else return false;
    }

    /// <summary>
    /// On a database error this logs and returns the current time instead of throwing, unlike
    /// GetValueCountInDB, which rethrows.
    /// </summary>
    private DateTime GetMaxLastChangeOnInDB()
    {
      try
      {
        // Both probes open a LearningDatabaseExclusive unit of work instead of the parameterless
        // one the other methods use.
        using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.LearningDatabaseExclusive))
        {
          var repository = RepositoryFactory.Get<ILastChangeOnRepository>(unitOfWork);
          var result = repository.GetLastChangeOn("Normalizations");
          unitOfWork.Commit();
          return result;
        }
      }
      catch (Exception exp)
      {
        _log.Error(exp);
        return DateTime.Now;
      }

    }

    private int GetValueCountInDB()
    {
      try
      {
        using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.LearningDatabaseExclusive))
        {
          var repository = RepositoryFactory.Get<ILastChangeOnRepository>(unitOfWork);
          var rowCount = repository.GetRowCountOf("Normalizations");
          unitOfWork.Commit();
          return rowCount;
        }
      }
      catch (Exception exp)
      {
        _log.Error(exp);
        throw;
      }
    }


    /// <summary>
    /// Returns the repository's id. The container enters the cache only when that id is above 0,
    /// and exceptions are logged and rethrown.
    /// </summary>
    public int Create(NormalizationContainer normalizationContainer)
    {
      var newId = -1;
      try
      {
        using (var unitOfWork = CreateUnitOfWork())
        {
          var repository = RepositoryFactory.Get<INormalizationRepository>(unitOfWork);
          newId = repository.Create(normalizationContainer);
          if (newId > 0)
          {
            EntityCache.Normalizations.AddOrReplace(normalizationContainer);
          }

          unitOfWork.Commit();
        }
      }
      catch (Exception exp)
      {
        _log.Error(exp);
        throw;
      }
      return newId;
    }

    /// <summary>
    /// At most one forced reload happens per call: if the id is missing and InitCache did not just
    /// reload, the cache is refilled and checked once more. Null means the id is absent even after
    /// that.
    /// </summary>
    public NormalizationContainer GetById(int normalizationContainerId)
    {
      try
      {
        var cacheRefreshed = InitCache();

        if (EntityCache.Normalizations.ContainsKey(normalizationContainerId))
        {
          return EntityCache.Normalizations[normalizationContainerId];
        }

        if (!cacheRefreshed)
        {
          InitCache(true);

          if (EntityCache.Normalizations.ContainsKey(normalizationContainerId))
          {
            return EntityCache.Normalizations[normalizationContainerId];
          }
        }
      }
      catch (Exception exp)
      {
        _log.Error(exp);
        throw;
      }

      return null;
    }

    /// <summary>
    /// Sorted by Name. An exception is logged and rethrown, so the initial empty list is never
    /// returned on error.
    /// </summary>
    public List<NormalizationContainer> GetAll()
    {
      List<NormalizationContainer> normalizations = new List<NormalizationContainer>();
      try
      {
        InitCache();
        normalizations = EntityCache.Normalizations.Values.OrderBy(x => x.Name).ToList();
      }
      catch (Exception exp)
      {
        _log.Error(exp);
        throw;
      }

      return normalizations;
    }

    /// <summary>
    /// The cached copy is replaced only when the repository reports success.
    /// </summary>
    public bool Update(NormalizationContainer normalizationContainer)
    {
      var success = false;
      try
      {
        using (var unitOfWork = CreateUnitOfWork())
        {
          var repository = RepositoryFactory.Get<INormalizationRepository>(unitOfWork);
          success = repository.Update(normalizationContainer);
          if (success)
          {
            EntityCache.Normalizations.AddOrReplace(normalizationContainer);
          }

          unitOfWork.Commit();
        }
      }
      catch (Exception exp)
      {
        _log.Error(exp);
        throw;
      }
      return success;
    }

    /// <summary>
    /// The cache entry is removed only when the repository delete succeeds.
    /// </summary>
    public bool Delete(int normalizationContainerId)
    {
      var success = false;
      try
      {
        using (var unitOfWork = CreateUnitOfWork())
        {
          var repository = RepositoryFactory.Get<INormalizationRepository>(unitOfWork);
          success = repository.Delete(normalizationContainerId);
          if (success)
            EntityCache.Normalizations.Remove(normalizationContainerId);

          unitOfWork.Commit();
        }
      }
      catch (Exception exp)
      {
        _log.Error(exp);
        throw;
      }
      return success;

    }

    /// <summary>
    /// Current is reset to Input so every run starts from the new input. Between checks of
    /// IsFinished, the loop itself changes only Current and ExecutedSteps. Each pass visits all
    /// steps by ascending Priority and applies a step only when its condition holds for the current
    /// text, yet counts it either way.
    /// </summary>
    public NormalizationContainer ApplyNormalizationSteps(NormalizationContainer normalizationContainer)
    {

      if (normalizationContainer == null || normalizationContainer.Steps == null)
      {
        throw new ArgumentNullException("normalizationContainer");
      }
      
      //Ensure initial state
      if (!normalizationContainer.Input.Equals(normalizationContainer.Current))
      {
        normalizationContainer.Current = normalizationContainer.Input;
      }

      var iterationCorrector = 0;

      while (!normalizationContainer.IsFinished)
      {
        var steps = normalizationContainer.Steps.OrderBy(x => x.Priority);
        foreach (var step in steps)
        {
          if (step.CheckCondition(normalizationContainer.Current))
          {
            normalizationContainer.Current = step.Normalize(normalizationContainer.Current);
          }
          normalizationContainer.ExecutedSteps++;

          //Workaround: Endlosschleife vermeiden LEARNING-1648
          iterationCorrector++;
          // The counter spans all passes. If IsFinished stays false with three steps, the 1001st
          // visit, in pass 334, throws OperationCanceledException.
          if (iterationCorrector > 1000)
          {
            throw new OperationCanceledException("To Many Steps!");
          }

        }

      }
      normalizationContainer.Result = normalizationContainer.Current;
      // Resetting the count leaves the container ready for the next call, since the cached
      // instance is reused.
      normalizationContainer.ExecutedSteps = 0;
      return normalizationContainer;
    }

    public string ApplyNormalization(int normalizationContainerId, string input)
    {
      // Ids of 0 or below mean no normalization, so the input is returned as is.
      if (normalizationContainerId <= 0) return input;

      try
      {
        var normalizationContainer = GetById(normalizationContainerId);

        if (normalizationContainer == null)
        {
          _log.ErrorFormat("NormalizationContainer für die Id {0} konnte nicht geladen werden!",
                           normalizationContainerId);
          return input;
        }

        // The cached container instance itself is mutated, so concurrent calls for the same id
        // are serialized on that instance.
        string text;
        lock (normalizationContainer)
        {
          normalizationContainer.Input = input;
          normalizationContainer = ApplyNormalizationSteps(normalizationContainer);
          text = normalizationContainer.Result;
        }
        if (text != input)
        {
          _log.Info(string.Format("Normalized '{0}' to '{1}' by NormalizationId:{2}", input, text,
                                  normalizationContainerId));
        }
        if (String.IsNullOrWhiteSpace(text))
        {
          _log.Warn(string.Format("Normalized '{0}' empty Text by NormalizationId:{1}", input, normalizationContainerId));
        }
        return text;
      }
      catch (Exception exp)
      {
        // Any failure, including the step limit in ApplyNormalizationSteps, is logged and the
        // unchanged input is returned, so callers never get an exception from here.
        _log.Error(exp);
        return input;
      }
    }

    /// <summary>
    /// Validates a parameter for the chosen condition key. InputLengthGreaterThan needs a numeric
    /// value, InputStartsWith and InputStartsNotWith accept anything, and every other key fails
    /// with a translated could-not-check message. For example, "abc" for InputLengthGreaterThan
    /// gives false plus the translated not-numeric text, filled with "abc" and the condition's
    /// translated display name. Success leaves the message empty.
    /// </summary>
    public Tuple<bool, String> CheckNormalizationParameter(NormalizationCondition selectedNormalizationCondition, string parameter)
    {
      bool success = false;
      string msg = "";
      if (selectedNormalizationCondition.Key.Equals("InputLengthGreaterThan"))
      {
        success = parameter.IsNumeric();
        if (!success)
        {
          var ts = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
          string sTmp = ts.Translate(TranslationKeys.Eingabe_p0_fuer_p1_ist_nicht_numerisch);
          string sName = ts.Translate(selectedNormalizationCondition.DisplayName);
          msg = string.Format(sTmp, parameter, sName);
        }
      } 
      else if (selectedNormalizationCondition.Key.Equals("InputStartsWith") || selectedNormalizationCondition.Key.Equals("InputStartsNotWith"))
      {
        // StartWith und StartNotWith müssen nicht geprueft werden
        success = true;
      }
      else
      {
        var ts = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
        string sName = ts.Translate(selectedNormalizationCondition.DisplayName);
        string sTmp = ts.Translate(TranslationKeys.Eingabe_p0_fuer_p1_konnte_nicht_geprueft_werden);
        msg = string.Format(sTmp, parameter, sName);
      }
      return new Tuple<bool, string>(success, msg);
    }
    #endregion
  }
}
