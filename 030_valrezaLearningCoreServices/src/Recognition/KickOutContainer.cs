/*
 * Groups, for one column name, a list of per-key recognition results and a separate list of
 * integer match percentages. Both lists start empty and can be replaced through their setters.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.ValueObjects.Recognition.ValueLists;

namespace valreza.Learning.Core.Services.Recognition
{
    public class KickOutContainer
    {
        public string ColumnName { get; set; }

        public List<FullTextRecognitionResultForKey> Keys
        {
            get { return _keys; }
            set { _keys = value; }
        }

        public List<int> PercentMatching
        {
            get { return _percentMatching; }
            set { _percentMatching = value; }
        }

        /// <summary>
        /// Both lists are created with the object, so new instances never expose null collections.
        /// </summary>
        private List<FullTextRecognitionResultForKey> _keys = new List<FullTextRecognitionResultForKey>();
        private List<int> _percentMatching = new List<int>();
    }
}
