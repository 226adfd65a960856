/*
 * Immutable, serializable record that a fingerprint id is locked by a named holder until a given
 * time; the constructor stores all three values unchecked and only getters expose them.
 */
using System;

namespace valreza.Learning.Domain
{
    [Serializable]
    public class FingerprintLock
    {
        private readonly int _fingerprintId;
        private readonly string _lockedBy;
        private readonly DateTime _lockedUntil;

        public FingerprintLock(int fpId, string lockedBy, DateTime lockedUntil)
        {
            _fingerprintId = fpId;
            _lockedBy = lockedBy;
            _lockedUntil = lockedUntil;
        }

        public int FingerprintId
        {
            get { return _fingerprintId; }
        }

        public string LockedBy
        {
            get { return _lockedBy; }
        }

        public DateTime LockedUntil
        {
            get { return _lockedUntil; }
        }

        /// <summary>
        /// Renders all three values, with the time in the current culture's default DateTime
        /// format.
        /// </summary>
        public override string ToString()
        {
            return string.Format("FingerprintId: {0}, LockedBy: {1}, LockedUntil: {2}", _fingerprintId, _lockedBy,
                _lockedUntil);
        }
    }
}
