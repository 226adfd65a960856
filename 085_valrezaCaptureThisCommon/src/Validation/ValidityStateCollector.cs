/*
 * Collects validity states, each tagged with a field or column name, and reports the worst one.
 * Worst is recomputed on every read through GetWorstValidityState, which counts the lowest numeric
 * enum value as the worst. GetWorstAndFieldNames returns that state together with the distinct
 * names that recorded exactly that state. Clear empties the collection for reuse.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using System.Linq;

namespace valreza.CaptureThis.Common.Validation
{
    public class ValidityStateCollector
    {
        /// <summary>
        /// Entries keep their insertion order, and duplicates are allowed.
        /// </summary>
        private readonly List<Tuple<ValidityState, string>> _list = new List<Tuple<ValidityState, string>>();

        public void Add(ValidityState validationState)
        {
            Add(validationState, "unknown");
        }

        public void Add(ValidityState validationState, string fieldColumnName)
        {
            _list.Add(new Tuple<ValidityState, string>(validationState, fieldColumnName));
        }

        public void Clear()
        {
            _list.Clear();
        }

        public ValidityState Worst
        {
            get
            {
                IEnumerable<ValidityState> list = _list.Select(x => x.Item1);

                ValidityState worst = GetWorstValidityState(list);

                return worst;
            }
        }

        public void GetWorstAndFieldNames(out ValidityState v, out List<string> fieldNames)
        {
            v = Worst;
            // Worst is evaluated again for every entry the filter checks. Repeated names collapse
            // to one, so entries (s, A), (s, A) and (s, B), where s is the worst state, give the
            // names A and B.
            fieldNames =
                _list.Where(x => x.Item1 == Worst)
                    .Select(x => x.Item2)
                    .Distinct()
                    .ToList();
        }

        /// <summary>
        /// An empty collection makes Worst return None.
        /// </summary>
        public bool IsEmpty
        {
            get { return _list.Count == 0; }
        }

        public static ValidityState GetWorstValidityState(IEnumerable<ValidityState> list)
        {
            // A null sequence counts as Wrong, while an empty sequence falls through to None.
            if (list == null) return ValidityState.Wrong;
            ValidityState? returnValue = null; // this is also CT.Common.Recognition.Validation.ValidationState.None, i.e. never a wrong result!
            foreach (ValidityState state in list)
            {
                // Keeps the state with the smallest underlying value, so states with values 2, 0
                // and 1 yield the one with value 0.
                if (!returnValue.HasValue || returnValue.Value > state) returnValue = state; // comparing Int's!
            }
            if (returnValue.HasValue) return returnValue.Value;
            return ValidityState.None;
        }
    }
}
