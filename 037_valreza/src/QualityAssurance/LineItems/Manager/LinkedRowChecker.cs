/*
 * Walks each row of the completion table and asks it to find its linked row in the recognition
 * table, collecting the pairs in one shared dictionary.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.LineItemQs;


namespace valreza.QualityAssurance.LineItems.Manager
{
    public class LinkedRowChecker
    {
        private readonly LineItemDataTable _tableCompletion;
        private readonly LineItemDataTable _tableRecognition;
        /// <summary>
        /// The same dictionary is passed to every row, so pairs build up across rows and across
        /// repeated Check calls. This class never clears it.
        /// </summary>
        private readonly Dictionary<LineItemDataRow, LineItemDataRow> _linkedRowPairs = new Dictionary<LineItemDataRow, LineItemDataRow>();

        public LinkedRowChecker(LineItemDataTable tableCompletion, LineItemDataTable tableRecognition)
        {
            _tableCompletion = tableCompletion;
            _tableRecognition = tableRecognition;
        }

        public Dictionary<LineItemDataRow, LineItemDataRow> LinkedRowPairs => _linkedRowPairs;

        /// <summary>
        /// A null completion table makes this a no-op. The given columns are passed unchanged to
        /// each row's CheckLinkedRow.
        /// </summary>
        public void Check(params Column[] columns)
        {
            if (_tableCompletion != null)
            {
                foreach (LineItemDataRow row in _tableCompletion.Rows)
                {
                    row.CheckLinkedRow(_tableRecognition, LinkedRowPairs, columns);
                }
            }
        }
    }
}
