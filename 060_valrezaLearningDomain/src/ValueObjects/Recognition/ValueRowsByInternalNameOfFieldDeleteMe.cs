/*
 * Groups value rows by internal field name in a dictionary of lists. Add and AddRange reject blank
 * names and null arguments. They drop input whose runtime type is not marked serializable, after
 * calling BreakIfDebuggerIsAttached. Initialize creates an empty list for a name, and Clear
 * empties everything or a single list. GetData returns the stored list itself, or null for an
 * unknown name.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    [System.Serializable]
    public class ValueRowsByInternalNameOfFieldDeleteMe
    {
        private readonly Dictionary<string, List<IValueRow>> _data =
            new Dictionary<string, List<IValueRow>>();

        /// <summary>
        /// Adds the specified internal name of field.
        /// </summary>
        /// <param name="internalNameOfField">The internal name of field.</param>
        /// <param name="data">The data.</param>
        /// <exception cref="System.ArgumentNullException">
        /// internalNameOfField
        /// or
        /// data
        /// </exception>
        public void Add(string internalNameOfField, IValueRow data)
        {
            if (string.IsNullOrWhiteSpace(internalNameOfField))
                throw new System.ArgumentNullException("internalNameOfField");
            if (data == null)
                throw new System.ArgumentNullException("data");

            // IsSerializable reflects the runtime type, so an IValueRow implementation without the
            // Serializable attribute is not stored. This keeps the dictionary to rows whose types
            // are marked serializable, like this class.
            if (!data.GetType().IsSerializable)
            {
                valreza.CaptureThis.Common.Tools.DebugCTTools.BreakIfDebuggerIsAttached("Wert ist nicht serialisierbar!");
                return;
            }

            // This also validates the name again, then guarantees a list exists for the indexer
            // below.
            Initialize(internalNameOfField);

            var list = _data[internalNameOfField];
            list.Add(data);
        }

        /// <summary>
        /// Initializes the specified internal name of field.
        /// </summary>
        /// <param name="internalNameOfField">The internal name of field.</param>
        /// <exception cref="System.ArgumentNullException">internalNameOfField</exception>
        public void Initialize(string internalNameOfField)
        {
            if (string.IsNullOrWhiteSpace(internalNameOfField))
            {
                throw new System.ArgumentNullException("internalNameOfField");
            }

            if (!_data.ContainsKey(internalNameOfField))
            {
                _data[internalNameOfField] = new List<IValueRow>();
            }
        }

        /// <summary>
        /// Adds the specified list of data for the internal name of field.
        /// </summary>
        /// <param name="internalNameOfField">The internal name of field.</param>
        /// <param name="listOfData">The data.</param>
        /// <exception cref="System.ArgumentNullException">
        /// internalNameOfField
        /// or
        /// data
        /// </exception>
        public void AddRange(string internalNameOfField, List<IValueRow> listOfData)
        {
            if (string.IsNullOrWhiteSpace(internalNameOfField))
                throw new System.ArgumentNullException("internalNameOfField");
            if (listOfData == null)
                throw new System.ArgumentNullException("data");

            // Only the first element's type is checked; the remaining elements are added without a
            // check. An empty list passes and still creates the entry.
            if (listOfData.Any())
            {
                var first = listOfData.FirstOrDefault();

                if (!first.GetType().IsSerializable)
                {
                    valreza.CaptureThis.Common.Tools.DebugCTTools.BreakIfDebuggerIsAttached("Wert ist nicht serialisierbar!");
                    return;   
                }
            }

            // An empty listOfData still creates an empty entry, so the name then appears in
            // GetKeys.
            if (!_data.ContainsKey(internalNameOfField))
            {
                _data[internalNameOfField] = new List<IValueRow>();
            }

            var list = _data[internalNameOfField];
            list.AddRange(listOfData);
        }

        public void Clear()
        {
            _data.Clear();
        }

        /// <summary>
        /// Clearing one name keeps its key, so GetKeys still lists it and GetData returns an empty
        /// list instead of null; an unknown name is ignored.
        /// </summary>
        public void Clear(string internalNameOfField)
        {
            if (_data.ContainsKey(internalNameOfField))
            {
                _data[internalNameOfField].Clear();
            }
        }

        /// <summary>
        /// ToList copies the keys, so the caller may change the returned list without affecting the
        /// dictionary.
        /// </summary>
        public List<string> GetKeys()
        {
            return _data.Keys.ToList();
        }

        /// <summary>
        /// The stored list instance is returned, so changes made by the caller alter this
        /// container's contents directly.
        /// </summary>
        public List<IValueRow> GetData(string internalNameOfField)
        {
            if (!_data.ContainsKey(internalNameOfField))
            {
                return null;
            }
            return _data[internalNameOfField];
        }
    }
}
