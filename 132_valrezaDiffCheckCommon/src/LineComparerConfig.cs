/*
 * Options read by LineComparer.CompareLines: drop the first line of both inputs, strip '!', spaces
 * and tabs before matching, and whether to keep the joined inputs on the report.
 */
namespace valreza.DiffCheck.Common
{
    public class LineComparerConfig
    {
        private bool _ignoreSpecialChars;
        private DiffCheckType _diffCheckType;
        public bool SkipHeadline { get; set; }

        public bool IgnoreSpecialChars
        {
            get { return _ignoreSpecialChars; }
            set { _ignoreSpecialChars = value; }
        }

        public DiffCheckType DiffCheckType
        {
            get { return _diffCheckType; }
            set { _diffCheckType = value; }
        }
    }

    /// <summary>
    /// Compare is value 0, so a new config does not store the compared texts on the DiffReport.
    /// </summary>
    public enum DiffCheckType
    {
        Compare,
        CompareAndShow
    }
}
