using System;
using System.Collections.Generic;
using System.Linq;


namespace valreza.CaptureThis.Common
{
    /// <summary> Filtered view of a list. Not only <see cref="Count"/> but also the list members are affected. The filter
    /// is evaluated each time the view is accessed, so it always reflects the current content of the base list.</summary>    
    /// <typeparam name="T"> Any CLR type. </typeparam>
    public class FilteredList<T> : IList<T> where T : class
    {
        private readonly IList<T> _items;
        private readonly Func<T, bool> _filter;

        /// <summary>
        /// Initializes a new instance of the FilteredList class
        /// that filters an empty List.
        /// </summary>
        public FilteredList(Func<T, bool> filter)
            : this(new List<T>(), filter)
        { }

        /// <summary>
        /// Initializes a new instance of the FilteredList class
        /// that filters a provided IList.
        /// </summary>
        /// <param name="items">The underlying list to filter.</param>
        /// <param name="filter">The delegate function to use in filtering.</param>
        public FilteredList(IList<T> items, Func<T, bool> filter)
        {
            // A null list fails here with a NullReferenceException from Any, before the null check
            // on the next line is reached.
            if (items.Any(i => i == null))
                throw new ArgumentException("Der Parameter 'items' darf keine null Werte enthalten.");

            _items = items ?? throw new ArgumentNullException("items");
            _filter = filter ?? throw new ArgumentNullException("filter");
        }

        #region IList<T> Members

        /// <summary>
        /// Gets the base list.
        /// </summary>
        public IList<T> BaseList { get { return _items; } }

        /// <summary>
        /// Gets or sets the item at the spcified index in the filtered collection.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The item.</returns>
        public T this[int index]
        {
            // Each access re-runs the filter from the start, so indexed loops over the view cost
            // O(n) per element.
            get { return GetFilteredItems().ElementAt(index); }

            set
            {
                if (value == null) throw new ArgumentNullException("value");
                // The filtered index is mapped to the base list, so the replacement lands where
                // the visible item was; other base items keep their positions.
                _items[GetBaseIndex(index)] = value;
            }
        }

        /// <summary>
        /// Gets the number of items in the filtered collection.
        /// </summary>
        public int Count
        {
            get
            {
                // Counting re-evaluates the filter on every base item, so the count changes as
                // soon as items or their filtered state change.
                return _items.Count<T>(i => _filter.Invoke(i));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the list is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _items.IsReadOnly;
            }
        }

        /// <summary>
        /// Adds an item to the collection.
        /// </summary>
        /// <param name="item">The item to add.</param>
        public void Add(T item)
        {
            if (item == null) throw new ArgumentNullException("item");
            // The item is appended to the base list even if the filter rejects it, so it may not
            // appear in the view.
            _items.Add(item);
        }

        /// <summary>
        /// Removes an item from the underlying list.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        /// <returns>True if item is successfully removed; otherwise false.</returns>
        public bool Remove(T item)
        {
            // Removes from the base list whether or not the item is visible; a hidden item can be
            // removed too.
            return _items.Remove(item);
        }

        /// <summary>
        /// Clears the visible items from the collection.
        /// </summary>
        public void Clear()
        {
            // The snapshot is taken first because removing while enumerating the lazy filter would
            // change the base list under the enumerator. Hidden items stay.
            foreach (T filteredItem in GetFilteredItems().ToArray())
                _items.Remove(filteredItem);
        }

        /// <summary>
        /// Check to see if any of the visible items in the filtered list contains the specified item.
        /// </summary>
        /// <param name="item">The item to check for.</param>
        /// <returns>True if found within the filtered list; otherwise false.</returns>
        public bool Contains(T item)
        {
            return GetFilteredItems().Contains(item);
        }

        /// <summary>
        /// Copies the visible items to an array.
        /// </summary>
        /// <param name="array">The destination to which to array.</param>
        /// <param name="arrayIndex">The index into the destination array.</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            // All visible items are copied, starting at arrayIndex
            // of the destination.
            T[] tempArray = GetFilteredItems().ToArray();
            Array.Copy(tempArray, 0, array, arrayIndex, tempArray.Length);
        }

        /// <summary>
        /// Gets the index of the specified item. 
        /// </summary>
        /// <param name="item">The item for which to find the index.</param>
        /// <returns>The index, or -1 if not found.</returns>
        public int IndexOf(T item)
        {
            if (item == null) throw new ArgumentNullException("item");

            // Count is read once; each this[i] filters again, so the search is quadratic in the
            // base list size.
            for (int i = 0, count = Count; i < count; i++)
            {
                if (item.Equals(this[i]))
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Inserts an item into the underlying list, before the item at the specified index
        /// of the collection that is returned by <see cref="FilteredList{T}.GetEnumerator()"/>.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item to insert.</param>
        public void Insert(int index, T item)
        {
            if (item == null) throw new ArgumentNullException("item");
            // The item goes before the visible item at index; an index equal to Count appends it
            // to the end of the base list.
            _items.Insert(index == Count ? _items.Count : GetBaseIndex(index), item);
        }

        /// <summary>
        /// Removes an item from the list at a specified index. 
        /// </summary>
        /// <param name="index">The index of the item to remove.</param>
        public void RemoveAt(int index)
        {
            _items.RemoveAt(GetBaseIndex(index));
        }

        #endregion

        #region IEnumerable<T> Members

        /// <summary>
        /// Returns an enumerator that iterates of the visible items in the collection.
        /// </summary>
        /// <returns>An enumerator instance.</returns>
        public IEnumerator<T> GetEnumerator()
        {
            return GetFilteredItems().GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator that iterates of the visible items in the collection.
        /// </summary>
        /// <returns>An enumerator instance.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetFilteredItems().GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Adds a range of items at once. Runs more or less
        /// in O(m + n) time where n is the number of items in the underlying list and m is the size
        /// of the items parameter. 
        /// </summary>
        /// <param name="items">The items to add.</param>
        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
                throw new ArgumentNullException("items");

            // All items are checked before any are added, so a null in the input leaves the base
            // list unchanged.
            if (items.Any(i => i == null))
                throw new ArgumentException("Der Parameter 'items' darf keine null Werte enthalten.");

            foreach (T item in items)
                _items.Add(item);
        }

        /// <summary>
        /// Returns all items in the underlying list that
        /// satisfy the condition of the filter.
        /// </summary>
        /// <returns>All items in the underlying list that satisfy the filter.</returns>
        private IEnumerable<T> GetFilteredItems()
        {
            return _items.Where<T>(i => _filter.Invoke(i));
        }

        /// <summary>
        /// Gets the index of the item in the underlying that is at the specified
        /// index in the collection that is returned by FilteredList.GetEnumerator. 
        /// </summary>
        /// <param name="index">The index of the item in the filtered collection.</param>
        /// <returns>The index of the item in the underlying list.</returns>
        private int GetBaseIndex(int index)
        {
            T filteredItem = GetFilteredItems().ElementAt<T>(index);
            // IndexOf returns the first equal item, so with duplicates in the base list the mapped
            // position can be an earlier, possibly hidden, copy.
            return _items.IndexOf(filteredItem);
        }
    }
}
