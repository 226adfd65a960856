using System.Collections.Generic;
using valreza.CaptureThis.Common.Lookup;
using valreza.AF.Core.Services;
using valreza.AF.Common;

namespace valreza.Learning.Core.IServices.Lookup
{
    /// <summary>
    /// Implements priorization logic. Takes an single object and set the priorization of other objects in the list.
    /// Bottom is meant to be the list end and therefore the beginning for newly addad things.
    /// 
    /// Changes the propperty of the given objects.
    /// </summary>
    public interface IIntPriorizationService : IService
    {
        /// <summary>
        /// Sets the priority of objectToMove and returns only the objects whose priority changed,
        /// so callers save just those.
        /// </summary>
        List<IPriorizationObject<int>> PriorizeAndGetChangedObjects(IPriorizationObject<int> objectToMove, 
                                                                    List<IPriorizationObject<int>> allObjects,
                                                                    PriorizationType priorizationType);
        /// <summary>
        /// Assigns fresh priorities to every object, for example after a bulk import.
        /// </summary>
        List<IPriorizationObject<int>> RenewPriorisationsForCompleteList(List<IPriorizationObject<int>> allObjects);
    }
}
