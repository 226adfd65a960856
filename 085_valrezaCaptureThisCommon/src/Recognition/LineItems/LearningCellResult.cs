/*
 * Holds two learning results for one cell, an intersection distance and whether a regex matched;
 * the class is marked obsolete, so the compiler warns wherever it is used.
 */
namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    [System.Obsolete("Im neuen Learning nicht mehr verwenden")]
    [System.Serializable]
    public class LearningCellResult
    {
        private int intersectionDisctance;
        public int IntersectionDistance
        {
            get
            {
                return intersectionDisctance;
            }
            set
            {
                intersectionDisctance = value;
            }
        }
        private bool regexMatched;
        public bool RegexMatched
        {
            get
            {
                return regexMatched;
            }
            set
            {
                regexMatched = value;
            }
        }
    }
}
