/*
 * Keeps maintenance entries in a shared cache backed by the maintenance repository, and finds the
 * entry in force now or the one starting soon. GetAll calls InitCache, which refills
 * EntityCache.MaintenanceEntries when forced or when the cache asks for a reload. The time checks
 * then run over those cached values. Writes change the repository and the cache inside one unit of
 * work, commit, and then force a full reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Tools;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain;

namespace valreza.Learning.Core.Services
{
  public class MaintenanceService : ServiceBase.ServiceBase, IMaintenanceService
  {
    #region Fields

    private static readonly ILog _log = LogManager.GetLogger(typeof (MaintenanceService));

    #endregion

    #region IMaintenanceService Members

    /// <summary>
    /// Always forces a reload, so callers get the database state rather than whatever was cached.
    /// </summary>
    public List<MaintenanceEntry> List()
    {
      return GetAll(true);
    }

    public List<MaintenanceEntry> GetAll(bool forceRefresh) {
      InitCache(forceRefresh);
      return EntityCache.MaintenanceEntries.Values.ToList();
    }

    /// <summary>
    /// Returns true only when it reloaded. The timestamp is taken before the query, so the cache
    /// records when the read began rather than when it ended.
    /// </summary>
    public bool InitCache(bool forceRefresh) {
      if(forceRefresh || EntityCache.MaintenanceEntries.ShouldReloadCache()) {
        using(var unitOfWork = CreateUnitOfWork()) {
          var maintenanceRepository = RepositoryFactory.Get<IMaintenanceRepository>(unitOfWork);
          var time = DateTime.Now;
          var lstMaintenanceEntries = maintenanceRepository.List();
          EntityCache.MaintenanceEntries.Fill(lstMaintenanceEntries, time);
          unitOfWork.Commit();
          if(Environment.UserInteractive && DebugTools.IsDeveloperPC())
          {
            DebugCTTools.WriteLine4Debug("MaintenanceService: Fill Cache");
          }
          return true;
        }
      } else return false;
    }

    /// <summary>
    /// Reads straight from the repository. A found entry replaces any cached copy with the same id,
    /// while a missing one returns null and leaves the cache as it was.
    /// </summary>
    public MaintenanceEntry Get(int id)
    {
      using (var unitOfWork = CreateUnitOfWork())
      {
        IMaintenanceRepository maintenanceRepository = RepositoryFactory.Get<IMaintenanceRepository>(unitOfWork);
        MaintenanceEntry entry = maintenanceRepository.Get(id);
        if(entry!= null) {
          EntityCache.MaintenanceEntries.AddOrReplace(entry);
        }
        unitOfWork.Commit();
        return entry;
      }
    }

    public void Delete(MaintenanceEntry entry)
    {
      using (var unitOfWork = CreateUnitOfWork())
      {
        IMaintenanceRepository maintenanceRepository = RepositoryFactory.Get<IMaintenanceRepository>(unitOfWork);
        EntityCache.MaintenanceEntries.Remove(entry.Id);
       
        maintenanceRepository.Delete(entry);
        unitOfWork.Commit();

      }
      InitCache(true);
    }

    public void InsertOrUpdate(MaintenanceEntry entry)
    {
      using (var unitOfWork = CreateUnitOfWork())
      {
        IMaintenanceRepository maintenanceRepository = RepositoryFactory.Get<IMaintenanceRepository>(unitOfWork);

        // Whether the entry exists is decided by looking up its id in the database: no row means
        // Insert, otherwise Update with the passed object.
        var entry2 = maintenanceRepository.Get(entry.Id);
        if (entry2 == null)
        {
          maintenanceRepository.Insert(entry);
        }
        else
        {
          maintenanceRepository.Update(entry);
        }
        EntityCache.MaintenanceEntries.AddOrReplace(entry);
        unitOfWork.Commit();
      }
      InitCache(true);
    }

    public MaintenanceEntry GetCurrentMaintenanceIfAny()
    {
      var maintenanceEntries = GetAll(false);
      var result = GetCurrentMaintenanceIfAny(maintenanceEntries);
      return result;
    }

    /// <summary>
    /// Sorting by ActiveFromTime makes the earliest start win. An entry counts when it is Active,
    /// already started and not expired, so at 10:00 entries started at 08:00 and 09:00, both
    /// unexpired, yield the 08:00 one. Returns null if none counts.
    /// </summary>
    public MaintenanceEntry GetCurrentMaintenanceIfAny(IEnumerable<MaintenanceEntry> inList)
    {
      var maintenanceEntries = inList.OrderBy(x=>x.ActiveFromTime).ToList();

      foreach (var maintenanceEntry in maintenanceEntries)
      {
        if (!maintenanceEntry.Active)
        {
          continue;
        }
        if (maintenanceEntry.ActiveFromTime.CompareTo(DateTime.Now) > 0)
        {
          continue;
        }
        if (maintenanceEntry.ExpireTime.CompareTo(DateTime.Now) > 0)
        {
          DebugCTTools.WriteLine4Debug(string.Format("Found {0} as active MaintenanceEntry", maintenanceEntry));
          return maintenanceEntry;
        }
      }
      return null;
    }

    /// <summary>
    /// Scans in the list's own order and returns the first active entry whose start lies within the
    /// next 15 minutes and which has not expired. At 10:00 an entry starting at 10:10 matches,
    /// while one starting at 10:20 does not.
    /// </summary>
    private MaintenanceEntry GetUpcomingMaintenance(IEnumerable<MaintenanceEntry> list)
    {
      foreach(var entry in list)
      {
        if (!entry.Active)
        {
          continue;
        }
        var startTime = entry.ActiveFromTime;
        if (startTime > DateTime.Now && startTime.AddMinutes(-15) < DateTime.Now && entry.ExpireTime > DateTime.Now)
        {
          return entry;
        }
      }
      return null;
    }

    public MaintenanceEntry GetUpcomingMaintenance()
    {
      List<MaintenanceEntry> maintenanceEntries = GetAll(false);
      return GetUpcomingMaintenance(maintenanceEntries);
    }
    #endregion

  
  }
}
