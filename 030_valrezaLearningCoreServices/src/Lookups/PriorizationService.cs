using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Core.IServices.Lookup;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.Lookups
{
    /// <summary>
    /// Moves an object within a list ordered by ascending Prio; a lower Prio means higher up.
    /// </summary>
    public class PriorizationService : ServiceBase.ServiceBase, IPriorizationService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PriorizationService));

        /// <summary>
        /// Gap between neighbours after a full renumbering, so 1000, 2000, 3000 and so on.
        /// </summary>
        private const int _defaultPriorityDistance = 1000;

        public List<IPriorizationObject> PriorizeAndGetChangedObjects(IPriorizationObject objectToMove, List<IPriorizationObject> filteredObjects, List<IPriorizationObject> allObjects, PriorizationType priorizationType)
        {
            return PriorizeAndGetChangedObjects(objectToMove, filteredObjects, allObjects, priorizationType, null);
        }

        /// <summary>
        /// priorize target while using the allobjects as reference.
        /// The object is placed next to its neighbour in the filtered list,
        /// its new prio lies between that neighbour and the neighbour's
        /// neighbour in allObjects. If there is no gap left, all objects
        /// are renumbered first.
        /// </summary>
        /// <param name="objectToMove"></param>
        /// <param name="filteredObjects"></param>
        /// <param name="allObjects"></param>
        /// <param name="priorizationType"></param>
        /// <param name="changedObjects"></param>
        /// <returns></returns>
        private List<IPriorizationObject> PriorizeAndGetChangedObjects(IPriorizationObject objectToMove, List<IPriorizationObject> filteredObjects, List<IPriorizationObject> allObjects, PriorizationType priorizationType, List<IPriorizationObject> changedObjects)
        {
            // fall 1: prio wert der einen e.g. objekt gegen besonderen wert priorisiert wird ist zu gering schiebe durch alle objekte durch.
            //         ( danach prio(element1,element2) erneut ausführen)
            // fall 2: prio wert wird normal von allobjects berechnet und bekommt einen lücken startwert
            if (changedObjects == null)
                changedObjects = new List<IPriorizationObject>();

            // Both lists are sorted by Prio first because every neighbour lookup below works on
            // list positions.
            filteredObjects = filteredObjects.OrderBy(c => c.Prio).ToList();
            allObjects = allObjects.OrderBy(c => c.Prio).ToList();

            // Replaced with the instance from filteredObjects so IndexOf in GetRelatedObjectToMove
            // finds it by reference.
            objectToMove = filteredObjects.FirstOrDefault(c => c.Id == objectToMove.Id);

            if (objectToMove == null)
            {
                throw new OperationCanceledException("Objekt ist nicht in der Liste vorhanden!");
            }

            // For Firstly and Last this is the first or last filtered object, so the move jumps
            // over everything in between.
            var objectAboveOrBelowInFilteredList = GetRelatedObjectToMove(objectToMove, filteredObjects, priorizationType);
            if (objectAboveOrBelowInFilteredList == null)
            {
                return changedObjects; // keine veränderung da wert schon ganz oben liegt.
            }

            // The neighbour is looked up again in allObjects so the new Prio also fits between
            // objects hidden by the filter.
            var objectAbove = allObjects.FirstOrDefault(c => c.Id == objectAboveOrBelowInFilteredList.Id);
            var indexOfObjectAbove = allObjects.IndexOf(objectAbove);

            // element to update
            IPriorizationObject element1 = null, element2 = null;

            switch (priorizationType)
            {
                case PriorizationType.Firstly:
                case PriorizationType.Above:
                    // With index 0, index -1 gives null and the element1 == null branch places the
                    // object before the minimum.
                    element1 = allObjects.ElementAtOrDefault(indexOfObjectAbove - 1);
                    element2 = objectAboveOrBelowInFilteredList;
                    break;
                case PriorizationType.Last:
                case PriorizationType.Belove:
                    element1 = objectAboveOrBelowInFilteredList;
                    element2 = allObjects.ElementAtOrDefault(indexOfObjectAbove + 1);
                    break;
                default:
                    throw new NotSupportedException(priorizationType.ToString());
            }

            decimal newPrio = 0;
            decimal sumOfAllPrio_firstly = 0;
            // no element2 exists => use _defaultPriorityDistance to define the new prio
            if (element2 == null)
            {
                // Nothing follows the neighbour, so the object goes after the highest Prio, e.g.
                // max 5000 gives 6000.
                newPrio = allObjects.Max(c => c.Prio) + _defaultPriorityDistance;
            }
            else if (element1 == null)
            {
                sumOfAllPrio_firstly = allObjects.Min(c => c.Prio);
                // Halves the smallest Prio, e.g. 1000 gives 500; repeated top moves keep halving
                // until it drops below 100.
                newPrio = sumOfAllPrio_firstly - (sumOfAllPrio_firstly / 2);
            }
            else
            {
                newPrio = GetNewPrio(element1.Prio, element2.Prio);
            }

            // Below 100 there is too little room left (GetNewPrio returns -1 when no gap exists),
            // so all objects are renumbered and the move is retried.
            if (newPrio < 100)
            {
                // Renumbering sets Prio on the allObjects instances; SyncPrio copies the values
                // onto the filtered instances, which may be different objects with the same Id.
                changedObjects = RenewPriorisationsForCompleteList(allObjects, changedObjects);

                // sync begin
                SyncPrio(changedObjects, filteredObjects);
                // sync end

                return PriorizeAndGetChangedObjects(objectToMove, filteredObjects, allObjects, priorizationType, changedObjects);
            }
            else
            {
                objectToMove.Prio = newPrio;

                // The neighbour is returned although its Prio is unchanged here.
                changedObjects.Add(objectAboveOrBelowInFilteredList);
                changedObjects.Add(objectToMove);

                return changedObjects;
            }
        }

        /// <summary>
        /// copies the prio of each changed object
        /// to the object with the same id in targetObjects
        /// </summary>
        /// <param name="changedObjects"></param>
        /// <param name="targetObjects"></param>
        public void SyncPrio(List<IPriorizationObject> changedObjects, List<IPriorizationObject> targetObjects)
        {
            foreach (var changedObject in changedObjects)
            {
                // Id 0 is skipped, so objects with Id 0 never get a Prio synced.
                if (changedObject.Id == 0)
                    continue;
                var objectToSync = targetObjects.FirstOrDefault(x => x.Id == changedObject.Id);
                if (objectToSync == null)
                    continue; // don't set new prio if object not in list

                objectToSync.Prio = changedObject.Prio;
            }
        }

        /// <summary>
        /// all objects with
        /// a gamp region of 1000
        /// starting with prio 1000
        /// </summary>
        /// <param name="allObjects"></param>
        public List<IPriorizationObject> RenewPriorisationsForCompleteList(List<IPriorizationObject> allObjects)
        {
            return RenewPriorisationsForCompleteList(allObjects, new List<IPriorizationObject>());
        }

        /// <summary>
        /// all objects with
        /// a gamp region of 1000
        /// starting with prio 1000
        /// </summary>
        /// <param name="allObjects"></param>
        /// <param name="changedObjects"></param>
        public List<IPriorizationObject> RenewPriorisationsForCompleteList(List<IPriorizationObject> allObjects, List<IPriorizationObject> changedObjects)
        {
            // ThenBy Id makes the order stable for equal Prio values, so ties always resolve the
            // same way.
            allObjects = allObjects.OrderBy(x => x.Prio).ThenBy(rule => rule.Id).ToList();

            int currentPriority = _defaultPriorityDistance;
            foreach (IPriorizationObject currRule in allObjects)
            {
                currRule.Prio = currentPriority;
                currentPriority += _defaultPriorityDistance;
            }

            // Every object is added, so changedObjects can hold duplicates after a renumber
            // followed by the move.
            changedObjects.AddRange(allObjects);
            return changedObjects;
        }


        /// <summary>
        /// Returns the midpoint of two Prios, e.g. 1000 and 2000 give 1500, or -1 when no value
        /// lies strictly between them, e.g. 1000 and 1000 or after rounding to 10 decimals.
        /// </summary>
        private decimal GetNewPrio(decimal prio1, decimal prio2)
        {
            decimal prioLow = Math.Abs(Math.Min(prio1, prio2));
            decimal prioHigh = Math.Abs(Math.Max(prio1, prio2));
            decimal prioDiff = (prioHigh - prioLow) / new decimal(2);

            decimal newPrio = Math.Round(prioLow + prioDiff, 10);

            // case: no gap to move object
            if (newPrio >= prio1 && newPrio >= prio2)
                return -1;
            if (newPrio <= prio1 && newPrio <= prio2)
                return -1;

            return Math.Abs(newPrio);
        }

        private IPriorizationObject GetRelatedObjectToMove(IPriorizationObject objectToMove, List<IPriorizationObject> ordered, PriorizationType type)
        {
            if (objectToMove == null) throw new ArgumentNullException("objectToMove");

            int currentPositionInFilteredObjectList = ordered.IndexOf(objectToMove);

            // IndexOf returns -1 when the object is missing, which is also treated as no movement
            // for upward moves.
            if (currentPositionInFilteredObjectList <= 0 && (type == PriorizationType.Above || type == PriorizationType.Firstly))
            {
                return null; // no movement! Firstly element
            }

            if (currentPositionInFilteredObjectList >= ordered.Count - 1 && (type == PriorizationType.Belove || type == PriorizationType.Last))
            {
                return null; // no movement
            }

            switch (type)
            {
                case PriorizationType.Belove:
                    return ordered.ElementAtOrDefault(currentPositionInFilteredObjectList + 1);
                case PriorizationType.Firstly:
                    return ordered.First();
                case PriorizationType.Last:
                    // Unlike the Above and Below cases this throws on an empty list, but the
                    // earlier check returns null first.
                    return ordered[ordered.Count - 1]; // Last()
                case PriorizationType.Above:
                    return ordered.ElementAtOrDefault(currentPositionInFilteredObjectList - 1);
                default:
                    return null;
            }
        }
    }
}
