using System;

namespace Drasanor
{
    /// <summary>
    /// Tracks whether the gross total moved away from its value at load. Call Reset, then Init with
    /// the load value, then set LastGrossValue. Once the flag is true, it stays true until Reset.
    /// </summary>
    public class GrossValueObserver
    {
        // flag for the check in the OnDocumentLoaded event
        private bool _grossValueChangedWhileInCompletion = false;

        #region gross value on OnDocumentLoad
        private decimal? _grossValueOnLoad = null;
        #endregion gross value on OnDocumentLoad

        #region last gross value
        private decimal? _lastGrossValue = null;
        /// <summary>
        /// TotalGross value of the last change
        /// HMO-1811: set to OrgGross to compare with the Amounts of all invoices
        ///
        /// ATTENTION:
        /// _lastGrossValue wird in recalculate so mit <see cref="SetFieldValueHidden"/> gesetzt, dass der Wert nicht im CompletionValue log landet. Daher bekommen wir das _grossValueChangedWhileInCompletion in den Fällen nicht mit!
        /// Dies wurde mit HMO-1704 so umgesetzt, da wir jeden Aufruf von recalculate per OnFieldLeaving im Log haben wollen.
        /// Andernfalls müsste man in der OnFIeldLeaving prüfen, ob neu berechnet wurde.
        /// </summary>
        public bool GrossValueChangedWhileInCompletion
        {
            get { return _grossValueChangedWhileInCompletion; }
        }
        public decimal? LastGrossValue
        {
            get { return _lastGrossValue; }
            set
            {
                _lastGrossValue = value;
                // A null on either side counts as unequal. Setting LastGrossValue before Init, or
                // to null, therefore marks a change.
                if (!_grossValueChangedWhileInCompletion && // wenn er schon mal true war, muss er nicht noch einmal überprüft werden
                    !EqualsWithTolerance(_lastGrossValue, _grossValueOnLoad))
                {
                    _grossValueChangedWhileInCompletion = true;
                }                
            }
        }
        #endregion last gross value

        public void Reset()
        {
            _grossValueOnLoad = null;
            _lastGrossValue = null;
            _grossValueChangedWhileInCompletion = false;
        }

        /// <summary>
        /// This method hase to be used once before the first usage of EqualsLoad()
        /// </summary>
        /// <param name="grossValueOnLoad"></param>
        public void Init(decimal? grossValueOnLoad)
        {
            _grossValueOnLoad = grossValueOnLoad;
        }

        /// <summary>
        /// checks whether the currentGrossValue is equal to the gross value of the OnDocumentLoaded event
        /// within a tolerance
        /// </summary>
        /// <param name="currentGrossValue"></param>
        /// <returns></returns>
        public bool EqualsLoad(decimal currentGrossValue)
        {
            if (!_grossValueOnLoad.HasValue) return false;
            return EqualsWithTolerance(currentGrossValue, _grossValueOnLoad.Value);
        }

        /// <summary>
        /// checks whether the currentGrossValue is equal to the gross value of the last change
        /// within a tolerance
        /// </summary>
        /// <param name="currentGrossValue"></param>
        /// <returns></returns>
        public bool EqualsLast(decimal currentGrossValue)
        {
            if (!_lastGrossValue.HasValue) return false;
            return EqualsWithTolerance(currentGrossValue, _lastGrossValue.Value);
        }

        /// <summary>
        /// Two values count as equal only if both are set and differ by strictly less than 0.01. So
        /// 10.00 and 10.009 are equal, but 10.00 and 10.01 are not. Two nulls are unequal.
        /// </summary>
        public bool EqualsWithTolerance(decimal? a, decimal? b, decimal tolerance = 0.01m)
        {
            if (a.HasValue && b.HasValue)
            {
                if (a == b)
                {
                    return true;
                }
                var dif = (a.Value - b.Value);
                if (Math.Abs(dif) < 0.01m)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
