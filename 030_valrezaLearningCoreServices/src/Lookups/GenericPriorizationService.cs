/*
 * Reorders objects that carry an integer Priority, with lower values first, and returns the
 * objects whose priority it set so the caller can save them. PriorizeAndGetChangedObjects sorts a
 * copy of the list and asks GetRelatedObjectToMove for the neighbour or end object to move past.
 * It then does one of three things: it places the moved object above the highest priority, sets it
 * to 0 and renumbers all others from 1, or swaps priorities with the neighbour.
 * RenewPriorisationsForCompleteList renumbers a whole list in priority order in steps of
 * _defaultPriorityDistance. Priorities are changed on the passed objects themselves, and the class
 * stores nothing about them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Core.IServices.Lookup;

namespace valreza.Learning.Core.Services.Lookups
{
    public class GenericPriorizationService : AF.Core.Services.ServiceBase, IIntPriorizationService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(GenericPriorizationService));
        /// <summary>
        /// The step between neighbouring priorities when a list is renumbered, and the gap above
        /// the current maximum when an object goes to the bottom.
        /// </summary>
        private int _defaultPriorityDistance = 1;

        public List<IPriorizationObject<int>> PriorizeAndGetChangedObjects(IPriorizationObject<int> objectToMove, List<IPriorizationObject<int>> allObjects, PriorizationType priorizationType)
        {
            var changedObjects = new List<IPriorizationObject<int>>();

            // Sorting builds a new list, so the caller's list keeps its order; OrderBy is stable,
            // so objects with equal priorities keep their input order.
            allObjects = allObjects.OrderBy(c => c.Priority).ToList();

            // A null object ends the call with OperationCanceledException, whose message says the
            // object is not in the list; an object that is merely absent from the list is not
            // caught here.
            if (objectToMove == null)
            {
                throw new OperationCanceledException("Objekt ist nicht in der Liste vorhanden!");
            }

            // An empty list, a move up from the first place or a move down from the last place
            // gives null, and then an empty result with no priority changed.
            IPriorizationObject<int> objectAboveOrBelowInFilteredList = GetRelatedObjectToMove(objectToMove, allObjects, priorizationType);

            if (objectAboveOrBelowInFilteredList == null)
            {
                return changedObjects;
            }

            var objectInCompleteList = allObjects.FirstOrDefault(c => c == objectAboveOrBelowInFilteredList);
            var indexInCompleteList = allObjects.IndexOf(objectInCompleteList);

            IPriorizationObject<int> objectBelowInCompleteList = null;
            IPriorizationObject<int> objectAboveInCompleteList = null;

            // For moves up the target becomes the lower object of the pair and its predecessor is
            // looked up; for moves down the target is the upper object and its successor is looked
            // up. A missing predecessor or successor means the target sits at an end of the list.
            switch (priorizationType)
            {
                case valreza.CaptureThis.Common.Lookup.PriorizationType.UpOnePosition:
                case valreza.CaptureThis.Common.Lookup.PriorizationType.Top:
                    objectAboveInCompleteList = allObjects.ElementAtOrDefault(indexInCompleteList - 1);
                    objectBelowInCompleteList = objectAboveOrBelowInFilteredList;
                    break;
                case valreza.CaptureThis.Common.Lookup.PriorizationType.DownOnePosition:
                case valreza.CaptureThis.Common.Lookup.PriorizationType.Bottom:
                    objectAboveInCompleteList = objectAboveOrBelowInFilteredList;
                    objectBelowInCompleteList = allObjects.ElementAtOrDefault(indexInCompleteList + 1);
                    break;
                default:
                    throw new NotSupportedException(priorizationType.ToString());
            }

            // Bottom always leaves no successor, and so does DownOnePosition when the target is
            // last. Example: A1, B2, C3 with B moved down one: target C has no successor, so B
            // gets 3 + 1 = 4 and the order becomes A, C, B; C is returned even though its priority
            // is unchanged.
            if (objectBelowInCompleteList == null && priorizationType.IsDown())
            {
                // objekt ganz nach unten schieben
                objectToMove.Priority = allObjects.Max(c => c.Priority) + _defaultPriorityDistance;

                changedObjects.Add(objectAboveOrBelowInFilteredList);
                changedObjects.Add(objectToMove);

                return changedObjects;
            }
            else if (objectAboveInCompleteList == null && priorizationType.IsUp())
            {
                // objekt ganz nach oben. Alles andere nach unten schieben
                objectToMove.Priority = 0;
                // Top always leaves no predecessor, and so does UpOnePosition when the target is
                // first. Example: A1, B2, C3 with C moved to the top: C gets 0, then A gets 1 and
                // B gets 2 in sorted order, and every object is returned.
                changedObjects.Add(objectToMove);

                // Numbering starts at 1 and skips the moved object by reference, so the others
                // keep their relative order with no gaps.
                int counter = 1;
                foreach (var item in allObjects)
                {
                    if (item == objectToMove)
                    {
                        continue;
                    }
                    item.Priority = counter;
                    counter++;

                    changedObjects.Add(item);
                }

                return changedObjects;
            }
            else
            {

                // Only one-position moves that have a further neighbour reach the swap. Example:
                // A1, B2, C3, D4 with C moved up: target B has predecessor A, so C takes 2 and B
                // takes 3.
                SwapPrio(objectToMove, objectAboveOrBelowInFilteredList);

                changedObjects.Add(objectAboveOrBelowInFilteredList);
                changedObjects.Add(objectToMove);

                return changedObjects;
            }
        }

        /// <summary>
        /// Swaps the priority of two objects
        /// </summary>
        /// <param name="objectToMove"></param>
        /// <param name="objectBelowInCompleteList"></param>
        private static void SwapPrio(IPriorizationObject<int> objectToMove, IPriorizationObject<int> objectBelowInCompleteList)
        {
            // The two objects exchange values, so equal priorities leave both unchanged.
            var buffer = objectBelowInCompleteList.Priority;
            objectBelowInCompleteList.Priority = objectToMove.Priority;
            objectToMove.Priority = buffer;
        }

        /// <summary>
        /// Renews all prio from the given list of all objects
        /// </summary>
        /// <param name="allObjects"></param>
        /// <returns></returns>
        public List<IPriorizationObject<int>> RenewPriorisationsForCompleteList(List<IPriorizationObject<int>> allObjects)
        {
            return RenewPriorisationsForCompleteList(allObjects, new List<IPriorizationObject<int>>());
        }

        /// <summary>
        /// Renews all prio from the given list of all objects
        /// </summary>
        /// <param name="allObjects"></param>
        /// <returns>List of the changed objects</returns>
        public List<IPriorizationObject<int>> RenewPriorisationsForCompleteList(List<IPriorizationObject<int>> allObjects, List<IPriorizationObject<int>> changedObjects)
        {
            // Example with step 1: input priorities 5, 10, 7 are sorted to 5, 7, 10 and become 1,
            // 3, 2 on the same objects.
            allObjects = allObjects.OrderBy(x => x.Priority).ToList();

            int buffer = _defaultPriorityDistance;
            foreach (var item in allObjects)
            {
                item.Priority = buffer;
                buffer = buffer + _defaultPriorityDistance;
            }

            // Every object is appended, changed or not; the passed changedObjects is the list
            // returned, and objects already in it are added again.
            changedObjects.AddRange(allObjects);
            return changedObjects;
        }

        /// <summary>
        /// Returns the object to wich the ObjectToMove will be switched regarding the given PriorizationType
        /// </summary>
        /// <param name="objectToMove"></param>
        /// <param name="ordered"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private IPriorizationObject<int> GetRelatedObjectToMove(IPriorizationObject<int> objectToMove, List<IPriorizationObject<int>> ordered, PriorizationType type)
        {
            if (objectToMove == null) throw new ArgumentNullException("objectToMove");

            // An object missing from the list gets -1 and counts as being at the top, so up moves
            // return null, while in a non-empty list DownOnePosition returns the first object and
            // Bottom returns the last.
            int currentIndex = ordered.IndexOf(objectToMove);

            bool isAtTopOfTheFilteredList = currentIndex <= 0;
            if (isAtTopOfTheFilteredList && (type == PriorizationType.Top || type == PriorizationType.UpOnePosition))
            {
                // Es wird versucht den ersten Punkt noch höher zu rücken                
                return null;
            }

            // In a one-object list the object is both top and bottom, so every move returns null.
            bool isAtBottomOfTheFilteredList = currentIndex >= ordered.Count() - 1;
            if (isAtBottomOfTheFilteredList && (type == PriorizationType.Bottom || type == PriorizationType.DownOnePosition))
            {
                // Es wird versucht den letzten Punkt noch tiefer zu rücken
                return null;
            }

            switch (type)
            {
                case valreza.CaptureThis.Common.Lookup.PriorizationType.Bottom:
                    return ordered.Last();
                case valreza.CaptureThis.Common.Lookup.PriorizationType.DownOnePosition:
                    return ordered.ElementAtOrDefault(currentIndex + 1);
                case valreza.CaptureThis.Common.Lookup.PriorizationType.Top:
                    return ordered.First();
                case valreza.CaptureThis.Common.Lookup.PriorizationType.UpOnePosition:
                    return ordered.ElementAtOrDefault(currentIndex - 1);
            }
            // Any other PriorizationType ends here with null, which makes the caller return an
            // empty list.
            return null;
        }
    }
}
