/*
 * Caches one AutoCompleteStringCollection per field Id in a static dictionary shared by all
 * callers. GetAutoCompleteCollection builds the entry on its first request.
 * AddAutoCompleteCollection rebuilds the entry from the field's active value-list values and
 * replaces any cached one.
 */
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Rules;
using Ninject;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace valreza.Learning.WinForms.Lookups.ValueColumns
{
    public class ValueCreatorBase
    {
        private static readonly Dictionary<int, AutoCompleteStringCollection>
            _autoCompleteCollections = new Dictionary<int, AutoCompleteStringCollection>();

        public static AutoCompleteStringCollection GetAutoCompleteCollection(Field field)
        {
            if (!_autoCompleteCollections.ContainsKey(field.Id))
            {
                AddAutoCompleteCollection(field);
            }
            return _autoCompleteCollections[field.Id];
        }

        public static void AddAutoCompleteCollection(Field field)
        {
            // Remove does nothing for an absent key. Removing first lets the Add below succeed
            // when an existing entry is refreshed.
            _autoCompleteCollections.Remove(field.Id);
            var collection = new AutoCompleteStringCollection();

            // The service is resolved from the kernel again on every rebuild.
            var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListServiceTemp>();

            var values = valueListService.GetAllActiveValuesForValueLists(field);
            // Null values become empty strings.
            var valueStrings = values.Select(x => x?.ToString() ?? "").ToArray();

            collection.AddRange(valueStrings);
            _autoCompleteCollections.Add(field.Id, collection);
        }
    }
}
