/*
 * Collects value rows per internal field name in a dictionary of lists, creating the list for a
 * name on first use. Rows whose runtime type is not marked serializable trigger a debugger break
 * and are then dropped rather than stored. GetData hands out the stored list itself, so caller
 * changes show up here.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Recognition;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    [Serializable]
    public class ValueRowsByInternalNameOfField
    {
        private readonly Dictionary<string, List<IValueRow>> _data = new Dictionary<string, List<IValueRow>>();

        /// <summary>
        /// Rejects blank names and null rows with ArgumentNullException. A non-serializable row is
        /// discarded, and the method returns normally.
        /// </summary>
        public void Add(string internalNameOfField, IValueRow data)
        {
            if (string.IsNullOrWhiteSpace(internalNameOfField)) throw new ArgumentNullException("internalNameOfField");
            if (data == null) throw new ArgumentNullException("data");
            if (!data.GetType().IsSerializable)
            {
                DebugCTTools.BreakIfDebuggerIsAttached("Wert ist nicht serialisierbar!");
                return;
            }
            this.Initialize(internalNameOfField);
            var rows = _data[internalNameOfField];
            rows.Add(data);
        }

        /// <summary>
        /// Creates an empty list for a new name so it appears in GetKeys before any row is added;
        /// an existing list is left untouched.
        /// </summary>
        public void Initialize(string internalNameOfField)
        {
            if (string.IsNullOrWhiteSpace(internalNameOfField))
            {
                throw new ArgumentNullException("internalNameOfField");
            }
            if (!_data.ContainsKey(internalNameOfField))
            {
                _data[internalNameOfField] = new List<IValueRow>();
            }
        }

        /// <summary>
        /// Only the first item's type is checked, and if it fails the whole batch is dropped. An
        /// empty list still registers the name with no rows.
        /// </summary>
        public void AddRange(string internalNameOfField, List<IValueRow> listOfData)
        {
            if (string.IsNullOrWhiteSpace(internalNameOfField)) throw new ArgumentNullException("internalNameOfField");
            if (listOfData == null) throw new ArgumentNullException("data");

            if (listOfData.Any())
            {
                var firstItem = listOfData.FirstOrDefault();
                if (!firstItem.GetType().IsSerializable)
                {
                    DebugCTTools.BreakIfDebuggerIsAttached("Wert ist nicht serialisierbar!");
                    return;
                }
            }

            if (!_data.ContainsKey(internalNameOfField))
            {
                _data[internalNameOfField] = new List<IValueRow>();
            }
            var rows = _data[internalNameOfField];
            rows.AddRange(listOfData);
        }

        public void Clear()
        {
            _data.Clear();
        }
        /// <summary>
        /// Empties the list but keeps the name as a key, unlike Clear(), which removes all names;
        /// unknown names are ignored.
        /// </summary>
        public void Clear(string internalNameOfField)
        {
            if (_data.ContainsKey(internalNameOfField))
            {
                _data[internalNameOfField].Clear();
            }
        }
        public List<string> GetKeys()
        {
            return _data.Keys.ToList();
        }
        /// <summary>
        /// Returns null for an unknown name, but an empty list for a name that was initialized or
        /// cleared.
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
