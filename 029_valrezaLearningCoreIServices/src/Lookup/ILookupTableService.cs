/*
 * Declares the contract for LookupTable records. It covers a cache filled by InitCache, lookups by
 * id or internal name, insert, update, delete and refresh, and activity switches keyed by internal
 * name. HandleSelectedTasks works on a Profile with the same keepActive option as
 * SetIsActiveForLookupTable.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Lookup
{
  public interface ILookupTableService : IService
  {
    /// <summary>
    /// Unlike the rule service's InitCache, this one returns a bool.
    /// </summary>
    bool InitCache(bool forceReload = false);

    IList<LookupTable> GetLookupTables();

    void DeleteLookupTable(LookupTable profile);

    void RefreshLookupTable(LookupTable selectedProfile);

    LookupTable GetLookupTable(int lookupTableId);
    LookupTable GetLookupTable(string lookupTableInternalName);

    void InsertLookupTable(LookupTable profile);

    void UpdateLookupTable(LookupTable lookupTable);

    List<CustomConditionType> GetCustomSettingTypes(int tableIdId);

    bool IsBusinessRuleAreaActive(string lookupTableInternalName);

    void SetIsActiveForLookupTable(string lookupTableInternalName, bool isActive, bool keepActive = false);

    void HandleSelectedTasks(Profile profile, bool keepActive = false);
  }
}
