/*
 * Holds the outcome of checking one page. A new instance starts with an empty found-field list and
 * FieldCountsReached set to true, so it counts as passed until a caller records otherwise.
 */
using System.Collections.Generic;

namespace valreza.Learning.Core.Services.Classification
{
    public class PageCheckResult
    {
        public int Page { get; set; }
        public List<string> FoundFieldNames { get { return _foundFieldNames; } set { _foundFieldNames = value; } }
        public bool FieldCountsReached { get { return _fieldCountsReached; } set { _fieldCountsReached = value; } }
        public string OldDoctype { get; set; }
        public int IndexOfClassification { get; set; }


        private List<string> _foundFieldNames = new List<string>();
        private bool _fieldCountsReached = true;
    }
}
