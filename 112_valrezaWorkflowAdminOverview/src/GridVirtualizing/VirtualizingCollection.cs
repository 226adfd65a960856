/*
 * Presents a remote item set as a read-only list for grid virtualization. The indexer maps an
 * index to a page and asks the IItemsProvider for that page's range the first time it is touched;
 * the page then stays cached for the collection's lifetime. Count is asked of the provider only
 * once. Enumeration, CopyTo and the non-generic IList members all go through the indexer.
 * Searching looks only at cached pages, and every mutating member throws NotSupportedException.
 */
namespace valreza.Workflow.Admin.Overview.GridVirtualizing
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Read-only list for virtualized grids: the count is fetched once, items are fetched page by
    /// page from the provider when an index of that page is first read.
    /// </summary>
    public class VirtualizingCollection<T> : IList<T>, IList
    {
        private readonly IItemsProvider<T> _itemsProvider;
        private readonly int _pageSize;
        /// <summary>
        /// Maps a page index to the items fetched for it; pages are never evicted or fetched again.
        /// </summary>
        private readonly Dictionary<int, IList<T>> _pages = new Dictionary<int, IList<T>>();
        /// <summary>
        /// -1 means the count has not been fetched yet.
        /// </summary>
        private int _count = -1;

        public VirtualizingCollection(IItemsProvider<T> itemsProvider, int pageSize)
        {
            if (itemsProvider == null) throw new ArgumentNullException(nameof(itemsProvider));
            if (pageSize < 1) throw new ArgumentOutOfRangeException(nameof(pageSize));
            _itemsProvider = itemsProvider;
            _pageSize = pageSize;
        }

        public int Count
        {
            get
            {
                // The count is fetched on first use and then cached, so later changes in the
                // provider's count are not seen.
                if (_count < 0) _count = _itemsProvider.FetchCount();
                return _count;
            }
        }

        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException(nameof(index));
                // With page size 50, index 123 lies on page 2; that page is fetched as the range
                // 100 to 149, and the item sits at offset 23.
                int pageIndex = index / _pageSize;
                IList<T> page;
                if (!_pages.TryGetValue(pageIndex, out page))
                {
                    page = _itemsProvider.FetchRange(pageIndex * _pageSize, _pageSize);
                    _pages[pageIndex] = page;
                }
                int pageOffset = index % _pageSize;
                // When the provider returned fewer items than asked for, the missing positions
                // read as default(T).
                return pageOffset < page.Count ? page[pageOffset] : default(T);
            }
            set { throw new NotSupportedException(); }
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerating to the end fetches every page.
            for (int i = 0; i < Count; i++) yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public int IndexOf(T item)
        {
            // Only pages already fetched are searched; a row that was never shown is not looked for.
            foreach (var page in _pages)
            {
                int i = page.Value.IndexOf(item);
                // Turns the offset within the page back into the list index.
                if (i >= 0) return page.Key * _pageSize + i;
            }
            return -1;
        }

        int IList.IndexOf(object value) => value is T ? IndexOf((T)value) : -1;
        public bool Contains(T item) => IndexOf(item) >= 0;
        bool IList.Contains(object value) => value is T && Contains((T)value);

        public void CopyTo(T[] array, int arrayIndex)
        {
            // Like enumeration, this fetches every page.
            for (int i = 0; i < Count; i++) array[arrayIndex + i] = this[i];
        }

        void ICollection.CopyTo(Array array, int index)
        {
            for (int i = 0; i < Count; i++) array.SetValue(this[i], index + i);
        }

        public bool IsReadOnly => true;
        bool IList.IsFixedSize => false;
        object ICollection.SyncRoot => this;
        bool ICollection.IsSynchronized => false;

        public void Add(T item) { throw new NotSupportedException(); }
        int IList.Add(object value) { throw new NotSupportedException(); }
        public void Insert(int index, T item) { throw new NotSupportedException(); }
        void IList.Insert(int index, object value) { throw new NotSupportedException(); }
        public bool Remove(T item) { throw new NotSupportedException(); }
        void IList.Remove(object value) { throw new NotSupportedException(); }
        public void RemoveAt(int index) { throw new NotSupportedException(); }
        public void Clear() { throw new NotSupportedException(); }
    }
}
