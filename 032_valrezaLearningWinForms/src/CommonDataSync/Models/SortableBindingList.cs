/*
 * Gives BindingList the sorting hooks that a bound grid calls when a column header is clicked.
 * ApplySortCore reorders the backing list in place, then records the property and direction that
 * the grid reads back through the Core properties.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace valreza.Learning.WinForms.CommonDataSync.Models
{
    /// <summary>
    /// A binding list that a grid can sort by clicking a column: it sorts its items by the
    /// property of that column.
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>
    {
        private bool _isSorted;
        private PropertyDescriptor _sortProperty;
        private ListSortDirection _sortDirection;

        protected override bool SupportsSortingCore => true;
        protected override bool IsSortedCore => _isSorted;
        protected override PropertyDescriptor SortPropertyCore => _sortProperty;
        protected override ListSortDirection SortDirectionCore => _sortDirection;

        protected override void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
        {
            // The items are rewritten through the inner list, so no ListChanged event is raised
            // for each item.
            var items = (List<T>)Items;
            // OrderBy is stable, so rows with equal values keep their relative order. Keys are
            // compared with the default comparer, so the column's values have to be comparable;
            // nulls come first when ascending.
            var sorted = direction == ListSortDirection.Ascending
                ? items.OrderBy(item => property.GetValue(item)).ToList()
                : items.OrderByDescending(item => property.GetValue(item)).ToList();
            items.Clear();
            items.AddRange(sorted);
            _sortProperty = property;
            _sortDirection = direction;
            _isSorted = true;
            // A single Reset event with index -1 tells bound controls to re-read every row after
            // the in-place rewrite.
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        /// <summary>
        /// This only clears the sort state: the items keep the order of the last sort, and
        /// _sortDirection keeps its last value.
        /// </summary>
        protected override void RemoveSortCore()
        {
            _isSorted = false;
            _sortProperty = null;
        }
    }
}
