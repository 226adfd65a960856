/*
 * Collects search conditions for value rows that are meant to be combined with AND. It also
 * carries a column to order by and a result limit that defaults to 1000. Conditions are added one
 * at a time, and ToString shows the combined expression.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace valreza.Learning.Domain.ValueObjects.ValueLists
{
    public class ValueRowSearchContainer
    {
        #region Private Fields

        /// <summary>
        /// Created lazily by Query, so Clear, Add and ToString all work without a null check.
        /// </summary>
        private List<ValueRowSearch> _query;

        #endregion Private Fields

        public int LimitResultsTo { get; set; } = 1000;

        #region Public Properties

        /// <summary>
        /// List of selections. see <see cref="ValueRowSearch"/> for more
        /// </summary>
        public List<ValueRowSearch> Query => _query ?? (_query = new List<ValueRowSearch>());

        public string OrderByColumn { get; set; }

        #endregion Public Properties

        #region Public Constructors
        /// <summary>
        /// The sort column is required at construction, but it can be replaced later through the
        /// setter.
        /// </summary>
        public ValueRowSearchContainer(string orderByColumn)
        {
            OrderByColumn = orderByColumn;
        }

        #endregion Public Constructors

        #region Public Methods

        public void Clear()
        {
            Query.Clear();
        }

        /// <summary>
        /// Null conditions are rejected, which keeps the list free of entries that ToString would
        /// render as empty text.
        /// </summary>
        public void Add(ValueRowSearch valueRowSearch)
        {
            if (valueRowSearch == null)
            {
                throw new ArgumentNullException(nameof(valueRowSearch));
            }
            Query.Add(valueRowSearch);
        }

        /// <summary>
        /// Inserts " AND " only between conditions, never after the last. For example, two
        /// conditions give "A = 1 AND B = 2". An empty container gives an empty string.
        /// </summary>
        public override string ToString()
        {
            var stringBuilder = new StringBuilder();
            for (int index = 0; index < Query.Count; index++)
            {
                var query = Query[index];
                stringBuilder.Append(query);
                if (index < Query.Count - 1)
                {
                    stringBuilder.Append(" AND ");
                }
            }
            return stringBuilder.ToString();
        }

        #endregion Public Methods
    }
}
