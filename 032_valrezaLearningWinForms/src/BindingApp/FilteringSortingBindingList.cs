/*
 * Presents a list to data binding that keeps every item in a master BindingList and, while a
 * filter string is set, a second list holding only the matching items. Reads, counts, lookups and
 * enumeration go through ActiveList, which picks the filtered list whenever Filter is non-null.
 * Each edit changes the master list and then calls ApplyFilter, which rebuilds the filtered list
 * and raises a single Reset so bound controls reload. Sorting reorders the master list in place
 * with a reflection-based comparer, so the filtered list takes that order when it is rebuilt.
 * ItemChanged events from the master list are mapped to positions in the current view before being
 * forwarded.
 */
namespace BindingApp
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    public class FilteringSortingBindingList<T> : IBindingListView, IBindingList, System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable, IRaiseItemChangedEvents  
    {
            #region IBindingListView Fields
            /// <summary>
            /// Null means no filter; any non-null value, even an empty string, switches the view to
            /// _filteredList.
            /// </summary>
            string _filter = null;
            /// <summary>
            /// Holds every item in its current sort order; all inserts, removals and replacements
            /// are made here.
            /// </summary>
            BindingList<T> _fullList = new BindingList<T>();
            /// <summary>
            /// Rebuilt from scratch by ApplyFilter and read only while _filter is non-null.
            /// </summary>
            BindingList<T> _filteredList = new BindingList<T>();

            public void ApplySort(ListSortDescriptionCollection sorts)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public string Filter
            {
                get
                {
                    return _filter;
                }
                set
                {
                    // An unchanged value causes no rebuild and no Reset event.
                    if (_filter != value)
                    {
                        _filter = value;
                        ApplyFilter();
                    }
                }
            }

            public void RemoveFilter()
            {
                _filter = null;
                ApplyFilter();
            }

            public ListSortDescriptionCollection SortDescriptions
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            public bool SupportsAdvancedSorting
            {
                get { return false; }
            }

            public bool SupportsFiltering
            {
                get { return true; }
            }

            #endregion IBindingListView Fields

            #region IBindingList Fields
            /// <summary>
            /// These three only record the last ApplySort call for SortProperty, SortDirection and
            /// IsSorted.
            /// </summary>
            PropertyDescriptor _sortProperty = null;
            ListSortDirection _sortDirection;
            bool _isSorted = false;

            public void AddIndex(PropertyDescriptor property)
            {

            }

            public object AddNew()
            {
                // The new item is appended to the master list; it shows in a filtered view only if
                // its initial property values match the filter.
                T result = _fullList.AddNew();
                ApplyFilter();
                return result;
            }

            public bool AllowEdit
            {
                get { return true; }
            }

            public bool AllowNew
            {
                get { return true; }
            }

            public bool AllowRemove
            {
                get { return true; }
            }

            public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
            {
                _isSorted = true;
                _sortDirection = direction;
                _sortProperty = property;

                // BindingList has no Sort, so the items are copied out, sorted and re-added. The
                // Clear and Add events this raises on _fullList are not forwarded, because
                // FullList_ListChanged passes on only ItemChanged, and ApplyFilter then sends one
                // Reset.
                List<T> items = new List<T>();
                foreach (T item in _fullList)
                    items.Add(item);

                items.Sort(new PropertyComparer(property, direction));

                _fullList.Clear();
                foreach (T item in items)
                    _fullList.Add(item);
                ApplyFilter();
            }


            public int Find(PropertyDescriptor property, object key)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public bool IsSorted
            {
                get { return _isSorted; }
            }

            public event ListChangedEventHandler ListChanged;


            public void RemoveIndex(PropertyDescriptor property)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public void RemoveSort()
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public ListSortDirection SortDirection
            {
                get { return _sortDirection; }
            }

            public PropertyDescriptor SortProperty
            {
                get { return _sortProperty; }
            }

            public bool SupportsChangeNotification
            {
                get { return true; }
            }

            public bool SupportsSearching
            {
                get { return false; }
            }

            public bool SupportsSorting
            {
                get { return true; }
            }

            #endregion
            #region IList Fields

            public int Add(object value)
            {
                // Returns -1 when value is not a T, and also when the new item does not match the
                // filter, because the index is looked up in the view.
                int result = -1;
                if (value is T)
                {
                    _fullList.Add((T)value);
                    ApplyFilter();
                    result = ActiveList.IndexOf((T)value);
                }
                return result;
            }

            public void Clear()
            {
                // A Reset is raised afterwards, so bound controls are told the list emptied.
                _fullList.Clear();
                _filteredList.Clear();
                ApplyFilter();
            }

            public bool Contains(object value)
            {
                // The cast throws for a value of another type.
                return ActiveList.Contains((T)value);
            }

            public int IndexOf(object value)
            {
                return ActiveList.IndexOf((T)value);
            }

            public void Insert(int index, object value)
            {
                // The index is a position in _fullList even while a filter is active.
                _fullList.Insert(index, (T)value);
                ApplyFilter();
            }

            public bool IsFixedSize
            {
                get { return false; }
            }

            public bool IsReadOnly
            {
                get { return true; }
            }

            public void Remove(object value)
            {
                _fullList.Remove((T)value);
                ApplyFilter();
            }

            public void RemoveAt(int index)
            {
                // With a filter, index is a view position, so the item is fetched from
                // _filteredList and the first equal item is removed from the master list.
                if (Filter != null)
                {
                    _fullList.Remove(_filteredList[index]);
                    ApplyFilter();
                }
                else
                {
                    _fullList.RemoveAt(index);
                    ApplyFilter();
                }
            }

            public object this[int index]
            {
                get
                {
                    return ActiveList[index];
                }
                set
                {
                    if (Filter != null)
                    {
                        // Maps the view position to a master position with IndexOf, so if equal
                        // items repeat, the first occurrence is the one replaced.
                        _fullList[_fullList.IndexOf(_filteredList[index])] = (T)value;
                        ApplyFilter();
                    }
                    else
                    {
                        _fullList[index] = (T)value;
                        ApplyFilter();
                    }
                }
            }

            #endregion

            #region ICollection Fields

            /// <summary>
            /// Copies only the items in the current view.
            /// </summary>
            public void CopyTo(Array array, int index)
            {
                ((System.Collections.ICollection)ActiveList).CopyTo(array, index);
            }

            public int Count
            {
                get { return ActiveList.Count; }
            }

            public bool IsSynchronized
            {
                get { return false; }
            }

            public object SyncRoot
            {
                get { return null; }
            }

            #endregion

            #region IEnumerable Fields

            public System.Collections.IEnumerator GetEnumerator()
            {
                return ActiveList.GetEnumerator();
            }

            #endregion

            #region IRaiseItemChangedEvents Fields

            public FilteringSortingBindingList()
            {
                // Lets property edits on items, which BindingList reports as ItemChanged for items
                // that raise property-change notifications, reach bound controls.
                _fullList.ListChanged += FullList_ListChanged;
            }

            private void FullList_ListChanged(object sender, ListChangedEventArgs e)
            {
                if (e.ListChangedType == ListChangedType.ItemChanged && ListChanged != null)
                {
                    // For example, an item at master index 5 that sits at view position 2 is
                    // reported as index 2; an item outside the view gives -1 and nothing is
                    // raised.
                    int index = Filter != null ? _filteredList.IndexOf(_fullList[e.NewIndex]) : e.NewIndex;
                    if (index >= 0)
                        ListChanged(this, new ListChangedEventArgs(ListChangedType.ItemChanged, index, e.PropertyDescriptor));
                }
            }

            public bool RaisesItemChangedEvents
            {
                get { return true; }
            }

            #endregion

            private void ApplyFilter()
            {
                // With no filter the list is left empty, which does no harm because ActiveList
                // ignores it then.
                _filteredList.Clear();

                if (Filter != null)
                {
                    foreach (T val in _fullList)
                    {
                        if (MatchesFilter(val))
                        {
                            _filteredList.Add(val);
                        }
                    }
                }

                // The whole view was rebuilt, so one Reset replaces any finer-grained add or
                // remove events.
                if (ListChanged != null)
                {
                    ListChanged(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
                }

            }

            private BindingList<T> ActiveList
            {
                get
                {
                    if (Filter != null)
                    {
                        return _filteredList;
                    }
                    else
                    {
                        return _fullList;
                    }
                }
            }
            private bool MatchesFilter(T item)
            {
                bool result = false;
                string propertyName = null;
                string propertyValue = null;
                // "Size=10" gives propertyName "Size" and propertyValue "10"; for "A=B=C" only "B"
                // is compared. Spaces are kept, so "Size = 10" looks for a property named "Size ".
                string[] values = Filter.Split('=');
                if (values.Length > 0)
                {
                    propertyName = values[0];
                }
                if (values.Length > 1)
                {
                    propertyValue = values[1];
                }

                if (propertyName == null)
                {
                    result = true;
                }
                else
                {
                    Type t = typeof(T);
                    // The name lookup is case-sensitive; an unknown name matches no item, so the
                    // view becomes empty.
                    System.Reflection.PropertyInfo prop = t.GetProperty(propertyName);
                    if (prop != null)
                    {
                        object value = prop.GetValue(item, null);
                        // Matches only by exact string equality of ToString(); a null property
                        // value never matches, and a filter with no '=' leaves propertyValue null,
                        // so ordinary values do not match it.
                        if (value != null && value.ToString() == propertyValue)
                        {
                            result = true;
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Orders items by the value of one property, found by the descriptor's Name through
            /// reflection each time Compare is called.
            /// </summary>
            private class PropertyComparer : IComparer<T>
            {
                PropertyDescriptor _property;
                ListSortDirection _direction;
                public PropertyComparer(PropertyDescriptor property, ListSortDirection direction)
                {
                    _property = property;
                    _direction = direction;
                }

                public int Compare(T x, T y)
                {
                    int result;
                    object xValue = typeof(T).GetProperty(_property.Name).GetValue(x, null);
                    object yValue = typeof(T).GetProperty(_property.Name).GetValue(y, null);
                    if (xValue is IComparable)
                    {
                        // Comparable values decide the order by their own CompareTo.
                        result = ((IComparable)xValue).CompareTo(yValue);
                    }
                    else
                    {
                        // Reached when xValue is null or not comparable: in ascending order nulls
                        // come first, and other values fall back to comparing their strings.
                        if (xValue == null && yValue == null)
                        {
                            result = 0;
                        }
                        else if (xValue == null && yValue != null)
                        {
                            result = -1;
                        }
                        else if (xValue != null && yValue == null)
                        {
                            result = 1;
                        }
                        else
                        {
                            string xString = xValue.ToString();
                            string yString = yValue.ToString();
                            result = xString.CompareTo(yString);
                        }
                    }
                    // Flipping the sign reverses the whole order, so in descending order nulls
                    // come last.
                    if (_direction == ListSortDirection.Descending)
                        result *= -1;
                    return result;
                }
            }
    }

  

}
