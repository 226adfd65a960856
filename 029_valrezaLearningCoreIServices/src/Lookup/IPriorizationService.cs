using valreza.Learning.Domain.Entities.Profiles;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Lookup;
using valreza.AF.Core.Services;

namespace valreza.Learning.Core.IServices.Lookup
{
  /// <summary>
  /// Implements priorization logic. Takes an single object and set the priorization of other objects in the list.
  /// Bottom is meant to be the list end and therefore the beginning for newly addad things.
  /// 
  /// Changes the propperty of the given objects.
  /// </summary>
  public interface IPriorizationService : IService
  {
    /// <summary>
    /// filteredObjects is the visible subset the move is made in; allObjects is renumbered so
    /// priorities stay consistent outside the filter. Only changed objects are returned.
    /// </summary>
    List<IPriorizationObject> PriorizeAndGetChangedObjects(IPriorizationObject objectToMove, List<IPriorizationObject> filteredObjects, List<IPriorizationObject> allObjects,
                                                           PriorizationType priorizationType);

    /// <summary>
    /// Use when priorities have gaps or duplicates.
    /// </summary>
    List<IPriorizationObject> RenewPriorisationsForCompleteList(List<IPriorizationObject> allObjects);
  }
}
