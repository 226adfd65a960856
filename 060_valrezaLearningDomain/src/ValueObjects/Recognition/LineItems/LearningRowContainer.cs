/*
 * Holds, for one page, the rows recognized completely and those that were not, as two lists of
 * LearningRowResult2 that callers read and replace through properties. Because the class is marked
 * Serializable, the page number and both lists can be serialized together.
 */
using System.Collections.Generic;
using System;

namespace valreza.Learning.Domain.ValueObjects.Recognition.LineItems
{
    [Serializable]
    public class LearningRowContainer
    {
        private int _pageNo;

        public LearningRowContainer(int pageNo)
        {
            _pageNo = pageNo;
        }

        /// <summary>
        /// Both lists start empty, but the setters below accept any value, including null.
        /// </summary>
        private List<LearningRowResult2> completeRows = new List<LearningRowResult2>();
        private List<LearningRowResult2> notCompleteRows = new List<LearningRowResult2>();

        public int PageNo
        {
            get { return _pageNo; }
            set { _pageNo = value; }
        }

        public List<LearningRowResult2> CompleteRows
        {
            get { return completeRows; }
            set { completeRows = value; }
        }

        public List<LearningRowResult2> NotCompleteRows
        {
            get { return notCompleteRows; }
            set { notCompleteRows = value; }
        }

        public override string ToString()
        {
            return string.Format("PageNo: {0}, CompleteRows: {1}, NotCompleteRows: {2}", _pageNo, CompleteRowCount, NonCompleteRowCount);
        }

        /// <summary>
        /// The count falls back to zero when a setter has replaced the list with null, so ToString
        /// still works in that case.
        /// </summary>
        private int CompleteRowCount
        {
            get { return completeRows != null ? completeRows.Count : 0; }
        }

        private int NonCompleteRowCount
        {
            get { return notCompleteRows != null ? notCompleteRows.Count : 0; }
        }
    }
}
