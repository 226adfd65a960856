namespace valreza.Workflow.Admin.Overview
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using valreza.AF.Common.Logging;
    using valreza.Workflow.Admin.Overview.GridVirtualizing;
    using valreza.Workflow.Admin.ObservationProxy;

    /// <summary>
    /// listprovider for virtualized datagrids
    /// </summary>
    public class DocumentListProvider : IItemsProvider<DocumentViewDataRowSource>
    {
        private readonly IList<DocumentViewDataRowSource> _list;

        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentListProvider));

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentListProvider"/> class.
        /// </summary>
        /// <param name="list">The list.</param>
        public DocumentListProvider(IList<DocumentViewDataRowSource> list)
        {
            // An empty list is allowed and gives a count of 0, but null is rejected.
            if (list == null)
            {
                throw new ArgumentNullException(nameof(list));
            }

            this._list = list;
        }

        /// <summary>
        /// Returns the total number of items.
        /// </summary>
        /// <returns>the number of items</returns>
        public int FetchCount()
        {
            if (this._list == null)
            {
                return 0;
            }

            return this._list.Count;
        }

        /// <summary>
        /// Returns a range of items.
        /// </summary>
        /// <param name="startIndex">starting poing to fetch</param>
        /// <param name="count">how many</param>
        /// <returns>a listt containig the requested documents</returns>
        public IList<DocumentViewDataRowSource> FetchRange(int startIndex, int count)
        {
            if (_log.IsDebugEnabled) _log.DebugFormat("startIndex:{0} count:{1}", startIndex, count);

            var listToReturn = new List<DocumentViewDataRowSource>();
            if (this._list != null)
            {
                // Skip past the end gives an empty page; the range, for example 100..199, is
                // copied at once.
                listToReturn = this._list.Skip(startIndex)
                    .Take(count)
                    // we have to enforce the evaluation here
                    // otherwise we get a "Timeout waiting for lock." (DocumentDisplay)
                    .ToList();
            }

            return listToReturn;
        }
    }
}
