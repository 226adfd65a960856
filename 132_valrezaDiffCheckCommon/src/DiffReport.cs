/*
 * Holds the result of a line comparison: counts of matching and differing lines, a derived match
 * percentage, and optionally the two compared texts, which LineComparer fills only for
 * CompareAndShow.
 */
using System;

namespace valreza.DiffCheck.Common
{
    public class DiffReport
    {
        public int EqualCount { get; set; }
        public int DifferentCount { get; set; }

        /// <summary>
        /// For example, 3 equal and 1 different give 75. With no lines at all, the result is 100.
        /// EqualCount can exceed Total only if DifferentCount is negative, and that case throws.
        /// </summary>
        public decimal EqualPercent
        {
            get
            {
                if (EqualCount > Total)
                    throw new OperationCanceledException(string.Format("Equal is bigger than Total {0} > {1}", EqualCount, Total));

                if (Total == 0)
                    return 100;

                return (decimal)EqualCount/Total*100.0m;
            }
        }

        public int Total
        {
            get { return EqualCount + DifferentCount; }
        }

        public bool AnyDifferences
        {
            get { return DifferentCount != 0; }
        }

        private object _referenceValue;

        public object ReferenceValue
        {
            get { return _referenceValue; }
            set { _referenceValue = value; }
        }

        private object _currentValue;

        public object CurrentValue
        {
            get { return _currentValue; }
            set { _currentValue = value; }
        }

        public override string ToString()
        {
            return GetResultText();
        }
        
        public string GetResultText()
        {
            // The percentage is formatted with two decimals using the current culture's separator,
            // for example "3/4 75.00 % ...".
            return string.Format("{0}/{1} {2:0.00} % Übereinstimmung", EqualCount, Total, EqualPercent);
        }
    }
}
